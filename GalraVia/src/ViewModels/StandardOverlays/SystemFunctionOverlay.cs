/*
 * Backs a general three-button overlay. The constructor copies the texts, icons, button visibility
 * flags and plain callbacks from its arguments, and the model goes to the base. Each command runs
 * its plain callback, then its ParameterFile callback with the model's parameter file, then closes
 * the overlay; a null callback is skipped.
 */
using System;
using System.Windows.Input;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    public class SystemFunctionOverlay : OverlayViewModel<SystemFunctionOverlayModel>
    {
        public Action YesAction { get; private set; }
        public Action NoAction { get; private set; }
        public Action CancelAction { get; private set; }
        public Action<ParameterFile> YesParameterAction { get; private set; }
        public Action<ParameterFile> NoParameterAction { get; private set; }
        public Action<ParameterFile> CancelParameterAction { get; private set; }
        public string YesText { get; private set; }
        public string NoText { get; private set; }
        public string CancelText { get; private set; }
        public string Title { get; private set; }
        public string TopHeader { get; private set; }
        public string TopText { get; private set; }
        public string BottomHeader { get; private set; }
        public string BottomText { get; private set; }
        public string TopIcon { get; private set; }
        public string BottomIcon { get; private set; }

        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();
        /// <summary>
        /// These flags don't gate the commands, which are registered below without conditions.
        /// </summary>
        public bool ShowCancelButton { get; private set; }
        public bool ShowNoButton { get; private set; }


        public static ICommand CloseCommand => GetResource<ICommand>();

        public SystemFunctionOverlay(Action yesAction, Action noAction, Action cancelAction, string yesText, string noText, string cancelText, string title, string topHeader, string topText, string topIcon, string bottomHeader, string bottomText, string bottomIcon, bool noButtonVisible, bool cancelButtonVisible, SystemFunctionOverlayModel model)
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
            TopHeader = topHeader;
            TopText = topText;
            TopIcon = topIcon;
            BottomHeader = bottomHeader;
            BottomText = bottomText;
            BottomIcon = bottomIcon;
            ShowCancelButton = cancelButtonVisible;
            ShowNoButton = noButtonVisible;

            CommandHandler.Register(ConfirmCommand, YesClicked);
            // CancelCommand runs the No path and CloseCommand runs the Cancel path, so a command's
            // name differs from the callback it triggers.
            CommandHandler.Register(CancelCommand, NoClicked);
            CommandHandler.Register(CloseCommand, CancelClicked);
        }

        public void YesClicked()
        {
            // The plain callback runs before the parameter callback; if either throws, the overlay
            // doesn't close.
            YesAction?.Invoke();
            // The null-conditional call skips evaluating Model.ParameterFile when no callback is
            // set, so a model is needed only in that case.
            YesParameterAction?.Invoke(Model.ParameterFile);

            OnCloseRequested();
        }

        public void NoClicked()
        {
            NoAction?.Invoke();
            // Same order as YesClicked: plain callback, then parameter callback, then close.
            NoParameterAction?.Invoke(Model.ParameterFile);

            OnCloseRequested();
        }

        public void CancelClicked()
        {
            CancelAction?.Invoke();
            // Reached through CloseCommand, not CancelCommand.
            CancelParameterAction?.Invoke(Model.ParameterFile);

            OnCloseRequested();
        }
    }
}
