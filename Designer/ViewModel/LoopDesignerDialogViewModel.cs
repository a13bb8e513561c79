/*
 * Backs a WPF dialog in which the user picks devices for one loop: a filtered, sorted and grouped
 * list of available devices feeds a selected list with quantities, and each change is pushed into
 * the LoopItem through UpdateLoopSettingsDeviceCounts. The constructor must store the container
 * services and LoopItem, then build the collections and views, then the command bindings, before
 * the first device count, because each later step reads what an earlier one built. Checkbox
 * properties drive UpdateFilter, which refills the visible available list from a master copy, and
 * the category checkboxes act like tabs unless ShowAll is turning them all on. Routed commands
 * add, adjust or remove selected devices, checking per-group quantity limits and the CLIP and OPAL
 * caps in IsCLIPDeviceWithinLimit, and open modal dialogs for device details, loop boosters and
 * cable settings through the modal dialog service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.ViewModel
{
    /// <summary>
    /// Specialises the item-select base class for DeviceUIData; ItemDescription, ItemDetails,
    /// ItemImage, SelectedItem, SelectedIndex and DisplayData used below are not declared here and
    /// come from that base.
    /// </summary>
    public class LoopDesignerDialogViewModel : ItemSelectDialogViewModelBase<DeviceUIData>
    {
        #region Private Fields

        /// <summary>
        /// While true, the category setters store the given value through SetFlag; while false,
        /// they switch to single-category mode instead. The ShowAll setter and
        /// InitializeClassGlobals raise it for the length of their own work and both end with it
        /// false.
        /// </summary>
        private bool _loadAllTypes;
        /// <summary>
        /// Stored inverted: the public DisableOKButton returns its negation, so true here means the
        /// binding for the OK button receives false.
        /// </summary>
        private bool _disableOkBtn;
        private string _loopTitle;
        private string _comboStylePath;
        private double _fontSize;
        /// <summary>
        /// Unit total of one address group, detectors or modules, for the device last added,
        /// adjusted or removed; the add path subtracts its pending units again when it refuses the
        /// add.
        /// </summary>
        private long _totalQuantity;
        private LoopItem _loopSettings;
        private IConfiguration _config;
        private IUnityReplacement _container;
        private ILoopCalculator _loopCalculator;
        private ISettingsReader _settingsReader;
        private IModalDialogService _modalDialogService;
        /// <summary>
        /// Keeps the last non-null available selection, because
        /// SetSelectedItemImageDescriptionAndTooltip ignores null; the details command and its
        /// CanExecute read this field, so details stay available after the list selection is
        /// cleared.
        /// </summary>
        private DeviceUIData _lastAvailableDevicesSelectedItem;
        private DeviceUIData _availableDevicesSelectedItem;
        private DeviceUIData _selectedDevicesSelectedItem;

        private ObservableCollection<DropDownVolumeListItem> _volumeList;

        private readonly RoutedCommand _addItemCommand = new RoutedCommand();
        private readonly RoutedCommand _updateItemCommand = new RoutedCommand();
        private readonly RoutedCommand _removeItemCommand = new RoutedCommand();
        private readonly RoutedCommand _displaySelectedDeviceDetailsCommand = new RoutedCommand();
        private readonly RoutedCommand _displayLoopBoostersCommand = new RoutedCommand();
        private readonly RoutedCommand _displayCableSettingsCommand = new RoutedCommand();
        /// <summary>
        /// Filled by InitializeCommandBindings during construction and exposed through
        /// CommandBindings so the view can attach the handlers to the six routed commands.
        /// </summary>
        private CommandBindingCollection _commandBindings;

        /// <summary>
        /// All type and protocol flags start true and are set through their fields, not their
        /// setters, which matches the available list that InitializeCollectionView fills with every
        /// device without calling UpdateFilter.
        /// </summary>
        private bool _showAll = true;
        private bool _showAv = true;
        private bool _showClip = true;
        private bool _showIsol = true;
        private bool _showOpal = true;
        private bool _showModules = true;
        private bool _showCallPoints = true;
        private bool _showDetectors = true;

        /// <summary>
        /// The master list of every available device; it is filled once and never filtered.
        /// _availableDevicesOc is the visible subset that UpdateFilter clears and refills from it.
        /// </summary>
        private ObservableCollection<DeviceUIData> _allDevicesOs;
        private ObservableCollection<DeviceUIData> _availableDevicesOc;
        private CollectionViewSource _availableDevicesCvs;

        /// <summary>
        /// The selected devices, each carrying its own Quantity; this is the list that
        /// UpdateLoopSettingsDeviceCounts and CalculateTotalQuantity count.
        /// </summary>
        private ObservableCollection<DeviceUIData> _selectedDevicesOs;
        private CollectionViewSource _selectedDevicesCvs;
        private bool _showPollAsClipButton;

        #endregion Private Fields

        #region Public Properties

        public bool ShowAll
        {
            get { return _showAll; }
            // Turning ShowAll on sets every type and protocol flag true with _loadAllTypes raised,
            // so the category setters store true instead of switching to a single category; each
            // nested SetFlag refilters, and UpdateFilter runs once more after them. Turning it off
            // only refilters, and the individual flags keep their values.
            set
            {
                _showAll = value;
                if (_showAll)
                {
                    _loadAllTypes = true;  // 'Show All' checkbox loads all the different types of devices
                    ShowDetectors = ShowModules = ShowCallPoints = ShowAV = true;
                    ShowIsol = ShowIsol = ShowCLIP = ShowOpal = true;
                }
                UpdateFilter();
                RaisePropertyChangedEvent("ShowAll");
                // Reset here even when ShowAll is assigned from inside SetFlag, so after any
                // ShowAll assignment the category setters are back in single-category mode.
                _loadAllTypes = false;
            }
        }

        public bool ShowAV
        {
            get
            {
                return _showAv;                
            }
            // Outside a Show All pass the assigned value is not used: checking or unchecking AV
            // selects AV alone and clears the other categories, like picking a tab.
            set
            {
                if (_loadAllTypes)
                {
                    SetFlag(ref _showAv, value, "ShowAV");
                    return;
                }
                ToggleListItemsAsTabControl("ShowAV");
            }
        }
        public bool ShowCLIP
        {
            get
            {
                return _showClip;
            }
            // Protocol flags are independent of the category tabs and of each other: they go
            // straight to SetFlag, so unchecking one clears ShowAll and refilters while the
            // category flags keep their state.
            set
            {
                SetFlag(ref _showClip, value, "ShowCLIP");                
            }
        }
        public bool ShowIsol
        {
            get
            {
                return _showIsol;
            }
            // Same tab behaviour as ShowAV, for isolators.
            set
            {
                if (_loadAllTypes)
                {
                    SetFlag(ref _showIsol, value, "ShowIsol");
                    return;
                }
                ToggleListItemsAsTabControl("ShowIsol");
            }
        }
        public bool ShowOpal
        {
            get
            {
                return _showOpal;
            }
            set
            {
                // Same as ShowCLIP, for the OPAL protocol test in UpdateFilter.
                SetFlag(ref _showOpal, value, "ShowOpal");
            }
        }
        public bool ShowModules
        {
            get
            {
                return _showModules;
            }
            // Same tab behaviour as ShowAV, for modules.
            set
            {
                if (_loadAllTypes)
                {
                    SetFlag(ref _showModules, value, "ShowModules");
                    return;
                }
                ToggleListItemsAsTabControl("ShowModules");
            }
        }
        public bool ShowDetectors
        {
            get
            {
                return _showDetectors;
            }
            // Same tab behaviour as ShowAV, for detectors.
            set
            {
                if (_loadAllTypes)
                {
                    SetFlag(ref _showDetectors, value, "ShowDetectors");
                    return;
                }
                ToggleListItemsAsTabControl("ShowDetectors");
            }
        }
        public bool ShowCallPoints
        {
            get
            {
                return _showCallPoints;
            }
            // Same tab behaviour as ShowAV, for call points.
            set
            {
                if (_loadAllTypes)
                {
                    SetFlag(ref _showCallPoints, value, "ShowCallPoints");
                    return;
                }
                ToggleListItemsAsTabControl("ShowCallPoints");
            }
        }

        public bool DisableOKButton
        {
            // Returns the inverse of _disableOkBtn, so a true value here means the OK button may
            // be enabled; the setter stores the given value as it is.
            get { return !_disableOkBtn; }
            set
            {
                _disableOkBtn = value;
                RaisePropertyChangedEvent("DisableOKButton");
            }
        }

        public bool ShowCLIPPercentage
        {
            // True only for OPAL loops; read from LoopSettings each time it is asked for.
            get { return _loopSettings.Protcol == Protocol.Opal; }
        }
        public bool ShowPollAsCLIPButton
        {
            // The getter does not read _showPollAsClipButton; it derives the value from the loop,
            // OPAL protocol with no boosters. The setter's change notification is what makes
            // bindings re-read it after the booster dialog changes the booster list.
            get { return _loopSettings.Protcol == Protocol.Opal && _loopSettings.Boosters.Count == 0;  }
            set
            {
                _showPollAsClipButton = value;
                RaisePropertyChangedEvent("ShowPollAsCLIPButton");
            }
        }

        public string LoopTitle
        {
            get
            {
                return _loopTitle;
            }
            set
            {
                if (_loopTitle == value) return;
                _loopTitle = value;
                RaisePropertyChangedEvent("LoopTitle");
            }
        }

        public string ComboStylePath
        {
            get
            {
                return _comboStylePath;
            }
            set
            {
                if (_comboStylePath == value) return;
                _comboStylePath = value;
                RaisePropertyChangedEvent("ComboStylePath");
            }
        }
        public long TotalQuantity
        {
            get
            {
                return _totalQuantity;
            }
            set
            {
                if (_totalQuantity == value) return;
                _totalQuantity = value;
                RaisePropertyChangedEvent("TotalQuantity");
            }
        }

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

        public LoopItem LoopSettings
        {
            get { return _loopSettings; }
            set
            {
                // Reference comparison. Replacing the LoopItem here does not touch
                // ResultsViewModel, which was built on the instance given to the constructor.
                if (_loopSettings == value) return;
                _loopSettings = value;
                RaisePropertyChangedEvent("LoopSettings");
            }
        }

        public ILoopCalculator LoopCalculator
        {
            get { return _loopCalculator; }
            set
            {
                if (_loopCalculator == value) return;
                _loopCalculator = value;
                RaisePropertyChangedEvent("LoopCalculator");
            }
        }

        public LoopResultsViewModel ResultsViewModel { get; set; }

        public DeviceUIData AvailableDevicesSelectedItem
        {
            get
            {
                return _availableDevicesSelectedItem;
            }
            set
            {
                // Setting the selection copies its description, details and image into the
                // base-class display properties before notifying; a null selection leaves the
                // previous text and image in place.
                _availableDevicesSelectedItem = value;
                SetSelectedItemImageDescriptionAndTooltip();
                RaisePropertyChangedEvent("AvailableDevicesSelectedItem");
            }
        }

        public DeviceUIData SelectedDevicesSelectedItem
        {
            get
            {
                return _selectedDevicesSelectedItem;
            }
            set
            {
                _selectedDevicesSelectedItem = value;
                RaisePropertyChangedEvent("SelectedDevicesSelectedItem");
            }
        }

        public ObservableCollection<DropDownVolumeListItem> VolumeList
        {
            get { return _volumeList; }
            set
            {
                _volumeList = value;
                RaisePropertyChangedEvent("VolumeList");
            }
        }


        public RoutedCommand AddItemCommand
        {
            get { return _addItemCommand; }
        }

        public RoutedCommand UpdateItemCommand
        {
            get { return _updateItemCommand; }
        }

        public RoutedCommand RemoveItemCommand
        {
            get { return _removeItemCommand; }
        }

        public RoutedCommand DisplaySelectedDeviceDetailsCommand
        {
            get { return _displaySelectedDeviceDetailsCommand; }
        }

        public RoutedCommand DisplayLoopBoostersCommand
        {
            get { return _displayLoopBoostersCommand; }
        }

        public RoutedCommand DisplayCableSettingsCommand
        {
            get { return _displayCableSettingsCommand; }
        }

        public CommandBindingCollection CommandBindings
        {
            get { return _commandBindings; }
        }

        /// <summary>
        /// Views over the visible available list and the selected list; both sort by ItemCode and
        /// group by Category, and the methods that change the lists call Refresh on them.
        /// </summary>
        public ICollectionView AvailableDevicesIcv
        {
            get { return _availableDevicesCvs.View; }
        }

        public ICollectionView SelectedDevicesIcv
        {
            get { return _selectedDevicesCvs.View; }
        }
        public object m { get; private set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Counting the selected devices at the end of construction makes LoopSettings.Devices
        /// match the incoming selection before any limit check or the booster dialog reads it.
        /// </summary>
        public LoopDesignerDialogViewModel(IUnityReplacement container, LoopItem loopSettings, IEnumerable<DeviceUIData> availableDevices, IEnumerable<DeviceUIData> selectedDevices)
        {
            // Initialize our private property bound fields
            InitializeClassGlobals(container, loopSettings);
            // Initialize our combo-box collection and grid collection view sources
            InitializeCollectionView(availableDevices, selectedDevices);
            // Create our command bindings and assign exec/CanExec method bindings
            InitializeCommandBindings();
            // Update this loop's available, selected, hazard I/O, etc device quantities
            UpdateLoopSettingsDeviceCounts();
        }
        #endregion Constructor



        #region Public / internal methods

        /// <summary>
        /// Passes LoopSettings two lists: each chosen device with a quantity above zero once, and
        /// one entry per unit. A device with quantity 3 appears once in devices and three times in
        /// nonUniqueDevices. A quantity of 0 adds to neither list.
        /// </summary>
        public void UpdateLoopSettingsDeviceCounts()
        {
            List<DeviceUIData> devices = new List<DeviceUIData>();
            List<DeviceUIData> nonUniqueDevices = new List<DeviceUIData>();
            foreach (var device in _selectedDevicesOs)
            {
                if (device.Quantity > 0) devices.Add(device);

                // Quantity is unsigned, so a device contributes exactly Quantity entries and can
                // never contribute a negative count.
                for (int i = 0; i < device.Quantity; i++)
                {
                    nonUniqueDevices.Add(device);
                }
            }
            // Called after each add, adjust and remove, so LoopSettings.Devices, which
            // IsCLIPDeviceWithinLimit and ShowLoopBoostersDialog read, follows the selected list.
            LoopSettings.InitialiseDevices(devices, nonUniqueDevices);
        }

        #endregion Public / internal methods



        #region Private methods

        /// <summary>
        /// Stores the container services and the LoopItem, builds the results view model on that
        /// same LoopItem, and takes the font size from the application's main window, which must
        /// already exist when the dialog is created.
        /// </summary>
        private void InitializeClassGlobals(IUnityReplacement container, LoopItem loopSettings)
        {
            _loadAllTypes = true;
            _container = container;
            // Assigned through the field, so no LoopSettings change notification is raised during
            // construction; LoopTitle below reads the name back through the property.
            _loopSettings = loopSettings;
            _config = _container.ItemConfiguration;
            _modalDialogService = _container.ItemModalDialogService;
            _settingsReader = _container.ItemSettingsReader;
            ResultsViewModel = new LoopResultsViewModel(_container, loopSettings);
            DisplayData = new ObservableCollection<DeviceUIData>();
            FontSize = Application.Current.MainWindow.FontSize;
            LoopTitle = LoopSettings.Name;
            _loadAllTypes = false;
        }

        private void InitializeCommandBindings()
        {
            _commandBindings = new CommandBindingCollection();

            CommandBinding addItemCommandBinding = new CommandBinding(AddItemCommand, AddItemExecuted, (s, e) => { e.CanExecute = true; });
            CommandBinding updateItemCommandBinding = new CommandBinding(UpdateItemCommand, UpdateItemExecuted, (s, e) => { e.CanExecute = true; });
            CommandBinding removeItemCommandBinding = new CommandBinding(RemoveItemCommand, RemoveItemExecuted, (s, e) => { e.CanExecute = true; });
            // Details can run only once some available device has been selected; the other
            // commands are always enabled, and their handlers check for a null selection
            // themselves.
            CommandBinding displaySelectedDeviceDetailsCommandBinding = new CommandBinding(DisplaySelectedDeviceDetailsCommand, DisplaySelectedDeviceDetailsExecuted, (s, e) => { e.CanExecute = _lastAvailableDevicesSelectedItem != null; });
            CommandBinding displayLoopBoostersCommandBinding = new CommandBinding(DisplayLoopBoostersCommand, DisplayLoopBoostersExecuted, (s, e) => { e.CanExecute = true; });
            CommandBinding displayCableSettingsCommandBinding = new CommandBinding(DisplayCableSettingsCommand, DisplayCableSettingsExecuted, (s, e) => { e.CanExecute = true; });

            _commandBindings.AddRange(new[] { addItemCommandBinding, updateItemCommandBinding, removeItemCommandBinding, displaySelectedDeviceDetailsCommandBinding, displayLoopBoostersCommandBinding, displayCableSettingsCommandBinding });
        }

        private void InitializeCollectionView(IEnumerable<DeviceUIData> availableDevices, IEnumerable<DeviceUIData> selectedDevices)
        {
            // Four fixed volume choices with localised descriptions, Na first. The field is
            // assigned directly, bypassing the VolumeList setter, so the change notification is
            // raised by hand below.
            _volumeList = new ObservableCollection<DropDownVolumeListItem>
            {
                    new DropDownVolumeListItem { Description = DisplayText.DropDown_Volume_Na, Volume = Volume.Na},
                    new DropDownVolumeListItem { Description = DisplayText.DropDown_Volume_Low, Volume = Volume.Low},
                    new DropDownVolumeListItem { Description = DisplayText.DropDown_Volume_Med, Volume = Volume.Med},
                    new DropDownVolumeListItem { Description = DisplayText.DropDown_Volume_High, Volume = Volume.High}
            };
            RaisePropertyChangedEvent("VolumeList");
            
            // Initialize All Devices collection and populate this collection with the supplied available devices
            _allDevicesOs = new ObservableCollection<DeviceUIData>();

            // Each available device goes into both the visible list and the master list, so the
            // first view shows every device, matching the default ShowAll state.
            _availableDevicesOc = new ObservableCollection<DeviceUIData>();
            foreach (var availableDevice in availableDevices)
            {
                _availableDevicesOc.Add(availableDevice);
                // Add to the all devices observable collection
                _allDevicesOs.Add(availableDevice);
            }

            // The selected devices are placed in a new collection, so adds and removes in the
            // dialog do not alter the caller's sequence.
            _selectedDevicesOs = new ObservableCollection<DeviceUIData>();
            foreach (var sd in selectedDevices)
            {
                _selectedDevicesOs.Add(sd);
            }

            // Sorting and grouping live on the views, not the collections, so UpdateDeviceQuantity
            // can remove and re-add an entry and the list still shows it in ItemCode order under
            // its category.
            _availableDevicesCvs = new CollectionViewSource { Source = _availableDevicesOc };
            _availableDevicesCvs.SortDescriptions.Add(new SortDescription("ItemCode", ListSortDirection.Ascending));
            _availableDevicesCvs.GroupDescriptions.Add(new PropertyGroupDescription("Category"));

            _selectedDevicesCvs = new CollectionViewSource { Source = _selectedDevicesOs };
            _selectedDevicesCvs.SortDescriptions.Add(new SortDescription("ItemCode", ListSortDirection.Ascending));
            _selectedDevicesCvs.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
        }

        private void SetSelectedItemImageDescriptionAndTooltip()
        {
            // A null selection returns early, so the details pane and
            // _lastAvailableDevicesSelectedItem keep the previous device when the list selection
            // is cleared.
            if (AvailableDevicesSelectedItem == null) return;

            ItemDescription = AvailableDevicesSelectedItem.Description;
            ItemDetails = AvailableDevicesSelectedItem.Details;
            ItemImage = AvailableDevicesSelectedItem.Image;
            _lastAvailableDevicesSelectedItem = AvailableDevicesSelectedItem; // DisplaySelectedDeviceDetails will use this.
        }

        /// <summary>
        /// Builds display strings from the device's electrical values and opens the details dialog
        /// owned by the main window. Currents are multiplied by 1000 and rounded to two places
        /// before the mA label, so an Iq of 0.00025 shows as 0.25. The name, text and image come
        /// from the base-class properties set when the device was selected.
        /// </summary>
        private void ShowDeviceInformation(DeviceUIData deviceToShow)
        {
            string ia;
            string resistance = string.Empty;
            string ia2 = string.Empty, ia3 = string.Empty;
            IModalWindow deviceDetailsWindow = _container.DeviceDetailsWindow;
            ((Window)deviceDetailsWindow).Owner = Application.Current.MainWindow;

            // Only devices with a volume setting have three alarm currents. For Volume.Na only
            // Ia[0] is read, so Ia may hold a single entry for those devices.
            if (deviceToShow.Volume == Volume.Na)
            {
                // The format places the value, a single-space argument and the unit with spaces
                // between them, so 0.0045 becomes "4.5   mA" with three spaces.
                ia = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Ia[0] * 1000, 2), " ", DisplayText.mA);
            }
            else
            {
                ia = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Ia[0] * 1000, 2), " ", DisplayText.mA);
                ia2 = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Ia[1] * 1000, 2), " ", DisplayText.mA);
                ia3 = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Ia[2] * 1000, 2), " ", DisplayText.mA);
            }

            string current = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Iq * 1000, 2), " ", DisplayText.mA);
            // Resistance is shown only when Ri is positive; otherwise ItemRi stays an empty
            // string.
            if( deviceToShow.Ri > 0)
            {
                resistance = String.Format("{0} {1} {2}", Math.Round(deviceToShow.Ri, 2), " ", DisplayText.Ohms);
            }

            // The second and third alarm current rows are shown only for devices with a volume
            // setting, matching the branch that fills ia2 and ia3.
            _modalDialogService.ShowDialog(deviceDetailsWindow, new DeviceDetailsDialogViewModel
            {
                FontSize = FontSize,
                ItemName = ItemDescription,
                ItemText = ItemDetails,
                ItemImage = ItemImage,
                DisplayIa2 = deviceToShow.Volume != Volume.Na,
                DisplayIa3 = deviceToShow.Volume != Volume.Na,
                ItemIq = current,
                ItemIa = ia,
                ItemIa2 = ia2,
                ItemIa3 = ia3,
                ItemRi = resistance
            });
        }

        /// <summary>
        /// Checks the loop's limits before offering the booster count dialog, then on OK builds the
        /// chosen number of identical boosters for the loop. The settings are cloned first so that
        /// Cancel can hand back the original booster list.
        /// </summary>
        private void ShowLoopBoostersDialog()
        {
            LoopItem originalLoopSettings = LoopSettings.Clone();

            // An OPAL loop accepts boosters only when polled as CLIP; otherwise a message is shown
            // and the count dialog never opens.
            if (originalLoopSettings.Protcol == Protocol.Opal && originalLoopSettings.PolledAsCLIP == false)
            {
                MessageBox.Show("The loop booster is not compatible with OPAL loop");
                return;
            }

            // OPAL CHECK
            List<uint> opalsAddr = LoopSettings.Devices.Where(dev=>dev.Protocol.ToLower() == "opal").Select(dev=>dev.Quantity).ToList();

            // CLIP CHECK
            List<uint> clipDevices =
                LoopSettings.Devices.Where(c => c.Protocol.ToLower() == "clip").Select(c => c.Quantity).ToList();

            // Modules here means every category other than detectors and isolators, as in
            // CalculateTotalQuantity; this list keeps only CLIP ones. Protocol strings are
            // compared in lower case, so "CLIP" and "Clip" both match.
            List<uint> ClipModules =
                LoopSettings.Devices.Where
                    (m => m.Category != DeviceCategory.Detectors && 
                     m.Category != DeviceCategory.Isolator &&
                     m.Protocol.ToLower() == "clip").Select(m => m.Quantity).ToList();

            // Totals are summed as long so that many uint quantities cannot wrap. With 159 or more
            // module units of any protocol already on the loop, no booster is offered.
            List<uint> AllModules =
                LoopSettings.Devices.Where
                    (m => m.Category != DeviceCategory.Detectors &&
                     m.Category != DeviceCategory.Isolator).Select(m => m.Quantity).ToList();

            // first priority check modules
            if(AllModules.Sum(x => (long)x) >= 159)
            {
                MessageBox.Show("The loop has been already configured with the maximum number of modules!");
                return;
            }

            // With any OPAL units on the loop, all CLIP units plus boosters must stay under 40: 35
            // CLIP units and 5 boosters gives 40 and is refused. Without OPAL units only CLIP
            // modules count, against 99: 97 modules and 2 boosters is refused.
            if (opalsAddr.Sum(y=>(long)y) != 0)
            {
                long totalClips = clipDevices.Sum(x => (long) x);
                if (totalClips + LoopSettings.Boosters.Count() >= 40)
                {
                    MessageBox.Show(String.Format
                 ("The loop has already {0} CLIP devices.\nNumber of CLIP modules: {1}\nNumber of loop boosters: {2}", 
                 totalClips + LoopSettings.Boosters.Count(), totalClips, LoopSettings.Boosters.Count()));
                    return;
                }
            }
            else
            {
                long clipModuleCount = ClipModules.Sum(x=>(long)x);
                if(clipModuleCount + LoopSettings.Boosters.Count >= 99)
                {
                    MessageBox.Show(
                        String.Format("The loop has already 99 CLIP devices.\nNumber of CLIP modules: {0}\nNumber of loop boosters: {1}",
                    clipModuleCount, LoopSettings.Boosters.Count));
                    return;
                }
            }

            // The count dialog opens at the current booster count and allows 0 to 2; the callback
            // runs when it closes and does nothing when DialogResult has no value.
            IModalWindow dialog = _container.ItemCountWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;

            _modalDialogService.ShowDialog(dialog, new ItemCountDialogViewModel
            {
                Item = LoopSettings.Boosters.Count,
                Title = DisplayText.LoopBooster,
                ItemText = String.Format("{0} {1}", DisplayText.LoopBooster, DisplayText.Count),
                MinItemCount = 0,
                MaxItemCount = 2
            }, 
            // Register callback so we knows when it has completed
            (userMadeSelection) =>
            {
                if (dialog.DialogResult.HasValue)
                {

                    // On OK the booster is looked up once by its fixed item code with the panel
                    // model, market and risk settings, then one BoosterUIData is built from those
                    // same values for each booster chosen; a count of 0 gives an empty list.
                    if (dialog.DialogResult.Value == true)
                    {

                        // Obtain device number selection from dialog view model and set in our device view model (passed in)

                        //get the booster
                        BoosterDevice boosterDevice =
                            _container.ItemBoosterMapper.GetBooster
                            ("002-629", _config.SelectedPanel.Model, _settingsReader.Market, _settingsReader.Risk);
                        List<BoosterUIData> boosters = new List<BoosterUIData>();

                        for (int i = 0; i < ((ItemCountDialogViewModel)dialog.DataContext).Item; i++)
                        {
                            BoosterUIData boosterDeviceUiData = new BoosterUIData(
                                boosterDevice.ItemCode,
                                boosterDevice.BoostCurrent,
                                boosterDevice.SupplyVoltage,
                                boosterDevice.Ri_Ohms,
                                boosterDevice.QuiescentCurrent,
                                boosterDevice.DutyFactor,
                                boosterDevice.LoopCardResistance,
                                boosterDevice.LoopCardVoltageDrop,
                                1
                                );

                            boosters.Add(boosterDeviceUiData);
                        }

                        // The new list goes to InitialiseBoosters; the Cancel branch below hands
                        // back the cloned original list instead.
                        LoopSettings.InitialiseBoosters(boosters);

                        if (LoopSettings.Protcol == Protocol.Opal)
                        {
                            // Assigning the property raises its change notification; the getter
                            // itself recomputes the value from protocol and booster count.
                            ShowPollAsCLIPButton = boosters.Count == 0 ? true : false;
                        }
                    }
                    else
                    {
                        // User decided to cancel the loop booster selection
                        LoopSettings.InitialiseBoosters(originalLoopSettings.Boosters);
                    }
                }
            });
        }

        /// <summary>
        /// The dialog edits a clone passed by ref, so Cancel or a dialog closed without a result
        /// leaves LoopSettings untouched; on OK only Cable and Temperature are copied back from the
        /// dialog's LoopSettings.
        /// </summary>
        private void ShowCableSettingsDialog()
        {
            LoopItem loopSettingsCopy = LoopSettings.Clone();

            IModalWindow dialog = _container.CableSettingsWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;

            _modalDialogService.ShowDialog(dialog, new CableSettingsDialogViewModel(FontSize, ref loopSettingsCopy), 
                (userMadeSelection) =>
                {
                    if (dialog.DialogResult.HasValue)
                    {
                        if (dialog.DialogResult.Value)
                        {
                            LoopSettings.Cable = ((CableSettingsDialogViewModel)dialog.DataContext).LoopSettings.Cable;
                            LoopSettings.Temperature = ((CableSettingsDialogViewModel)dialog.DataContext).LoopSettings.Temperature;
                        }
                    }
                });
        }

        /// <summary>
        /// Callers check DoesListAlreadyContainDevice first, so IndexOf finds an entry; a device
        /// absent from the list would give -1 and the indexer would throw. With addToExisting the
        /// quantities are added and totals above ValidQuantity are refused with a message: 3 listed
        /// plus 4 with a limit of 10 gives 7, while 3 plus 8 is refused. Without it the new
        /// quantity replaces the old one and this check is not made.
        /// </summary>
        private void UpdateDeviceQuantity(ObservableCollection<DeviceUIData> list, DeviceUIData device, bool addToExisting)
        {
            var index = list.IndexOf(device);
            var existingItem = list[index];

            if ((existingItem.Quantity + device.Quantity) > device.ValidQuantity && addToExisting)
            {
                string msg = string.Format("{0}\n{1}: {2} {3}", DisplayText.CannotAddItemsAsWouldExceedValidQuantity, device.PartNumber, DisplayText.ValidQuantityIs, device.ValidQuantity);
                new MessageShower().ShowMessage(_container, msg, false);
            }
            else
            {
                // Removing and re-adding the entry makes the collection raise change notifications
                // around the Quantity update; the sorted view keeps the entry in ItemCode order.
                list.Remove(existingItem);
                existingItem.Quantity = addToExisting ? existingItem.Quantity + device.Quantity : device.Quantity;
                list.Add(existingItem);
            }
        }

        /// <summary>
        /// Contains uses the item's equality, and callers pass a copy made by DeviceUIData.Copy, so
        /// a match depends on how DeviceUIData defines equality.
        /// </summary>
        private bool DoesListAlreadyContainDevice(ObservableCollection<DeviceUIData> list, DeviceUIData device)
        {
            return list.Contains(device);
        }

        /// <summary>
        /// Clears the base-class selection first, because the chosen item may vanish from the
        /// refilled list. With ShowAll every master device is listed; otherwise a device needs its
        /// protocol enabled and its category flag on, and categories not named in the switch are
        /// never listed.
        /// </summary>
        private void UpdateFilter()
        {
            SelectedItem = null;
            SelectedIndex = -1;

            _availableDevicesOc.Clear();
            foreach (var device in _allDevicesOs)
            {
                if (ShowAll)
                {
                    _availableDevicesOc.Add(device);
                    continue;
                }

                // Protocols are compared in upper case, so any casing of CLIP or OPAL matches;
                // devices with any other protocol are skipped whenever ShowAll is off.
                if (((device.Protocol.ToUpper() == "CLIP" && ShowCLIP)) || (device.Protocol.ToUpper() == "OPAL" && ShowOpal))
                {
                    switch (device.Category)
                    {
                        case DeviceCategory.Detectors:
                            if (ShowDetectors)
                                _availableDevicesOc.Add(device);
                            break;
                        // Modules, VESDA detectors among them, are listed under modules.
                        case DeviceCategory.Modules:
                            if(ShowModules )
                                _availableDevicesOc.Add(device);
                            break;
                        case DeviceCategory.CallPoints:
                            if (ShowCallPoints)
                                _availableDevicesOc.Add(device);
                            break;
                        case DeviceCategory.Sounders:
                        case DeviceCategory.SounderStrobes:
                        case DeviceCategory.Strobes:
                            if (ShowAV)
                                _availableDevicesOc.Add(device);
                            break;
                        case DeviceCategory.Isolator:
                            if (ShowIsol)
                                _availableDevicesOc.Add(device);
                            break;
                    }
                }
            }
            // Refreshing the view reapplies sorting and grouping to the refilled collection.
            AvailableDevicesIcv.Refresh();
        }

        /// <summary>
        /// Sets TotalQuantity to the chosen units in the same address group as the device:
        /// detectors, or modules, which excludes detectors and isolators. When
        /// adding (update false) the pending quantity is included because the list does not hold it
        /// yet. For example, 10 modules chosen plus 4 being added gives 14.
        /// </summary>
        private void CalculateTotalQuantity(DeviceUIData currentDevice, bool update)
        {
            // Every non-detector, isolators included, selects the module total, yet isolator units
            // are not part of that total: an isolator being added with 2 units beside 10 module
            // units gives 12.
            var isModule = currentDevice.Category != Zaldedor.Tools.LBC.Common.DeviceCategory.Detectors;

            List<uint> detectorQuantities = _selectedDevicesOs.Where(s => s.Category.Equals(DeviceCategory.Detectors)).Select(s => s.Quantity).ToList();
            List<uint> moduleQuantities = _selectedDevicesOs.Where(s => s.Category != DeviceCategory.Detectors && s.Category != DeviceCategory.Isolator).Select(s => s.Quantity).ToList();

            TotalQuantity = isModule ? moduleQuantities.Sum(x => (long)x) : detectorQuantities.Sum(x => (long)x);

            // With update true nothing is added beyond the quantities already held in the selected
            // list.
            if (update == false)
            {
                TotalQuantity += currentDevice.Quantity;
            }
        }

        private void SelectedDevicesRemoveDeviceFromList(DeviceUIData currentDevice)
        {
            //remove the current device, then count its group's total afresh
            _selectedDevicesOs.Remove(currentDevice);
            CalculateTotalQuantity(currentDevice, true);
            SelectedDevicesIcv.Refresh();

            // An empty selection disables OK; once any device remains, OK is enabled whatever the
            // earlier state was.
            _disableOkBtn = _selectedDevicesOs.Count == 0;
            RaisePropertyChangedEvent("DisableOKButton");
            UpdateLoopSettingsDeviceCounts();
        }

        /// <summary>
        /// Silently ignores a device whose quantity is over its limit or flagged invalid, and a
        /// quantity of 0 only recounts and refreshes. Otherwise the pending units are added to the
        /// group total, checked against the CLIP and OPAL caps and against ValidQuantity, and on
        /// success merged into the selected list.
        /// </summary>
        private void SelectedDevicesAddDeviceToList(DeviceUIData currentDevice)
        {
            if(currentDevice.Quantity > currentDevice.ValidQuantity || currentDevice.ValidationError)
            {
                return;
            }
            if (currentDevice.Quantity > 0)
            {
                //update total quantity
                CalculateTotalQuantity(currentDevice, false);

                // Test Against CLIP 99 or OPAL 40. A refused add takes its pending units back out
                // of the total.
                if (IsCLIPDeviceWithinLimit(currentDevice, false) == false)
                {
                    TotalQuantity -= currentDevice.Quantity;
                    return;
                }

                // The device's own ValidQuantity caps the whole group total here: with
                // ValidQuantity 20, 18 listed units plus 4 new ones gives 22, so the add is
                // dropped and the total restored to 18.
                if (TotalQuantity > currentDevice.ValidQuantity || currentDevice.ValidationError)
                {
                    TotalQuantity -= currentDevice.Quantity;
                    return;
                }
                // Reaching this line the total is within ValidQuantity, so the OK button ends up
                // enabled.
                _disableOkBtn = TotalQuantity > currentDevice.ValidQuantity ? true : false;
                RaisePropertyChangedEvent("DisableOKButton");

                // The selected list receives the object returned by DeviceUIData.Copy, not the
                // available-list item; when an equal entry already exists, its quantity is
                // increased instead of adding a second entry.
                DeviceUIData copiedDevice = DeviceUIData.Copy(currentDevice);

                if (DoesListAlreadyContainDevice(_selectedDevicesOs, copiedDevice))
                {
                    UpdateDeviceQuantity(_selectedDevicesOs, copiedDevice, true);
                }
                else
                {
                    _selectedDevicesOs.Add(copiedDevice);
                }
            }
            UpdateLoopSettingsDeviceCounts();

            SelectedDevicesIcv.Refresh();
        }

        /// <summary>
        /// Counts come from LoopSettings.Devices, which reflects the selected list as of the last
        /// UpdateLoopSettingsDeviceCounts call. With update true the pending quantity counts as 0,
        /// so only the stored counts are tested.
        /// </summary>
        private bool IsCLIPDeviceWithinLimit(DeviceUIData currentDevice, bool update)
        {
            bool condition = true;
            uint currentQuantity = currentDevice.Quantity;
            if (update)
            {
                currentQuantity = 0;
            }

            // An OPAL device fails only when the loop already holds more than 40 CLIP units; its
            // own quantity is not added, and the checks below are skipped for it.
            if (currentDevice.Protocol.ToUpper() == "OPAL")
            {
                long count = LoopSettings.Devices.Where(dev => dev.Protocol.ToLower() == "clip")
                    .Select(dev => dev.Quantity).ToList().Sum(x => (long)x);
                return count > 40 ? false : condition;
            }

            // Every non-OPAL device continues here and is checked as CLIP; a single request above
            // 99 units fails at once.
            if(currentQuantity > 99)
                return false;

            // CLIP CHECK
            List<uint> clipDetectors =
                LoopSettings.Devices.Where(c => c.Category == DeviceCategory.Detectors && c.Protocol.ToLower() == "clip").Select(c => c.Quantity).ToList();

            List<uint> ClipModules =
                LoopSettings.Devices.Where
                    (m => m.Category != DeviceCategory.Detectors &&
                     m.Category != DeviceCategory.Isolator &&
                     m.Protocol.ToLower() == "clip").Select(m => m.Quantity).ToList();

            // CLIP checking detectors
            if (currentDevice.Category == DeviceCategory.Detectors)
            {
                if (clipDetectors.Sum(x => (long)x) + currentQuantity > 99)
                    return false;
            }
            // CLIP checking Modules
            else if (ClipModules.Sum(x => (long)x) + currentQuantity > 99)
                    return false; 

            // OPAL Check
            List<uint> OPALdev =
                LoopSettings.Devices.Where(dev => dev.Protocol.ToLower() == "opal").Select(dev => dev.Quantity).ToList();

            List<uint> clipDevices =
                LoopSettings.Devices.Where(c => c.Protocol.ToLower() == "clip").Select(c => c.Quantity).ToList();

            // On a loop that also holds OPAL devices, the CLIP units, with those being added, must
            // not exceed 40.
            if (OPALdev.Sum(x => (long)x) != 0)
            {
                // Example: with 2 OPAL units and 38 CLIP units on the loop, adding 3 more CLIP
                // units gives 41 and fails.
                if (clipDevices.Sum(y => (long)y) + currentQuantity > 40)
                {
                    return false;
                }
            }

            // condition is never changed, so a device that passes every check returns true.
            return condition;
        }

        /// <summary>
        /// Handles quantity edits on the selected list: the group total is taken with update true
        /// and the entry's quantity is replaced, not added to. Unlike the add path, a failed CLIP
        /// or OPAL check does not stop the change; it disables OK and shows a message, then still
        /// stores the quantity. Invalid or over-limit quantities are ignored silently, as when
        /// adding.
        /// </summary>
        private void SelectedDevicesAdjustDeviceTotal(DeviceUIData currentDevice)
        {
            if (currentDevice.Quantity > currentDevice.ValidQuantity || currentDevice.ValidationError)
            {
                return;
            }
            if (currentDevice.Quantity > 0)
            {
                //update total quantity
                CalculateTotalQuantity(currentDevice, true);
                // The OK state first follows whether the group total exceeds the device's
                // ValidQuantity; the cap check below can only switch it to disabled.
                _disableOkBtn = TotalQuantity > currentDevice.ValidQuantity ? true : false;
                RaisePropertyChangedEvent("DisableOKButton");
                //Test against clip and opal
                if (IsCLIPDeviceWithinLimit(currentDevice, true) == false)
                {
                    _disableOkBtn = true;
                    RaisePropertyChangedEvent("DisableOKButton");
                    MessageBox.Show("Number of CLIP devices exceeds the limit!");
                }
                DeviceUIData copiedDevice = DeviceUIData.Copy(currentDevice);

                if (DoesListAlreadyContainDevice(_selectedDevicesOs, copiedDevice))
                {
                    UpdateDeviceQuantity(_selectedDevicesOs, copiedDevice, false);
                }
                else
                {
                    _selectedDevicesOs.Add(copiedDevice);
                }
            }
            UpdateLoopSettingsDeviceCounts();
        }

        /// <summary>
        /// Makes the category checkboxes behave like tabs: the named category is set true and the
        /// other four false, each through SetFlag. Every false flag clears ShowAll and every call
        /// refilters, so one switch refilters several times. Protocol flags are not touched, and an
        /// unknown name does nothing.
        /// </summary>
        private void ToggleListItemsAsTabControl(string itemBeingToggled)
        {
            switch (itemBeingToggled)
            {
                case "ShowDetectors":
                    // ShowDetectors is set and announced directly before its SetFlag call, which
                    // then stores the same true value again.
                    _showDetectors = true;
                    RaisePropertyChangedEvent("ShowDetectors");

                    SetFlag(ref _showDetectors, true, "ShowDetectors");
                    SetFlag(ref _showModules, false, "ShowModules");
                    SetFlag(ref _showCallPoints, false, "ShowCallPoints");
                    SetFlag(ref _showAv, false, "ShowAV");
                    SetFlag(ref _showIsol, false, "ShowIsol");

                    break;
                case "ShowModules":
                    //show modules

                    SetFlag(ref _showDetectors, false, "ShowDetectors");
                    SetFlag(ref _showModules, true, "ShowModules");
                    SetFlag(ref _showCallPoints, false, "ShowCallPoints");
                    SetFlag(ref _showAv, false, "ShowAV");
                    SetFlag(ref _showIsol, false, "ShowIsol");
                    break;
                case "ShowCallPoints":
                    //show call points

                    SetFlag(ref _showDetectors, false, "ShowDetectors");
                    SetFlag(ref _showModules, false, "ShowModules");
                    SetFlag(ref _showCallPoints, true, "ShowCallPoints");
                    SetFlag(ref _showAv, false, "ShowAV");
                    SetFlag(ref _showIsol, false, "ShowIsol");
                    break;
                case "ShowAV":

                    //show AV

                    SetFlag(ref _showDetectors, false, "ShowDetectors");
                    SetFlag(ref _showModules, false, "ShowModules");
                    SetFlag(ref _showCallPoints, false, "ShowCallPoints");
                    SetFlag(ref _showAv, true, "ShowAV");
                    SetFlag(ref _showIsol, false, "ShowIsol");
                    break;
                case "ShowIsol":

                    //show isolators

                    SetFlag(ref _showDetectors, false, "ShowDetectors");
                    SetFlag(ref _showModules, false, "ShowModules");
                    SetFlag(ref _showCallPoints, false, "ShowCallPoints");
                    SetFlag(ref _showAv, false, "ShowAV");
                    SetFlag(ref _showIsol, true, "ShowIsol");
                    break;
            }
        }

        /// <summary>
        /// The chosen value equals newValue in both branches. A false value turns ShowAll off
        /// first, which refilters with the old field value and resets _loadAllTypes; then the field
        /// is stored, the list refiltered again and the property change raised for the checkbox.
        /// </summary>
        private void SetFlag(ref bool currentValue, bool newValue, string property)
        {
            //if we are going from true -> false && loadingAllTypes
            var toggleValue = newValue != currentValue ? newValue : currentValue;
            //go into single visible type toggle state
            if (!toggleValue) ShowAll = false;
            currentValue = toggleValue;
            //update check boxes and filter devices according to flag
            UpdateFilter();
            //update how the property to the UI
            RaisePropertyChangedEvent(property);
        }

        #endregion Private methods

        #region Command Methods

        /// <summary>
        /// Adds the highlighted available device with the Quantity it currently carries; with no
        /// selection nothing happens.
        /// </summary>
        private void AddItemExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ( AvailableDevicesSelectedItem != null)
                SelectedDevicesAddDeviceToList(AvailableDevicesSelectedItem);
        }

        /// <summary>
        /// Applies the highlighted selected device's current Quantity as its new total.
        /// </summary>
        private void UpdateItemExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if( SelectedDevicesSelectedItem != null )
                SelectedDevicesAdjustDeviceTotal( SelectedDevicesSelectedItem );
        }

        /// <summary>
        /// Removes the highlighted selected device and recounts its group; with no selection
        /// nothing happens.
        /// </summary>
        private void RemoveItemExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if( SelectedDevicesSelectedItem != null )                
                SelectedDevicesRemoveDeviceFromList(SelectedDevicesSelectedItem);
        }

        /// <summary>
        /// Uses the last non-null available selection, the same field the CanExecute handler tests.
        /// </summary>
        private void DisplaySelectedDeviceDetailsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (_lastAvailableDevicesSelectedItem != null)
                ShowDeviceInformation(_lastAvailableDevicesSelectedItem);
        }

        private void DisplayLoopBoostersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //Invoke our modal dialog (our owner context already set)
            ShowLoopBoostersDialog();
        }

        /// <summary>
        /// Opens the cable dialog; LoopSettings changes only if the user confirms it.
        /// </summary>
        private void DisplayCableSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ShowCableSettingsDialog();
        }

        #endregion Command Methods
    }
}
