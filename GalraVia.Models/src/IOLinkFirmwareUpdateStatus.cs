using JALVARIO;

namespace GalraVia.Models
{
    /////// <summary>
    ///////     Class containing information about a performed firmware update and its status
    /////// </summary>

    public class IOLinkFirmwareUpdateStatus
    {
        /////// <summary>
        ///////     Last executed step of the update routine
        /////// </summary>

        public string ExecutedState { get; set; }

        /// <summary>
        /// Enum counterpart of ExecutedState; this, not the string, is compared in Equals.
        /// </summary>
        public clsTMGIOLUSBIF20.eFwUpdateState ExecutedStateValue { get; set; }

        /////// <summary>
        ///////     Next step of the update routine, indicating the last command of the sequence
        /////// </summary>

        public string NextState { get; set; }

        /////// <summary>
        ///////     Returned value by the last blob function
        /////// </summary>

        public string BlobReturnValue { get; set; }

        /////// <summary>
        ///////     Returned value by the last dll function
        /////// </summary>

        public string DllReturnValue { get; set; }

        /////// <summary>
        ///////     Error code returned by the device during the execution of a command
        /////// </summary>

        public string ErrorCode { get; set; }

        /////// <summary>
        ///////     Additional error code returned by the device during the execution of a
        /////// command
        /////// </summary>

        public string AdditionalCode { get; set; }

        /////// <summary>
        ///////     Result value returned by the firmware update
        /////// </summary>

        public string UpdateReturnValue { get; set; }

        /////// <summary>
        ///////     Progress of the firmware update in percent
        /////// </summary>

        public byte PercentComplete { get; set; }

        /// <summary>
        /// Prefers the update result over the blob result. Example: update "FWUPDATE_RET_OK" with
        /// blob "BLOB_RET_OK" gives "OK", but any update code other than "FWUPDATE_RET_OK" is
        /// returned as is, even when the blob code also failed.
        /// </summary>
        public string UnifiedReturnValue => UpdateReturnValue != "FWUPDATE_RET_OK" ? UpdateReturnValue : BlobReturnValue != "BLOB_RET_OK" ? BlobReturnValue : "OK";

        public override bool Equals(object obj)
        {
            // The "is" check also rejects null, so the cast below never yields null.
            if (obj == null || !(obj is IOLinkFirmwareUpdateStatus))
                return false;


            var o = obj as IOLinkFirmwareUpdateStatus;

            // ExecutedState and NextState are left out, so two statuses that differ only in those
            // strings count as equal. GetHashCode is not overridden, so equal objects may hash
            // differently in sets and dictionaries.
            if (o.ExecutedStateValue == ExecutedStateValue &&
                o.AdditionalCode == AdditionalCode &&
                o.BlobReturnValue == BlobReturnValue &&
                o.DllReturnValue == DllReturnValue &&
                o.ErrorCode == ErrorCode &&
                o.UpdateReturnValue == UpdateReturnValue &&
                o.PercentComplete == PercentComplete)
                return true;
            return false;
        }
    }
}
