using System.Windows;
using Designer.Model;
using Designer.ViewModel;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml. Each button stores its answer in the view model's
    /// DialogAction and closes the dialog: the submit button is Yes, the third button No.
    /// </summary>
    public partial class MessageDialog : Window, IModalWindow
    {
        public MessageDialog()
        {
            InitializeComponent();
        }

        private void Submit_Button_Click(object sender, RoutedEventArgs e)
        {
            ((MessageBoxViewModel)DataContext).DialogAction = DialogAction.Yes;
            DialogResult = true;
        }

        private void Third_Button_Click(object sender, RoutedEventArgs e)
        {
            ((MessageBoxViewModel)DataContext).DialogAction = DialogAction.No;
            DialogResult = false;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            ((MessageBoxViewModel)DataContext).DialogAction = DialogAction.Cancel;
            DialogResult = false;
        }
    }
}
