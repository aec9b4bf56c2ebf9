/*
 * Runs the terminal screen. Each entry added to the shared model's command log is sent to the
 * device through the active communication facade, and the returned answer is stored on the model.
 * Initialize takes the model from the state machine and subscribes to the log; Dispose removes
 * that subscription. If no device is connected when initialization completes, the screen goes
 * back, and the close command returns to the last device page.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using Ninject;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.Terminalmode;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.Terminalmode
{
    public class Terminalmode : ScreenViewModel<TerminalmodeModel>
    {
        [Inject]
        private ITerminalmodeFacade TerminalmodeFacade { get; set; }
        [Inject]
        private StateMachine StateMachine { get; set; }
        [Inject]
        private ISerialCommunicationService SerialCommunicationFacade { get; set; }

        public static ICommand CloseTerminalCommand => GetResource<ICommand>();

        public Terminalmode()
        {
            CommandHandler.Register(CloseTerminalCommand, CloseTerminal);
        }

        public override void Initialize()
        {
            Model = StateMachine.GetScreenModel<TerminalmodeModel>();
            Model.CommandLog.CollectionChanged += CommandLog_CollectionChanged;
        }

        private void CommandLog_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions send commands; removals, replacements, moves and resets are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                CommandReceived(e);
            }
        }

        public override void InitializeComplete()
        {
            if (!StateMachine.ParameterFile.IsConnected)
            {
                GoBack();
            }

            base.InitializeComplete();
        }

        public void CloseTerminal()
        {
            RequestLast<DevicePage>();
        }

        public void CommandReceived(NotifyCollectionChangedEventArgs e)
        {
            Model.CommandAnswer = String.Empty;
            // Only the first new item is sent, so a change that adds several items sends one
            // command. The send is synchronous, and the answer is cleared first, so a send that
            // throws leaves it empty.
            var result = CommunicationFacadeSwitcher.CommunicationFacade.SendCommand(e.NewItems[0].ToString());
            Model.CommandAnswer = result;
        }

        protected override void Dispose(bool isDisposing)
        {
            Model.CommandLog.CollectionChanged -= CommandLog_CollectionChanged;

            base.Dispose(isDisposing);
        }
    }
}
