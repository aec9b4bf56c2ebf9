using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Converters;

namespace LanriRen.QUALARO.Components.Models {
    /// <summary>
    /// A link between two elements with specific lengths
    /// that will be drawn either through the Canvas' DataContext
    /// or by the LinkFrameLayout's properties.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(LayoutLinkConverter))]
    public class LayoutLink : IFormattable {
        /// <summary>
        /// The container element itself
        /// </summary>
        public UIElement Element { get; set; }

        /// <summary>
        /// Backing field for ElementName. Setting ElementName also clears Element.
        /// </summary>
        private string _elementName;

        /// <summary>
        /// The name of the element, used for fetching the UIElement from the LinkLayout
        /// </summary>
        public string ElementName {
            get { return _elementName; }
            set {
                _elementName = value;
                // A new name drops the element found for the old name, so Element never points at
                // the wrong control. Call SetElementFromLinkLayout to look it up again.
                Element = null;
            }
        }

        /// <summary>
        /// The length of the line and the type of the length
        /// </summary>
        public Length Length { get; set; }

        /// <summary>
        /// The brush used for drawing the line in the LinkLayout
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// The thickness of the line drawn in the LinkLayout
        /// </summary>
        public double? Thickness { get; set; }

        /// <summary>
        /// Whether the line drawn should have dashes of not
        /// </summary>
        public bool IsDashed { get; set; }

        /// <summary>
        /// Constructs a LayoutLink between the element of the given
        /// container element name, that can be fetched using the LinkLayout's
        /// children, and a length
        /// </summary>
        /// <param name="elementName">the name of the element, e.g. p1 or p2</param>
        /// <param name="length">the length of the line</param>
        /// <param name="lengthType">the type of the length</param>
        public LayoutLink(string elementName, double length, LengthType lengthType) {
            // Going through the ElementName setter leaves Element null until it is looked up.
            ElementName = elementName;
            SetLength(length, lengthType);
        }

        /// <summary>
        /// Constructs a LayoutLink between the element of the given
        /// container element name, that can be fetched using the LinkLayout's
        /// children, and a length
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="length"></param>
        public LayoutLink(string elementName, Length length) {
            ElementName = elementName;
            Length = length;
        }

        /// <summary>
        /// Sets the length of this layout link
        /// </summary>
        /// <param name="length"></param>
        /// <param name="lengthType"></param>
        public void SetLength(double length, LengthType lengthType) {
            Length = new Length(length, lengthType);
        }

        /// <summary>
        /// Gets the dedicated UIElement for this layout link
        /// from a LinkLayout.
        /// </summary>
        /// <param name="linkLayout"></param>
        /// <returns></returns>
        public UIElement GetElementFromLinkLayout(LinkLayout linkLayout) {
            // Only direct children are searched. The first FrameworkElement with a matching Name
            // wins, other UIElements are skipped, and null is returned when nothing matches.
            foreach (UIElement child in linkLayout.Children) {
                if (child is FrameworkElement frameworkElement &&
                    frameworkElement.Name == ElementName) {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the element property using the LinkLayout
        /// </summary>
        /// <param name="linkLayout"></param>
        public void SetElementFromLinkLayout(LinkLayout linkLayout) {
            Element = GetElementFromLinkLayout(linkLayout);
        }

        /// <summary>
        /// Sets the ElementName and the element property using the LinkLayout
        /// </summary>
        /// <param name="linkLayout"></param>
        /// <param name="elementName"></param>
        public void SetElementFromLinkLayout(LinkLayout linkLayout, string elementName) {
            // The name has to be set before the lookup. Setting it clears Element, so doing it
            // afterwards would undo the lookup.
            ElementName = elementName;
            SetElementFromLinkLayout(linkLayout);
        }

        /// <summary>
        /// Parses the given string into a LayoutLink object.
        /// The ElementName must always be defined with the Length,
        /// following up with the Brush followed by the Thickness.
        /// For example p1 5mm Blue 1.5 would translate to a
        /// LayoutLink between element p1 with 5mm and has
        /// a Blue brush with a thickness of 1.5.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static LayoutLink Parse(string source) {
            // Tokens are read by position: name, length, brush, thickness, then "dashed". Two
            // spaces in a row give an empty token that shifts every later position.
            var splitted = source.Split(' ');

            var elementName = splitted[0];
            // With only a name in the text, Length.Parse receives null and decides the result.
            var length = Length.Parse(splitted.Length > 1 ?
                splitted[1] :
                null);

            var layoutLink = new LayoutLink(elementName, length);
            if (splitted.Length > 2) {
                // BrushConverter accepts colour names and hex values such as #FF0000FF. An
                // unrecognised value throws.
                layoutLink.Brush = (SolidColorBrush)new BrushConverter().ConvertFromString(splitted[2]);
                if (splitted.Length > 3) {
                    // Invariant culture, so "1.5" means one and a half whatever the UI culture is.
                    layoutLink.Thickness = double.Parse(splitted[3], CultureInfo.InvariantCulture);
                }
            }

            // "dashed" is only read as the fifth token, so the brush and thickness must come
            // first. For example, "p1 5mm Blue 1.5 dashed" sets IsDashed. Any other fifth token is
            // ignored.
            if (splitted.Length > 4 && splitted[4] == "dashed") {
                layoutLink.IsDashed = true;
            }

            return layoutLink;
        }

        /// <summary>
        /// Returns a stringified version of this LayoutLink.
        /// The format follows the default format for the Parse
        /// method.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Tokens are written in the order Parse reads them. A SolidColorBrush prints as
            // #AARRGGBB, which BrushConverter reads back.
            if (Thickness.HasValue) {
                return ElementName + " " +
                    Length.ToString() + " " +
                    Brush.ToString() + " " +
                    Thickness.Value.ToString(CultureInfo.InvariantCulture);
            }
            return ElementName + " " +
                Length.ToString() +
                (Brush != null ? " " + Brush.ToString() : "");
        }

        /// <summary>
        /// Returns the string representation of this LayoutLink.
        /// This method is required by the IFormattable interface.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider formatProvider) {
            // format and formatProvider are ignored, so both overloads give the same text.
            return ToString();
        }
    }
}
