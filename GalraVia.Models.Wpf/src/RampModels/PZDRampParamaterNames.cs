/*
 * Plain data classes for ramp parameter names, with no change notification. PZDRampParamaterNames
 * groups ChannelPZD and six numbered channels. Each channel holds four string values and an
 * IsHalfGraph flag.
 */
namespace GalraVia.Models.Wpf.RampModels
{
    public class PZDRampChannelParamaterNames
    {
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
        public bool IsHalfGraph { get; set; }
    }

    /// <summary>
    /// No channel is created here, so each one stays null until a caller assigns it.
    /// </summary>
    public class PZDRampParamaterNames
    {
        public PZDRampChannelParamaterNames ChannelPZD { get; set; }
        public PZDRampChannelParamaterNames Channel1 { get; set; }
        public PZDRampChannelParamaterNames Channel2 { get; set; }
        public PZDRampChannelParamaterNames Channel3 { get; set; }
        public PZDRampChannelParamaterNames Channel4 { get; set; }
        public PZDRampChannelParamaterNames Channel5 { get; set; }
        public PZDRampChannelParamaterNames Channel6 { get; set; }
    }
}
