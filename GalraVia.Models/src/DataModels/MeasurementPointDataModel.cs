/*
 * Holds a measurement point's text and tooltip, deriving a display label and a zero-padded sort
 * key.
 */
using System.Linq;

namespace GalraVia.Models.DataModels
{
    public class MeasurementPointDataModel
    {
        public double Id { get; set; }

        public string Text { get; set; }

        public string ToolTip { get; set; }

        public string NameAndDescription => Text + " - " + ToolTip;

        public string OrderableName
        {
            get
            {
                // Text needs at least two characters; "MP7" yields "07".
                string name = Text.Substring(2);
                if (name.Count() < 2)
                {
                    name = "0" + name;
                }

                return name;
            }
        }
    }
}
