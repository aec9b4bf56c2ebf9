namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Measurement points of a device diagram; the numbers are the device's measurement-point ids
    /// (0 = "MP A", 1 = "MP B").
    /// </summary>
    public enum MeasurementPointsEnum
    {
        ActualValue = 0,
        Schacht = ActualValue,
        SetPoint = 1,
        Decke = SetPoint
    }
}
