/*
 * Carries a service-file exchange: the command and raw text, received codes, text and parsed
 * statements. OriginalCmd and Raw can only be set inside this assembly.
 */
using GalraVia.Business.Hardware.Interfaces;
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class ServiceFileEventArgs : EventArgs
    {
        public string OriginalCmd { get; internal set; }
        public string Raw { get; internal set; }
        public Dictionary<string, string> ReceivedCodes { get; set; }
        public string Text { get; set; }
        public IEnumerable<IStatement> Statements { get; set; }
    }

}
