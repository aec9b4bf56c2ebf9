/*
 * Join row linking one electronic type to one parameter group by their two ids and navigation
 * properties.
 */
namespace GalraVia.Entities
{
    public class ElectronicTypeParameterGroup
    {
        public long ElectronicType_Id { get; set; }

        public long ParameterGroup_Id { get; set; }

        //Navigation Properties
        public virtual ElectronicType ElectronicType { get; set; }

        public virtual ParameterGroup ParameterGroup { get; set; }
    }
}
