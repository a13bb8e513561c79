/*
 * Modal dialog for a derate value; OK and Cancel set DialogResult, dragging moves the window, and
 * focus cannot leave the value box while its binding reports a validation error.
 */
using System.Windows;
using System.Windows.Input;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for DerateDialog.xaml
    /// </summary>
    public partial class DerateDialog : Window, IModalWindow
    {
        public DerateDialog()
        {
            InitializeComponent();
        }
        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        
        private void deRateBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (System.Windows.Controls.Validation.GetHasError(sender as DependencyObject))
            {
                // Marking the event handled cancels the focus change, keeping the user in the box
                // until the input is valid.
                e.Handled = true;
                return;
            }
        }
    }
}
