using System.Collections.Generic;
using System.Windows.Input;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using Ninject;

namespace GalraVia.Wpf.ViewModels
{
    /// <summary>
    /// Device page content for the error and error-reaction groups: the error reactions the
    /// catalogue knows, with the reactions each error allows.
    /// </summary>
    public class ErrorReaction : ScreenViewModel<List<GalraVia.Entities.ErrorReaction>>
    {
        [Inject]
        private IErrorReactionFacade ErrorReactionFacade { get; set; }

        public event ActionRequestedEventHandler ActionRequested;

        public static ICommand CancelCommand => GetResource<ICommand>();

        public ErrorReaction(ControlType controlType)
        {
            ControlType = controlType;

            CommandHandler.Register(CancelCommand, () => ActionRequested?.Invoke(this, new ActionRequestedEventArgs(ActionType.Close)));
        }

        public ControlType ControlType { get; private set; }

        public override void Initialize()
        {
            Model = ErrorReactionFacade.GetAll();
        }
    }
}
