/*
 * Pairs a numeric id with a string value to implement IParameter.
 */
using GalraVia.Hardware.Interfaces;

namespace GalraVia.Hardware.Models
{
    public class ParameterModel : IParameter
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }
}
