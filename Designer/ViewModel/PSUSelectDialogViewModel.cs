using Designer.Common;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;
using System.Windows.Controls;

namespace Designer.ViewModel
{
    /// <summary>
    /// ViewModel logic for the PSU Selection Dialog Window/View
    /// </summary>
    public class PSUSelectDialogViewModel : ItemSelectDialogViewModelBase<PsuUIData>
    {
        /// <summary>
        /// Initializes a new instance of the PSUSelectDialogViewModel class.
        /// </summary>
        public PSUSelectDialogViewModel()
        {
            // The grid binds to this collection, so it is created before any column is added.
            Columns = new System.Collections.ObjectModel.ObservableCollection<DataGridColumn>();

            AddTextColumn(DisplayText.PartNumber, DataGridLength.Auto, "PartNumber", true);
            AddTextColumn(DisplayText.Capacity, DataGridLength.Auto, "Capacity", true);
            AddTextColumn(DisplayText.MaxAlarmCurrent, DataGridLength.Auto, "AlarmCurrent", true);
            // The last column takes the star width so it fills the remaining grid space; the
            // others size to their content.
            AddTextColumn(DisplayText.MaxQuiescentCurrent, _starLength, "QuiesCurrent", true);
        }
    }
}
