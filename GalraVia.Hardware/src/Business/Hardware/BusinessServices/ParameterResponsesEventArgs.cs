/*
 * Carries a string-to-string map of parameter responses; it is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class ParameterResponsesEventArgs : EventArgs
    {
        public Dictionary<string, string> ParameterResponses { get; set; }
    }
}
