/*
 * Plain auto-properties for an item-count dialog; changing them after binding raises no change
 * notification.
 */
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
  public class ItemCountDialogViewModel : ViewModelBase
  {
    public int Item { get; set; }
    public string Title { get; set; }
    public string ItemText { get; set; }
    public int MaxItemCount { get; set; }
    public int MinItemCount { get; set; }
  }
}
