/*
 * Configures the item-selection grid for equipment with five columns bound to EquipmentUIData
 * properties, of which only Quantity is editable.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Designer.Common;
using Designer.Converters;
using Designer.Properties;

namespace Designer.ViewModel
{
  public class EquipmentSelectDialogViewModel : ItemSelectDialogViewModelBase<EquipmentUIData>
  {
    public EquipmentSelectDialogViewModel()
    {
      // Columns must exist before the Add helpers run, because they append to it. The Ia and Iq
      // bindings get the numeric converter, and the last column takes the remaining width.
      Columns = new ObservableCollection<DataGridColumn>();
      AddTextColumn(DisplayText.PartNumber, DataGridLength.Auto, "PartNumber", true);
      AddEditableTextColumn(DisplayText.Quantity, DataGridLength.Auto, "Quantity", false);
      AddTextColumn(DisplayText.Description, DataGridLength.Auto, "Description", true);
      AddTextColumn(DisplayText.AlarmCurrent, DataGridLength.Auto, "Ia", true);
      AddTextColumn(DisplayText.QuiescentCurrent, _starLength, "Iq", true);
    }
  }
}
