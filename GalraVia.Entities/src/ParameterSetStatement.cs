/*
 * Statement belonging to a parameter set, with the set's id and a setpoint flag.
 */
namespace GalraVia.Entities
{
    public class ParameterSetStatement : Statement
    {
        public long ParameterSetId { get; set; }

        public bool IsSetpoint { get; set; }

        //Navigation Properties
        public virtual ParameterSet ParameterSet { get; set; }
    }
}
