/*
 * Carries a message key and its parameters to event handlers; the constructor leaves ClearMessages
 * false.
 */
using System;

namespace GalraVia.Business.Hardware
{
    public class MessageEventArgs : EventArgs
    {
        public string Key { get; set; }
        public object[] Parameters { get; set; }
        /// <summary>
        /// With no extra arguments, Parameters becomes an empty array, not null.
        /// </summary>
        public MessageEventArgs(string key, params object[] parameters)
        {
            Parameters = parameters;
            Key = key;
        }

        public bool ClearMessages { get; set; }
    }
}
