/*
 * Lets the user enter a loop name in a modal window; OK or Cancel sets DialogResult, which closes
 * a ShowDialog window and tells the caller which button was chosen.
 */
using System.Windows;
using System.Windows.Input;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for ChangeLoopNameDialog.xaml
    /// </summary>
    public partial class ChangeLoopNameDialog :Window, IModalWindow
    {
        public ChangeLoopNameDialog()
        {
            InitializeComponent();
            // Matches the main window's font size, so Application.Current.MainWindow must exist
            // when the dialog is constructed.
            FontSize = Application.Current.MainWindow.FontSize;
            textBox.Focus();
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
    }
}
