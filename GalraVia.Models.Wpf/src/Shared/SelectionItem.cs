/*
 * One entry for a selection list: a value, its display text, the object it came from and two extra
 * text columns.
 */
namespace GalraVia.Models.Wpf.Shared
{
    public class SelectionItem
    {
        public SelectionItem()
        {
            // New items start enabled unless a caller clears the flag.
            IsEnabled = true;
        }

        public object Value { get; set; }
        public object DisplayText { get; set; }
        public object SourceObject { get; set; }
        public bool IsEnabled { get; set; }

        public string AdditionalColumn1 { get; set; }
        public string AdditionalColumn2 { get; set; }
    }
}
