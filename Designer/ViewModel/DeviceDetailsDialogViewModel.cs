/*
 * Holds the text, image and current readings shown for one device in a details dialog. Setting
 * ItemIa2, ItemIa3 or ItemRi also sets the matching Display flag, so the view can hide an empty
 * reading. ItemIa and ItemIq have no such flag.
 */
using System.Drawing;
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
  internal class DeviceDetailsDialogViewModel : ViewModelBase
  {
    private bool _displayIa2;
    private bool _displayIa3;
    /// <summary>
    /// Starts true while the Ia2 and Ia3 flags start false, so the Ri reading shows until ItemRi is
    /// assigned.
    /// </summary>
    private bool _displayRi = true;
    private double _fontSize;
    private string _itemIA;
    private string _itemIA2;
    private string _itemIA3;
    /// <summary>
    /// A System.Drawing image, not a WPF image source.
    /// </summary>
    private Image _itemImage;
    private string _itemIq;
    private string _itemName;
    private string _itemRi;
    private string _itemText;

    public string ItemName
    {
      get { return _itemName; }
      set
      {
        _itemName = value;
        RaisePropertyChangedEvent( "ItemName" );
      }
    }

    public string ItemText
    {
      get { return _itemText; }
      set
      {
        _itemText = value;
        RaisePropertyChangedEvent( "ItemText" );
      }
    }

    public Image ItemImage
    {
      get { return _itemImage; }
      set
      {
        _itemImage = value;
        RaisePropertyChangedEvent( "ItemImage" );
      }
    }

    public string ItemIa
    {
      get { return _itemIA; }
      set
      {
        _itemIA = value;
        RaisePropertyChangedEvent( "ItemIa" );
      }
    }

    public string ItemIa2
    {
      get { return _itemIA2; }
      set
      {
        _itemIA2 = value;
        // Only the empty string hides the row: "" gives false, while "1.2" or null gives true. The
        // flag's notification is raised before ItemIa2's own.
        DisplayIa2 = _itemIA2 != string.Empty;
        RaisePropertyChangedEvent( "ItemIa2" );
      }
    }

    public bool DisplayIa2
    {
      get { return _displayIa2; }
      set
      {
        _displayIa2 = value;
        RaisePropertyChangedEvent( "DisplayIa2" );
      }
    }

    public string ItemIa3
    {
      get { return _itemIA3; }
      set
      {
        _itemIA3 = value;
        // Same rule as ItemIa2: only an empty string clears DisplayIa3.
        DisplayIa3 = _itemIA3 != string.Empty;
        RaisePropertyChangedEvent( "ItemIa3" );
      }
    }

    public bool DisplayIa3
    {
      get { return _displayIa3; }
      set
      {
        _displayIa3 = value;
        RaisePropertyChangedEvent( "DisplayIa3" );
      }
    }

    public string ItemIq
    {
      get { return _itemIq; }
      set
      {
        _itemIq = value;
        RaisePropertyChangedEvent( "ItemIq" );
      }
    }

    public string ItemRi
    {
      get { return _itemRi; }
      set
      {
        _itemRi = value;
        // Same rule: an empty ItemRi clears DisplayRi, and any other value, null included, sets
        // it.
        DisplayRi = _itemRi != string.Empty;
        RaisePropertyChangedEvent( "ItemRi" );
      }
    }

    public bool DisplayRi
    {
      get { return _displayRi; }
      set
      {
        _displayRi = value;
        RaisePropertyChangedEvent( "DisplayRi" );
      }
    }

    public double FontSize
    {
      get { return _fontSize; }
      set
      {
        _fontSize = value;
        RaisePropertyChangedEvent( "FontSize" );
      }
    }
  }
}
