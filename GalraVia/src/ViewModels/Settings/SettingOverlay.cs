/*
 * Initialize fills a new SettingsModel through the settings facade. Confirm saves it and then
 * leaves, while cancel leaves without saving. Leaving shows the requesting overlay type again, or
 * closes this overlay when no requester was given.
 */
using System;
using System.Windows.Input;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.Settings;
using GalraVia.Wpf.Internal;
using Ninject;

namespace GalraVia.Wpf.ViewModels.Settings
{
    /// <summary>
    /// The stored settings (device interfaces, paths, device search at start) for editing; confirm
    /// saves them. An overlay that asked for the settings is shown again afterwards.
    /// </summary>
    public class SettingOverlay : OverlayViewModel<SettingsModel>
    {
        /// <summary>
        /// Null when the overlay was opened without a requester, which makes Leave just close it.
        /// </summary>
        private readonly Type _requester;

        [Inject]
        private ISettingsFacade SettingsFacade { get; set; }

        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();

        public SettingOverlay() : this(null)
        {
        }

        public SettingOverlay(Type requester) : base(null)
        {
            _requester = requester;

            CommandHandler.Register(ConfirmCommand, OnConfirm);
            CommandHandler.Register(CancelCommand, Leave);
        }

        public override void Initialize()
        {
            // Each Initialize starts from a fresh model, so edits dropped by cancel do not carry
            // over.
            Model = new SettingsModel();
            SettingsFacade.FillModel(Model);
        }

        private void OnConfirm()
        {
            // Saved before Leave, so the save completes before the view changes.
            SettingsFacade.Save(Model);
            Leave();
        }

        private void Leave()
        {
            if (_requester != null)
            {
                RequestLast(_requester);
            }
            else
            {
                OnCloseRequested();
            }
        }
    }
}
