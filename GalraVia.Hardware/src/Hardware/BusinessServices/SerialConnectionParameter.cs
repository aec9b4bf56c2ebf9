/*
 * Holds the settings for a serial connection as settable properties with no checks: a port name, a
 * baud rate and two caller-supplied lookup delegates.
 */
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.Interfaces;
using GalraVia.Shared.Enums;
using System;
using System.Collections.Generic;

namespace GalraVia.Hardware.BusinessServices
{
    public class SerialConnectionParameter : IConnectionParameter
    {
        public string Port { get; set; }
        /// <summary>
        /// This stays 0 until it is assigned.
        /// </summary>
        public int BaudRate { get; set; }
        public Func<string, string, IDictionary<CommandType, ICommand>> GetElectronicTypeCommands { get; set; }
        public Func<string, string, IElectronicType> GetElectronicType { get; set; }
    }
}
