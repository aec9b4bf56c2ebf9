/*
 * Bundles device identity, the electronic type, and two maps keyed by string: values as text and
 * integer error codes; both maps start null.
 */
using GalraVia.Hardware.Interfaces;
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class ParameterValuesEventArgs : EventArgs
    {
        public string ArticleName { get; set; }
        public string SerialNumber { get; set; }
        public IElectronicType Electronic { get; set; }

        public Dictionary<string, string> ParameterValues { get; set; }
        public Dictionary<string, int> ParameterErrors { get; set; }
    }
}
