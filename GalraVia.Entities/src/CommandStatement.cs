namespace GalraVia.Entities
{
    /// <summary>
    /// A command statement.
    /// </summary>
    public class CommandStatement : Statement
    {
        /// <summary>
        /// Foreign key for Command, which must match the navigation property below.
        /// </summary>
        public long CommandId { get; set; }

        public virtual Command Command { get; set; }
    }
}
