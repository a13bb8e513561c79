/*
 * Modal dialog whose OK and Cancel buttons set DialogResult true or false. Either one closes the
 * window, and the caller checks the value before applying the view model's sounder values.
 */
using System.Windows;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for OnBoardSounderDialog.xaml
    /// </summary>
    public partial class OnBoardSounderDialog : Window, IModalWindow
    {
        public OnBoardSounderDialog()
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
