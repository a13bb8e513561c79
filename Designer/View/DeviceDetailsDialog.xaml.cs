/*
 * Modal window showing device details; its single button sets DialogResult to true, which closes
 * the window when it was opened with ShowDialog.
 */
using System.Windows;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for DeviceDetailsDialog.xaml
    /// </summary>
    public partial class DeviceDetailsDialog : Window, IModalWindow
    {
        public DeviceDetailsDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
