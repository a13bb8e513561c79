/*
 * Defines the data grid columns shown by the auxiliary selection dialog, which is built on
 * ItemSelectDialogViewModelBase<AuxUIData>.
 */
using System.Collections.ObjectModel;
using Designer.Common;
using Zaldedor.Tools.WPF.MVVM.Services;
using System.Windows;
using System.Windows.Controls;
using Designer.Properties;

namespace Designer.ViewModel
{
    public class AuxSelectDialogViewModel : ItemSelectDialogViewModelBase<AuxUIData>
    {
        public AuxSelectDialogViewModel()
        {
            Columns = new ObservableCollection<DataGridColumn>();
            AddTextColumn(DisplayText.PartNumber, DataGridLength.Auto, "PartNumber", true);
            // Quantity is the only column added through the editable helper; every other column
            // here is a plain text column.
            AddEditableTextColumn(DisplayText.Quantity, DataGridLength.Auto, "Quantity", false);
            AddTextColumn(DisplayText.Description, DataGridLength.Auto, "Description", true);

            AddTextColumn(DisplayText.AlarmCurrent, DataGridLength.Auto, "Ia", true);
            // The last column takes its width from _starLength instead of Auto.
            AddTextColumn(DisplayText.QuiescentCurrent, _starLength, "Iq", true);

        }
    }
}
