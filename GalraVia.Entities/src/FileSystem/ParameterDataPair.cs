/*
 * One parameter key with its value, as held in a parameter file model.
 */
namespace GalraVia.Entities.FileSystem
{
    public class ParameterDataPair
    {
        public string ParameterKey;
        public string ParameterValue;
    }
}
