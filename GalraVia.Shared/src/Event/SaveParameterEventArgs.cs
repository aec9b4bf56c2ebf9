using System;

namespace GalraVia.Shared.Event
{
    /// <summary>
    /// Raised when an edited parameter is to be sent to the device; the parameter model is held
    /// as object because its type lives in a higher layer.
    /// </summary>
    public class SaveParameterEventArgs : EventArgs
    {
        public SaveParameterEventArgs(object parameterModel)
        {
            ParameterModel = parameterModel;
        }

        public object ParameterModel { get; }
    }
}
