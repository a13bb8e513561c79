/*
 * Shows a given error text in a window with buttons to copy that text to the clipboard and to
 * close; the text is set once, in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for CompatibilityIssuesDialog.xaml
    /// </summary>
    public partial class CompatibilityIssuesDialog : Window
    {
        public CompatibilityIssuesDialog(string errors)
        {
            InitializeComponent();
            ErrorsTextBlock.Text = errors;
        }

        private void CopyTextButton(object sender, RoutedEventArgs e)
        {            
            Clipboard.SetText(ErrorsTextBlock.Text);
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
