/*
 * Sets up the peripheral selection grid for PeriphUIData rows, with read-only columns for part
 * number, description, alarm current and quiescent current, plus an editable quantity column.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

using Zaldedor.Tools.WPF.MVVM;

using Designer.Common;
using Designer.Properties;

namespace Designer.ViewModel
{
  public class PeriphSelectDialogViewModel : ItemSelectDialogViewModelBase<PeriphUIData>
  {
    #region Constructors

    public PeriphSelectDialogViewModel()
      : base()
    {
      Columns = new ObservableCollection<DataGridColumn>();
      AddTextColumn(DisplayText.PartNumber, DataGridLength.Auto, "PartNumber", true);
      AddEditableTextColumn(DisplayText.Quantity, DataGridLength.Auto, "Quantity", false);
      AddTextColumn(DisplayText.Description, DataGridLength.Auto, "Description", true);
      AddTextColumn(DisplayText.AlarmCurrent, DataGridLength.Auto, "Ia", true);
      // The last column takes the base class's _starLength width instead of an automatic width.
      AddTextColumn(DisplayText.QuiescentCurrent, _starLength, "Iq", true);
    }

    #endregion
  }
}
