using System.Windows.Controls;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for DesignerResultsView.xaml
    /// </summary>
    public partial class DesignerResultsView : UserControl
    {
        /// <summary>
        /// This view has no code-behind logic; everything it shows comes from its XAML.
        /// </summary>
        public DesignerResultsView()
        {
            InitializeComponent();
        }           
    }
}
