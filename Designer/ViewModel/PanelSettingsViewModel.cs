/*
 * Drives the panel settings area: its commands open modal dialogs for choosing a panel, a PSU,
 * expansion LIBs and the loop LED count, and write the accepted choices back into the shared
 * IConfiguration. The container supplies the services, windows and mappers. The constructor
 * subscribes to Configuration changes, and when a new SelectedPanel appears it hooks that panel's
 * own change events, so loop count and blink colour changes reach the bound LoopCounterEnabled,
 * LIBButtonEnabled, BlinkColour and BlinkToolTip properties. Choosing a panel also rebuilds the
 * PSU, battery and LIB defaults and carries loop data across from the previous panel. Mapper
 * lookups use the market and language that SetMarketAndLanguage derives from the current UI
 * culture.
 */
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services;
using Designer.Services.Interfaces;
using Designer.View;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.WPF.MVVM;
using Zaldedor.Tools.WPF.MVVM.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Designer.Properties;

namespace Designer.ViewModel
{
  public class PanelSettingsViewModel : ViewModelBase
  {
    #region Get/Set Properties

    /// <summary>
    /// Backs LIBButtonEnabled, which is true when the selected panel has more than two loops; it is
    /// set in SelectedPanel_PropertyChanged and after a panel is chosen.
    /// </summary>
    private bool _LIBButtonEnabled;
    /// <summary>
    /// True when the selected panel allows more than one loop. Like the other properties here, it
    /// raises a change notification only when the value actually changes.
    /// </summary>
    public bool LoopCounterEnabled
    {
      get
      {
        return _loopCounterEnabled;
      }
      set
      {
        if (_loopCounterEnabled == value)
        {
          return;
        }
        _loopCounterEnabled = value;
        RaisePropertyChangedEvent("LoopCounterEnabled");
      }
    }

    public bool LIBButtonEnabled
    {
      get
      {
        return _LIBButtonEnabled;
      }
      set
      {
        if (_LIBButtonEnabled == value)
        {
          return;
        }
        _LIBButtonEnabled = value;
        RaisePropertyChangedEvent("LIBButtonEnabled");
      }
    }

    /// <summary>
    /// Display colour for the loop LED blink state; SetBlinkColour sets it together with
    /// BlinkToolTip.
    /// </summary>
    public Color BlinkColour
    {
      get
      {
        return _blinkColour;
      }
      set
      {
        if (_blinkColour == value)
        {
          return;
        }
        _blinkColour = value;
        RaisePropertyChangedEvent("BlinkColour");
      }
    }

    public string BlinkToolTip
    {
      get
      {
        return _blinkToolTip;
      }
      set
      {
        if (_blinkToolTip == value)
        {
          return;
        }
        _blinkToolTip = value;
        RaisePropertyChangedEvent("BlinkToolTip");
      }
    }

    private bool _loopCounterEnabled;
    private readonly ICommand _chooseLIBCommand;
    private readonly ICommand _choosePanelCommand;
    private readonly ICommand _choosePsuCommand;
    private readonly ICommand _loopLEDsCommand;
    private readonly ICommand _toggleBlinkCommand;
    private readonly ILBCalculatorService _calculator;
    private Color _blinkColour;
    private string _blinkToolTip;
    /// <summary>
    /// Source of the services, mappers and dialog windows; each command fetches its window from it
    /// when it runs.
    /// </summary>
    private readonly IUnityReplacement _container;

    private readonly IModalDialogService _modalDialogService;

    /// <summary>
    /// Shared configuration whose SelectedPanel, SelectedPsu, Battery and refresh flags the
    /// commands read and write.
    /// </summary>
    public IConfiguration Configuration { get; private set; }

    public ICommand ChoosePanelCommand
    {
      get
      {
        return _choosePanelCommand;
      }
    }

    public ICommand ChoosePSUCommand
    {
      get
      {
        return _choosePsuCommand;
      }
    }

    public ICommand LoopLEDsCommand
    {
      get
      {
        return _loopLEDsCommand;
      }
    }

    public ICommand ChooseLIBsCommand
    {
      get
      {
        return _chooseLIBCommand;
      }
    }

    public ICommand ToggleBlinkCommand
    {
      get
      {
        return _toggleBlinkCommand;
      }
    }

    #endregion Get/Set Properties

    #region Constructor

    /// <summary>
    /// The PSU, loop LED and LIB commands stay disabled until a panel is selected, while panel
    /// choice and blink toggling have no condition. Services must be taken from the container
    /// before the Configuration subscription and InitialiseBlinkColour, because both read
    /// Configuration.
    /// </summary>
    public PanelSettingsViewModel(IUnityReplacement container)
    {
      _choosePsuCommand = new DelegateCommand(ExecuteChoosePSUCommand, CanExecuteCommands);
      _loopLEDsCommand = new DelegateCommand(ExecuteLoopLEDsCommand, CanExecuteCommands);
      _chooseLIBCommand = new DelegateCommand(ExecuteChooseLIBCommand, CanExecuteCommands);
      _choosePanelCommand = new DelegateCommand(ExecuteChoosePanelCommand);
      _toggleBlinkCommand = new DelegateCommand(ExecuteToggleBlinkCommand);

      _container = container;
      _modalDialogService = _container.ItemModalDialogService;
      _settingsReader = _container.ItemSettingsReader;
      _calculator = _container.ItemLbCalculatorService;
      Configuration = _container.ItemConfiguration;
      Configuration.PropertyChanged += Configuration_PropertyChanged;
      InitialiseBlinkColour();
    }

    /// <summary>
    /// Reacts only to SelectedPanel changes. A null panel returns early and leaves the enabled
    /// flags and the blink state as they were.
    /// </summary>
    private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SelectedPanel")
      {
        if (Configuration.SelectedPanel == null)
        {
          return;
        }
        // Removing the handler before adding it keeps a single subscription if the same panel
        // object is announced again.
        Configuration.SelectedPanel.PropertyChanged -= SelectedPanel_PropertyChanged;
        Configuration.SelectedPanel.PropertyChanged += SelectedPanel_PropertyChanged;
        // For example, a panel with MaxNumberOfLoops 1 disables the loop counter, and 2 or more
        // enables it.
        LoopCounterEnabled = Configuration.SelectedPanel != null && Configuration.SelectedPanel.MaxNumberOfLoops > 1;
        InitialiseBlinkColour();
        ChoosePSUCommand.CanExecute(null);
        ChooseLIBsCommand.CanExecute(null);
        LoopLEDsCommand.CanExecute(null);
        ToggleBlinkCommand.CanExecute(null);
      }
    }

    /// <summary>
    /// Listens to the selected panel itself. A loop count above 2 enables the LIB button (3 loops
    /// gives true, 2 gives false), and a BlinkColour change syncs the displayed colour and tooltip
    /// again.
    /// </summary>
    private void SelectedPanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "NumberOfLoops")
      {
        LIBButtonEnabled = (Configuration.SelectedPanel.NumberOfLoops > 2);
      }
      if (e.PropertyName == "BlinkColour")
      {
        InitialiseBlinkColour();
      }
    }

    #endregion Constructor

    #region Command Methods

    /// <summary>
    /// Gate for the PSU, loop LED and LIB commands, whose handlers dereference
    /// Configuration.SelectedPanel.
    /// </summary>
    private bool CanExecuteCommands(object parameter)
    {
      return (Configuration.SelectedPanel != null);
    }

    /// <summary>
    /// Opens the loop LED dialog preloaded with the panel's current LED count and model. The count
    /// is written back only when the dialog closes with DialogResult true, and it is read from the
    /// dialog's DataContext.
    /// </summary>
    private void ExecuteLoopLEDsCommand(object parameter)
    {
      var dialog = _container.LoopLedsWindow;
      ((Window)dialog).Owner = Application.Current.MainWindow;

      _modalDialogService.ShowDialog(dialog,
          new LoopLEDsDialogViewModel()
          {
            NumberOfLoopLEDs = Configuration.SelectedPanel.NumberOfLoopLEDs,
            PanelModel = Configuration.SelectedPanel.Model,

          },
          delegate(LoopLEDsDialogViewModel userMadeSelection)
          {
            if (dialog.DialogResult.HasValue)
            {
              if (dialog.DialogResult.Value)
              {
                Configuration.SelectedPanel.NumberOfLoopLEDs = ((LoopLEDsDialogViewModel)dialog.DataContext).NumberOfLoopLEDs;
              }
            }
          });
    }

    /// <summary>
    /// Lets the user pick expansion LIBs. Current slots are shown in the same layout that
    /// FormatLibDataForDisplay uses for the choices (item code, a tab, then the description in
    /// brackets), so ExtractLibFromItemCodeAndDescription can recover the item code afterwards.
    /// </summary>
    private void ExecuteChooseLIBCommand(object parameter)
    {
      var dialog = _container.LibSelectWindow;
      string libItemCode = string.Empty;

      ((Window)dialog).Owner = Application.Current.MainWindow;

      // Fetches the LIBs for the panel model, using and clearing the RefreshLIBs flag, and keeps
      // only expansion boards for display.
      List<LibBasic> data = LoadLibData();
      ObservableCollection<string> displayData = FormatLibDataForDisplay(data);

      string libOne = string.Empty;
      string libTwo = string.Empty;
      string libThree = string.Empty;
      string libFour = string.Empty;

      // A missing slot keeps an empty code, so its formatted entry is just a tab followed by empty
      // brackets.
      if (Configuration.SelectedPanel.LibOne != null)
      {
        libOne = Configuration.SelectedPanel.LibOne.ItemCode;
      }

      if (Configuration.SelectedPanel.LibTwo != null)
      {
        libTwo = Configuration.SelectedPanel.LibTwo.ItemCode;
      }

      if (Configuration.SelectedPanel.LibThree != null)
      {
        libThree = Configuration.SelectedPanel.LibThree.ItemCode;
      }
      if (Configuration.SelectedPanel.LibFour != null)
      {
        libFour = Configuration.SelectedPanel.LibFour.ItemCode;
      }

      _modalDialogService.ShowDialog(dialog,
          new LibSelectDialogViewModel()
          {
            Libs = displayData,
            LibOne = string.Format("{0}\t[{1}]", libOne, Configuration.SelectedPanel.LibOne != null ? Configuration.SelectedPanel.LibOne.Description : string.Empty),
            LibTwo = string.Format("{0}\t[{1}]", libTwo, Configuration.SelectedPanel.LibTwo != null ? Configuration.SelectedPanel.LibTwo.Description : string.Empty),
            LibThree = string.Format("{0}\t[{1}]", libThree, Configuration.SelectedPanel.LibThree != null ? Configuration.SelectedPanel.LibThree.Description : string.Empty),
            LibFour = string.Format("{0}\t[{1}]", libFour, Configuration.SelectedPanel.LibFour != null ? Configuration.SelectedPanel.LibFour.Description : string.Empty),
            NumberOfLoops = Configuration.SelectedPanel.NumberOfLoops
          },
          delegate(LibSelectDialogViewModel userMadeSelection)
            {
              if (dialog.DialogResult.HasValue)
              {
                if (dialog.DialogResult.Value)
                {
                  // The loop count decides which slots are read back: 3 to 4 loops set LibTwo, 5
                  // to 6 set LibTwo and LibThree, and 7 or more set LibTwo to LibFour. With 1 or 2
                  // loops nothing changes, and LibOne is not taken from the dialog here.
                  if (Configuration.SelectedPanel.NumberOfLoops > 2 && Configuration.SelectedPanel.NumberOfLoops < 5)
                  {
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibTwo);
                    Configuration.SelectedPanel.LibTwo = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                  }
                  else if (Configuration.SelectedPanel.NumberOfLoops > 4 && Configuration.SelectedPanel.NumberOfLoops < 7)
                  {
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibTwo);
                    Configuration.SelectedPanel.LibTwo = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibThree);
                    Configuration.SelectedPanel.LibThree = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                  }
                  else if (Configuration.SelectedPanel.NumberOfLoops > 6)
                  {
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibTwo);
                    Configuration.SelectedPanel.LibTwo = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibThree);
                    Configuration.SelectedPanel.LibThree = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                    libItemCode = ExtractLibFromItemCodeAndDescription(((LibSelectDialogViewModel)dialog.DataContext).LibFour);
                    Configuration.SelectedPanel.LibFour = LoadLib(libItemCode, Configuration.SelectedPanel.Model);
                  }
                }
              }
            });
    }

    /// <summary>
    /// Returns the item code part of an entry: the length is the index of '[' minus one, which
    /// drops the tab. For "ABC", a tab and "[Board]", the '[' is at index 4, so Substring(0, 3)
    /// gives "ABC". For an empty slot, the '[' is at index 1, giving an empty string. The result is
    /// trimmed.
    /// </summary>
    private string ExtractLibFromItemCodeAndDescription(string itemCodeAndDescription)
    {
      var itemCodeLength = itemCodeAndDescription.IndexOf("[", StringComparison.Ordinal) - 1;
      return (itemCodeLength != -1 ? itemCodeAndDescription.Substring(0, itemCodeLength) : itemCodeAndDescription).Trim();
    }

    /// <summary>
    /// Sets the market and language from the UI culture and lists the PSUs for the panel model. It
    /// preselects the entry that matches the current SelectedPsu, and on acceptance replaces
    /// SelectedPsu with a PSUItem built from the chosen item code.
    /// </summary>
    private void ExecuteChoosePSUCommand(object parameter)
    {
      var settingsReader = _container.ItemSettingsReader;
      SetMarketAndLanguage(settingsReader);

      List<PsuBasic> data = LoadPsuData();
      ObservableCollection<PsuUIData> displayData = FormatPsuDataForDisplay(data);
      PsuUIData selectedItem = GetSelectedPSU(displayData);

      var dialog = _container.ItemSelectWindow;
      ((Window)dialog).Owner = Application.Current.MainWindow;

      _modalDialogService.ShowDialog(dialog,
          new PSUSelectDialogViewModel()
          {
            DialogTitle = DisplayText.ChoosePSU,
            ExpanderText = Properties.DisplayText.PSUDetails,
            DisplayData = displayData,
            SelectedItem = selectedItem
          },
          delegate(PSUSelectDialogViewModel userMadeSelection)
          {
            if (dialog.DialogResult.HasValue)
            {
              if (dialog.DialogResult.Value)
              {
                var vm = (PSUSelectDialogViewModel)dialog.DataContext;
                // Uses _settingsReader, which SetMarketAndLanguage updated above when the culture
                // prefix was recognised.
                var psu = _container.ItemPsuMapper.GetPsuBasic(vm.SelectedItem.ItemCode, _settingsReader.Market,
                                                                _settingsReader.Language, Configuration.SelectedPanel.Model);
                Configuration.SelectedPsu = new PSUItem(psu);
              }
            }
          });
    }

    /// <summary>
    /// Linear search by item code. It returns null when no listed PSU matches the configured one,
    /// and that null is passed to the dialog as SelectedItem.
    /// </summary>
    private PsuUIData GetSelectedPSU(ObservableCollection<PsuUIData> psus)
    {
      foreach (PsuUIData psu in psus)
      {
        if (psu.ItemCode == Configuration.SelectedPsu.ItemCode)
        {
          return psu;
        }
      }

      return null;
    }

    /// <summary>
    /// Lists the panels for the market and language, leaving out the one the mapper returns for the
    /// fixed default code. On acceptance it builds a new PanelItem and resets dependent state in
    /// this order: panel, default PSU, first LIB, battery, enabled flags, expansion LIBs, loop
    /// count, and then loop data copied from the previous panel. Any exception caught here is shown
    /// in a message box instead of propagating.
    /// </summary>
    private void ExecuteChoosePanelCommand(object parameter)
    {
      try
      {
        var settingsReader = _container.ItemSettingsReader;
        SetMarketAndLanguage(settingsReader);
        var panelsBasic = _container.ItemPanelMapper.GetPanels(settingsReader.Market, settingsReader.Language);

        //remove default panel from the list
        var cieDefaultPanel = _container.ItemPanelMapper.GetPanelBasic("PRL-LED-EN-1", settingsReader.Market, settingsReader.Language);
        var displayData = new ObservableCollection<PanelUIData>();
        // If the default panel lookup returns null, no panel is filtered out.
        if (cieDefaultPanel != null)
        {
          foreach (var panel in panelsBasic)
          {
            if (panel.ItemCode != cieDefaultPanel.ItemCode)
            {
              displayData.Add(PanelItem.ConvertToPanelDisplay(panel));
            }
          }
        }
        else
        {
          foreach (var panel in panelsBasic)
          {
            displayData.Add(PanelItem.ConvertToPanelDisplay(panel));
          }
        }

        // Captures the outgoing panel before Configuration.SelectedPanel is replaced, so its loop
        // data can be moved onto the new panel.
        var storeLoopData = new LoopDataSwitchPanels();
        if (Configuration.SelectedPanel != null)
        {
          storeLoopData.PreviousPanel = Configuration.SelectedPanel;
        }

        var dialog = _container.ItemSelectWindow;
        ((Window)dialog).Owner = Application.Current.MainWindow;

        _modalDialogService.ShowDialog(dialog,
                                       new PanelSelectDialogViewModel()
                                         {
                                           DialogTitle = DisplayText.ChoosePanel,
                                           ExpanderText = DisplayText.PanelDetails,
                                           DisplayData = displayData,
                                           SelectedIndex = 0
                                         },
                                       userMadeSelection =>
                                       {
                                         // A null result returns at once and a false result skips
                                         // the block, so a cancelled dialog leaves the
                                         // configuration untouched.
                                         if (dialog.DialogResult == null) return;
                                         if (dialog.DialogResult.Value)
                                         {
                                           var vm = (PanelSelectDialogViewModel)dialog.DataContext;
                                           var panelBasic = _container.ItemPanelMapper.GetPanelBasic(vm.SelectedItem.ItemCode, settingsReader.Market,
                                                                                                 settingsReader.Language);
                                           var panelData = new PanelItem(panelBasic, _settingsReader, _container.ItemLoopCalculator, _calculator, _container.ItemFactoryService);

                                           // The panel is set first because the PSU, LIB and
                                           // battery loads below read its model and defaults, and
                                           // later steps read Configuration.SelectedPanel.
                                           Configuration.SelectedPanel = panelData;
                                           Configuration.SelectedPsu = LoadPsu(panelData.DefaultPSU, panelData.Model);
                                           Configuration.SelectedPanel.LibOne = LoadLib(panelData.LibItemCode, panelData.Model);
                                           // If a battery already exists, LoadBattery copies its
                                           // backup alarm, quiescent and derate values onto the
                                           // new one.
                                           Configuration.Battery = LoadBattery(panelData);
                                           LoopCounterEnabled = Configuration.SelectedPanel.MaxNumberOfLoops > 1;
                                           LIBButtonEnabled = Configuration.SelectedPanel.NumberOfLoops > 2;
                                           // Fills LibTwo to LibFour with an expansion board when
                                           // the panel supports more than two loops.
                                           LoadExpansionLIBS();
                                           // Self-assignment; the setter skips an unchanged value,
                                           // so this changes nothing on the new panel.
                                           Configuration.SelectedPanel.NumberOfLoopLEDs = Configuration.SelectedPanel.NumberOfLoopLEDs;
                                           ChoosePSUCommand.CanExecute(null);
                                           ChooseLIBsCommand.CanExecute(null);
                                           LoopLEDsCommand.CanExecute(null);

                                           // Raises the loop count to the panel maximum one step
                                           // at a time, each step a separate assignment. For
                                           // example, NumberOfLoops 2 with MaxNumberOfLoops 8 runs
                                           // six increments and ends at 8.
                                           if (Configuration.SelectedPanel.NumberOfLoops != Configuration.SelectedPanel.MaxNumberOfLoops)
                                           {
                                             for (int i = Configuration.SelectedPanel.NumberOfLoops;
                                                  i < Configuration.SelectedPanel.MaxNumberOfLoops; i++)
                                               Configuration.SelectedPanel.NumberOfLoops += 1;
                                           }

                                           if (storeLoopData.PreviousPanel != null)
                                           {
                                             // When the old panel had more loops than the new one
                                             // allows, the count is set to 0 and then to the
                                             // maximum. This makes the final assignment differ
                                             // from the current value, even though the loop above
                                             // already reached the maximum.
                                             if (storeLoopData.PreviousPanel.NumberOfLoops >
                                                 Configuration.SelectedPanel.MaxNumberOfLoops)
                                             {
                                               Configuration.SelectedPanel.NumberOfLoops = 0;
                                               Configuration.SelectedPanel.NumberOfLoops =
                                                 Configuration.SelectedPanel.MaxNumberOfLoops;
                                             }
                                             
                                             // Replaces SelectedPanel with the result of loading
                                             // the previous panel's loop data onto the new one.
                                             // Any messages collected in DeviceCompatibilityErrors
                                             // are then listed in a non-modal dialog.
                                             Configuration.SelectedPanel = storeLoopData.LoadExistingLoopDataToNewPanelItem(
                                                         Configuration.SelectedPanel, _container);

                                             if (storeLoopData.DeviceCompatibilityErrors.Length > 0)
                                             {
                                               var infoBox = new CompatibilityIssuesDialog(storeLoopData.DeviceCompatibilityErrors);
                                               infoBox.Show();
                                             }
                                               
                                           }
                                                                                  
                                         }
                                       });
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
      
    }

    /// <summary>
    /// Creates a battery for the new panel through the factory. When a battery already exists, its
    /// backup alarm, quiescent and derate settings are copied over, so user entries survive a panel
    /// change.
    /// </summary>
    private BatteryItem LoadBattery(PanelItem panel)
    {
      if (Configuration.Battery != null)
      {
        var batteryAlarmCurrent = Configuration.Battery.BatteryBackUpAlarm;
        var batteryQuiescentCurrent = Configuration.Battery.BatteryBackUpQuies;
        var batteryDeRate = Configuration.Battery.BatteryDeRate;
        var battery = _container.ItemFactoryService.CreateBatteryItem(panel);
        battery.BatteryBackUpAlarm = batteryAlarmCurrent;
        battery.BatteryBackUpQuies = batteryQuiescentCurrent;
        battery.BatteryDeRate = batteryDeRate;
        return battery;
      }

      return _container.ItemFactoryService.CreateBatteryItem(panel);
    }

    #endregion Command Methods

    #region Utility method

    /// <summary>
    /// The RefreshPSUs flag is read and then cleared, so only the first load after it is set asks
    /// the mapper to refresh; later loads pass false.
    /// </summary>
    private List<PsuBasic> LoadPsuData()
    {
      bool refreshPsuList = Configuration.RefreshPSUs;
      if (refreshPsuList)
      {
        Configuration.RefreshPSUs = false;
      }
        return _container.ItemPsuMapper.GetPsus(_settingsReader.Market, _settingsReader.Language,
                                                Configuration.SelectedPanel.Model, refreshPsuList);

    }

    /// <summary>
    /// Same one-shot refresh handling as LoadPsuData, using RefreshLIBs and also passing the risk
    /// setting.
    /// </summary>
    private List<LibBasic> LoadLibData()
    {
      bool refreshLibList = Configuration.RefreshLIBs;
      if (refreshLibList)
      {
        Configuration.RefreshLIBs = false;
      }
        return _container.ItemLibMapper.GetLibs(_settingsReader.Market, _settingsReader.Language, Configuration.SelectedPanel.Model, _settingsReader.Risk, refreshLibList);

    }

    private ObservableCollection<PsuUIData> FormatPsuDataForDisplay(IEnumerable<PsuBasic> psus)
    {
      var displayData = new ObservableCollection<PsuUIData>();

      foreach (var psu in psus)
      {
        displayData.Add(PSUItem.ConvertToPsuDisplay(psu));
      }

      return displayData;
    }

    /// <summary>
    /// Keeps only expansion boards, formatted as the item code, a tab, then the description in
    /// brackets; ExtractLibFromItemCodeAndDescription relies on this layout.
    /// </summary>
    private ObservableCollection<string> FormatLibDataForDisplay(List<LibBasic> libs)
    {
      var displayData = new ObservableCollection<string>();

      foreach (var lib in libs)
      {
        if (lib.IsExpansionBoard)
        {
          displayData.Add(string.Format("{0}\t[{1}]", lib.ItemCode, lib.Description));
        }
      }

      return displayData;
    }

    /// <summary>
    /// For panels with more than two loops, assigns one expansion board to LibTwo, LibThree and
    /// LibFour. When several expansion boards are listed the last one wins, and when none is listed
    /// the three slots are set to null.
    /// </summary>
    private void LoadExpansionLIBS()
    {
      if (Configuration.SelectedPanel.MaxNumberOfLoops <= 2)
      {
        // Only 2 loops, so no expansion board
        return;
      }

      // Uses up RefreshLIBs the same way LoadLibData does, so a refresh requested earlier is
      // applied here once.
      bool refreshLibList = Configuration.RefreshLIBs;
      if (refreshLibList)
      {
        Configuration.RefreshLIBs = false;
      }
      var allLibs = _container.ItemLibMapper.GetLibs(_settingsReader.Market, _settingsReader.Language, Configuration.SelectedPanel.Model, _settingsReader.Risk, refreshLibList);
      LibBasic expansionBoard = null;
      for (int i = 0; i < allLibs.Count; i++)
      {
        if (allLibs[i].IsExpansionBoard)
        {
          expansionBoard = allLibs[i];
        }
      }
      Configuration.SelectedPanel.LibTwo = expansionBoard;
      Configuration.SelectedPanel.LibThree = expansionBoard;
      Configuration.SelectedPanel.LibFour = expansionBoard;

    }

    /// <summary>
    /// Builds a PSUItem from the selected panel's DefaultPSU using the current market and language.
    /// </summary>
    private void LoadDefaultPSU()
    {
      //Update the Properties of the PSU
      Configuration.SelectedPsu = new PSUItem(_container.ItemPsuMapper.GetPsuBasic(Configuration.SelectedPanel.DefaultPSU, _settingsReader.Market,
                                        _settingsReader.Language, Configuration.SelectedPanel.Model));
    }

    private LibBasic LoadLib(string itemcode, PanelModel model)
    {
      return _container.ItemLibMapper.GetLibBasic(itemcode, _settingsReader.Market, model, _settingsReader.Language, _settingsReader.Risk);
    }

    private PSUItem LoadPsu(string itemcode, PanelModel model)
    {
      return new PSUItem(_container.ItemPsuMapper.GetPsuBasic(itemcode, _settingsReader.Market, _settingsReader.Language, model));
    }

    /// <summary>
    /// Maps the UI culture's language prefix (the text before the first '-') to a market and
    /// language, and stores the reader in _settingsReader. For "de-DE" the prefix "de" gives
    /// Germany and German. An unmatched prefix, including the empty name of the invariant culture,
    /// changes neither the reader nor _settingsReader.
    /// </summary>
    private void SetMarketAndLanguage(ISettingsReader settingsReader)
    {
      var culture = Thread.CurrentThread.CurrentUICulture.Name;
      var cultureParts = culture.Split('-');
      var languagePrefix = string.Empty;

      if (cultureParts != null)
      {
        languagePrefix = cultureParts[0];
      }

      switch (languagePrefix)
      {
        // Dutch and French cultures both map to the Benelux market in French.
        case "nl":
        case "fr":
          {
            settingsReader.Market = Market.Benelux;
            settingsReader.Language = Language.French;

            _settingsReader = settingsReader;
          }
          break;
        case "en":
          {
            settingsReader.Market = Market.UK;
            settingsReader.Language = Language.English;

            _settingsReader = settingsReader;
          }
          break;
        case "de":
          {
            settingsReader.Market = Market.Germany;
            settingsReader.Language = Language.German;

            _settingsReader = settingsReader;
          }
          break;
        case "sv":
          {
            settingsReader.Market = Market.Nordic;
            settingsReader.Language = Language.Swedish;

            _settingsReader = settingsReader;
          }
          break;
        case "it":
          {
            settingsReader.Market = Market.Italy;
            settingsReader.Language = Language.Italian;
            _settingsReader = settingsReader;
          }
          break;
        case "es":
          {
            settingsReader.Market = Market.Spain;
            settingsReader.Language = Language.Spanish;
            _settingsReader = settingsReader;
          }
          break;
      }
    }

    private void ExecuteToggleBlinkCommand(object parameter)
    {
      ToggleBlinkColour();
    }

    /// <summary>
    /// Copies the panel's stored blink colour into the bound properties, showing the Off state when
    /// no panel is selected.
    /// </summary>
    private void InitialiseBlinkColour()
    {
      var blinkColour = Configuration.SelectedPanel == null ? LEDBlinkColour.Off : Configuration.SelectedPanel.BlinkColour;
      SetBlinkColour(blinkColour);
    }

    /// <summary>
    /// Sets the state flags that ToggleBlinkColour reads, plus the display colour and tooltip. Any
    /// value other than Red or Green is treated as Off.
    /// </summary>
    private void SetBlinkColour(LEDBlinkColour colour)
    {
      switch (colour)
      {
        case LEDBlinkColour.Red:
          _blinkRed = true;
          _blinkGreen = false;
          BlinkColour = Color.FromRgb(155, 0, 0);
          BlinkToolTip = DisplayText.LoopLEDsBlinkRed;
          break;
        case LEDBlinkColour.Green:
          _blinkRed = false;
          _blinkGreen = true;
          BlinkColour = Color.FromRgb(0, 122, 0);
          BlinkToolTip = DisplayText.LoopLEDsBlinkGreen;
          break;
        default:
          _blinkRed = false;
          _blinkGreen = false;
          BlinkColour = Color.FromRgb(100, 100, 100);
          BlinkToolTip = DisplayText.LoopLEDsBlinkOff;
          break;
      }
    }

    /// <summary>
    /// Cycles Red to Green to Off and back to Red, updating both the display and the panel's stored
    /// BlinkColour. Without a selected panel it does nothing.
    /// </summary>
    private void ToggleBlinkColour()
    {
      if (Configuration.SelectedPanel == null)
      {
        return;
      }

      if (_blinkRed)
      {
        SetBlinkColour(LEDBlinkColour.Green);
        Configuration.SelectedPanel.BlinkColour = LEDBlinkColour.Green;
      }
      else if (_blinkGreen)
      {
        SetBlinkColour(LEDBlinkColour.Off);
        Configuration.SelectedPanel.BlinkColour = LEDBlinkColour.Off;
      }
      else
      {
        SetBlinkColour(LEDBlinkColour.Red);
        Configuration.SelectedPanel.BlinkColour = LEDBlinkColour.Red;
      }
    }

    /// <summary>
    /// Set by SetMarketAndLanguage and read by the mapper calls; it starts as the container's
    /// settings reader.
    /// </summary>
    private ISettingsReader _settingsReader;
    /// <summary>
    /// State for ToggleBlinkColour; the constructor's InitialiseBlinkColour call replaces the
    /// initial true.
    /// </summary>
    private bool _blinkRed = true;
    private bool _blinkGreen;

    #endregion Utility method
  }
}
