/*
 * Two radio buttons pick a loop LED count of 2 or 10, kept in step with the NumberOfLEDs
 * dependency property both ways: checking a button sets the property, and any change of the
 * property, including one from a binding, rechecks the matching button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Designer.View
{
    public partial class ID50LoopLEDControl :UserControl
    {
        /// <summary>
        /// NumberOfLEDsProperty 
        /// </summary>
        public static readonly DependencyProperty NumberOfLEDsProperty = DependencyProperty.Register("NumberOfLEDs", typeof(int), typeof(ID50LoopLEDControl), new PropertyMetadata(new PropertyChangedCallback(NumberOfLEDsPropertyCallback)));

        /// <summary>
        /// Gets and sets the NumberOfLEDs property  
        /// </summary>
        public int NumberOfLEDs
        {
            get { return (int)GetValue(NumberOfLEDsProperty); }
            set { SetValue(NumberOfLEDsProperty, value); }
        }

        /// <summary>
        /// Ignores the old value; only the new value decides which button is checked.
        /// </summary>
        private static void NumberOfLEDsPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ID50LoopLEDControl).UpdateChecks((int)e.NewValue);
        }

        /// <summary>
        /// Initializes a new instance of the ID50LoopLEDControl class 
        /// </summary>
        public ID50LoopLEDControl()
        {
            InitializeComponent();
        }

        private void RadioButton2_Checked(object sender, RoutedEventArgs e)
        {
            NumberOfLEDs = 2;
        }

        private void RadioButton10_Checked(object sender, RoutedEventArgs e)
        {
            NumberOfLEDs = 10;
        }

        private void UpdateChecks(int number)
        {
            // Any value up to 2, including 0 or negatives, checks the 2 button; any larger value,
            // such as 5, checks the 10 button.
            if (number <= 2)
            {
                Radio2.IsChecked = true;
                Radio10.IsChecked = false;
            }
            else if (number > 2)
            {
                Radio2.IsChecked = false;
                Radio10.IsChecked = true;
            }
        }
    }
}
