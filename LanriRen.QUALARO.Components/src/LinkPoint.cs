/*
 * Draws a point marker with up to four short labels placed in the quadrants around its center and
 * an optional wrapped title above it. OnApplyTemplate turns the string properties into cached
 * FormattedText objects, and OnRedraw only positions those cached objects. OnRedraw therefore
 * depends on OnApplyTemplate having run first, and the label strings are read again only when the
 * template is reapplied. The Calc*Position helpers work out each label's origin from the arranged
 * size, the label's measured size and Radius.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class LinkPoint : CustomDrawingControl
    {
        public static readonly DependencyProperty RadiusProperty = 
            DependencyProperty.Register(nameof(Radius), typeof(double), typeof(LinkPoint), new PropertyMetadata(5.0));

        public static readonly DependencyProperty RightTextProperty = 
            DependencyProperty.Register(nameof(RightText), typeof(string), typeof(LinkPoint), 
                new PropertyMetadata(""));
        public static readonly DependencyProperty BottomTextProperty = 
            DependencyProperty.Register(nameof(BottomText), typeof(string), typeof(LinkPoint),
                new PropertyMetadata(""));
        public static readonly DependencyProperty LeftTextProperty = 
            DependencyProperty.Register(nameof(LeftText), typeof(string), typeof(LinkPoint),
                new PropertyMetadata(""));
        public static readonly DependencyProperty TopTextProperty = 
            DependencyProperty.Register(nameof(TopText), typeof(string), typeof(LinkPoint),
                new PropertyMetadata(""));

        /// <summary>
        /// Stays null when Title is null or empty, which is the signal OnRedraw uses to skip the
        /// title.
        /// </summary>
        private FormattedText _formattedTitle;
        /// <summary>
        /// Registered with null metadata, so the default is null rather than an empty string;
        /// OnApplyTemplate checks for both.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(LinkPoint),
                null);

        /// <summary>
        /// Cached label texts, built only in OnApplyTemplate and drawn as they are on every redraw.
        /// </summary>
        private FormattedText _formattedTextTop;
        private FormattedText _formattedTextLeft;
        private FormattedText _formattedTextRight;
        private FormattedText _formattedTextBottom;

        public static readonly DependencyProperty CenterTextProperty =
            DependencyProperty.Register(nameof(CenterText), typeof(string), typeof(LinkPoint), 
                new PropertyMetadata(""));

        static LinkPoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkPoint), 
                new FrameworkPropertyMetadata(typeof(LinkPoint)));
            OverrideDefault(BackgroundProperty, typeof(LinkPoint), Brushes.Black);
            OverrideDefault(FontSizeProperty, typeof(LinkPoint), 22.0);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A null or empty Title leaves _formattedTitle unset, and BreakText is only ever
            // called with non-empty input.
            if (Title != null && Title != string.Empty)
            {
                _formattedTitle = CreateText(BreakText(Title));
                // Center alignment centers each wrapped line on the x origin, which OnRedraw sets
                // to the horizontal middle of the control.
                _formattedTitle.TextAlignment = TextAlignment.Center;
            }

            _formattedTextTop = CreateText(TopText);
            // Top and Left labels sit in the left column, so they are right-aligned: their origin
            // x marks where the text ends, keeping the text's end near the center.
            _formattedTextTop.TextAlignment = TextAlignment.Right;

            _formattedTextLeft = CreateText(LeftText);
            _formattedTextLeft.TextAlignment = TextAlignment.Right;

            _formattedTextRight = CreateText(RightText);
            // Right and Bottom labels sit in the right column, so they are left-aligned and start
            // at their origin x.
            _formattedTextRight.TextAlignment = TextAlignment.Left;

            _formattedTextBottom = CreateText(BottomText);
            _formattedTextBottom.TextAlignment = TextAlignment.Left;
        }

        /// <summary>
        /// Splits on single spaces and rejoins the words, putting a line break before any word that
        /// starts with a digit. At most one extra break is added by length, before a word that
        /// would push the text past 12 characters while no break exists yet. For example, "Inlet
        /// Pressure 2" becomes "Inlet", newline, "Pressure", newline, "2", because 5 + 8 &gt; 12
        /// and "2" is a digit. Consecutive spaces yield empty words, which are appended after a
        /// single space.
        /// </summary>
        private string BreakText(string text)
        {            
            string newText = string.Empty;
            if (text.Length > 0)
            {
                var split = text.Split(' ');

                var wrappedText = new StringBuilder(split[0]);

                foreach (var word in split.Skip(1))
                {
                    // && binds tighter than ||, so a digit-led word always breaks, whatever the
                    // length; the length rule only applies until the first newline exists. The
                    // Length > 0 check keeps word[0] from throwing on empty words.
                    if (word.Length > 0 && char.IsDigit(word[0]) ||
                        !wrappedText.ToString().Contains(Environment.NewLine) && 
                        wrappedText.Length + word.Length > 12)
                    {
                        wrappedText.Append(Environment.NewLine);
                    }
                    else
                    {
                        wrappedText.Append(" ");
                    }
                    wrappedText.Append(word);
                }

                newText = wrappedText.ToString();
            }

            return newText;
        }

        protected override void OnRedraw(Size finalSize, DrawingContext drawingContext)
        {
            base.OnRedraw(finalSize, drawingContext);

            // The property names do not match where the labels are drawn: TopText goes upper-left,
            // RightText upper-right, LeftText lower-left and BottomText lower-right.
            drawingContext.DrawText(_formattedTextTop, new Point(CalcLeftPosition(finalSize, _formattedTextTop), CalcTopPosition(finalSize, _formattedTextTop)));
            drawingContext.DrawText(_formattedTextRight, new Point(CalcRightPosition(finalSize, _formattedTextRight), CalcTopPosition(finalSize, _formattedTextRight)));
            drawingContext.DrawText(_formattedTextLeft, new Point(CalcLeftPosition(finalSize, _formattedTextLeft), CalcBottomPosition(finalSize, _formattedTextLeft)));
            drawingContext.DrawText(_formattedTextBottom, new Point(CalcRightPosition(finalSize, _formattedTextBottom), CalcBottomPosition(finalSize, _formattedTextBottom)));

            if (_formattedTitle != null)
            {
                // y is the first line's baseline offset, so that baseline sits 15 units above the
                // control's top edge and the title is drawn outside its bounds.
                drawingContext.DrawText(_formattedTitle, 
                    new Point(finalSize.Width / 2, -_formattedTitle.Baseline - 15));
            }
        }

        private double CalcLeftPosition(Size finalSize, FormattedText formattedText)
        {
            // With width 100, text width 40 and Radius 5, the x origin is 50 - (20 + 2.5) = 27.5;
            // CalcRightPosition gives 72.5 for the same inputs.
            return finalSize.Width / 2 - (formattedText.Width / 2 + Radius / 2);
        }

        private double CalcRightPosition(Size finalSize, FormattedText formattedText)
        {
            return finalSize.Width / 2 + (formattedText.Width / 2 + Radius / 2);
        }

        private double CalcBottomPosition(Size finalSize, FormattedText formattedText)
        {
            // With height 100, text height 30 and Radius 5, this gives 50 + (15 + 2.5 - 12) =
            // 55.5.
            return finalSize.Height / 2 + (formattedText.Height / 2 + Radius / 2 - 12);
        }

        private double CalcTopPosition(Size finalSize, FormattedText formattedText)
        {
            // For the same inputs, this gives 50 - (30 + 15 + 2.5 - 12) = 14.5, so the upper text
            // ends at 44.5. In general the vertical gap between upper and lower labels is h +
            // Radius - 24, here 11.
            return finalSize.Height / 2 - (formattedText.Height + formattedText.Height / 2 + Radius / 2 - 12);
        }

        public string TopText
        {
            get { return (string)GetValue(TopTextProperty); }
            set { SetValue(TopTextProperty, value); }
        }

        public string LeftText
        {
            get { return (string)GetValue(LeftTextProperty); }
            set { SetValue(LeftTextProperty, value); }
        }

        public string BottomText
        {
            get { return (string)GetValue(BottomTextProperty); }
            set { SetValue(BottomTextProperty, value); }
        }

        public string RightText
        {
            get { return (string)GetValue(RightTextProperty); }
            set { SetValue(RightTextProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string CenterText
        {
            get { return (string)GetValue(CenterTextProperty); }
            set { SetValue(CenterTextProperty, value); }
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }
    }
}
