namespace GalraVia.Entities
{
    /// <summary>
    /// The parameter valid value entity class (Derived from the base parameter valid value class with double).
    /// </summary>
    public class ParameterValidValue : BaseParameterValidValue<double>
    {
    }
}
