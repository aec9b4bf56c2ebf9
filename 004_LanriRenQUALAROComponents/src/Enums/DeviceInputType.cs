namespace LanriRen.QUALARO.Components.Enums
{
    public enum DeviceInputType
    {
        Default = 0,
        /// <summary>
        /// OneControlInput and TwoControlInput carry their input count as value.
        /// </summary>
        OneControlInput = 1,
        TwoControlInput = 2
    }
}
