namespace GalraVia.Entities
{
    /// <summary>
    /// A parameter statement for parameter commands.
    /// </summary>
    public class ParameterStatement : Statement
    {
        /// <summary>
        /// The parameter id.
        /// </summary>
        public long ParameterId { get; set; }
    }
}
