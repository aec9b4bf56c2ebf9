namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// IO-Link data type of a parameter, stored in the database
    /// (0=UIntegerT, 1=UInteger16T, 2=Integer16T, 3=UInteger32T, 4=Integer32T, 5=Float32T, 6=OctetStringT).
    /// </summary>
    public enum IOLinkDataTypeEnum
    {
        UIntegerT = 0,
        UINTEGER_8 = UIntegerT,
        Raw = UIntegerT,

        UInteger16T = 1,
        UINTEGER_16 = UInteger16T,
        UInt16 = UInteger16T,

        Integer16T = 2,
        INTEGER_16 = Integer16T,
        Int16 = Integer16T,

        UInteger32T = 3,
        UINTEGER_32 = UInteger32T,
        UInt32 = UInteger32T,

        Integer32T = 4,
        INTEGER_32 = Integer32T,
        Int32 = Integer32T,

        Float32T = 5,
        FLOAT32 = Float32T,
        Float32 = Float32T,

        // Shown and converted as an 8-byte double.
        OctetStringT = 6,
        FLOAT64 = OctetStringT,
        Double64 = OctetStringT,

        BooleanT = 7,
        Boolean = BooleanT,

        UTF8String = 8
    }
}
