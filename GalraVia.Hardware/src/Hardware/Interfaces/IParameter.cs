namespace GalraVia.Hardware.Interfaces
{
    /// <summary>
    /// A parameter id with the value, as text, to send to the device.
    /// </summary>
    public interface IParameter
    {
        long Id { get; set; }
        string Value { get; set; }
    }
}
