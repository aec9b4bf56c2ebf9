/*
 * Measurement-point ids numbered 0 to 10 without aliases, so each name maps to one number.
 */
namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Measurement-point ids of the DFP device diagram.
    /// </summary>
    public enum MeasurementCodes
    {
        /// <summary>
        /// As the zero value, this is what an unset field holds.
        /// </summary>
        ActualValueX1Percent = 0,
        SetpointValuePercent = 1,
        InternalSetpointPercent = 2,
        AppliedSetpointPercent = 3,
        AppliedSetpointAfterSlewRateLimitationPercent = 4,
        AppliedSetpointAfterSlewRateLimitationPercent1 = 5,
        SlewRateLimitedXCActualValueAfterAlignmentLevel = 6,
        NominalValue = 7,
        NominalValuePercent = 8,
        ControlDeviationPercent = 9,
        SlaveValue = 10
    }
}
