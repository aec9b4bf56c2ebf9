/*
 * Drives the firmware update overlay. Initialize takes the shared screen model from the state
 * machine, clears its progress, status and error fields, and hides all three buttons. Those
 * visibility flags also decide whether Cancel, Retry and OK can run. Retry resets the model the
 * same way and asks the communication facade to run the update again; a password request from the
 * state machine ends in the same retry once a password is confirmed. OK closes the overlay,
 * switches the program to user mode and reads all device parameters behind a busy indicator that
 * stops when loading completes.
 */
using System;
using LanriRen.QUALARO.Wpf;
using Commands = LanriRen.QUALARO.Wpf.Commands;
using System.Windows.Input;
using GalraVia.Business.Wpf.Implementation;
using Ninject;
using GalraVia.Business.Wpf;
using GalraVia.Wpf.Internal;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Shared.Enums;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    public class FirmwareupdateOverlay : OverlayViewModel<FirmwareupdateOverlayModel>
    {
        public static ICommand RetryCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();
        public static ICommand OKCommand => GetResource<ICommand>();

        [Inject]
        private StateMachine StateMachine { get; set; }

        /// <summary>
        /// Static so that a newly initialized overlay can detach the handler its predecessor
        /// attached; it always holds the delegate attached last.
        /// </summary>
        private static EventHandler _passwordHandler;

        /// <summary>
        /// No model is passed to the base; Initialize loads it from the state machine, and the
        /// command conditions below read it.
        /// </summary>
        public FirmwareupdateOverlay() : base(null)
        {
            CommandHandler.Register(CancelCommand, base.OnCloseRequested, CanReturnToPrevious);
            CommandHandler.Register(RetryCommand, OnRetryRequested, CanRetry);
            CommandHandler.Register(OKCommand, OnOkRequested, CanOk);
        }

        public override void Initialize()
        {
            Model = StateMachine.GetScreenModel<FirmwareupdateOverlayModel>();
            Model.UpdateStatusses.Clear();
            Model.CurrentPercentageNumber = 0;
            Model.CurrentUpdateStatus = "";
            Model.CancelButtonVisible = false;
            Model.OkButtonVisible = false;
            Model.RetryButtonVisible = false;
            Model.ErrorHasOccured = false;
            Model.ErrorMessage = "";
            Model.ErrorStep = "";
            // Initialize runs again on every retry and for every status overlay opened on the same
            // update, while replaced overlays stay alive: only the newest one's handler is attached.
            StateMachine.FirmwarePasswordRequested -= _passwordHandler;
            _passwordHandler = OnFirmwarePasswordRequested;
            StateMachine.FirmwarePasswordRequested += _passwordHandler;
        }

        /// <summary>
        /// At the update's password step: a firmware password the device accepts runs the update
        /// again with it; otherwise retry and cancel stay.
        /// </summary>
        private void OnFirmwarePasswordRequested(object sender, EventArgs e)
        {
            Commands.BusyIndicator.InvokeOnMainDispatcher(() =>
            {
                if (PasswordRequester.ShowFirmwarePassword().PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.OK)
                {
                    OnRetryRequested();
                }
            });
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            // Removes this instance's handler: a new delegate of the same method and instance
            // equals the one stored in _passwordHandler.
            StateMachine.FirmwarePasswordRequested -= OnFirmwarePasswordRequested;
        }

        public void OnRetryRequested()
        {
            Initialize();
            ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).RetryFirmwareUpdate();
        }

        public void OnOkRequested()
        {
            base.OnCloseRequested();
            Commands.BusyIndicator.Start();
            StateMachine.ProgramMode = ProgramMode.User;
            // The handler is attached before the read starts, so a read that completes at once
            // still stops the busy indicator.
            CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += OnDataLoadingCompleted;
            CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync();
        }

        private void OnDataLoadingCompleted(object sender, EventArgs args)
        {
            // Detaching first makes the handler one-shot, so each OK press stops the busy
            // indicator once.
            CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted -= OnDataLoadingCompleted;
            Commands.BusyIndicator.Stop();
        }

        #region command conditions
        /// <summary>
        /// Each command can run only while its button is shown, and Initialize hides all three.
        /// </summary>
        private bool CanReturnToPrevious() => Model.CancelButtonVisible;
        private bool CanRetry() => Model.RetryButtonVisible;
        private bool CanOk() => Model.OkButtonVisible;
        #endregion
    }
}
