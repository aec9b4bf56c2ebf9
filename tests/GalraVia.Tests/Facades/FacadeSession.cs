using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Shared.Resources;
using GalraVia.Tests.Business;
using GalraVia.Tests.Data;
using GalraVia.Tests.Serial;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Translation;
using Xunit;

namespace GalraVia.Tests.Facades
{
    /// <summary>
    /// The facades keep the active communication facade, the mapper and the serial port list in
    /// static fields: these tests run alone, after the parallel ones.
    /// </summary>
    [CollectionDefinition("Facades", DisableParallelization = true)]
    public class FacadesCollection
    {
    }

    /// <summary>
    /// A program session as the desktop part builds it: the kernel from its BusinessModule with
    /// settings in a temporary folder, the shipped catalogue as the database, the boot, the state
    /// machine, and the serial facade chosen through CommunicationFacadeSwitcher.
    /// </summary>
    public abstract class FacadeSession : DataTestBase, IDisposable
    {
        private readonly BusinessKernel _business;

        protected FacadeSession()
        {
            var engine = new TranslationEngine(new ResourceProvider());
            engine.SetCulture(new CultureInfo("de-DE"));
            LanriRen.QUALARO.Shared.Translation.Translation.Engine = engine;
            // The program initializes the static mapper once per process; every session here is
            // a new program start.
            AutoMapper.Mapper.Reset();
            _business = new BusinessKernel(null, new GalraVia.Business.Wpf.BusinessModule());
            File.Copy(LoadCatalogue(), Path.Combine(_business.Folder, "GalraVia.db"));
            Get<IBootstrapper>().Boot();
            StateMachine = Get<StateMachine>();

            CommunicationFacadeSwitcher.CommunicationFacade = null;
            Get<CommunicationFacadeSwitcher>().SwitchFacade();
            Facade = (SerialCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade;

            // The facade's own handler of DataLoadingCompleted stops the busy indicator, a WPF
            // call that cannot run here; every other handler stays as the facade wired it.
            Service = (SerialCommunicationService)typeof(SerialCommunicationFacade)
                .GetField("_serialCommunicationService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Facade);
            Service.DataLoadingCompleted -= (EventHandler<DataLoadingCompleteEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<DataLoadingCompleteEventArgs>),
                Facade, typeof(SerialCommunicationFacade).GetMethod("OnDataLoadingCompleted", BindingFlags.NonPublic | BindingFlags.Instance));
        }

        protected StateMachine StateMachine { get; }

        protected SerialCommunicationFacade Facade { get; }

        protected SerialCommunicationService Service { get; }

        protected string SessionFolder => _business.Folder;

        protected T Get<T>() => _business.Get<T>();

        public new void Dispose()
        {
            Facade.Disconnect();
            _business.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// The start screen's connect: the device search, then Start with the port and rate the
        /// chooser lists.
        /// </summary>
        internal void Connect(SerialDevice device)
        {
            var searchEnded = Search(device);
            var devices = StateMachine.GetScreenModel<ChooseConnectedDevicesModel>().ConnectedDevices;
            Assert.True(SpinWait.SpinUntil(() => devices.Count > 0, 20000));
            Assert.True(searchEnded.Wait(20000));

            Facade.Start(devices[0].ConnectedAtPort, devices[0].ConnectedBaudRate, null, null);
            Assert.True(SpinWait.SpinUntil(() => StateMachine.IsDeviceConnected, 20000));
        }

        /// <summary>
        /// The device search on the interfaces of the settings, where only the stand-in's line is
        /// active; the event is set when the search has ended.
        /// </summary>
        internal ManualResetEventSlim Search(SerialDevice device)
        {
            var settingsService = Get<SettingsService>();
            var settings = settingsService.Load();
            settings.DeviceInterfaces = SerialPort.GetPortNames().Select(x => new SettingDeviceInterfaceSaveDataModel { Name = x }).ToList();
            settings.DeviceInterfaces.Insert(0, new SettingDeviceInterfaceSaveDataModel { Name = device.Port, Activated = true, Position = 0 });
            settingsService.Save(settings);

            var searchEnded = new ManualResetEventSlim();
            Service.StatusValuesUpdated += (s, e) =>
            {
                if (!e.IsConnected)
                {
                    searchEnded.Set();
                }
            };
            Facade.SearchDevices();
            return searchEnded;
        }
    }
}
