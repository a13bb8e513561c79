/*
 * Holds preferences for a font size and an ordered list of device type names, and its Up and Down
 * commands move the selected name one place in the list. Every setter ignores assignments of the
 * current value, and a change to SelectedType also queries both commands' CanExecute.
 */
using Zaldedor.Tools.WPF.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Designer.ViewModel
{
  public class PreferencesViewModel : ViewModelBase
  {
    #region ClassAttributes

    private ObservableCollection<string> _deviceTypes;
    private double _fontSize;
    private string _selectedType;

    #endregion

    #region Properties

    public double FontSize
    {
      get
      {
        return _fontSize;
      }
      set
      {
        if (_fontSize == value)
        {
          return;
        }
        _fontSize = value;
        RaisePropertyChangedEvent("FontSize");
      }
    }

    public ObservableCollection<string> DeviceTypes
    {
      get { return _deviceTypes; }
      set
      {
        if (_deviceTypes == value)
        {
          return;
        }

        _deviceTypes = value;
        RaisePropertyChangedEvent("DeviceTypes");
      }
    }

    public string SelectedType
    {
      get { return _selectedType; }
      set
      {
        if (_selectedType == value)
        {
          return;
        }

        _selectedType = value;
        UpCommand.CanExecute(null);
        DownCommand.CanExecute(null);
        RaisePropertyChangedEvent("SelectedType");

      }
    }

    /// <summary>
    /// Each read builds a new command. CanExecuteCommands returns true, so the move handlers rely
    /// on their own index checks.
    /// </summary>
    public DelegateCommand UpCommand
    {
      get
      {
        return new DelegateCommand(ExecuteUpCommand, CanExecuteCommands);
      }
    }

    public DelegateCommand DownCommand
    {
      get
      {
        return new DelegateCommand(ExecuteDownCommand, CanExecuteCommands);
      }
    }
    #endregion

    #region CommandExecutors
    
    /// <summary>
    /// Moves the selected name one place earlier by removing it and reinserting it at its old index
    /// minus one. For [A, B, C] with C selected at index 2, the result is [A, C, B]. The first item
    /// or an unlisted name is left alone.
    /// </summary>
    private void ExecuteUpCommand(object parameter)
    {
      var deviceName = SelectedType;
      var originalIndex = DeviceTypes.IndexOf(deviceName);

      //Avoid edge cases.
      if (originalIndex == 0 || originalIndex == -1) return;

      DeviceTypes.Remove(deviceName);
      DeviceTypes.Insert(originalIndex - 1, deviceName);

      SelectedType = deviceName;

      RaisePropertyChangedEvent("DeviceTypes");
    }

    /// <summary>
    /// Mirror of the up move: for [A, B, C] with A selected, reinserting at index 1 gives [B, A,
    /// C]. The last item or an unlisted name is left alone.
    /// </summary>
    private void ExecuteDownCommand(object parameter)
    {
      
      var deviceName = SelectedType;
      var originalIndex = DeviceTypes.IndexOf(deviceName);
      //Avoid edge cases.
      if (originalIndex == -1 || originalIndex == DeviceTypes.Count - 1) return;


      DeviceTypes.Remove(deviceName);
      DeviceTypes.Insert(originalIndex + 1, deviceName);

      SelectedType = deviceName;
      RaisePropertyChangedEvent("DeviceTypes");
    }

    private bool CanExecuteCommands(object parameter)
    {
      return true;
    }

    #endregion
  }
}
