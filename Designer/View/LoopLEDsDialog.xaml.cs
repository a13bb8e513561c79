/*
 * Modal dialog whose OK button sets DialogResult true and Cancel false. Either assignment closes
 * the window, and the caller reads the result to decide whether to keep the edits.
 */
using System.Windows;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for LoopLEDsDialog.xaml
    /// </summary>
    public partial class LoopLEDsDialog : Window, IModalWindow
    {
        public LoopLEDsDialog()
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
    }
}
