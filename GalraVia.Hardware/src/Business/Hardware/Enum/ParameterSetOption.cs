using System;

namespace GalraVia.Business.Hardware.Enum
{
    /// <summary>
    /// Options of a parameter-set write; they are combined and tested with HasFlag.
    /// </summary>
    [Flags]
    public enum ParameterSetOption
    {
        None = 0,
        ChangeSerialNumberOnly = 1,
        ChangeSetpointOptionOnly = 2,
        ResetProcessValues = 4,
        ResetOperationHourCounter = 8
    }
}
