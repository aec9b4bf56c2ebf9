/*
 * Reports changed parameters for a device named by article name and serial number; Clear lets the
 * raiser signal that shown values should be dropped.
 */
using GalraVia.Hardware.Interfaces;
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class ParameterValuesChangedEventArgs : EventArgs
    {
        public ParameterValuesChangedEventArgs()
        {
            // Created empty so handlers can add to or iterate the list without a null check,
            // unless a caller assigns null.
            ParameterList = new List<IParameter>();
        }
        public string ArticleName { get; set; }
        public string SerialNumber { get; set; }
        public List<IParameter> ParameterList { get; set; }

        public bool Clear { get; set; }
    }
}
