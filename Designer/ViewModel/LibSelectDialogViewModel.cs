/*
 * Holds up to four library names for a dialog and enables the second, third and fourth choices
 * according to the loop count. Setting NumberOfLoops recomputes the three enabled flags. The name
 * setters only store and notify, so a disabled slot keeps whatever name it last had.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Designer.ViewModel
{
  internal class LibSelectDialogViewModel : DialogBaseViewModel
  {
    private string _LibFour;
    private string _LibOne;
    private string _LibThree;
    private string _LibTwo;
    private double _fontSize;
    private bool _libFourEnabled;
    private bool _libThreeEnabled;
    private bool _libTwoEnabled;
    private int _numberOfLoops;

    /// <summary>
    /// Plain auto-property: assigning a new collection raises no notification, though changes
    /// inside an ObservableCollection still do.
    /// </summary>
    public ObservableCollection<string> Libs { get; set; }

    public double FontSize
    {
      get { return _fontSize; }
      set
      {
        if (_fontSize == value) return;
        _fontSize = value;
        RaisePropertyChangedEvent("FontSize");
      }
    }

    public int NumberOfLoops
    {
      get { return _numberOfLoops; }
      set
      {
        // Returning early on an unchanged value is harmless, because the flags already match it;
        // all three flags start false, which fits the default of 0.
        if (_numberOfLoops == value) return;
        _numberOfLoops = value;
        // Each extra slot needs two more loops: 3 or 4 loops enable LibTwo, 5 or 6 also enable
        // LibThree, and 7 or more also enable LibFour. 2 or fewer enable none.
        LibTwoEnabled = _numberOfLoops > 2;
        LibThreeEnabled = _numberOfLoops > 4;
        LibFourEnabled = _numberOfLoops > 6;
        RaisePropertyChangedEvent("NumberOfLoops");
      }
    }

    public string LibOne
    {
      get { return _LibOne; }
      set
      {
        if (_LibOne == value) return;
        _LibOne = value;
        RaisePropertyChangedEvent("LibOne");
      }
    }

    public string LibTwo
    {
      get { return _LibTwo; }
      set
      {
        if (_LibTwo == value) return;
        _LibTwo = value;
        RaisePropertyChangedEvent("LibTwo");
      }
    }

    public string LibThree
    {
      get { return _LibThree; }
      set
      {
        if (_LibThree == value) return;
        _LibThree = value;
        RaisePropertyChangedEvent("LibThree");
      }
    }

    public string LibFour
    {
      get { return _LibFour; }
      set
      {
        if (_LibFour == value) return;
        _LibFour = value;
        RaisePropertyChangedEvent("LibFour");
      }
    }

    public bool LibTwoEnabled
    {
      get { return _libTwoEnabled; }
      set
      {
        if (_libTwoEnabled == value) return;
        _libTwoEnabled = value;
        RaisePropertyChangedEvent("LibTwoEnabled");
      }
    }

    public bool LibThreeEnabled
    {
      get { return _libThreeEnabled; }
      set
      {
        if (_libThreeEnabled == value) return;
        _libThreeEnabled = value;
        RaisePropertyChangedEvent("LibThreeEnabled");
      }
    }

    public bool LibFourEnabled
    {
      get { return _libFourEnabled; }
      set
      {
        if (_libFourEnabled == value) return;
        _libFourEnabled = value;
        RaisePropertyChangedEvent("LibFourEnabled");
      }
    }
  }
}
