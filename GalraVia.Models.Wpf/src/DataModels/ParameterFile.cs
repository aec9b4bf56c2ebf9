using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraVia.Models.DataModels;
using GalraVia.Models.Wpf.DevicePages;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.SharedModels;

namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// The open parameter set: the device it belongs to, its parameters and the values as they
    /// stand in the file (FileDataParameter). Offline the loaded values of the parameters are the
    /// file values, online they are the values read from the device.
    /// </summary>
    public class ParameterFile
    {
        public ParameterFile()
        {
            FileErrorReactions = new List<ErrorReactionData>();
            FileProductionErrorReactions = new List<ErrorReactionData>();
        }

        #region Properties

        /// <summary>
        /// Null until the parameters have been filled from the catalogue.
        /// </summary>
        public List<ParameterModel> Parameters { get; set; }

        /// <summary>
        /// Parameter name to value as stored in the file.
        /// </summary>
        public IDictionary<string, string> FileDataParameter { get; set; }

        public FileInfo Filename { get; set; }
        public Firmware Firmware { get; set; }
        public Module Module { get; set; }
        public string DeviceCode { get; set; }
        public int DeviceId { get; set; }
        public int VendorId { get; set; }
        public bool IsIOLinkDevice { get; set; }
        public bool IsConnected { get; set; }
        public int ConnectedBaudRate { get; set; }
        public string ConnectedComPort { get; set; }

        /// <summary>
        /// Communication message key of the device, e.g. "_U15_3".
        /// </summary>
        public string ErrorMessage { get; set; }

        public List<ErrorReactionData> FileErrorReactions { get; set; }
        public List<ErrorReactionData> FileProductionErrorReactions { get; set; }
        public ErrorReactionModel ErrorReactionModel { get; set; }
        public ErrorReactionModel ProductionErrorReactionModel { get; set; }
        public ProgramMode? ProgramMode { get; set; }
        public long? CustomerAreaId { get; set; }
        public string CustomerAreaName { get; set; }

        /// <summary>
        /// Set when values were sent to the valve but not yet stored there permanently.
        /// </summary>
        public bool HasSaveToValve { get; set; }

        public bool PIDStatus { get; set; }

        /// <summary>
        /// "0" disabled, "1" enabled, "2" not available.
        /// </summary>
        public string DeviceState { get; set; }

        /// <summary>
        /// True when the set has a file name, i.e. it was opened from or saved to a file.
        /// </summary>
        public bool IsLoaded => Filename != null;

        /// <summary>
        /// True when connected and any parameter differs from the value read from the device.
        /// </summary>
        public bool HasParametersDifferentFromValve => IsConnected && Parameters != null && Parameters.Any(x => x.HasDifferentValues);

        #endregion

        #region Methods

        /// <summary>
        /// Takes the given values over as the file's values after a save. Offline they also become
        /// the loaded values of those parameters, so the parameters count as unchanged.
        /// </summary>
        public void AcceptValues(IDictionary<string, string> values, bool isOnline)
        {
            if (FileDataParameter == null)
            {
                FileDataParameter = new Dictionary<string, string>();
            }

            foreach (var value in values)
            {
                FileDataParameter[value.Key] = value.Value;
            }

            if (!isOnline && Parameters != null)
            {
                foreach (var parameter in Parameters.Where(x => values.ContainsKey(x.Name)))
                {
                    parameter.LoadedValue = parameter.Value;
                }
            }
        }

        /// <summary>
        /// True when a parameter that a file saved in the given mode holds has no value in the file
        /// or a value other than its current one; a customer area mode save is of the given area.
        /// </summary>
        public bool IsDirty(ProgramMode programMode, long customerAreaId)
        {
            if (Parameters == null)
            {
                return false;
            }

            var parameters = Parameters.Where(x => x.SaveToFile);
            if (programMode == global::GalraVia.Shared.Enums.ProgramMode.CustomerArea)
            {
                parameters = parameters.Concat(Parameters.Where(x => x.GalraViaSaveProdCustomFile && x.CustomerAreaIds != null && x.CustomerAreaIds.Contains(customerAreaId)));
            }
            if (programMode == global::GalraVia.Shared.Enums.ProgramMode.Diagnose)
            {
                parameters = parameters.Concat(Parameters.Where(x => x.GalraViaSaveIdentFile || x.SaveToProductionFile));
            }

            return parameters.Any(x => FileDataParameter == null
                                       || !FileDataParameter.TryGetValue(x.Name, out string fileValue)
                                       || fileValue != x.DataValue?.ToString().Replace("\0", ""));
        }

        /// <summary>
        /// The measurement points offered by the range parameter of that name (e.g. "U2", or
        /// "3516" on IO-Link) that the program mode may see; empty when there is no such range
        /// parameter.
        /// </summary>
        public IEnumerable<MeasurementPointDataModel> GetMeasurementPoints(ProgramMode programMode, string parameterName)
        {
            var rangeParameter = Parameters?.FirstOrDefault(x => x.Name == parameterName) as RangeParameterModel;
            if (rangeParameter == null)
            {
                return new List<MeasurementPointDataModel>();
            }

            return rangeParameter.GetCompleteRange()
                                 .Where(x => GetRight(x, programMode) > GalraViaRightsEnum.ReadOnly)
                                 .Select(x => new MeasurementPointDataModel() { Id = x.Value, Text = x.Name, ToolTip = x.AdditionalText })
                                 .ToList();
        }

        public IList<string> GetMeasurementPointsText(ProgramMode programMode, string parameterName)
        {
            return GetMeasurementPoints(programMode, parameterName).Select(x => x.Text).ToList();
        }

        /// <summary>
        /// Resets the set to an empty, unconnected one.
        /// </summary>
        public void Clear()
        {
            Parameters = null;
            FileDataParameter = null;
            Filename = null;
            Firmware = null;
            Module = null;
            DeviceCode = null;
            DeviceId = 0;
            VendorId = 0;
            IsIOLinkDevice = false;
            IsConnected = false;
            ConnectedBaudRate = 0;
            ConnectedComPort = null;
            ErrorMessage = null;
            FileErrorReactions = new List<ErrorReactionData>();
            FileProductionErrorReactions = new List<ErrorReactionData>();
            ErrorReactionModel = null;
            ProductionErrorReactionModel = null;
            ProgramMode = null;
            CustomerAreaId = null;
            CustomerAreaName = null;
            HasSaveToValve = false;
            PIDStatus = false;
            DeviceState = null;
        }

        /// <summary>
        /// The right of the column that belongs to the mode; any other mode uses the user column.
        /// </summary>
        private static GalraViaRightsEnum GetRight(NamedValue<double> value, ProgramMode programMode)
        {
            if (programMode == global::GalraVia.Shared.Enums.ProgramMode.GalraViaDeveloper)
                return value.GalraViaDeveloper;
            if (programMode == global::GalraVia.Shared.Enums.ProgramMode.GalraViaExpert)
                return value.GalraViaExpert;
            if (programMode == global::GalraVia.Shared.Enums.ProgramMode.GalraViaService)
                return value.GalraViaService;

            return value.GalraViaUser;
        }

        #endregion
    }
}
