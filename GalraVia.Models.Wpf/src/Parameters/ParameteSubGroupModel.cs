/*
 * Concrete subgroup type that adds nothing to the base group's ordering and equality.
 */
namespace GalraVia.Models.Wpf.Parameters
{
    public class ParameteSubGroupModel : BaseParameterGroupModel
    {
    }
}
