using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for DbConfigDialog.xaml
    /// </summary>
    public partial class DbConfigDialog : Window, IModalWindow
    {
        public DbConfigDialog()
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// A name picked in the list goes into the text box, whose binding passes it on to the
        /// view model.
        /// </summary>
        private void Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.txtConfigurationName.Text = (string)this.items.SelectedItem;
        }

        /// <summary>
        /// Lets the user drag the dialog by clicking anywhere on its surface.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Focus is set once the window has loaded, because before that the text box cannot take
        /// keyboard focus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtConfigurationName.Focus();
        }
    }
}
