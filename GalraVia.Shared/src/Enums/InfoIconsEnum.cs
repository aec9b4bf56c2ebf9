namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Info icon shown beside a parameter, stored in the database.
    /// </summary>
    public enum InfoIconsEnum
    {
        None = 0
    }
}
