namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Display format of an IO-Link parameter, stored in the database.
    /// </summary>
    public enum IOLinkDisplayFormatsEnum
    {
        Default = 0,
        Numerical = 1,
        Percent = 2,
        TimeInDayHourMinuteSecond = 3,
        TimeS = 4,
        ValueScaledWith10ToPowerOfMinue3 = 5,
        Hex = 6,
        Decimal = 7,
        Decimal_1 = 8,
        Decimal_2 = 9,
        Decimal_3 = 10,
        Decimal_4 = 11
    }
}
