/*
 * Describes a hand-written service container that holds view models, mappers, database access
 * objects and services in properties. Each settable component property also has a Register method
 * taking the same type. Modal windows are exposed as get-only properties. The picture loader,
 * settings reader and file dialog service are get-only and have no Register method, so what they
 * return is decided by the implementation.
 */
using Designer.Services.Interfaces;
using Designer.ViewModel;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO;

namespace Designer.Model.Interfaces
{
    /// <summary>
    /// Interface for a simple container that can facilitate
    /// Dependency Injection at runtime
    /// </summary>
    public interface IUnityReplacement
    {
        #region Private fields and AutoRegistering Properties
        
        /// <summary>
        /// Each of these view-model slots has both a public setter and a Register method, so either
        /// route can supply the instance.
        /// </summary>
        MainPageViewModel ItemMainPageViewModel { get; set; }

        LoopLoadingViewModel ItemLoopLoadingViewModel { get; set; }

        PreferencesViewModel ItemPreferencesViewModel { get; set; }

        PanelLoadingViewModel ItemPanelLoadingViewModel { get; set; }

        BatterySelectViewModel ItemBatterySelectViewModel { get; set; }

        PanelSettingsViewModel ItemPanelSettingsViewModel { get; set; }

        BatterySettingsViewModel ItemBatterySettingsViewModel { get; set; }

        Preferences ItemPreferences { get; set; }

        IPictureLoader ItemPictureLoader { get; }

        ISettingsReader ItemSettingsReader { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IFileDialogService ItemFileDialogService { get; }

        IPsuMapper ItemPsuMapper { get; set; }

        ILibMapper ItemLibMapper { get; set; }

        /// <summary>
        /// The IItsDao type backs two separate slots, ItemLookupDatabase here and
        /// ItemConfigurationDatabase below. Each has its own Register method, so callers must pass
        /// the right instance to the matching one.
        /// </summary>
        IItsDao ItemLookupDatabase { get; set; }

        IAuxMapper ItemAuxMapper { get; set; }

        IPanelMapper ItemPanelMapper { get; set; }

        IDeviceMapper ItemDeviceMapper { get; set; }

        IPeriphMapper ItemPeriphMapper { get; set; }

        ISounderMapper ItemSounderMapper { get; set; }

        IBoosterMapper ItemBoosterMapper { get; set; }

        IBatteryMapper ItemBatteryMapper { get; set; }

        IConfiguration ItemConfiguration { get; set; }

        IItsDao ItemConfigurationDatabase { get; set; }

        ILoopCalculator ItemLoopCalculator { get; set; }

        IEquipmentMapper ItemEquipmentMapper { get; set; }

        IFileSaverService ItemFileSaverService { get; set; }

        IItemFactoryService ItemFactoryService { get; set; }

        IFileLoaderService ItemFileLoaderService { get; set; }

        IFileRemoveService ItemFileRemoveService { get; set; }

        /// <summary>
        /// These two properties use fully qualified type names because their namespaces are not
        /// brought in by the using directives above.
        /// </summary>
        Zaldedor.Tools.LBC.Calculations.ILBCalculatorService ItemLbCalculatorService { get; set; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalDialogService ItemModalDialogService { get; set; }
        #endregion

        #region Open Window Properties
        
        /// <summary>
        /// The window properties are get-only and have no Register counterpart, unlike MainWindow
        /// at the end of this group.
        /// </summary>
        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow ToneWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow AboutWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow DerateWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow MessageWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow LoopLedsWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow ItemCountWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow LibSelectWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow ItemSelectWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow PreferencesWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow LoopDesignerWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow DeviceDetailsWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow CableSettingsWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow ChangeLoopNameWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow OnBoardSounderWindow { get; }

        Zaldedor.Tools.WPF.MVVM.Services.IModalWindow DatabaseConfigWindow { get; }

        MainWindow MainWindow { get; set; }
        #endregion

        #region Registration Methods
        
        /// <summary>
        /// Each settable component property above has exactly one Register method taking its type.
        /// RegisterMainWindow is the one extra method.
        /// </summary>
        void RegisterMainPageViewModel(MainPageViewModel vm);

        void RegisterLoopLoadingViewModel(LoopLoadingViewModel vm);

        /// <summary>
        /// This one registers the LoopLoadingViewModel in ItemPreferencesViewModel 
        /// rather than the this object directly. It will bubble up..
        /// </summary>
        void RegisterPreferencesViewModel(PreferencesViewModel vm);

        void RegisterPanelLoadingViewModel(PanelLoadingViewModel vm);

        void RegisterPanelSettingsViewModel(PanelSettingsViewModel vm);

        void RegisterBatterySelectViewModel(BatterySelectViewModel vm);

        void RegisterBatterySettingsViewModel(BatterySettingsViewModel vm);

        void RegisterItemPreferences(Preferences preferences);

        void RegisterItemPsuMapper(IPsuMapper psuMapper);

        void RegisterItemLibMapper(ILibMapper libMapper);

        void RegisterItemLookupDatabase(IItsDao itsLookup);

        void RegisterItemAuxMapper(IAuxMapper auxMapper);

        void RegisterItemPanelMapper(IPanelMapper panelMapper);

        void RegisterItemDeviceMapper(IDeviceMapper deviceMapper);

        void RegisterItemPeriphMapper(IPeriphMapper periphMapper);

        /// <summary>
        /// This is the counterpart of ItemSounderMapper, although the method name says Sound rather
        /// than Sounder.
        /// </summary>
        void RegisterItemSoundMapper(ISounderMapper sounderMapper);

        void RegisterItemBoosterMapper(IBoosterMapper boosterMapper);

        void RegisterItemBatteryMapper(IBatteryMapper batteryMapper);

        void RegisterItemConfiguration(IConfiguration configuration);

        void RegisterItemConfigurationDatabase(IItsDao itsConfig);

        void RegisterItemLoopCalculator(ILoopCalculator loopCalculator);

        void RegisterItemEquipmentMapper(IEquipmentMapper equipmentMapper);

        void RegisterItemFileSaverService(IFileSaverService fileSaverService);

        void RegisterItemFactoryService(IItemFactoryService factoryService);

        void RegisterItemFileLoaderService(IFileLoaderService fileLoaderService);

        void RegisterItemFileRemoveService(IFileRemoveService removeService);

        void RegisterItemLbCalculatorService(Zaldedor.Tools.LBC.Calculations.ILBCalculatorService calculatorService);

        void RegisterItemModalDialogService(Zaldedor.Tools.WPF.MVVM.Services.IModalDialogService modalDialog);

        /// <summary>
        /// Unlike the other Register methods, this one takes no argument, so the window it
        /// registers must come from the implementation itself. MainWindow also has a public setter.
        /// </summary>
        void RegisterMainWindow();
        #endregion
    }
}
