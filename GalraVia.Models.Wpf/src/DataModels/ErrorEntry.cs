namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// One entry of the device's error memory: the error code and the operating time at which it
    /// occurred, split into whole days and the minutes of the last day.
    /// </summary>
    public class ErrorEntry
    {
        public string Code { get; set; }
        public int AllDays { get; set; }
        public int AllMinutes { get; set; }
    }
}
