using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zaldedor.Tools.WPF.Controls
{
    public partial class NumericBox
    {
        /// <summary>
        /// Every change rewrites the text box and raises ValueChanged, so Value and the shown text
        /// stay in step.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(NumericBox),
            new PropertyMetadata(0, ValuePropertyCallback));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(NumericBox));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void ValuePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as NumericBox;
            instance.ShowValue();
            instance.RaiseEvent(new RoutedPropertyChangedEventArgs<int>((int)e.OldValue, (int)e.NewValue, ValueChangedEvent));
        }

        public NumericBox()
        {
            this.InitializeComponent();

            this.ShowValue();
            PART_TextBox.PreviewTextInput += PART_TextBox_PreviewTextInput;
        }

        /// <summary>
        /// TextChanged is detached while the text is rewritten, so writing the text does not set
        /// Value again. The caret is then moved to the end so typing carries on after the digits.
        /// </summary>
        private void ShowValue()
        {
            PART_TextBox.TextChanged -= PART_TextBox_TextChanged;
            PART_TextBox.Text = this.Value.ToString();
            PART_TextBox.CaretIndex = PART_TextBox.Text.Length;
            PART_TextBox.TextChanged += PART_TextBox_TextChanged;
        }

        private void PART_TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only digits are accepted, so a typed value is never negative.
            for (int i = 0; i < e.Text.Length; i++)
            {
                if (!Char.IsDigit(e.Text[i]))
                    e.Handled = true;
            }
        }

        private void PART_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            // Text that cannot be parsed (an empty box) becomes 0.
            int.TryParse(PART_TextBox.Text, out value);
            this.Value = value;
        }
    }
}
