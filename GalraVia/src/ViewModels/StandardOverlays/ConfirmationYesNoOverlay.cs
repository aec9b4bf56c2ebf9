/*
 * Shows a confirmation dialog whose Yes, No and Cancel buttons reach this object through three
 * shared commands registered to its click handlers. Each handler runs the stored plain callback,
 * then the ParameterFile callback with the model's current ParameterFile, and then requests
 * closing. The constructors differ in whether button labels are translated here or passed in, and
 * in whether plain or ParameterFile callbacks are stored. The shorter forms chain into fuller
 * ones, passing no-op callbacks, fixed visibility flags and a new model.
 */
using System;
using System.Windows.Input;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    /// <summary>
    /// Yes/No/Cancel dialog with plain or parameter-file callbacks. Each button invokes whichever
    /// callback is not null, then closes.
    /// </summary>
    public class ConfirmationYesNoOverlay : OverlayViewModel<ConfirmationYesNoOverlayModel>
    {
        /// <summary>
        /// Plain and ParameterFile callbacks are separate slots, and a handler runs both when both
        /// are set. No constructor here sets both kinds together.
        /// </summary>
        public Action YesAction { get; private set; }
        public Action NoAction { get; private set; }
        public Action CancelAction { get; private set; }
        public Action<ParameterFile> YesParameterAction { get; private set; }
        public Action<ParameterFile> NoParameterAction { get; private set; }
        public Action<ParameterFile> CancelParameterAction { get; private set; }
        public string YesText { get; private set; }
        public string NoText { get; private set; }
        public string CancelText { get; private set; }
        public string Text { get; private set; }
        /// <summary>
        /// Only the constructors that take a title set this; the first constructor and the forms
        /// that chain into it leave it null.
        /// </summary>
        public string Title { get; private set; }


        /// <summary>
        /// These static properties call GetResource on each access instead of being stored per
        /// instance.
        /// </summary>
        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();

        /// <summary>
        /// The first constructor forces this to true, and the others take it from the caller.
        /// </summary>
        public bool ShowCancelButton { get; private set; }
        public bool ShowNoButton { get; private set; }

        public static ICommand CloseCommand => GetResource<ICommand>();

        /// <summary>
        /// Button texts are translated here and the No button is always shown.
        /// </summary>
        public ConfirmationYesNoOverlay(Action yesAction, Action noAction, Action cancelAction, string text, bool cancelButtonVisible, ConfirmationYesNoOverlayModel model)
            : base(model)
        {
            // Labels are translated once at construction, so they keep the language that was
            // active when the dialog was built.
            var translate = Translation.Engine;
            YesAction = yesAction;
            NoAction = noAction;
            CancelAction = cancelAction;
            YesText = translate.TranslateString("Yes");
            NoText = translate.TranslateString("No");
            CancelText = translate.TranslateString("Cancel");
            Text = text;
            ShowCancelButton = cancelButtonVisible;
            ShowNoButton = true;

            // Each constructor that does not chain registers the same three commands, so every
            // instance binds them to its own handlers.
            CommandHandler.Register(ConfirmCommand, YesClicked);
            // CancelCommand is bound to the No path, and CloseCommand to the cancel path.
            CommandHandler.Register(CancelCommand, NoClicked);
            CommandHandler.Register(CloseCommand, CancelClicked);
        }

        /// <summary>
        /// Only the ParameterFile callbacks are set here, and they receive the ParameterFile of the
        /// model passed in.
        /// </summary>
        public ConfirmationYesNoOverlay(Action<ParameterFile> yesAction, Action<ParameterFile> noAction, Action<ParameterFile> cancelAction, string yesText, string noText, string cancelText, string title, string text, bool noButtonVisible, bool cancelButtonVisible, ConfirmationYesNoOverlayModel model)
            : base(model)
        {
            YesParameterAction = yesAction;
            NoParameterAction = noAction;
            CancelParameterAction = cancelAction;

            var translate = Translation.Engine;
            // With the plain callbacks null, the handlers reach only the ParameterFile callbacks
            // here.
            YesAction = null;
            NoAction = null;
            CancelAction = null;
            YesText = yesText;
            NoText = noText;
            CancelText = cancelText;
            Title = title;
            Text = text;
            ShowCancelButton = cancelButtonVisible;
            ShowNoButton = noButtonVisible;

            CommandHandler.Register(ConfirmCommand, YesClicked);
            CommandHandler.Register(CancelCommand, NoClicked);
            CommandHandler.Register(CloseCommand, CancelClicked);
        }

        /// <summary>
        /// Takes plain callbacks with caller-supplied labels, and the title-taking form chains into
        /// it. The ParameterFile callbacks keep their default null.
        /// </summary>
        public ConfirmationYesNoOverlay(Action yesAction, Action noAction, Action cancelAction, string yesText, string noText, string cancelText, string title, string text, bool noButtonVisible, bool cancelButtonVisible, ConfirmationYesNoOverlayModel model)
            : base(model)
        {
            var translate = Translation.Engine;
            YesAction = yesAction;
            NoAction = noAction;
            CancelAction = cancelAction;
            YesText = yesText;
            NoText = noText;
            CancelText = cancelText;
            Title = title;
            Text = text;
            ShowCancelButton = cancelButtonVisible;
            ShowNoButton = noButtonVisible;

            CommandHandler.Register(ConfirmCommand, YesClicked);
            CommandHandler.Register(CancelCommand, NoClicked);
            CommandHandler.Register(CloseCommand, CancelClicked);
        }


        /// <summary>
        /// The title-taking form shows Yes and No only; its cancel action does nothing.
        /// </summary>
        public ConfirmationYesNoOverlay(Action yesAction, Action noAction, string text, string titel)
            : this(yesAction, noAction, () => { }, Translation.Engine.TranslateString("Yes"), Translation.Engine.TranslateString("No"), Translation.Engine.TranslateString("Cancel"), titel, text, true, false, new ConfirmationYesNoOverlayModel())
        {
        }

        /// <summary>
        /// Without a title, the Cancel button is hidden and cancel does nothing.
        /// </summary>
        public ConfirmationYesNoOverlay(Action yesAction, Action noAction, string text)
            : this(yesAction, noAction, () => { }, text, false, new ConfirmationYesNoOverlayModel())
        {
        }

        /// <summary>
        /// Single-action form; No and Cancel only close the dialog.
        /// </summary>
        public ConfirmationYesNoOverlay(Action yesAction, string text) : this(yesAction, () => { }, () => { }, text, false, new ConfirmationYesNoOverlayModel())
        {
        }

        /// <summary>
        /// Runs the plain callback first and then the parameter callback. If either throws,
        /// OnCloseRequested is not reached and the dialog stays open.
        /// </summary>
        public void YesClicked()
        {
            YesAction?.Invoke();
            // Model.ParameterFile is read when the button is clicked, not at construction, so
            // changes made to the model after the dialog opens are passed on.
            YesParameterAction?.Invoke(Model.ParameterFile);

            // Closing comes last, so callbacks run while the overlay is still open.
            OnCloseRequested();
        }

        /// <summary>
        /// Follows the same order as YesClicked: plain callback, parameter callback, then close.
        /// </summary>
        public void NoClicked()
        {
            NoAction?.Invoke();
            NoParameterAction?.Invoke(Model.ParameterFile);

            OnCloseRequested();
        }

        /// <summary>
        /// Reached through CloseCommand. In the chained forms the cancel callback is a no-op, so
        /// this only closes the dialog.
        /// </summary>
        public void CancelClicked()
        {
            CancelAction?.Invoke();
            CancelParameterAction?.Invoke(Model.ParameterFile);

            OnCloseRequested();
        }
    }
}
