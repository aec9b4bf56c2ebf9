/*
 * Fills an oscilloscope view model from a loaded parameter file. InitModel copies the firmware
 * version, module type, device code and the "A2" parameter into the model. It builds the U2 and U3
 * measurement point lists for the given program mode, preselects the default channels and switches
 * both on. It then returns the same instance it was given. Refresh returns the model unchanged,
 * and neither method reads the state machine.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System;
using System.Linq;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public class OscilloscopeFacade : AbstractBusinessFacade, IOscilloscopeFacade
    {
        DeviceModelService _deviceModelService;

        public OscilloscopeFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, DeviceModelService deviceModelService)
            : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _deviceModelService = deviceModelService;
        }

        public OscilloscopeModel InitModel(OscilloscopeModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model.FirmwareVersion = parameterFile.Firmware.Version.ToString();
            model.ModuleType = parameterFile.Module.ModuleType;
            // The null-conditional gives null when no parameter is named "A2". Otherwise the model
            // gets the nullable-int conversion of the first match's DataValue.
            model.A2Value = parameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.DataValue.ToNullableInt();
            model.DeviceCode = parameterFile.DeviceCode;
            model.MeasurementPointsU2 = new System.Collections.ObjectModel.ObservableCollection<GalraVia.Models.DataModels.MeasurementPointDataModel>(parameterFile.GetMeasurementPoints(programMode, "U2"));
            model.MeasurementPointsU3 = new System.Collections.ObjectModel.ObservableCollection<GalraVia.Models.DataModels.MeasurementPointDataModel>(parameterFile.GetMeasurementPoints(programMode, "U3"));
            // Both defaults come from the U2 list: Id 0 becomes the actual-value point and Id 1
            // the set point. Each stays null when no U2 point has that Id.
            model.ActualValueMeasurementPoint = model.MeasurementPointsU2.Where(x => x.Id == 0).FirstOrDefault();
            model.SetPointMeasurementPoint = model.MeasurementPointsU2.Where(x => x.Id == 1).FirstOrDefault();
            model.IsSetPointChannelActive = true;
            model.IsActualValueChannelActive = true;

            return model;
        }

        /// <summary>
        /// Only the model argument is used.
        /// </summary>
        public OscilloscopeModel Refresh(OscilloscopeModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            return model;
        }
    }
}
