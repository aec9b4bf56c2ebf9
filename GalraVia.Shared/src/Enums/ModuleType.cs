/*
 * Device-family ids held as stored numbers 0 to 39. D1 and DFP02 are aliases that share the
 * numbers of D1FP and DFP.
 */
namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Module (device family) of an electronic type; the numbers are stored in parameter files
    /// (.pxdx) and in the database (ElectronicType.ModuleType).
    /// </summary>
    public enum ModuleType
    {
        Standard = 0,
        Active = 1,
        Proportional = 2,
        ProportionalSimple = 3,
        ProportionalRegulator = 4,
        PWM = 5,
        Combined = 6,
        Extended = 7,
        MinMax = 8,
        ControlLoop = 9,
        Scaling = 10,
        NetzInbetrieb = 11,
        LimitsAndDelays = 12,
        RampsMinMax = 13,
        MagnetsAndPressures = 14,
        Loup = 15,
        Pis = 16,
        PasM = 17,
        PasU = 18,
        CA_PQ = 19,
        CA_Q = 20,
        CA_UUM = 21,
        CA_T = 22,
        UA = 23,
        UA_UUM = 24,
        MV30_IS = 25,
        MV30_IS_PressureDependendSwitching = 26,
        MV30_IS_ProportionalValve = 27,
        MV30_IS_ValveWithPosition = 28,
        MV30_IS_ProportionalValveWithPosition = 29,
        D1FP = 30,
        /// <summary>
        /// D1 equals 30, so ToString on 30 may give D1FP or D1; .NET does not fix which name is
        /// returned.
        /// </summary>
        D1 = D1FP,
        DFP = 31,
        DFP02 = DFP,
        DFPD = 32,
        DW00 = 33,
        ECD = 34,
        PCD00 = 35,
        PID00 = 36,
        PWDXX = 37,
        PZD00 = 38,
        /// <summary>
        /// Highest number in use; a new family takes 40 so that stored numbers keep their meaning.
        /// </summary>
        DFCD = 39
    }
}
