/*
 * Holds an error code with its name, description and flags saying which reactions are approved for
 * it.
 */
namespace GalraVia.Entities
{
    public class ErrorReaction : BaseEntity
    {
        public ErrorReaction()
        {
        }

        public int ErrorCode { get; set; }
        public string ErrorName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// True when at least one of the seven approval flags is set, false only when all of them
        /// are false.
        /// </summary>
        public bool IsAnythingApproved => NoneApproved || LoggingApproved || WarningApproved || DisableApproved || HoldApproved || InitApproved || AutoAckApproved;
        public bool NoneApproved { get; set; }
        public bool LoggingApproved { get; set; }
        public bool WarningApproved { get; set; }
        public bool DisableApproved { get; set; }
        public bool HoldApproved { get; set; }
        public bool InitApproved { get; set; }
        public bool AutoAckApproved { get; set; }
    }
}
