/*
 * Shows a confirmation overlay with a title, header and text supplied by the caller; on confirm it
 * runs the caller's action and then closes.
 */
using System;
using System.Windows.Input;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    public class LicenseAgreeOverlay : OverlayViewModel<object>
    {
        public Action YesAction { get; private set; }
        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public string Title { get; private set; }
        public string Header { get; private set; }
        public string Text { get; private set; }

        public LicenseAgreeOverlay(Action yesAction, string title, string header, string text)
            : base(null)
        {
            var translate = Translation.Engine;
            YesAction = yesAction;
            Title = title;
            Header = header;
            Text = text;

            // Confirm is the only command registered. The action runs before the close, so an
            // exception in it leaves the overlay open, while a null action is simply skipped.
            CommandHandler.Register(ConfirmCommand, YesClicked);
        }

        public void YesClicked()
        {
            YesAction?.Invoke();
            OnCloseRequested();
        }
    }
}
