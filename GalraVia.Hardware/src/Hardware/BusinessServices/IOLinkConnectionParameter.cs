/*
 * Holds the settings for an IO-Link connection as plain settable properties with no checks. It
 * also carries two lookup delegates that the caller must supply.
 */
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.Interfaces;
using GalraVia.Shared.Enums;
using System;
using System.Collections.Generic;

namespace GalraVia.Hardware.BusinessServices
{
    public class IOLinkConnectionParameter : IConnectionParameter
    {
        public string VendorId { get; set; }
        public string DeviceId { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Both delegates take two strings, and either one stays null until it is assigned.
        /// </summary>
        public Func<string, string, IDictionary<CommandType, ICommand>> GetElectronicTypeCommands { get; set; }
        public Func<string, string, IElectronicType> GetElectronicType { get; set; }
    }
}
