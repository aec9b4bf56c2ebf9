namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Traffic light of the device page.
    /// </summary>
    public enum ParameterStateEnum
    {
        Green = 0,
        Yellow = 1,
        Red = 2
    }
}
