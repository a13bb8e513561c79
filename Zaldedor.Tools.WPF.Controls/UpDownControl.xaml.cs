/*
 * Implements a numeric spinner made of a text box and increase and decrease buttons. Value is the
 * bindable result, and its change callback copies it into InternalValue, whose setter rewrites the
 * text with TextChanged detached so the rewrite does not feed back. Keystrokes are filtered in
 * PreviewTextInput against MinValue and MaxValue, and accepted text is parsed, clamped by
 * CheckValue and written to Value. A button click steps by one, and holding a button runs a 200 ms
 * DispatcherTimer that keeps stepping until release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Zaldedor.Tools.WPF.MVVM;

namespace Zaldedor.Tools.WPF.Controls
{
    public partial class UpDownControl
    {
        /// <summary>
        /// MinValue and MaxValue have no default in metadata, so both are 0 and CheckValue allows
        /// only 0 until they are set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(UpDownControl),
            new PropertyMetadata(0, ValuePropertyCallback));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            "MaxValue", typeof(int), typeof(UpDownControl));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            "MinValue", typeof(int), typeof(UpDownControl));

        private DispatcherTimer timer;

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void ValuePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as UpDownControl;
            instance.InternalValue = instance.Value;
        }

        private static object ValuePropertyCoerceCallback(DependencyObject d, object value)
        {
            var instance = d as UpDownControl;
            instance.InternalValue = instance.Value;
            return instance.Value;
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Holds the number last shown in the text box, and IncreaseValue and DecreaseValue step
        /// from it.
        /// </summary>
        private int _value;
        public int InternalValue
        {
            get { return _value; }
            set
            {
                _value = value;
                // Detaching stops this text change from running PART_TextBox_TextChanged and
                // writing Value again.
                PART_TextBox.TextChanged -= PART_TextBox_TextChanged;
                PART_TextBox.Text = _value.ToString();
                // Puts the caret at the end so further typing appends to the number.
                PART_TextBox.CaretIndex = PART_TextBox.Text.Length;
                PART_TextBox.TextChanged += PART_TextBox_TextChanged;
            }
        }

        /// <summary>
        /// A new command object is built on every read, and it steps the value the same way a click
        /// does.
        /// </summary>
        public System.Windows.Input.ICommand IncreaseCommand
        {
            get
            {
                return new DelegateCommand(ExecuteIncreaseCommand);
            }
        }

        public System.Windows.Input.ICommand DecreaseCommand
        {
            get
            {
                return new DelegateCommand(ExecuteDecreaseCommand);
            }
        }

        public UpDownControl()
        {
            this.InitializeComponent();

            PART_TextBox.TextChanged += PART_TextBox_TextChanged;
            PART_TextBox.PreviewTextInput += PART_TextBox_PreviewTextInput;

            PART_IncreaseButton.Click += PART_IncreaseButton_Click;
            PART_IncreaseButton.PreviewMouseDown += PART_IncreaseButton_PreviewMouseDown;
            PART_IncreaseButton.PreviewMouseUp += PART_IncreaseButton_PreviewMouseUp;

            PART_DecreaseButton.Click += PART_DecreaseButton_Click;
            PART_DecreaseButton.PreviewMouseDown += PART_DecreaseButton_PreviewMouseDown;
            PART_DecreaseButton.PreviewMouseUp += PART_DecreaseButton_PreviewMouseUp;

            // One timer serves both buttons, with the Tick handler added on press and removed on
            // release.
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromMilliseconds(200);
        }

        private void PART_TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text != "\r")
            {
                // Builds the text as it would be after the keystroke so the result can be checked
                // before it is accepted: the typed text goes in at the caret, in place of any
                // selection. Return is let through.
                string newValue = PART_TextBox.Text.Insert(PART_TextBox.CaretIndex, e.Text);
                if (PART_TextBox.SelectedText.Length != 0)
                {
                    newValue = PART_TextBox.Text.Remove(PART_TextBox.SelectionStart, PART_TextBox.SelectionLength).Insert(PART_TextBox.SelectionStart, e.Text);
                }
                e.Handled = !ValueNumericAndInRange(newValue);
            }
        }

        private bool ValueNumericAndInRange(string text)
        {
            // Any non-digit fails here, including a minus sign or a decimal point.
            for (int i = 0; i < text.Length; i++)
            {
                if (!Char.IsDigit(text[i]))
                    return false;
            }

            if (this.MinValue == 0 && text == "-")
                return false;

            double d;
            // Empty text fails to parse and leaves d at 0.
            double.TryParse(text, out d);

            // A number below MinValue is let through while more digits can still bring it into
            // range, so a value above 1 can be typed from its first digit.
            if (d < this.MinValue && (d == 0 || d * 10 > this.MaxValue))
                return false;

            // With MinValue 5 and MaxValue 20, "1" passes the check above because 10 is not above
            // 20, "3" fails there because 30 is, and "25" fails here.
            if (d > this.MaxValue)
                return false;

            return true;
        }

        /// <summary>
        /// The handler is removed before stopping, so the next press on either button starts with
        /// only its own handler attached.
        /// </summary>
        private void PART_DecreaseButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.timer.Tick -= Decrease_Timer_Tick;
            this.timer.Stop();
        }

        /// <summary>
        /// The Click raised on release still adds one step, so holding for three ticks steps four
        /// times in all.
        /// </summary>
        private void PART_DecreaseButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.timer.Tick += Decrease_Timer_Tick;
            this.timer.Start();
        }

        private void PART_IncreaseButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.timer.Tick -= Increase_Timer_Tick;
            this.timer.Stop();
        }

        private void PART_IncreaseButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.timer.Tick += Increase_Timer_Tick;
            this.timer.Start();
        }

        void ExecuteIncreaseCommand(object param)
        {
            this.IncreaseValue();
        }

        void ExecuteDecreaseCommand(object param)
        {
            this.DecreaseValue();
        }

        private void Increase_Timer_Tick(object sender, EventArgs e)
        {
            this.IncreaseValue();
        }

        private void Decrease_Timer_Tick(object sender, EventArgs e)
        {
            this.DecreaseValue();
        }

        private void PART_DecreaseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DecreaseValue();
        }

        private void PART_IncreaseButton_Click(object sender, RoutedEventArgs e)
        {
            this.IncreaseValue();
        }

        private void PART_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            // Text that cannot be parsed becomes 0, which is then clamped into range. A number
            // below MinValue that more digits can still bring into range is left as typed.
            int.TryParse(PART_TextBox.Text, out value);
            if (value < this.MinValue && ValueNumericAndInRange(PART_TextBox.Text))
                return;
            // With range 5 to 20, "" parses to 0 and fails ValueNumericAndInRange, so Value
            // becomes 5 and the text is rewritten to 5 even when 5 was already the Value.
            this.Value = this.CheckValue(value);
            // A clamped value equal to the old Value raises no change, so the text is put back here.
            if (this.Value != value)
                this.InternalValue = this.Value;
        }

        /// <summary>
        /// Setting Value runs the change callback, which updates _value and the text, and at
        /// MaxValue the clamp leaves Value unchanged, so nothing is rewritten.
        /// </summary>
        private void IncreaseValue()
        {
            this.Value = this.CheckValue(this._value + 1);
        }

        private void DecreaseValue()
        {
            this.Value = this.CheckValue(this._value - 1);
        }

        /// <summary>
        /// With range 5 to 20, 21 gives 20, 4 gives 5 and 12 stays 12.
        /// </summary>
        private int CheckValue(int value)
        {
            if (value > this.MaxValue)
                return this.MaxValue;

            if (value < this.MinValue)
                return this.MinValue;

            return value;
        }
    }
}
