/*
 * Snapshot of connection and device status for subscribers, with equality based on a chosen subset
 * of its fields.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class StatusValuesChangedEventArgs : EventArgs
    {
        public StatusValuesChangedEventArgs()
        {
            // Five strings start empty; HW_ID_Key, U11 and U15 start null, which string
            // concatenation in GetHashCode treats as empty.
            ConnectedPortName = string.Empty;
            ElectronicName = string.Empty;
            ElectronicVersion = string.Empty;
            ErrorCode = string.Empty;
            DeviceState = string.Empty;
        }

        public bool IsConnected { get; set; }
        public bool IsIOLinkDevice { get; set; }
        public int DeviceId { get; set; }
        public int VendorId { get; set; }
        public int ConnectedPortSpeed { get; set; }
        public string ConnectedPortName { get; set; }
        public string HW_ID_Key { get; set; }
        public string ElectronicName { get; set; }
        public string ElectronicVersion { get; set; }
        public string ErrorCode { get; set; }
        public string DeviceState { get; set; }
        public string U11 { get; set; }
        public string U15 { get; set; }

        /// <summary>
        /// Two instances are equal when their GetHashCode results match, so equality follows
        /// exactly the fields hashed there.
        /// </summary>
        public override bool Equals(object obj)
        {
            var check = obj is StatusValuesChangedEventArgs;
            if (!check)
                return false;

            int compareValue = (obj as StatusValuesChangedEventArgs).GetHashCode();
            int myValue = this.GetHashCode();
            return compareValue == myValue;
        }

        public override int GetHashCode()
        {
            // Joins the text of IsConnected, port speed, port name, electronic name and version,
            // device state, error code, U11 and U15, then hashes that string. IsIOLinkDevice,
            // DeviceId, VendorId and HW_ID_Key play no part; a change to DeviceId alone leaves
            // both the hash and equality unchanged.
            return (this.IsConnected.ToString() + this.ConnectedPortSpeed.ToString() + this.ConnectedPortName + this.ElectronicName + this.ElectronicVersion + this.DeviceState + this.ErrorCode + this.U11 + this.U15).GetHashCode();
        }
    }
}
