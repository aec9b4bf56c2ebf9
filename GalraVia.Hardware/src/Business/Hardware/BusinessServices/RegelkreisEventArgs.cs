/*
 * Carries received codes as a string map; it is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class RegelkreisEventArgs : EventArgs
    {
        public Dictionary<string, string> ReceivedCodes { get; set; }
    }
}
