/*
 * Provides a numeric text box with step controls. The string Value property and the inner text box
 * are copied into each other, and a shared flag stops each copy from echoing back. Typed and
 * pasted input is filtered by testing the text it would produce against an integer or decimal
 * pattern. Arrow keys, spinner buttons and the mouse wheel go through ApplyStep, which adds or
 * subtracts Step, clamps to Minimum and Maximum and reformats. Enter, losing focus from the text
 * box, and focus leaving the whole control each clamp the current value, and Enter also pushes
 * Value to its binding source.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DicomToPrint.Views.Controls;

namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDownTextBox.xaml
    /// </summary>
    public partial class NumericUpDownTextBox : UserControl
    {
        /// <summary>
        /// Set while one side of the Value/text sync writes to the other; both OnValueChanged and
        /// PART_TextBox_TextChanged return early while it is true, so neither handler sets off the
        /// other again.
        /// </summary>
        private bool _suppressTextSync;

        #region DependencyProperties
        /// <summary>
        /// Value is kept as text so that partial entries such as "-" or "1." can exist while
        /// typing; it binds two-way by default and updates its source on every change.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(string), typeof(NumericUpDownTextBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, null, false, UpdateSourceTrigger.PropertyChanged));

        public static readonly DependencyProperty SuffixProperty =
            DependencyProperty.Register(nameof(Suffix), typeof(string), typeof(NumericUpDownTextBox), new PropertyMetadata("mm"));

        /// <summary>
        /// Added or subtracted unchanged by the arrow keys, the buttons and the wheel.
        /// </summary>
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register(nameof(Step), typeof(decimal), typeof(NumericUpDownTextBox), new PropertyMetadata(0.1m));

        /// <summary>
        /// Minimum and Maximum default to the full decimal range, so nothing is clamped unless they
        /// are set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(decimal), typeof(NumericUpDownTextBox), new PropertyMetadata(decimal.MinValue));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(decimal), typeof(NumericUpDownTextBox), new PropertyMetadata(decimal.MaxValue));

        public static readonly DependencyProperty IsInvalidProperty =
            DependencyProperty.Register(nameof(IsInvalid), typeof(bool), typeof(NumericUpDownTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsTouchedProperty =
            DependencyProperty.Register(nameof(IsTouched), typeof(bool), typeof(NumericUpDownTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(NumericUpDownTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty SuffixDividedProperty =
            DependencyProperty.Register(nameof(SuffixDivided), typeof(bool), typeof(NumericUpDownTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty ArrowsOnEditOnlyProperty =
            DependencyProperty.Register(nameof(ArrowsOnEditOnly), typeof(bool), typeof(NumericUpDownTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Selects the input pattern in IsTextAllowed and the output format in FormatValue.
        /// </summary>
        public static readonly DependencyProperty NumericInputTypeProperty =
            DependencyProperty.Register(nameof(NumericInputType), typeof(NumericInputType), typeof(NumericUpDownTextBox), new PropertyMetadata(NumericInputType.Decimal));
        #endregion

        #region Properties
        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Suffix
        {
            get => (string)GetValue(SuffixProperty);
            set => SetValue(SuffixProperty, value);
        }

        public decimal Step
        {
            get => (decimal)GetValue(StepProperty);
            set => SetValue(StepProperty, value);
        }

        public decimal Minimum
        {
            get => (decimal)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public decimal Maximum
        {
            get => (decimal)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public bool IsInvalid
        {
            get => (bool)GetValue(IsInvalidProperty);
            set => SetValue(IsInvalidProperty, value);
        }

        public bool IsTouched
        {
            get => (bool)GetValue(IsTouchedProperty);
            set => SetValue(IsTouchedProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool SuffixDivided
        {
            get => (bool)GetValue(SuffixDividedProperty);
            set => SetValue(SuffixDividedProperty, value);
        }

        public bool ArrowsOnEditOnly
        {
            get => (bool)GetValue(ArrowsOnEditOnlyProperty);
            set => SetValue(ArrowsOnEditOnlyProperty, value);
        }

        public NumericInputType NumericInputType
        {
            get => (NumericInputType)GetValue(NumericInputTypeProperty);
            set => SetValue(NumericInputTypeProperty, value);
        }
        #endregion

        #region Fields

        // Regex for integer input: allows an optional negative sign.
        private static readonly Regex IntegerInputRegex = new Regex(@"^-?\d*$");
        // Regex for decimal input: allows an optional negative sign and one decimal point.
        private static readonly Regex DecimalInputRegex = new Regex(@"^-?\d*\.?\d*$");

        #endregion

        public NumericUpDownTextBox()
        {
            InitializeComponent();

            // Обработчик, реагирующий на изменение состояния фокуса внутри элемента
            this.IsKeyboardFocusWithinChanged += NumericUpDownTextBox_IsKeyboardFocusWithinChanged;
        }

        private void NumericUpDownTextBox_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Когда фокус уходит с контейнера - проверяем ограничения
            if (!(bool)e.NewValue)
            {
                // This fires only when focus leaves the control as a whole, while
                // PART_TextBox_LostFocus also covers moves inside it.
                ClampCurrentValue();
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDownTextBox)d;

            // A change that came from the text box is already shown there, so nothing is copied
            // back.
            if (control._suppressTextSync) return;

            var newText = (string)e.NewValue ?? string.Empty;
            if (control.PART_TextBox.Text != newText)
            {
                control._suppressTextSync = true;
                try
                {
                    control.PART_TextBox.Text = newText;
                    // Puts the caret after the new text, e.g. at index 3 for "2.6", so further
                    // typing appends.
                    control.PART_TextBox.CaretIndex = newText.Length;
                }
                finally
                {
                    // The finally block resets the flag even if setting Text throws, so later
                    // syncs are not blocked.
                    control._suppressTextSync = false;
                }
            }
        }

        private void PART_TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_suppressTextSync) return;
            _suppressTextSync = true;
            try
            {
                // Every edit that passed the filters is copied to Value unparsed, so Value can
                // hold "-" or "." for a while.
                Value = PART_TextBox.Text;
            }
            finally
            {
                _suppressTextSync = false;
            }
        }

        #region Event Handlers for Input Validation

        private void PART_TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsTextAllowed(e.Text))
            {
                // Marking the event handled drops the typed characters before they reach the text
                // box.
                e.Handled = true;
            }
        }

        private void PART_TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Space is swallowed at key level so it never enters the text.
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return)
            {
                // Enter clamps first so that the binding source receives the limited value when
                // UpdateSource runs.
                ClampCurrentValue();

                var bindingExpression = GetBindingExpression(ValueProperty);
                if (bindingExpression != null)
                    bindingExpression.UpdateSource();

                e.Handled = true;
                return;
            }

            // Space and Enter are handled above even when read-only; only stepping is blocked
            // here.
            if (IsReadOnly)
                return;

            if (e.Key == Key.Up)
            {
                ApplyStep(Step);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ApplyStep(-Step);
                e.Handled = true;
            }
        }

        private void PART_TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only text data can be pasted, and it is checked against the full resulting text,
            // just like typed input; any other format cancels the paste.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                var pasteText = (string)e.DataObject.GetData(DataFormats.Text);
                if (!IsTextAllowed(pasteText))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Validates input against the selected NumericInputType.
        /// </summary>
        private bool IsTextAllowed(string input)
        {
            if (string.IsNullOrEmpty(input)) return false;

            string currentText = PART_TextBox.Text ?? string.Empty;
            int caretIndex = PART_TextBox.SelectionStart;
            int selectionLength = PART_TextBox.SelectionLength;
            // Builds the text as it would look once the input replaces the selection. For "12.5"
            // with "2" selected (start 1, length 1), the input "." gives "1..5", which the decimal
            // pattern rejects; partial entries such as "-" or "." still pass.
            string newText = currentText.Remove(caretIndex, selectionLength).Insert(caretIndex, input);

            switch (NumericInputType)
            {
                case NumericInputType.Integer:
                    return IntegerInputRegex.IsMatch(newText);
                case NumericInputType.Decimal:
                    return DecimalInputRegex.IsMatch(newText);
                // Any other input type rejects all input.
                default:
                    return false;
            }
        }

        #endregion

        #region Event Handlers for Spinner Buttons

        /// <summary>
        /// The buttons share ApplyStep with the arrow keys, so they clamp and format the same way.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyStep(Step);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyStep(-Step);
        }

        private void RootBorder_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel only steps while the control holds keyboard focus, is enabled and is
            // editable, so scrolling over it without focus leaves the value alone.
            if (IsReadOnly || !IsKeyboardFocusWithin || !IsEnabled)
                return;

            ApplyStep(e.Delta > 0 ? Step : -Step);
            // Handling the event stops the wheel from also scrolling a parent.
            e.Handled = true;
        }

        /// <summary>
        /// Parses the current value, adds the given delta, enforces min/max limits,
        /// and updates the Value property.
        /// </summary>
        private void ApplyStep(decimal delta)
        {
            // Text that cannot be parsed, such as "" or "-", counts as 0, so stepping up from an
            // empty box with Step 0.1 gives "0.1".
            if (!decimal.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal current))
            {
                current = 0;
            }
            // The clamp applies after the step: with Maximum 10, the value 9.95 plus 0.1 is 10.05,
            // which becomes 10.
            decimal newValue = Clamp(current + delta);
            Value = FormatValue(newValue);
        }

        private string FormatValue(decimal value)
        {
            // Integer mode rounds to a whole number (2.6 becomes "3"). Decimal mode keeps at most
            // three fraction digits and drops trailing zeros, so 2.50 becomes "2.5" and 3.0
            // becomes "3".
            return NumericInputType == NumericInputType.Integer
                ? value.ToString("0", CultureInfo.InvariantCulture)
                : value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private decimal Clamp(decimal value)
        {
            // Minimum is checked before Maximum; values inside the range come back unchanged.
            if (value < Minimum)
                return Minimum;
            if (value > Maximum)
                return Maximum;
            return value;
        }

        private void PART_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clamps as soon as the inner text box loses focus, even when focus moves to the
            // spinner parts of this control.
            ClampCurrentValue();
        }

        private void ClampCurrentValue()
        {
            // Ensure the text in the TextBox is correctly constrained within allowed value range
            if (!decimal.TryParse(Value,NumberStyles.Float,CultureInfo.InvariantCulture,out decimal current))
                return;

            // Reaching this point means Value parsed; text that does not parse, such as "-", is
            // left as typed.
            decimal clampedValue = Clamp(current);
            // Value is only written back when clamping changed the number, so an in-range entry
            // such as "5.0" keeps its exact text.
            if (clampedValue != current)
            {
                // Out-of-range text is replaced by the limit formatted through
                // DicomToPrintConsts.InputsLimits.GetStringValue rather than FormatValue.
                Value = DicomToPrintConsts.InputsLimits.GetStringValue(clampedValue);
            }
        }

        #endregion
    }
}
