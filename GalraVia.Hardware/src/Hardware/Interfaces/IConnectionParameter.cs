namespace GalraVia.Hardware.Interfaces
{
    /// <summary>
    /// Marks the settings a communication service is started with; each service casts it to its
    /// own kind (serial or IO-Link).
    /// </summary>
    public interface IConnectionParameter
    {
    }
}
