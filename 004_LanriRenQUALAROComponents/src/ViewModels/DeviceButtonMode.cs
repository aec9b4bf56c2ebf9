namespace LanriRen.QUALARO.Components.ViewModels
{
    public enum DeviceButtonMode
    {
        /// <summary>
        /// Blue is 0, so an unset mode reads as Blue.
        /// </summary>
        Blue = 0,
        White = 1,
        LightGrey = 2
    }
}
