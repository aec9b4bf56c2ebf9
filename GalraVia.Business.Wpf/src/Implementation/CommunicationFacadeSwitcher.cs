/*
 * Keeps the application's single active communication facade and its matching parameter value
 * converter set in static fields, and swaps them between the IO-Link and serial implementations.
 * The first switcher constructed while no facade exists creates the IO-Link pair; later
 * constructions leave the current facade alone but still store their own dependencies.
 * SwitchFacade rebuilds the opposite facade from those stored dependencies, so a switcher must be
 * constructed before SwitchFacade or IsSerialCommunication is used, otherwise the null facade
 * throws. Because the state is static, every switcher and every reader of these fields sees the
 * same facade.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Shared.ValueConverterSets;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public class CommunicationFacadeSwitcher
    {
        /// <summary>
        /// Replaced wholesale by SwitchFacade, so a reference cached before a switch keeps pointing
        /// at the old facade.
        /// </summary>
        public static ISerialCommunicationService CommunicationFacade;
        /// <summary>
        /// Reassigned together with the facade in every branch; only the IO-Link facade receives it
        /// as a constructor argument.
        /// </summary>
        public static IParameterValueConverterSet ParameterValueConverterSet;

        private IUnitOfWorkFactory _transactionFactory;
        private IApplicationServiceContext _applicationServiceContext;
        private IMapper _mapper;
        private ParameterService _parameterService;
        private CommandService _commandService;
        private ElectronicTypeService _electronicTypeService ;
        private ParameterSetService _parameterSetService;
        private StateMachine _stateMachine;
        private SettingsService _settingsService;
        private DeviceModelService _deviceModelService;
        /// <summary>
        /// A second application service context, passed to the facades in the position after the
        /// device model service, separate from the one passed third.
        /// </summary>
        private IApplicationServiceContext _serviceContext;

        public CommunicationFacadeSwitcher(
            IUnitOfWorkFactory transactionFactory,
            IApplicationServiceContext applicationServiceContext,
            IMapper mapper,
            ParameterService parameterService,
            CommandService commandService,
            ElectronicTypeService electronicTypeService,
            ParameterSetService parameterSetService,
            StateMachine stateMachine,
            SettingsService settingsService,
            DeviceModelService deviceModelService,
            IApplicationServiceContext serviceContext)
        {
            // IO-Link is the starting mode; the converter set is created first because the IO-Link
            // facade is built with it.
            if (CommunicationFacade == null)
            {
                ParameterValueConverterSet = new IOLinkParameterValueConverterSet();
                CommunicationFacade = new IOLinkCommunicationFacade(
                    transactionFactory,
                    applicationServiceContext,
                    mapper,
                    parameterService,
                    commandService,
                    electronicTypeService,
                    parameterSetService,
                    stateMachine,
                    settingsService,
                    deviceModelService,
                    serviceContext,
                    ParameterValueConverterSet);
            }

            _transactionFactory = transactionFactory;
            _applicationServiceContext = applicationServiceContext;
            _mapper = mapper;
            _parameterService = parameterService;
            _commandService = commandService;
            _electronicTypeService = electronicTypeService;
            _parameterSetService = parameterSetService;
            _stateMachine = stateMachine;
            _settingsService = settingsService;
            _deviceModelService = deviceModelService;
            _serviceContext = serviceContext;
        }

        public void SwitchFacade()
        {
            // Exact type match: any facade that is not precisely SerialCommunicationFacade,
            // including the IO-Link one, switches to serial, so successive calls alternate
            // IO-Link, serial, IO-Link.
            if (CommunicationFacade.GetType() == typeof(SerialCommunicationFacade))
            {
                ParameterValueConverterSet = new IOLinkParameterValueConverterSet();
                CommunicationFacade = new IOLinkCommunicationFacade(
                    _transactionFactory,
                    _applicationServiceContext,
                    _mapper,
                    _parameterService,
                    _commandService,
                    _electronicTypeService,
                    _parameterSetService,
                    _stateMachine,
                    _settingsService,
                    _deviceModelService,
                    _serviceContext,
                    ParameterValueConverterSet);
            }
            else
            {
                ParameterValueConverterSet = new SerialParameterValueConverterSet();
                CommunicationFacade = new SerialCommunicationFacade(
                    _transactionFactory,
                    _applicationServiceContext,
                    _mapper,
                    _parameterService,
                    _commandService,
                    _electronicTypeService,
                    _parameterSetService,
                    _stateMachine,
                    _settingsService,
                    _deviceModelService,
                    _serviceContext);
            }
        }

        /// <summary>
        /// Static, so it can be read without an instance, but it throws if no switcher has yet been
        /// constructed to set the facade.
        /// </summary>
        public static bool IsSerialCommunication
        {
            get
            {
                return (CommunicationFacade.GetType() == typeof(SerialCommunicationFacade));
            }
        }
    }
}
