using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.WPF.MVVM;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.ViewModel
{
    /// <summary>
    ///   Contains the necessary properties and methods to validate an auxiliary
    ///   for the <see cref="Configuration.SelectedPanel"/>.
    /// </summary>
    public class PanelLoadingViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The current in alarm conditions for auxiliary devices
        /// </summary>
        private string _auxAlarmCurrent;

        /// <summary>
        /// The current in alarm conditions for auxiliary devices in percentage
        /// </summary>
        private double _auxAlarmCurrentPercentage;

      /// <summary>
      /// The current in quiescent conditions for auxiliary devices in percentage
      /// </summary>
        private double _auxQuiesCurrentPercentage;

        /// <summary>
        /// The current in quiescent conditions for auxiliary devices
        /// </summary>
        private string _auxQuiescentCurrent;

        /// <summary>
        /// The current in alarm conditions for peripheral devices
        /// </summary>
        private string _periphAlarmCurrent;

        /// <summary>
        /// The current in alarm conditions for peripheral devices in percentage
        /// </summary>
        private double _periphAlarmCurrentPercentage;

        /// <summary>
        /// The current in quiescent conditions for peripheral devices in percentage
        /// </summary>
        private double _periphQuiesCurrentPercentage;

        /// <summary>
        /// The current in quiescent conditions for peripheral devices
        /// </summary>
        private string _periphQuiescentCurrent;

        /// <summary>
        /// The sounder current in alarm conditions
        /// </summary>
        private string _sounderCurrent ;

        /// <summary>
        /// The sounder current in alarm conditions in percentage
        /// </summary>
        private double _sounderCurrentPercentage;

        /// <summary>
        /// The Choose Aux command.
        /// </summary>
        private readonly ICommand _chooseAuxCommand;

        /// <summary>
        /// The Choose External command.
        /// </summary>
        private readonly ICommand _chooseExternalCommand;

        /// <summary>
        /// The Choose Peripheral command.
        /// </summary>
        private readonly ICommand _choosePeriphCommand;

        /// <summary>
        /// The Choose Sounders command.
        /// </summary>
        private readonly ICommand _chooseSoundersCommand;

        /// <summary>
        /// The container
        /// </summary>
        private readonly IUnityReplacement _container;

        /// <summary>
        /// The modal dialog service
        /// </summary>
        private readonly IModalDialogService _modalService;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Gets or sets the percentage of the panel alarm current occupied by auxiliaries.
        /// </summary>
        /// <value>The auxaliaries alarm current percentage.</value>
        public double AuxAlarmCurrentPercentage
        {
            get { return _auxAlarmCurrentPercentage; }

            private set
            {
                // Skipping an unchanged value avoids raising PropertyChanged when nothing changed,
                // so bindings do not refresh for nothing.
                if (_auxAlarmCurrentPercentage == value)
                {
                    return;
                }

                _auxAlarmCurrentPercentage = value;

                RaisePropertyChangedEvent("AuxAlarmCurrentPercentage");
            }
        }

        /// <summary>
        /// Gets or sets the auxiliaries alarm current value.
        /// </summary>
        /// <value>The auxaliaries alarm current.</value>
        public string AuxAlarmCurrent
        {
            get { return _auxAlarmCurrent; }

            set
            {
                // Reference equality on strings here compares content, so setting the same text
                // again raises no notification.
                if (_auxAlarmCurrent == value)
                {
                    return;
                }

                _auxAlarmCurrent = value;

                RaisePropertyChangedEvent("AuxAlarmCurrent");
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the panel quiescent current occupied by auxiliary devices.
        /// </summary>
        /// <value>The percentage of the panel quiescent current occupied by auxiliary devices.</value>
        public double AuxQuiesCurrentPercentage
        {
            get { return _auxQuiesCurrentPercentage; }

            private set
            {
                if (_auxQuiesCurrentPercentage == value)
                {
                    return;
                }

                _auxQuiesCurrentPercentage = value;

                RaisePropertyChangedEvent("AuxQuiesCurrentPercentage");
            }
        }

        /// <summary>
        /// Gets or sets the auxiliaries quiescent current.
        /// </summary>
        /// <value>The auxiliaries quiescent current.</value>
        public string AuxQuiescentCurrent
        {
            get { return _auxQuiescentCurrent; }

            set
            {
                if (_auxQuiescentCurrent == value)
                {
                    return;
                }

                _auxQuiescentCurrent = value;

                RaisePropertyChangedEvent("AuxQuiescentCurrent");
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the panel alarm current occupied by peripheral devices.
        /// </summary>
        /// <value>The peripherals alarm current percentage.</value>
        public double PeriphAlarmCurrentPercentage
        {
            get { return _periphAlarmCurrentPercentage; }

            private set
            {
                if (_periphAlarmCurrentPercentage == value)
                {
                    return;
                }

                _periphAlarmCurrentPercentage = value;

                RaisePropertyChangedEvent("PeriphAlarmCurrentPercentage");
            }
        }

        /// <summary>
        /// Gets or sets the peripherals alarm current.
        /// </summary>
        /// <value>The peripherals alarm current.</value>
        public string PeriphAlarmCurrent
        {
            get { return _periphAlarmCurrent; }

            set
            {
                if (_periphAlarmCurrent == value)
                {
                    return;
                }

                _periphAlarmCurrent = value;

                RaisePropertyChangedEvent("PeriphAlarmCurrent");
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the panel quiescent current occupied by peripheral devices.
        /// </summary>
        /// <value>The percentage of the panel quiescent current occupied by peripheral devices.</value>
        public double PeriphQuiesCurrentPercentage
        {
            get { return _periphQuiesCurrentPercentage; }

            private set
            {
                if (_periphQuiesCurrentPercentage == value)
                {
                    return;
                }

                _periphQuiesCurrentPercentage = value;

                RaisePropertyChangedEvent("PeriphQuiesCurrentPercentage");
            }
        }

        /// <summary>
        /// Gets or sets the peripherals quiescent current.
        /// </summary>
        /// <value>The peripherals quiescent current.</value>
        public string PeriphQuiescentCurrent
        {
            get { return _periphQuiescentCurrent; }

            set
            {
                if (_periphQuiescentCurrent == value)
                {
                    return;
                }

                _periphQuiescentCurrent = value;

                RaisePropertyChangedEvent("PeriphQuiescentCurrent");
            }
        }

        /// <summary>
        /// Gets or sets the current in alarm conditions for onboard sounders.
        /// </summary>
        /// <value>The sounder current in alarm conditions.</value>
        public string SounderCurrent
        {
            get { return _sounderCurrent; }

            set
            {
                if (_sounderCurrent == value)
                {
                    return;
                }

                _sounderCurrent = value;
                RaisePropertyChangedEvent("SounderCurrent");
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the panel alarm current occupied by onboard sounders.
        /// </summary>
        /// <value>The sounder alarm current percentage.</value>
        public double SounderCurrentPercentage
        {
            get { return _sounderCurrentPercentage; }

            set
            {
                if (_sounderCurrentPercentage == value)
                {
                    return;
                }

                _sounderCurrentPercentage = value;
                RaisePropertyChangedEvent("SounderCurrentPercentage");
            }
        }

        /// <summary>
        /// Gets the choose auxiliary command.
        /// </summary>
        /// <value>The choose panel command.</value>
        public ICommand ChooseAuxCommand
        {
            get { return _chooseAuxCommand; }
        }

        /// <summary>
        /// Gets the choose peripheral command.
        /// </summary>
        /// <value>The choose panel command.</value>
        public ICommand ChoosePeriphCommand
        {
            get { return _choosePeriphCommand; }
        }

        /// <summary>
        /// Gets the choose sounders command.
        /// </summary>
        /// <value>The choose panel command.</value>
        public ICommand ChooseSoundersCommand
        {
            get { return _chooseSoundersCommand; }
        }

       /// <summary>
       /// Gets the choose external equipment command.
       /// </summary>
       /// <value>The choose panel command.</value>
        public ICommand ChooseExternalCommand
        {
            get { return _chooseExternalCommand; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref = "PanelLoadingViewModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Prev")]
        public PanelLoadingViewModel(IUnityReplacement container)
        {
            // Contructs the commands
            _chooseAuxCommand = new DelegateCommand(ExecuteChooseAuxCommand, CanExecuteCommands);
            // All four commands share one CanExecute predicate, so they are enabled and disabled
            // together, depending only on whether a panel is selected.
            _choosePeriphCommand = new DelegateCommand(ExecuteChoosePeriphCommand, CanExecuteCommands);
            _chooseSoundersCommand = new DelegateCommand(ExecuteChooseSoundersCommand, CanExecuteCommands);
            _chooseExternalCommand = new DelegateCommand(ExecuteChooseExternalCommand, CanExecuteCommands);

            _container = container;
            // The dialog service and configuration come from the container once, at construction
            // time, and are kept for the life of the view model.
            _modalService = _container.ItemModalDialogService;

            Configuration = _container.ItemConfiguration;
            // The subscription lets command availability follow panel selection. The handler
            // filters out every other property.
            Configuration.PropertyChanged += Configuration_PropertyChanged;
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// Handles the PropertyChanged event of the Configuration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanExecuteCommands reads only SelectedPanel, so no other configuration property can
            // change whether the commands are available.
            if (e.PropertyName != "SelectedPanel")
            {
                return;
            }

            ChooseAuxCommand.CanExecute(null);
            ChoosePeriphCommand.CanExecute(null);
            ChooseSoundersCommand.CanExecute(null);
            ChooseExternalCommand.CanExecute(null);
        }
        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Sets the Market and Language to use in the database.
        /// </summary>
        /// <param name="settingsReader">The settings reader.</param>
        private void SetMarketAndLanguage(ISettingsReader settingsReader)
        {
            // Only the neutral language part of the UI culture name is used. For example, "fr-CA"
            // and "fr-FR" both give "fr". A culture not listed here, or the invariant culture
            // whose name is empty, matches no case and leaves the reader's Market and Language as
            // they were.
            switch (Thread.CurrentThread.CurrentUICulture.Name.Split('-')[0])
            {
                case "en":
                    settingsReader.Market = Market.UK;
                    settingsReader.Language = Language.English;
                    break;
                case "fr":
                    settingsReader.Market = Market.Benelux;
                    settingsReader.Language = Language.French;
                    break;
                case "de":
                    settingsReader.Market = Market.Germany;
                    settingsReader.Language = Language.German;
                    break;
                case "it":
                    settingsReader.Market = Market.Italy;
                    settingsReader.Language = Language.Italian;
                    break;
                case "es":
                    settingsReader.Market = Market.Spain;
                    settingsReader.Language = Language.Spanish;
                    break;
                case "sv":
                    settingsReader.Market = Market.Nordic;
                    settingsReader.Language = Language.Swedish;
                    break;
                // "nl" is mapped to the same market and language pair as "fr".
                case "nl":
                    settingsReader.Market = Market.Benelux;
                    settingsReader.Language = Language.French;
                    break;
            }
        }

        /// <summary>
        /// Determines whether a panel is selected.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteCommands(object parameter)
        {
            // Every execute method dereferences SelectedPanel without checking it, so this
            // predicate is the only guard against a null panel.
            return Configuration.SelectedPanel != null;
        }

        /// <summary>
        /// Executes the show auxiliaries dialog command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteChooseAuxCommand(object parameter)
        {
            // The catalogue is queried fresh on each open, for the current panel model and the
            // market, language and risk from the settings reader.
            var devices = LoadAuxDataFromDatabase();
            var deviceDisplayData = CreateAuxDisplayData(devices);
            // This snapshot is taken before the dialog opens. After OK, each row is compared
            // against these pre-dialog quantities. The display rows are new objects, so edits in
            // the dialog do not touch these entries.
            var original_devices = Configuration.SelectedPanel.Auxiliaries.Values.ToList();

            // Setting the owner keeps the WPF dialog above the main window and ties it to that
            // window's lifetime and minimising.
            var dialog = _container.ItemSelectWindow;
            // Set window owner  
            ((System.Windows.Window)dialog).Owner = System.Windows.Application.Current.MainWindow;
            // The callback runs once the dialog has closed. Configuration changes happen only
            // inside it.
            _modalService.ShowDialog(dialog, new AuxSelectDialogViewModel
            {
                DialogTitle = DisplayText.ChooseAux,
                ExpanderText = DisplayText.ItemDetails,
                DisplayData = deviceDisplayData
            },
                    (userMadeSelection) =>
                    {
                        // DialogResult is null when the window closes without an explicit result,
                        // and false on cancel. In both cases the configuration stays unchanged.
                        if (dialog.DialogResult.HasValue)
                        {
                            if (dialog.DialogResult.Value)
                            {
                                var dataContext = (AuxSelectDialogViewModel)dialog.DataContext;

                                foreach (AuxUIData item in dataContext.DisplayData)
                                {
                                    // Rows are matched by ItemCode. A configured auxiliary that is
                                    // missing from the current catalogue is never visited, so it
                                    // stays in the configuration as it is.
                                    var original = FindDevice(item, original_devices);
                                    //If there is not a item in the configuration, should be added 
                                    if (original == null)
                                    { 
                                        // Catalogue rows start at quantity 0, so only rows the
                                        // user actually gave a quantity create a new entry.
                                        if (item.Quantity > 0)
                                        {
                                            Configuration.SelectedPanel.AddAuxiliary(item);
                                        }
                                    }
                                    else
                                    {
                                        // A new device should be added to the configuration
                                        if (item.Quantity > original.Quantity)
                                        {
                                            // The row passed in carries the new quantity. When the
                                            // quantity is equal to the original, neither Add nor
                                            // Remove is called.
                                            Configuration.SelectedPanel.AddAuxiliary(item);
                                        }
                                            // A device should be removed from the configuration
                                        else if (item.Quantity < original.Quantity)
                                        {
                                            // A drop to zero also goes through RemoveAuxiliary,
                                            // with the row holding quantity 0.
                                            Configuration.SelectedPanel.RemoveAuxiliary(item);
                                        }
                                    }
                                }
                            }
                        }
                    });
        }

        /// <summary>
        /// Loads the data from database.
        /// </summary>
        /// <returns></returns>
        private List<AuxBasic> LoadAuxDataFromDatabase()
        {
            // The refresh flag is consumed here. It is read and then cleared, so only this load
            // passes true to the mapper, and later loads get false until something sets the flag
            // again.
            var refreshAux = Configuration.RefreshAux;

            if (refreshAux)
            {
                Configuration.RefreshAux = false;
            }
            var settingsReader = _container.ItemSettingsReader;
            SetMarketAndLanguage(settingsReader);
            // The market and language must be set before this call, because the mapper receives
            // them from the same reader.
            return _container.ItemAuxMapper.GetAux(settingsReader.Market, settingsReader.Language, Configuration.SelectedPanel.Model, settingsReader.Risk,
                refreshAux);
        }

        /// <summary>
        /// Creates the aux display data from the database.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <returns>The devices to ide isplayed in the dialog.</returns>
        private ObservableCollection<AuxUIData> CreateAuxDisplayData(List<AuxBasic> devices)
        {
            var deviceDisplay = new ObservableCollection<AuxUIData>();

            // Create a displayable item for each auxiliary device in the configuration.
            foreach (var info in devices)
            {
                // Each catalogue row becomes a new display object with quantity 0 and currents in
                // milliamps.
                var newDevice = ConvertToAuxDisplay(info);
                AuxUIData originalDevice;
                //Sets the quantity from current configuration
                if (Configuration.SelectedPanel.Auxiliaries.TryGetValue(info.ItemCode, out originalDevice))
                {
                    // An item already in the panel's auxiliaries shows its configured quantity, so
                    // the dialog opens with the current selection filled in.
                    newDevice.Quantity = originalDevice.Quantity;
                }
                deviceDisplay.Add(newDevice);
            }
            return deviceDisplay;
        }

        /// <summary>
        /// Finds if the selectable item is in the configuratin.
        /// </summary>
        /// <param name="item">The aux selected item.</param>
        /// <param name="items">The list of current aux in the configuration.</param>
        /// <returns></returns>
        private AuxUIData FindDevice(AuxUIData item, List<AuxUIData> items)
        {
            // Returns the first entry with the same ItemCode, or null when there is none. The null
            // result is what the callers use to decide that an item is new.
            return items.Find(aux => aux.ItemCode == item.ItemCode);
        }

        private AuxUIData ConvertToAuxDisplay(AuxBasic info)
        {
            // The catalogue gives currents in amps and the display works in milliamps. For
            // example, an AlarmCurrent of 0.025 becomes 25. The final 0 is the starting quantity.
            return new AuxUIData(
                info.ItemCode,
                info.PartNumber,
                info.Description,
                info.Details,
                info.Image,
                ConvertToMilliAmps(info.AlarmCurrent),
                ConvertToMilliAmps(info.QuiescentCurrent),
                info.ValidQuantity,
                0);
        }

        /// <summary>
        /// Executes the show Peripherals dialog command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteChoosePeriphCommand(object parameter)
        {
            // This follows the same flow as the auxiliary command, applied to the panel's
            // Peripherals dictionary and the peripheral mapper.
            var devices = LoadPeriphDataFromDatabase();
            var deviceDisplayData = CreatePeriphDisplayData(devices);
            // The snapshot is taken before the dialog, for the same comparison of pre-dialog and
            // post-dialog quantities.
            var original_devices = Configuration.SelectedPanel.Peripherals.Values.ToList();

            var dialog = _container.ItemSelectWindow;
            // Set window owner  
            ((System.Windows.Window)dialog).Owner = System.Windows.Application.Current.MainWindow;
            _modalService.ShowDialog(dialog, new PeriphSelectDialogViewModel
            {
                DialogTitle = DisplayText.ChoosePeripheral,
                ExpanderText = DisplayText.ItemDetails,
                DisplayData = deviceDisplayData
            },
                    (userMadeSelection) =>
                    {
                        // Only an explicit OK, meaning DialogResult is true, writes peripheral
                        // changes back.
                        if (dialog.DialogResult.HasValue)
                        {
                            if (dialog.DialogResult.Value)
                            {
                                var dataContext = (PeriphSelectDialogViewModel)dialog.DataContext;

                                foreach (PeriphUIData item in dataContext.DisplayData)
                                {
                                    // Peripherals missing from the current catalogue are not in
                                    // DisplayData, so they are left untouched.
                                    var original = FindDevice(item, original_devices);
                                    //If there is not a item in the configuration, should be added 
                                    if (original == null)
                                    {
                                        // A quantity of 0 on a row not yet configured adds
                                        // nothing.
                                        if (item.Quantity > 0)
                                        {
                                            Configuration.SelectedPanel.AddPeripheral(item);
                                        }
                                    }
                                    else
                                    {
                                        // A new device should be added to the configuration
                                        if (item.Quantity > original.Quantity)
                                        {
                                            Configuration.SelectedPanel.AddPeripheral(item);
                                        }
                                            // A device should be removed from the configuration
                                        else if (item.Quantity < original.Quantity)
                                        {
                                            // A lower quantity, including 0, goes through
                                            // RemovePeripheral with the row carrying the new
                                            // quantity.
                                            Configuration.SelectedPanel.RemovePeripheral(item);
                                        }
                                    }
                                }
                            }
                        }
                    });
        }

        /// <summary>
        /// Finds if the selectable item is in the configuratin.
        /// </summary>
        /// <param name="item">The periph selected item.</param>
        /// <param name="items">The list of current Periph in the configuration.</param>
        /// <returns></returns>
        private PeriphUIData FindDevice(PeriphUIData item, List<PeriphUIData> items)
        {
            // Matching is by ItemCode only. The first hit is returned, or null when there is none.
            return items.Find(periph => periph.ItemCode == item.ItemCode);
        }
        /// <summary>
        /// Loads the data from database.
        /// </summary>
        /// <returns></returns>
        private List<PeriphBasic> LoadPeriphDataFromDatabase()
        {
            // The refresh flag is cleared once read, so only this call requests a refresh from the
            // mapper.
            var refreshPeriph = Configuration.RefreshPeriph;

            if (refreshPeriph)
            {
                Configuration.RefreshPeriph = false;
            }
            var settingsReader = _container.ItemSettingsReader;
            SetMarketAndLanguage(settingsReader);
            return _container.ItemPeriphMapper.GetPeriph(settingsReader.Market, settingsReader.Language, Configuration.SelectedPanel.Model, settingsReader.Risk,
                refreshPeriph);
        }

        /// <summary>
        /// Creates the periph display data from the database.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <returns>The peripheral devices to ide isplayed in the dialog.</returns>
        private ObservableCollection<PeriphUIData> CreatePeriphDisplayData(List<PeriphBasic> devices)
        {
            var deviceDisplay = new ObservableCollection<PeriphUIData>();

            // Create a displayable item for each peripheral device in the configuration.
            foreach (var info in devices)
            {
                var newDevice = ConvertToPeriphDisplay(info);
                PeriphUIData originalDevice;
                //Sets the quantity from current configuration
                if (Configuration.SelectedPanel.Peripherals.TryGetValue(info.ItemCode, out originalDevice))
                {
                    // Configured peripherals show their current quantity. The others stay at 0.
                    newDevice.Quantity = originalDevice.Quantity;
                }
                deviceDisplay.Add(newDevice);
            }
            return deviceDisplay;
        }

        private PeriphUIData ConvertToPeriphDisplay(PeriphBasic info)
        {
            // Currents are converted from amps to milliamps. For example, 0.1 becomes 100.
            // Quantity starts at 0.
            return new PeriphUIData(
                info.ItemCode,
                info.PartNumber,
                info.Description,
                info.Details,
                info.Image,
                ConvertToMilliAmps(info.AlarmCurrent),
                ConvertToMilliAmps(info.QuiescentCurrent),
                info.ValidQuantity,
                0);
        }

        /// <summary>
        /// Executes the show sounders dialog command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteChooseSoundersCommand(object parameter)
        {
                // There is no catalogue here. The four onboard sounder currents are copied into
                // the dialog and copied back only on OK.
                var dialog = _container.OnBoardSounderWindow;
                // Set window owner  
                ((System.Windows.Window)dialog).Owner = System.Windows.Application.Current.MainWindow;
                _modalService.ShowDialog(dialog, new OnBoardSounderViewModel
                                           {
                                               SounderOneCurrent = Configuration.SelectedPanel.OnBoardSounderOneCurrent,
                                               SounderTwoCurrent = Configuration.SelectedPanel.OnBoardSounderTwoCurrent,
                                               SounderThreeCurrent = Configuration.SelectedPanel.OnBoardSounderThreeCurrent,
                                               SounderFourCurrent = Configuration.SelectedPanel.OnBoardSounderFourCurrent,
                                               MaxOnBoardSounders = Configuration.SelectedPanel.MaxOnBoardSounders,
                                               PanelModelType = Configuration.SelectedPanel.Model
                                           },
                        (userMadeSelection) =>
                        {
                            // A cancelled or unresolved close leaves all four sounder currents
                            // unchanged.
                            if (dialog.DialogResult.HasValue)
                            {
                                if (dialog.DialogResult.Value)
                                {
                                    var dataContext = (OnBoardSounderViewModel) dialog.DataContext;
                                    // All four values are written back, including slots the user
                                    // did not edit.
                                    Configuration.SelectedPanel.OnBoardSounderOneCurrent = dataContext.SounderOneCurrent;
                                    Configuration.SelectedPanel.OnBoardSounderTwoCurrent = dataContext.SounderTwoCurrent;
                                    Configuration.SelectedPanel.OnBoardSounderThreeCurrent = dataContext.SounderThreeCurrent;
                                    Configuration.SelectedPanel.OnBoardSounderFourCurrent = dataContext.SounderFourCurrent;
                                }
                            }
                        });
        }

        /// <summary>
        /// Convert amps to milliamps
        /// </summary>
        /// <param name="amps">Value in amp</param>
        /// <returns>Value in milliamps</returns>
        private double ConvertToMilliAmps(double amps)
        {
            // For example, 0.0035 A gives 3.5 mA. The result is a double, so fractional milliamps
            // are kept.
            return amps * 1000;
        }

        /// <summary>
        /// Executes the show external equipment dialog command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteChooseExternalCommand(object parameter)
        {
            // This follows the same flow as the auxiliary command, applied to the panel's
            // Equipments dictionary and the equipment mapper.
            var devices = LoadEquipmentDataFromDatabase();
            var deviceDisplayData = CreateEquipmentDisplayData(devices);
            var original_devices = Configuration.SelectedPanel.Equipments.Values.ToList();

            var dialog = _container.ItemSelectWindow;
            // Set window owner  
            ((System.Windows.Window)dialog).Owner = System.Windows.Application.Current.MainWindow;
            _modalService.ShowDialog(dialog, new EquipmentSelectDialogViewModel
            {
                DialogTitle = DisplayText.ExternalEquipment,
                ExpanderText = DisplayText.ItemDetails,
                DisplayData = deviceDisplayData
            },
                    (userMadeSelection) =>
                    {
                        // Only an explicit OK writes equipment changes back.
                        if (dialog.DialogResult.HasValue)
                        {
                            if (dialog.DialogResult.Value)
                            {
                                var dataContext = (EquipmentSelectDialogViewModel)dialog.DataContext;

                                foreach (EquipmentUIData item in dataContext.DisplayData)
                                {
                                    // Equipment entries missing from the current catalogue are not
                                    // visited and stay as they are.
                                    var original = FindDevice(item, original_devices);
                                    //If there is not a item in the configuration, should be added 
                                    if (original == null)
                                    {
                                        // Rows left at quantity 0 that are not yet configured add
                                        // nothing.
                                        if (item.Quantity > 0)
                                        {
                                            Configuration.SelectedPanel.AddEquipment(item);
                                        }
                                    }
                                    else
                                    {
                                        // A new device should be added to the configuration
                                        if (item.Quantity > original.Quantity)
                                        {
                                            Configuration.SelectedPanel.AddEquipment(item);
                                        }
                                            // A device should be removed from the configuration
                                        else if (item.Quantity < original.Quantity)
                                        {
                                            // A lower quantity, including 0, goes through
                                            // RemoveEquipment with the row carrying the new
                                            // quantity.
                                            Configuration.SelectedPanel.RemoveEquipment(item);
                                        }
                                    }
                                }
                            }
                        }
                    });
        }

        /// <summary>
        /// Loads the data from database.
        /// </summary>
        /// <returns></returns>
        private List<EquipmentBasic> LoadEquipmentDataFromDatabase()
        {
            // The configuration flag is still read and cleared, even though the value passed to
            // the mapper is overridden below.
            var refreshEqup = Configuration.RefreshEqup;

            if (refreshEqup)
            {
                Configuration.RefreshEqup = false;
            }
            refreshEqup =true;//This is necessary, because all the time we should refresh the equipment picture due to some equipment with the same id but different pictures
            var settingsReader = _container.ItemSettingsReader;
            SetMarketAndLanguage(settingsReader);
            // The mapper is called with refresh set to true on every call.
            return _container.ItemEquipmentMapper.GetEquipment(settingsReader.Market, settingsReader.Language, Configuration.SelectedPanel.Model, settingsReader.Risk,
                refreshEqup);
        }

        /// <summary>
        /// Creates the aux display data from the database.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <returns>The devices to ide isplayed in the dialog.</returns>
        private ObservableCollection<EquipmentUIData> CreateEquipmentDisplayData(List<EquipmentBasic> devices)
        {
            var deviceDisplay = new ObservableCollection<EquipmentUIData>();

            // Create a displayable item for each auxiliary device in the configuration.
            foreach (var info in devices)
            {
                var newDevice = ConvertToEquipmentDisplay(info);
                EquipmentUIData originalDevice;
                //Sets the quantity from current configuration
                if (Configuration.SelectedPanel.Equipments.TryGetValue(info.ItemCode, out originalDevice))
                {
                    // Configured equipment shows its current quantity. The others stay at 0.
                    newDevice.Quantity = originalDevice.Quantity;
                }
                deviceDisplay.Add(newDevice);
            }
            return deviceDisplay;
        }

        private EquipmentUIData ConvertToEquipmentDisplay(EquipmentBasic info)
        {
            // Currents are converted from amps to milliamps, so 0.5 becomes 500. Quantity starts
            // at 0.
            return new EquipmentUIData(
                info.ItemCode,
                info.PartNumber,
                info.Description,
                info.Details,
                info.Image,
                ConvertToMilliAmps(info.AlarmCurrent),
                ConvertToMilliAmps(info.QuiescentCurrent),
                info.ValidQuantity,
                0);
        }

        /// <summary>
        /// Finds if the selectable item is in the configuratin.
        /// </summary>
        /// <param name="item">The aux selected item.</param>
        /// <param name="items">The list of current aux in the configuration.</param>
        /// <returns></returns>
        private EquipmentUIData FindDevice(EquipmentUIData item, List<EquipmentUIData> items)
        {
            // Matching is by ItemCode. The first hit is returned, or null when there is none.
            return items.Find(equpData => equpData.ItemCode == item.ItemCode);
        }
        #endregion Private Methods

    }
}
