/*
 * Keeps an LED count in step between a bindable dependency property and the Box control. A change
 * to the property is clamped to 0–20 and written into Box, and a change in Box is written back to
 * the property.
 */
using System.Windows;
using System.Windows.Controls;
namespace Designer.View
{
    /// <summary>
    /// Interaction logic for ID3KLoopLEDControl.xaml
    /// </summary>
    public partial class ID3KLoopLEDControl : UserControl
    {
        public int NumberOfLEDs
        {
            get { return (int)GetValue(NumberOfLEDsProperty); }
            set
            { SetValue(NumberOfLEDsProperty, value); }
        }

        public static readonly DependencyProperty NumberOfLEDsProperty =
          DependencyProperty.Register("NumberOfLEDs", typeof(int), typeof(ID3KLoopLEDControl),
            new PropertyMetadata(2, NumberOfLEDsPropertyCallback));
        /// <summary>
        /// Runs for every change to NumberOfLEDs, whether it comes from a binding, from code or
        /// from Box, and routes the new value through the clamp.
        /// </summary>
        private static void NumberOfLEDsPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ID3KLoopLEDControl).UpdateValue((int)e.NewValue);
        }

        public ID3KLoopLEDControl()
        {
            InitializeComponent();
            // A default value raises no change callback, so the default of 2 is written into Box
            // here.
            if (NumberOfLEDs == 2)
                UpdateValue(NumberOfLEDs);
        }

        private void Box_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            NumberOfLEDs = e.NewValue;
        }

        private void UpdateValue(int number)
        {
            const int maxItems = 20;
            // Example: 25 becomes 20 and -3 becomes 0 before reaching Box.
            if (number < 0)
                number = 0;
            else if (number > maxItems)
                number = maxItems;
            Box.Value = number;
        }
    }
}
