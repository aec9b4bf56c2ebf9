namespace GalraVia.Business.Hardware.Enum
{
    /// <summary>
    /// The fault digit of the U15 status text (character 11), reported as "_U15_n"; a character
    /// that is no digit gives Undefined.
    /// </summary>
    public enum U15ErrorState
    {
        Undefined = -1
    }
}
