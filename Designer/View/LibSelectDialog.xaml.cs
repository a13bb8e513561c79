/*
 * Modal dialog whose OK and Cancel buttons only set DialogResult. Setting it closes the window and
 * tells the caller, through IModalWindow, whether to take the view model's values.
 */
using System.Windows;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for LibSelectDialog.xaml
    /// </summary>
    public partial class LibSelectDialog : Window, IModalWindow
    {
        public LibSelectDialog()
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
