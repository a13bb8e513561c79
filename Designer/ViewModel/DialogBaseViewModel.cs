/*
 * Shared base for dialog view models. It provides a notifying Title and FontSize, and copies the
 * main window's font size at construction so dialogs match it.
 */
using System.Windows;
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
  public class DialogBaseViewModel : ViewModelBase
  {
    private double _fontSize;
    private string _title;

    public double FontSize
    {
      get { return _fontSize; }
      set
      {
        _fontSize = value;
        RaisePropertyChangedEvent("FontSize");
      }
    }

    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        _title = value;
        RaisePropertyChangedEvent("Title");
      }
    }

    public DialogBaseViewModel()
    {
      // A main window must exist whenever any derived dialog is constructed.
      FontSize = Application.Current.MainWindow.FontSize;
    }
  }
}
