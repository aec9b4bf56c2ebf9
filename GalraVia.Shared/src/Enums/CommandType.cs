/*
 * Device command kinds identified by fixed integers from 0 to 42, with no aliases. Since the
 * numbers are stored, existing members keep their numbers and a new kind takes the next free one.
 */
namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Device command kinds; the numbers are stored in the database (Command.CommandType).
    /// Get is built from the parameter names and is never stored.
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Zero is the default of an unset CommandType, so an uninitialized value reads as Get.
        /// </summary>
        Get = 0,
        SaveAsDefault = 1,
        ActualErrors = 2,
        ActualTemperature = 3,
        ActualUnitRunHours = 4,
        ActualUnitRunMinutes = 5,
        ActualVoltage = 6,
        ActualVoltageLoad = 7,
        ArticleName = 8,
        Calibration = 9,
        CheckSumParameter = 10,
        Checksum = 11,
        DeactivateRegelkreis = 12,
        DeviceNumber = 13,
        DeviceState = 14,
        DisableValve = 15,
        EnableValve = 16,
        EnterOscilloscopeMode = 17,
        ExitOscilloscopeMode = 18,
        FaultAck = 19,
        LoadFactorySettings = 20,
        LockParameter = 21,
        MaxActualInlet = 22,
        MaxActualTemperature = 23,
        MinActualInlet = 24,
        MinActualTemperature = 25,
        OscilloscopCurrentSpeed = 26,
        OscilloscopUnitSignal = 27,
        PwmParameters = 28,
        ReadAnalogValue = 29,
        ReadCalibrationDataPosition = 30,
        RecalculateActualValues = 31,
        ResetParameterToDefault = 32,
        ResetValve = 33,
        SendArticleName = 34,
        SendSerialNumber = 35,
        SendServiceFile = 36,
        SendValuesContinuously = 37,
        TemperatureMax = 38,
        UnlockParameter = 39,
        VoltageMax = 40,
        WriteClockData = 41,
        /// <summary>
        /// Enum.ToObject and casts accept any int, so a stored number above 42 still becomes a
        /// CommandType without error.
        /// </summary>
        WriteParametersToEeprom = 42
    }
}
