using System.Collections.Generic;
using GalraVia.Shared.Enums;

namespace GalraVia.Entities
{
    /// <summary>
    /// A Command-Object
    /// </summary>
    public class Command : BaseEntity
    {
        public Command()
        {
            Statements = new HashSet<CommandStatement>();
        }

        /// <summary>
        /// Calls this() first, so the Statements set exists before the type and phrase are set.
        /// </summary>
        public Command(CommandType commandType, string commandPhrase) : this()
        {
            CommandType = commandType;
            CommandPhrase = commandPhrase;
        }

        /// <summary>
        /// SmallForState, ShortForState, LongForState, ShortComparePinsOnly, LongComparePinsOnly, Compare
        /// </summary>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// The hex-string for the command
        /// </summary>
        public string CommandPhrase { get; set; }

        // Navigation Properties. For the sake of simplicity, no many-to-many-mapping-table will be used here.
        public virtual ElectronicType ElectronicType { get; set; }

        /// <summary>
        /// Each statement carries its own Order, and the set itself keeps no order.
        /// </summary>
        public virtual ICollection<CommandStatement> Statements { get; set; }
    }
}
