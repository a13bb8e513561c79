/*
 * Hand-written registry that view models, mappers, services and databases are stored in and read
 * back from. Each Register method just assigns its matching property, so a later call replaces the
 * earlier object, and any property stays null until it is registered. The setters are public, so
 * properties can also be assigned directly. Properties written with => build a new object on every
 * read, so two reads of ToneWindow give two separate dialogs. RegisterMainWindow is the only
 * member that does more than assign: it creates and shows the main window once.
 */
using Designer.Model.Interfaces;
using Designer.Services;
using Designer.Services.Interfaces;
using Designer.View;
using Designer.ViewModel;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.Model
{
    public class UnityReplacement : IUnityReplacement
    {
        /// <summary>
        /// Shared instances: each property holds whatever was last registered or assigned, and is
        /// null before that.
        /// </summary>
        public MainPageViewModel ItemMainPageViewModel { get; set; }
        public LoopLoadingViewModel ItemLoopLoadingViewModel { get; set; }
        public PreferencesViewModel ItemPreferencesViewModel { get; set; }
        public PanelLoadingViewModel ItemPanelLoadingViewModel { get; set; }
        public BatterySettingsViewModel ItemBatterySettingsViewModel { get; set; }
        public PanelSettingsViewModel ItemPanelSettingsViewModel { get; set; }
        public BatterySelectViewModel ItemBatterySelectViewModel { get; set; }
        public Preferences ItemPreferences { get; set; }
        public IPsuMapper ItemPsuMapper { get; set; }
        public ILibMapper ItemLibMapper { get; set; }
        public IAuxMapper ItemAuxMapper { get; set; }
        public IPanelMapper ItemPanelMapper { get; set; }
        public IDeviceMapper ItemDeviceMapper { get; set; }
        public IPeriphMapper ItemPeriphMapper { get; set; }
        public ISounderMapper ItemSounderMapper { get; set; }
        public IBoosterMapper ItemBoosterMapper { get; set; }
        public IBatteryMapper ItemBatteryMapper { get; set; }
        public IConfiguration ItemConfiguration { get; set; }
        public ILoopCalculator ItemLoopCalculator { get; set; }
        public IEquipmentMapper ItemEquipmentMapper { get; set; }
        public IFileSaverService ItemFileSaverService { get; set; }
        public IItemFactoryService ItemFactoryService { get; set; }
        public IFileLoaderService ItemFileLoaderService { get; set; }
        public IFileRemoveService ItemFileRemoveService { get; set; }
        public ILBCalculatorService ItemLbCalculatorService { get; set; }
        public IModalDialogService ItemModalDialogService { get; set; }
        /// <summary>
        /// Read-only and not cached: each get constructs a fresh PictureLoader, so state set on one
        /// instance is not seen through the next read. The same holds for the settings reader and
        /// the file dialog service.
        /// </summary>
        public IPictureLoader ItemPictureLoader => new PictureLoader();

        public ISettingsReader ItemSettingsReader => new SettingsReader();

        public IFileDialogService ItemFileDialogService => new FileDialogService();

        /// <summary>
        /// Two separate DAO slots. ItemLookupDatabase is filled by RegisterItemLookupDatabase and
        /// ItemConfigurationDatabase by RegisterItemConfigurationDatabase.
        /// </summary>
        public IItsDao ItemLookupDatabase { get; set; }
        public IItsDao ItemConfigurationDatabase { get; set; }

        /// <summary>
        /// Every dialog getter creates a new window, so each read returns a distinct instance. Keep
        /// the returned object if the same dialog must be used again.
        /// </summary>
        public IModalWindow ToneWindow => new ToneDialog();
        public IModalWindow AboutWindow => new AboutBox();
        public IModalWindow DerateWindow => new DerateDialog();
        public IModalWindow MessageWindow => new MessageDialog();
        public IModalWindow LoopLedsWindow => new LoopLEDsDialog();
        public IModalWindow ItemCountWindow => new ItemCountDialog();
        public IModalWindow LibSelectWindow => new LibSelectDialog();
        public IModalWindow ItemSelectWindow => new ItemSelectDialog();
        public IModalWindow PreferencesWindow => new PreferencesDialog();
        public IModalWindow LoopDesignerWindow => new LoopDesignerDialog();
        public IModalWindow DeviceDetailsWindow => new DeviceDetailsDialog();
        public IModalWindow CableSettingsWindow => new CableSettingsDialog();
        public IModalWindow ChangeLoopNameWindow => new ChangeLoopNameDialog();
        public IModalWindow OnBoardSounderWindow => new OnBoardSounderDialog();
        public IModalWindow DatabaseConfigWindow => new DbConfigDialog();

        /// <summary>
        /// Set by RegisterMainWindow, or directly through the public setter.
        /// </summary>
        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// No null check and no check for an existing value: passing null clears the slot, and a
        /// second call overwrites the first.
        /// </summary>
        public void RegisterMainPageViewModel(MainPageViewModel vm)
        {
            ItemMainPageViewModel = vm;
        }

        public void RegisterLoopLoadingViewModel(LoopLoadingViewModel vm)
        {
            ItemLoopLoadingViewModel = vm;
        }

        public void RegisterPreferencesViewModel(PreferencesViewModel vm)
        {
            ItemPreferencesViewModel = vm;
        }

        public void RegisterPanelLoadingViewModel(PanelLoadingViewModel vm)
        {
            ItemPanelLoadingViewModel = vm;
        }

        public void RegisterPanelSettingsViewModel(PanelSettingsViewModel vm)
        {
            ItemPanelSettingsViewModel = vm;
        }

        public void RegisterBatterySelectViewModel(BatterySelectViewModel vm)
        {
            ItemBatterySelectViewModel = vm;
        }

        public void RegisterBatterySettingsViewModel(BatterySettingsViewModel vm)
        {
            ItemBatterySettingsViewModel = vm;
        }

        public void RegisterItemPreferences(Preferences preferences)
        {
            this.ItemPreferences = preferences;
        }

        public void RegisterItemPsuMapper(IPsuMapper psuMapper)
        {
            this.ItemPsuMapper = psuMapper;
        }

        public void RegisterItemLibMapper(ILibMapper libMapper)
        {
            this.ItemLibMapper = libMapper;
        }

        public void RegisterItemLookupDatabase(IItsDao itsLookup)
        {
            this.ItemLookupDatabase = itsLookup;
        }

        public void RegisterItemAuxMapper(IAuxMapper auxMapper)
        {
            this.ItemAuxMapper = auxMapper;
        }


        public void RegisterItemPanelMapper(IPanelMapper panelMapper)
        {
            this.ItemPanelMapper = panelMapper;
        }

        public void RegisterItemDeviceMapper(IDeviceMapper deviceMapper)
        {
            this.ItemDeviceMapper = deviceMapper;
        }

        public void RegisterItemPeriphMapper(IPeriphMapper periphMapper)
        {
            this.ItemPeriphMapper = periphMapper;
        }

        /// <summary>
        /// Stores the mapper in ItemSounderMapper.
        /// </summary>
        public void RegisterItemSoundMapper(ISounderMapper sounderMapper)
        {
            this.ItemSounderMapper = sounderMapper;
        }

        public void RegisterItemBoosterMapper(IBoosterMapper boosterMapper)
        {
            this.ItemBoosterMapper = boosterMapper;
        }

        public void RegisterItemBatteryMapper(IBatteryMapper batteryMapper)
        {
            this.ItemBatteryMapper = batteryMapper;
        }

        public void RegisterItemConfiguration(IConfiguration configuration)
        {
            this.ItemConfiguration = configuration;
        }

        public void RegisterItemConfigurationDatabase(IItsDao itsConfiguration)
        {
            this.ItemConfigurationDatabase = itsConfiguration;
        }

        public void RegisterItemLoopCalculator(ILoopCalculator loopCalculator)
        {
            this.ItemLoopCalculator = loopCalculator;
        }

        public void RegisterItemEquipmentMapper(IEquipmentMapper equipmentMapper)
        {
            this.ItemEquipmentMapper = equipmentMapper;
        }
        public void RegisterItemFileSaverService(IFileSaverService fileSaverService)
        {
            this.ItemFileSaverService = fileSaverService;
        }

        public void RegisterItemFactoryService(IItemFactoryService factoryService)
        {
            this.ItemFactoryService = factoryService;
        }

        public void RegisterItemFileLoaderService(IFileLoaderService fileLoaderService)
        {
            this.ItemFileLoaderService = fileLoaderService;
        }

        public void RegisterItemFileRemoveService(IFileRemoveService removeService)
        {
            this.ItemFileRemoveService = removeService;
        }

        public void RegisterItemLbCalculatorService(ILBCalculatorService calculatorService)
        {
            this.ItemLbCalculatorService = calculatorService;
        }

        public void RegisterItemModalDialogService(IModalDialogService modalDialog)
        {
            this.ItemModalDialogService = modalDialog;
        }

        /// <summary>
        /// Runs only once: the first call creates MainWindow, makes it the application's main
        /// window and shows it, and later calls return at once. It goes through
        /// Application.Current, so it needs a running WPF Application and must be called on the UI
        /// thread, as any WPF window must be.
        /// </summary>
        public void RegisterMainWindow()
        {
            if (this.MainWindow != null)
            {
                return;
            }

            this.MainWindow = new MainWindow();
            // The window is registered as Application.Current.MainWindow before Show, so WPF
            // treats it as the main window, for example under ShutdownMode.OnMainWindowClose.
            System.Windows.Application.Current.MainWindow = this.MainWindow;
            System.Windows.Application.Current.MainWindow.Show();
        }
    }
}
