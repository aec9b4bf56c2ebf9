namespace GalraVia.Entities
{
    /// <summary>
    /// A base command statement.
    /// </summary>
    public abstract class Statement : BaseEntity
    {
        /// <summary>
        /// The order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// The parameter name.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// The value for the request.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Does the statement contains an answer. (Answer or value)
        /// </summary>
        public bool HasAnswer { get; set; }

        /// <summary>
        /// The expected answer for the statement.
        /// </summary>
        public string ExpectedAnswer { get; set; }

        /// <summary>
        /// Has the firmware a custom value for the request. (In case you need this, be careful, when this is used.)
        /// </summary>
        public bool HasCustomValue { get; set; }

        /// <summary>
        /// The wait time between statements.
        /// </summary>
        public int? WaitTime { get; set; }

        /// <summary>
        /// The navigation property for Parameter.
        /// </summary>
        public virtual Parameter Parameter { get; set; }
    }
}
