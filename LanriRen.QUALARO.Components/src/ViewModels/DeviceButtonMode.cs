namespace LanriRen.QUALARO.Components.ViewModels
{
    public enum DeviceButtonMode
    {
        /// <summary>
        /// Blue is 0, so an unset mode reads as Blue.
        /// </summary>
        Blue = 0,
        White = 1,
        LightGrey = 2,

        // Spellings used by the view models: active buttons are blue, inactive and disabled ones
        // light grey. Small has no size of its own and keeps the blue background.
        Active = Blue,
        Small = Blue,
        Inactive = LightGrey,
        Disabled = LightGrey
    }
}
