using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Designer.Common;
using Designer.Properties;
using System.Windows.Controls;

namespace Designer.ViewModel
{
    /// <summary>
    ///   Specific dialog view model for panels.
    /// </summary>
    public class PanelSelectDialogViewModel : ItemSelectDialogViewModelBase<PanelUIData>
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref = "PanelSelectDialogViewModel" /> class.
        /// </summary>
        public PanelSelectDialogViewModel()
        {
            // Create data grid columns on the fly
            Columns = new ObservableCollection<DataGridColumn>();
            // The columns are built in code, and the order of these calls is the left-to-right
            // column order in the grid.
            AddTextColumn(DisplayText.PartNumber, DataGridLength.Auto, "PartNumber", true);
            AddTextColumn(DisplayText.Protocol, DataGridLength.Auto, "Protocol", true);
            // Description gets the star width, so it takes the remaining space while the other
            // columns size to their content.
            AddTextColumn(DisplayText.Description, _starLength, "Description", true);
        }
    }
}
