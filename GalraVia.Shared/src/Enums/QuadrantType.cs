namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Position of a text block in a device diagram quadrant.
    /// </summary>
    public enum QuadrantType
    {
        TopLeft = 0,
        TopRight = 1,
        Middle = 2,
        Bottom = 3
    }
}
