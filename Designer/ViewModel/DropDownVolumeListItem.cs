/*
 * Pairs a display string with its Volume for one drop-down entry.
 */
using Zaldedor.Tools.LBC.Common;

namespace Designer.ViewModel
{
  public class DropDownVolumeListItem
  {
    public string Description { get; set; }

    public Volume Volume { get; set; }
  }
}
