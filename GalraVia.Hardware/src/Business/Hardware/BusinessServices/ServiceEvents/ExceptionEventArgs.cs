/*
 * Wraps an exception for event handlers; it is fixed at construction because the setter is
 * private.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices.ServiceEvents
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
