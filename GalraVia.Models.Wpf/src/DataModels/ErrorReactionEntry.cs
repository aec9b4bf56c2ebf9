using GalraVia.Models.Wpf.Parameters;

namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// The reaction configured for one error code; acknowledgement and reaction are chosen from
    /// named values.
    /// </summary>
    public class ErrorReactionEntry
    {
        public int ErrorCode { get; set; }
        public NamedValue<int> AutoAcknowledge { get; set; }
        public NamedValue<int> ReactionType { get; set; }
    }
}
