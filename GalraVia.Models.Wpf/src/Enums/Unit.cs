namespace GalraVia.Models.Wpf.Enums
{
    /// <summary>
    /// Units a parameter value can be given in; Undefined for any other label.
    /// </summary>
    public enum Unit
    {
        Undefined = 0,
        Hertz,
        KiloHertz,
        MilliAmpere,
        MilliSeconds,
        Percentage,
        Volt,
        Baud
    }
}
