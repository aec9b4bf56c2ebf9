namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Converter between graph values and control coordinates. The graphs create one but call no
    /// member of it.
    /// </summary>
    public class CoordinateSystemConverter
    {
    }
}
