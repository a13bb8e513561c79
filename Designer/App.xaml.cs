/*
 * Starts the designer as a single instance and builds the object graph the rest of the program
 * reads from the container. OnStartup stops early if another process with the same name is
 * running. It then opens a trace log, reads from a database whose connection must succeed, and
 * registers mappers and services into one UnityReplacement stored in Application.Properties. View
 * models are built last, after the items they are given. The static UnityContainer property is how
 * other code, such as VMLocator, reaches that container afterwards.
 */
using System;
using System.Configuration;
using System.Windows;
using Designer.Services;
using Designer.Services.Interfaces;
using Designer.Model;
using Designer.Model.Interfaces;
using Zaldedor.Tools.WPF.MVVM.Services;
using Zaldedor.Tools.LBC.Common.Mappers;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.Services.DAO;
using Zaldedor.Tools.Services.DAO.DataAccess;
using Designer.ViewModel;
using Zaldedor.Tools.WPF.Controls;
using Designer.Properties;
using System.IO;
using System.Diagnostics;

namespace Designer
{
    public partial class App : Application
    {
        #region Constants

        /// <summary>
        /// Passed to every mapper created in OnStartup, so all of them read the database for the
        /// same brand.
        /// </summary>
        private const Brand _brand = Brand.Zaldedor;

        #endregion // Constants

        #region Fields

        /// <summary>
        /// Kept in a static field so the trace file stream stays referenced after SetTraceOutput
        /// returns.
        /// </summary>
        private static Stream _outputStream;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Indicates the brand of the system.
        /// </summary>
        public static Boolean isZaldedor { get; set; }

        #endregion

        public App()
            : base()
        {
            // Subscribing in the constructor catches any exception thrown on the UI thread,
            // including ones raised during OnStartup.
            DispatcherUnhandledException +=
                new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(
                    App_DispatcherUnhandledException);
        }

        private void App_DispatcherUnhandledException(
            object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Prints the message, the inner exception (an empty line when it is null) and the
            // message again. Handled is not set, so the exception still ends the process after the
            // box closes.
            MessageBox.Show(String.Format(
                "{0}\n{1}\n{0}", e.Exception.Message, e.Exception.InnerException));
        }

        /// <summary>
        /// Gets the unity container.
        /// </summary>
        public static IUnityReplacement UnityContainer
        {
            get
            {   
                 // Application.Properties returns null for a missing key, so this is null until
                 // OnStartup stores the container, and it stays null if startup stopped early.
                 return (IUnityReplacement)App.Current.Properties["UnityContainer"];
            }
        }

        #region Methods

        /// <summary>
        /// Checks whether application is already running. Returns true if already running
        /// otherwise, false.
        /// </summary>
        private Boolean CheckIfAlreadyRunning()
        {
            // The count includes the current process, so one other running copy gives 2 and the
            // method returns true.
            Int32 runningInstances = Process.GetProcessesByName(
                Process.GetCurrentProcess().ProcessName).Length;

            return (runningInstances > 1);
        }

        private static void ShowMessage(string message)
        {
            // A tiny transparent borderless window with no taskbar entry is shown before the
            // message box and closed after it.
            Window window = new Window 
                                {
                                    AllowsTransparency = true, 
                                    Background = System.Windows.Media.Brushes.Transparent, 
                                    WindowStyle = WindowStyle.None, 
                                    Top = 0, 
                                    Left = 0,
                                    Width = 1, 
                                    Height = 1, 
                                    ShowInTaskbar = false
                                };
            window.Show();

            // With only an OK button, the window is closed when the box returns OK.
            if (MessageBox.Show(message, DisplayText.designer_Title, MessageBoxButton.OK) == MessageBoxResult.OK)
            {
                window.Close();
            }
        }

        private void ShutdownApp()
        {
            // Called after the database test fails; OnStartup then returns so that nothing further
            // is registered.
            Current.Shutdown();
        }

        /// <summary>
        /// Sets the path of the device database relative to the application folder.
        /// </summary>
        /// <param name="dao">Data access object.</param>
        private void SetDeviceDatabasePath(IItsDao dao)
        {
            String executablePath = AppDomain.CurrentDomain.BaseDirectory;

            // BaseDirectory normally ends in a separator, so the two parent steps climb from the
            // executable folder; for example C:\Prog\bin\Debug\ gives
            // C:\Prog\Databases\DesignerDB.mdb.
            dao.SetDatabasePath(executablePath + "..\\..\\Databases\\DesignerDB.mdb");
        }

        /// <summary>
        /// Tests whether own database can be connected to.
        /// </summary>
        /// <param name="dao">Data access object.</param>
        private static Boolean TestDatabaseConnection(IItsDao dao)
        {
            String message;
            
            // The message returned by the DAO is ignored; the user sees only the fixed texts
            // below.
            if (dao.TestDatabaseConnection(out message) == false)
            {
                ShowMessage(
                      DisplayText.DatabaseNotFound + Environment.NewLine
                    + DisplayText.InstallDDDBMessage + Environment.NewLine
                    + DisplayText.ContactZaldedor + Environment.NewLine
                    + DisplayText.ApplicationWillClose);

                // False makes OnStartup shut the application down before the database is
                // registered.
                return false;
            }

            return true;
        }

        private static void SetTraceOutput()
        {
            // The trace log goes in a Designer folder under the user's local application data,
            // created on first use.
            String folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Designer");

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // File.Create replaces any earlier log, so each run starts a fresh file. The name
            // depends on the brand flag, which OnStartup sets to true just before this call.
            _outputStream = File.Create(isZaldedor ? Path.Combine(folder, "Calculations.txt") :
                                                     Path.Combine(folder, "CalculationsZENVORIA.txt"));

            TextWriterTraceListener traceListener = new TextWriterTraceListener(_outputStream);
            Trace.Listeners.Add(traceListener);
            // The first line of each log is the current date in long form.
            Trace.WriteLine(DateTime.Now.ToLongDateString());
        }

        #endregion // Methods

        #region Event Handlers

        protected override void OnStartup(StartupEventArgs e)
        {
            // Checked before base.OnStartup and before any registration, so a second copy creates
            // no container or log file.
            if (this.CheckIfAlreadyRunning())
            {
                ShowMessage(DisplayText.designer_Title + DisplayText.IsAlreadyRunning);
                // Shutdown does not stop this method, so the return is needed to skip the rest of
                // startup.
                Shutdown();
                return;
            }

            base.OnStartup(e);
            
            // Must be set before SetTraceOutput, which picks the log file name from it.
            isZaldedor = true;

            SetTraceOutput();

            UnityReplacement unity = new UnityReplacement();
            // Stored before anything else is registered so that App.UnityContainer can find it
            // from then on.
            this.Properties["UnityContainer"] = unity;

            IItemFactoryService itemFactoryService = new ItemFactoryService(unity);
            unity.RegisterItemFactoryService(itemFactoryService);

            IItsDao dao = new ItsDao(DataProviderType.Microsoft);
            // The path must be set before the connection test, which otherwise would not look at
            // the bundled database file.
            SetDeviceDatabasePath(dao);
            if (!TestDatabaseConnection(dao))
            {
                ShutdownApp();
                return;
            }

            // The lookup database is registered only after the connection test has passed.
            unity.RegisterItemLookupDatabase(dao);

            // A second DAO instance serves configuration reads and writes; the file loader, saver
            // and remover all share it, and no path is set for it here.
            IItsDao configurationDao = new ItsDao(DataProviderType.Microsoft);
            unity.RegisterItemConfigurationDatabase(configurationDao);

            // The settings reader is taken from the container and feeds the configuration,
            // preferences, loop calculator and file loader below.
            ISettingsReader settings = unity.ItemSettingsReader;

            IConfiguration configuration = new Model.Configuration(0.5f, 24f, new Cable((Int32)settings.CableCSA), settings.Temperature, settings.DefaultTone);
            unity.RegisterItemConfiguration(configuration);

            Preferences preferences = new Preferences(settings);
            unity.RegisterItemPreferences(preferences);

            ISounderMapper soundMap = new SounderMapper(dao);
            unity.RegisterItemSoundMapper(soundMap);

            IPictureLoader pictureLoader = unity.ItemPictureLoader;
            // One calculator instance is shared by the loop calculator and by most of the mappers.
            ILBCalculatorService lbCalculatorService = new LBCCalculations();
            unity.RegisterItemLbCalculatorService(lbCalculatorService);
            ILoopCalculator loopCalculator = new LoopCalculator(
                unity, settings, configuration, lbCalculatorService);
            unity.RegisterItemLoopCalculator(loopCalculator);

            // Each mapper is built from the same lookup DAO and brand, plus whichever of the sound
            // map, picture loader and calculator it needs.
            IDeviceMapper deviceMapper = new DeviceMapper(dao, _brand, soundMap, pictureLoader, lbCalculatorService);
            unity.RegisterItemDeviceMapper(deviceMapper);
            IAuxMapper auxMapper = new AuxMapper(dao, _brand, pictureLoader, lbCalculatorService);
            unity.RegisterItemAuxMapper(auxMapper);
            IEquipmentMapper equipmentMapper = new EquipmentMapper(dao, _brand, pictureLoader, lbCalculatorService);
            unity.RegisterItemEquipmentMapper(equipmentMapper);
            IPeriphMapper periphMapper = new PeriphMapper(dao, _brand, pictureLoader, lbCalculatorService);
            unity.RegisterItemPeriphMapper(periphMapper);
            IPanelMapper panelMapper = new PanelMapper(dao, _brand, pictureLoader);
            unity.RegisterItemPanelMapper(panelMapper);
            IPsuMapper psuMapper = new PsuMapper(dao, _brand);
            unity.RegisterItemPsuMapper(psuMapper);
            ILibMapper libMapper = new LibMapper(dao, _brand, lbCalculatorService);
            unity.RegisterItemLibMapper(libMapper);
            IBoosterMapper boosterMapper = new BoosterMapper(dao, _brand, lbCalculatorService);
            unity.RegisterItemBoosterMapper(boosterMapper);
            IBatteryMapper batteryMapper = new BatteryMapper(dao, _brand, pictureLoader);
            unity.RegisterItemBatteryMapper(batteryMapper);

            // Created after all nine mappers because it takes every one of them along with the
            // item factory service.
            IFileLoaderService fileLoaderService = new FileLoaderService(configurationDao, settings, panelMapper, 
                psuMapper, libMapper, batteryMapper, deviceMapper, periphMapper, auxMapper, boosterMapper, equipmentMapper, itemFactoryService);
            unity.RegisterItemFileLoaderService(fileLoaderService);

            IFileSaverService fileSaverService = new FileSaverService(configurationDao);
            unity.RegisterItemFileSaverService(fileSaverService);

            IFileRemoveService fileRemoveService = new FileRemoveService(configurationDao);
            unity.RegisterItemFileRemoveService(fileRemoveService);

            //register modal dialog service
            unity.RegisterItemModalDialogService(new ModalDialogService());

            #region View Models

            LoopLoadingViewModel llvm = new LoopLoadingViewModel(unity);
            unity.RegisterLoopLoadingViewModel(llvm);

            BatterySelectViewModel batterySelectViewModel = new BatterySelectViewModel(unity, loopCalculator);
            unity.RegisterBatterySelectViewModel(batterySelectViewModel);

            PreferencesViewModel preferencesViewModel = new PreferencesViewModel();
            unity.RegisterPreferencesViewModel(preferencesViewModel);

            PanelLoadingViewModel plvm = new PanelLoadingViewModel(unity);
            unity.RegisterPanelLoadingViewModel(plvm);

            PanelSettingsViewModel psvm = new PanelSettingsViewModel(unity);
            unity.RegisterPanelSettingsViewModel(psvm);

            // Reads ItemLoopCalculator back from the container; this works only because it was
            // registered earlier in this method.
            BatterySettingsViewModel batterySettingsViewModel = new BatterySettingsViewModel(unity, unity.ItemLoopCalculator);
            unity.RegisterBatterySettingsViewModel(batterySettingsViewModel);
     
            // Built after every view model it receives, since it reads them back from the
            // container through the Item properties.
            MainPageViewModel mainPage = new MainPageViewModel(unity, unity.ItemModalDialogService, unity.ItemFileDialogService, unity.ItemConfiguration, unity.ItemSettingsReader, unity.ItemFileLoaderService,
                                    unity.ItemFileSaverService, unity.ItemLoopLoadingViewModel, unity.ItemPanelSettingsViewModel, unity.ItemBatterySettingsViewModel, unity.ItemBatterySelectViewModel);
            unity.RegisterMainPageViewModel(mainPage);

            #endregion

            // Done last, so the main window is registered only when every service and view model
            // it may need is in the container.
            unity.RegisterMainWindow();
        }

        #endregion
    }
}
