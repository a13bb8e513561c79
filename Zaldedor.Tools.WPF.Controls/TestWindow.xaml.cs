/*
 * Code-behind for a WPF window whose constructor builds the window from its XAML markup.
 */
#region Using directives


using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;

#endregion

namespace Zaldedor.Tools.WPF.Controls {
    /// <summary>
    /// Interaction logic for TestWindow.xaml
    /// </summary>
    public partial class TestWindow : System.Windows.Window {
        public TestWindow() {
            // Must run before any code touches elements named in the XAML, since they are created
            // here.
            InitializeComponent();
        }
    }
}
