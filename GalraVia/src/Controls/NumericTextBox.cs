/*
 * Numeric input control built around a templated TextBox (PART_TextHost) and a decimal Value.
 * Typed, pasted and key input is filtered before it reaches the TextBox and trimmed to Accuracy
 * decimals afterwards; isTextChanged marks pending text, which ParseValue turns into a number when
 * Return, focus loss or an Up/Down step commits it through SetValue, which clamps to Minimum and
 * Maximum and rewrites the text. Value changes, including those from a binding, run
 * valueChangedCallBack to optionally clamp, reformat, set IsValid and raise ValueChanged. With
 * UseIOLinkFormat and Hex display, the text holds bytes that are converted to and from Value
 * according to IOLinkDataType.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalraVia.Shared.Enums;
using JALVARIO;
using LanriRen.QUALARO.Wpf.Commands;

namespace GalraVia.Wpf.Controls {
    [TemplatePart(Name = "PART_TextHost", Type = typeof(TextBox))]
    public class NumericTextBox : Control {

        private readonly clsTMGIOLUSBIF20 _if20 = new clsTMGIOLUSBIF20();

        /// <summary>
        /// Guard flags: both stay false until OnApplyTemplate finds the TextBox, so range clamping
        /// and text formatting do nothing before then; isRangeAdjustEnabled is also cleared during
        /// clamping to stop re-entry.
        /// </summary>
        private bool isRangeAdjustEnabled;
        private bool isTextAdjustEnabled;
        /// <summary>
        /// Set by text input, key presses and accepted pastes; ParseValue only reads the TextBox
        /// when it is true and clears it before parsing.
        /// </summary>
        private bool isTextChanged;
        /// <summary>
        /// Read once when the type initializes, so later changes to CurrentCulture are not picked
        /// up.
        /// </summary>
        private static readonly string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// Two separators in a row, for example ".." under a culture using a period; input handling
        /// collapses it back to one.
        /// </summary>
        private static readonly string separatorGlitch = decimalSeparator + decimalSeparator;

        /// <summary>
        /// Binds two-way by default so committed values flow back to the source; every change runs
        /// valueChangedCallBack.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(NumericTextBox),
                new FrameworkPropertyMetadata(default(decimal), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    valueChangedCallBack)
            );

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericTextBox));

        public static readonly DependencyProperty ShowIfParameterIsDynamicProperty =
            DependencyProperty.Register("ShowIfParameterIsDynamic", typeof(bool), typeof(NumericTextBox));

        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.Register("IsValid", typeof(bool), typeof(NumericTextBox));

        public static readonly DependencyProperty IsDynamicProperty =
            DependencyProperty.Register("IsDynamic", typeof(bool), typeof(NumericTextBox));

        public static readonly DependencyProperty UseIOLinkFormatProperty =
            DependencyProperty.Register("UseIOLinkFormat", typeof(bool), typeof(NumericTextBox));

        public static readonly DependencyProperty IOLinkDisplayFormatProperty =
            DependencyProperty.Register("IOLinkDisplayFormat", typeof(IOLinkDisplayFormatsEnum), typeof(NumericTextBox));

        public static readonly DependencyProperty IOLinkDataTypeProperty =
            DependencyProperty.Register("IOLinkDataType", typeof(IOLinkDataTypeEnum), typeof(NumericTextBox));

        public static readonly DependencyProperty ShowButtonsProperty =
            DependencyProperty.Register("ShowButtons", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(NumericTextBox));

        /// <summary>
        /// Minimum and Maximum default to the full decimal range, so nothing is clamped or invalid
        /// until they are set; changing either re-reads the bound value and revalidates.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericTextBox),
                new UIPropertyMetadata(decimal.MinValue, limitsChangedCallback)
            );

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericTextBox),
                new UIPropertyMetadata(decimal.MaxValue, limitsChangedCallback)
            );

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(int), typeof(NumericTextBox));

        /// <summary>
        /// Number of decimal places shown and accepted; changing it reformats the text immediately.
        /// </summary>
        public static readonly DependencyProperty AccuracyProperty =
            DependencyProperty.Register("Accuracy", typeof(int), typeof(NumericTextBox),
                new UIPropertyMetadata(0, accuracyChangedCallback));

        /// <summary>
        /// Nullable so that leaving it unset lets the Increment getter derive a step from Accuracy.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(decimal?), typeof(NumericTextBox));

        public static RoutedCommand UpCommand = new RoutedCommand("NumericTextBox.UpCommand", typeof(NumericTextBox));

        public static RoutedCommand DownCommand =
            new RoutedCommand("NumericTextBox.DownCommand", typeof(NumericTextBox));

        public static readonly DependencyProperty AutoAdjustmentEnabledProperty =
            DependencyProperty.Register("AutoAdjustmentEnabled", typeof(bool), typeof(NumericTextBox),
                new FrameworkPropertyMetadata(false));


        public event EventHandler ValueChanged;

        public NumericTextBox() : base() {
            // Up and Down commands are registered against this control and run IncreaseValue and
            // DecreaseValue.
            var commandHandler = new CommandHandler { ManagedUIElements = { this } };
            commandHandler.Register(UpCommand, IncreaseValue);
            commandHandler.Register(DownCommand, DecreaseValue);

            DataObject.AddPastingHandler(this, OnTextBoxPaste);
            Validate();
        }

        protected TextBox TextBox { get; private set; }

        public bool UseIOLinkFormat {
            get { return (bool)GetValue(UseIOLinkFormatProperty); }
            set { SetValue(UseIOLinkFormatProperty, value); }
        }

        public IOLinkDisplayFormatsEnum IOLinkDisplayFormat {
            get { return (IOLinkDisplayFormatsEnum)GetValue(IOLinkDisplayFormatProperty); }
            set { SetValue(IOLinkDisplayFormatProperty, value); }
        }

        public IOLinkDataTypeEnum IOLinkDataType {
            get { return (IOLinkDataTypeEnum)GetValue(IOLinkDataTypeProperty); }
            set { SetValue(IOLinkDataTypeProperty, value); }
        }

        public bool IsValid {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public bool IsDynamic {
            get { return (bool)GetValue(IsDynamicProperty); }
            set { SetValue(IsDynamicProperty, value); }
        }

        public bool ShowIfParameterIsDynamic {
            get { return (bool)GetValue(ShowIfParameterIsDynamicProperty); }
            set { SetValue(ShowIfParameterIsDynamicProperty, value); }
        }

        public bool ShowButtons {
            get { return (bool)GetValue(ShowButtonsProperty); }
            set { SetValue(ShowButtonsProperty, value); }
        }

        public decimal Minimum {
            get { return (decimal)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public bool IsReadOnly {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set {
                // Only this CLR setter copies the flag to the TextBox; a binding writes the
                // dependency property without calling it, and OnApplyTemplate copies the value
                // when the template is applied.
                SetValue(IsReadOnlyProperty, value);
                if (TextBox != null) {
                    TextBox.IsReadOnly = value;
                }
            }
        }

        public decimal Maximum {
            get { return (decimal)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public decimal Value {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Unit {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public int Accuracy {
            get { return (int)GetValue(AccuracyProperty); }
            set { SetValue(AccuracyProperty, value); }
        }

        protected string FormatString {
            // Builds a fixed-decimals pattern from Accuracy: for 2, Math.Pow gives 100, whose text
            // "100" becomes "0.00"; for 3 it becomes "0.000". Accuracy 0 or less uses "#0", which
            // prints whole numbers.
            get { return Accuracy > 0 ? Math.Pow(10, Accuracy).ToString().Replace("1", "0.") : "#0"; }
        }

        public int Text {
            get { return (int)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public decimal Increment {
            get {
                var increment = (decimal?)GetValue(IncrementProperty);
                // Without an explicit Increment the step is one unit in the last shown decimal
                // place: Accuracy 2 gives 10^-2 = 0.01, Accuracy 0 gives 1.
                return increment == null ? new decimal(Math.Pow(10, -Accuracy)) : increment.GetValueOrDefault();
            }
            set { SetValue(IncrementProperty, value); }
        }

        public bool AutoAdjustmentEnabled {
            get { return (bool)GetValue(AutoAdjustmentEnabledProperty); }
            set { SetValue(AutoAdjustmentEnabledProperty, value); }
        }

        /// <summary>
        /// Order matters: AdjustOutput may clamp Value, which re-enters this callback with the
        /// clamped value while range adjustment is suspended; the outer call then reformats,
        /// recomputes IsValid and raises ValueChanged as well, so a clamped assignment raises it
        /// for both calls.
        /// </summary>
        private static void valueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var control = (NumericTextBox)sender;
            control.AdjustOutput();
            control.Validate();
            control.OnValueChanged((decimal)e.NewValue);
        }

        private static void limitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var control = (NumericTextBox)sender;
            // UpdateTarget re-reads the bound source into Value first; clamping then happens only
            // with AutoAdjustmentEnabled, while Validate always reflects the new limits.
            control.RefreshValue();
            if (control.AutoAdjustmentEnabled) {
                control.AdjustValueRange();
            }
            control.Validate();
        }

        private static void accuracyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            ((NumericTextBox)sender).AdjustTextFormat();
        }

        /// <summary>
        /// Commit path for user edits: unlike AdjustValueRange it always clamps, whatever
        /// AutoAdjustmentEnabled says, so with Minimum 0 and Maximum 10 an entry of 12 stores 10.
        /// The text is reformatted afterwards even when Value did not change and so raised no
        /// callback, which replaces unparsed or out-of-range text.
        /// </summary>
        private void SetValue(decimal newValue) {
            if (IsReadOnly) {
                return;
            }

            if (newValue < Minimum) {
                Value = Minimum;
            }
            else if (newValue > Maximum) {
                Value = Maximum;
            }
            else {
                Value = newValue;
            }
            AdjustTextFormat();
        }

        private decimal ParseValue() {
            // Pending text is parsed at most once: the flag is cleared first, so a second call
            // without new input returns Value unchanged.
            if (isTextChanged) {
                isTextChanged = false;

                if (TextBox.Text == string.Empty) {
                    // Empty text counts as zero; writing "0" back also raises TextChanged.
                    TextBox.Text = "0";
                }

                if (UseIOLinkFormat && IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Hex) {
                    try {
                        // Spaces are removed and then one is inserted after every two characters,
                        // so "0A1B" becomes "0A 1B " and an odd "0A1" becomes "0A 1".
                        var text = TextBox.Text.Replace(" ", "");
                        text = Regex.Replace(text, ".{2}", "$0 ");
                        // The bytes are reversed before BitConverter reads them, matching the
                        // reversal in StringFormat, so on a little-endian machine the text lists
                        // the most significant byte first.
                        var bytes = _if20.Utils.GetBytesFromTextHex(text).Reverse().ToArray();

                        if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_8) {
                            // After reversal bytes[0] is the last pair in the text. The hex
                            // branches assign Value directly and the method then returns Value
                            // below, so the result still passes through SetValue's clamp; data
                            // types not listed here leave Value unchanged.
                            Value = (decimal)bytes[0];
                        }
                        else if (IOLinkDataType == IOLinkDataTypeEnum.FLOAT64) {
                            Value = (decimal)BitConverter.ToDouble(bytes, 0);
                        }

                        else if (IOLinkDataType == IOLinkDataTypeEnum.FLOAT32) {
                            Value = (decimal)BitConverter.ToSingle(bytes, 0);
                        }

                        else if (IOLinkDataType == IOLinkDataTypeEnum.INTEGER_16) {
                            Value = (decimal)BitConverter.ToInt16(bytes, 0);
                        }

                        else if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_16) {
                            Value = (decimal)BitConverter.ToUInt16(bytes, 0);
                        }

                        else if (IOLinkDataType == IOLinkDataTypeEnum.INTEGER_32) {
                            Value = (decimal)BitConverter.ToInt32(bytes, 0);
                        }

                        else if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_32) {
                            Value = (decimal)BitConverter.ToUInt32(bytes, 0);
                        }
                    }
                    catch (Exception) {
                        // Any failure, such as too few bytes for the chosen BitConverter read,
                        // keeps the current Value.
                        return Value;

                    }

                }
                else {
                    decimal parsed;
                    // Uses the current culture; text that does not parse falls through and returns
                    // the existing Value, which SetValue then writes back as text.
                    if (decimal.TryParse(TextBox.Text, out parsed)) {
                        return parsed;
                    }
                }
            }
            return Value;
        }

        private void RefreshValue() {
            var target = BindingOperations.GetBindingExpression(this, ValueProperty);
            if (target != null && target.ParentBinding != null) {
                target.UpdateTarget();
            }
        }

        private void AdjustOutput() {
            if (AutoAdjustmentEnabled) {
                AdjustValueRange();
            }
            AdjustTextFormat();
        }

        private void AdjustValueRange() {
            // Assigning Value below re-enters this method through valueChangedCallBack; clearing
            // the flag makes that nested call return at once.
            if (isRangeAdjustEnabled) {
                isRangeAdjustEnabled = false;
                if (Value < Minimum) {
                    Value = Minimum;
                }
                else if (Value > Maximum) {
                    Value = Maximum;
                }
                isRangeAdjustEnabled = true;
            }
        }


        private void AdjustTextFormat() {
            if (isTextAdjustEnabled) {
                // The caret position is saved and restored around the text replacement so it keeps
                // its index; the new text also goes through OnTextBoxChanged.
                var pos = TextBox.SelectionStart;
                TextBox.Text = StringFormat();
                TextBox.SelectionStart = pos;
            }
        }

        private string StringFormat() {
            if (UseIOLinkFormat && IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Hex) {
                try {
                    if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_8) {
                        // A byte is widened to a short, so the result holds two bytes with a zero
                        // high byte. Converting a decimal outside a type's range throws
                        // OverflowException, caught below: with UINTEGER_8 a Value of 300 is shown
                        // as plain "300".
                        var bytes = BitConverter.GetBytes((short)(byte)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.FLOAT64) {
                        var bytes = BitConverter.GetBytes((double)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.FLOAT32) {
                        var bytes = BitConverter.GetBytes((float)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.INTEGER_16) {
                        var bytes = BitConverter.GetBytes((Int16)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_16) {
                        var bytes = BitConverter.GetBytes((UInt16)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.INTEGER_32) {
                        var bytes = BitConverter.GetBytes((Int32)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }

                    if (IOLinkDataType == IOLinkDataTypeEnum.UINTEGER_32) {
                        var bytes = BitConverter.GetBytes((UInt32)Value).Reverse().ToArray();
                        return _if20.Utils.GetHexStringFromBytes(ref bytes);
                    }
                }
                catch (Exception) {

                    // Falls back to the plain decimal text; data types without a branch above
                    // instead reach the decimal formatting at the end.
                    return Value.ToString();
                }

            }
            // Math.Round uses round-half-to-even by default, so with Accuracy 2 the value 2.345
            // becomes 2.34 and is shown as "2.34".
            return Math.Round(Value, Accuracy).ToString(FormatString);
        }

        private void ParseTextBox() {
            if (IsReadOnly) {
                return;
            }

            if (isTextChanged) {
                SetValue(ParseValue());
            }
        }

        private void IncreaseValue() {
            if (IsReadOnly) {
                return;
            }

            // Pending text is parsed first so the step applies to what was typed: with Increment
            // 0.01 and "1.5" typed, the new value is 1.51 before clamping.
            SetValue(ParseValue() + Increment);
        }

        private void DecreaseValue() {
            if (IsReadOnly) {
                return;
            }
            SetValue(ParseValue() - Increment);
        }

        private void Validate() {
            // Only reports whether Value lies within the limits; it does not change Value.
            IsValid = (Value >= Minimum && Value <= Maximum);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            var input = e.Text;
            // Builds the text as it would look after the input replaces the current selection, to
            // test it before the TextBox accepts it.
            var unchanged = TextBox.Text.Remove(TextBox.SelectionStart, TextBox.SelectionLength);
            var newText = unchanged.Insert(TextBox.SelectionStart, input).Trim();

            var isValid = true;
            if (UseIOLinkFormat && IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Hex) {
                // Hex mode accepts only digits, upper-case A-F and spaces in the whole resulting
                // text, so lower-case letters are rejected.
                var r = new System.Text.RegularExpressions.Regex(@"^[0-9A-F ]+$");
                if (!r.IsMatch(newText)) {
                    isValid = false;
                }
            }
            else {
                // When the caret sits just before the existing separator and the separator is
                // typed, the candidate "1..5" from "1.5" is collapsed to "1.5" for the checks; the
                // TextBox still receives the keystroke and OnTextBoxChanged collapses the doubled
                // separator.
                if (unchanged.Contains(decimalSeparator) && (TextBox.SelectionStart == unchanged.IndexOf(decimalSeparator))) {
                    newText = newText.Replace(separatorGlitch, decimalSeparator);
                }

                decimal parsed = Value;
                if (decimal.TryParse(newText, out parsed)) {
                    // Rejects input that only adds leading zeros, e.g. typing 0 before "5" gives
                    // "05", equal to "5" once zeros are trimmed; typing a separator always passes
                    // this check, and so does any input into an empty box.
                    isValid &= unchanged == String.Empty || newText.TrimStart('0') != unchanged.TrimStart('0') || input == decimalSeparator;
                    // A separator is refused when Accuracy is 0, since no decimals are displayed.
                    isValid &= !newText.Contains(decimalSeparator) || Accuracy > 0;
                }
                else {
                    // Unparseable text is allowed only when it is a lone minus sign, so a negative
                    // number can be started.
                    isValid &= newText == "-";
                }
            }

            // Marked as changed even when the input is rejected; ParseValue then re-parses the
            // unchanged text.
            isTextChanged = true;
            e.Handled = !isValid;
            base.OnPreviewTextInput(e);
        }

        private void OnTextBoxChanged(object sender, TextChangedEventArgs e) {
            var pos = TextBox.SelectionStart;
            // Each change first collapses a doubled separator, then cuts the text to Accuracy
            // digits after the separator: with Accuracy 2, "3.14159" has the separator at index 1,
            // so the length is min(1+2+1, 7) = 4 and "3.14" is kept. Text without a separator is
            // never shortened, and with Accuracy 0 a trailing separator survives, as in "3.".
            TextBox.Text = TextBox.Text.Replace(separatorGlitch, decimalSeparator);
            var criticalLength = Math.Min((TextBox.Text.Contains(decimalSeparator) ? TextBox.Text.IndexOf(decimalSeparator) : TextBox.Text.Length) + Accuracy + 1, TextBox.Text.Length);
            TextBox.Text = TextBox.Text.Substring(0, criticalLength);
            TextBox.SelectionStart = pos;
        }

        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e) {
            // Selecting everything on focus lets typing replace the whole value.
            TextBox.SelectAll();
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e) {
            // Leaving the box commits pending text, clamped to the limits.
            ParseTextBox();
        }

        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e) {
            // Keys are swallowed by default; only the default branch lets a key reach the TextBox
            // and marks the text as changed.
            e.Handled = true;
            switch (e.Key) {
                case Key.Return:
                    ParseTextBox();
                    TextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    break;
                case Key.Escape:
                    // Escape rewrites the text from the current Value, dropping the edit.
                    AdjustTextFormat();
                    break;
                case Key.Up:
                    IncreaseValue();
                    break;
                case Key.Down:
                    DecreaseValue();
                    break;
                case Key.Space:
                    break;
                default:
                    isTextChanged = true;
                    e.Handled = false;
                    break;
            }
        }

        private void OnTextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // The first click only focuses the box and is swallowed, so the select-all from
            // OnTextBoxGotFocus is not undone by the click placing the caret.
            if (!TextBox.IsFocused) {
                TextBox.Focus();
                e.Handled = true;
            }
        }

        private void OnTextBoxPaste(object sender, DataObjectPastingEventArgs e) {
            decimal num;
            // Only the pasted string is checked, not the text it would produce; anything that is
            // not a whole decimal cancels the paste, which in hex mode also rules out pairs with
            // letters such as "FF".
            if (e.DataObject.GetDataPresent(typeof(string))
                && decimal.TryParse((string)e.DataObject.GetData(typeof(string)), out num)) {
                isTextChanged = true;
            }
            else {
                e.CancelCommand();
            }
        }

        public override void OnApplyTemplate() {
            // Without a PART_TextHost TextBox nothing is hooked up and both adjust flags stay
            // false.
            TextBox = Template.FindName("PART_TextHost", this) as TextBox;
            if (TextBox != null) {
                TextBox.PreviewMouseDown += OnTextBoxPreviewMouseDown;
                TextBox.PreviewKeyDown += OnTextBoxPreviewKeyDown;
                TextBox.TextChanged += OnTextBoxChanged;
                TextBox.GotKeyboardFocus += OnTextBoxGotFocus;
                TextBox.LostKeyboardFocus += OnTextBoxLostFocus;
                isRangeAdjustEnabled = true;
                isTextAdjustEnabled = true;
                TextBox.IsReadOnly = this.IsReadOnly;
                // Runs only after both flags are set, so the initial Value is clamped (when
                // enabled) and shown in the new TextBox.
                AdjustOutput();
            }
            base.OnApplyTemplate();
        }

        private void OnValueChanged(decimal newValue) {
            // ValueChanged is not raised while the control is read-only, even if a binding changes
            // Value.
            if (!IsReadOnly) {
                if (ValueChanged != null) {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        public decimal GetText() {
            // Reads the raw TextBox text, not Value: text that does not parse yields 0, since
            // TryParse sets its output to zero on failure.
            decimal number;
            decimal.TryParse(TextBox.Text, out number);
            return number;
        }

    }

}
