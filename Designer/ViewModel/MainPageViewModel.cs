using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.WPF.MVVM;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.ViewModel
{
    /// <summary>
    /// View model of the main window: the jobs of its menus and toolbar. New, Open and Save work on
    /// the shared configuration; a project database holds several configurations, picked by name.
    /// </summary>
    public class MainPageViewModel : ViewModelBase
    {
        #region fields

        private const string ProjectFileFilter = "*.mdb|*.mdb";
        private const double FontSizeStep = 1.0;

        private readonly IUnityReplacement _container;
        private readonly IModalDialogService _modalDialogService;
        private readonly IFileDialogService _fileDialogService;
        private readonly IConfiguration _configuration;
        private readonly ISettingsReader _settingsReader;
        private readonly IFileLoaderService _fileLoaderService;
        private readonly IFileSaverService _fileSaverService;
        private readonly MessageShower _messageShower = new MessageShower();

        /// <summary>
        /// The project database the configuration was last opened from or saved to; null for a
        /// new configuration, so Save then asks where, as Save As does.
        /// </summary>
        private string _databasePath;
        private double _fontSize;
        private bool _menuVisible = true;

        private readonly ICommand _newCommand;
        private readonly ICommand _openCommand;
        private readonly ICommand _saveCommand;
        private readonly ICommand _saveAsCommand;
        private readonly ICommand _exitCommand;
        private readonly ICommand _changeToneCommand;
        private readonly ICommand _increaseFontSizeCommand;
        private readonly ICommand _decreaseFontSizeCommand;
        private readonly ICommand _toggleMenuCommand;
        private readonly ICommand _resetLoopCommand;
        private readonly ICommand _wordReportCommand;
        private readonly ICommand _rtfReportCommand;
        private readonly ICommand _docXReportCommand;
        private readonly ICommand _preferencesCommand;
        private readonly ICommand _aboutCommand;

        #endregion fields

        #region constructors

        public MainPageViewModel(IUnityReplacement container, IModalDialogService modalDialogService,
            IFileDialogService fileDialogService, IConfiguration configuration, ISettingsReader settingsReader,
            IFileLoaderService fileLoaderService, IFileSaverService fileSaverService,
            LoopLoadingViewModel loopLoadingViewModel, PanelSettingsViewModel panelSettingsViewModel,
            BatterySettingsViewModel batterySettingsViewModel, BatterySelectViewModel batterySelectViewModel)
        {
            _container = container;
            _modalDialogService = modalDialogService;
            _fileDialogService = fileDialogService;
            _configuration = configuration;
            _settingsReader = settingsReader;
            _fileLoaderService = fileLoaderService;
            _fileSaverService = fileSaverService;
            LoopLoadingViewModel = loopLoadingViewModel;

            // The window binds its FontSize here; it starts at WPF's own default.
            _fontSize = SystemFonts.MessageFontSize;

            _newCommand = new DelegateCommand(ExecuteNewCommand);
            _openCommand = new DelegateCommand(ExecuteOpenCommand);
            _saveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteWithPanel);
            _saveAsCommand = new DelegateCommand(ExecuteSaveAsCommand, CanExecuteWithPanel);
            _exitCommand = new DelegateCommand(ExecuteExitCommand);
            _changeToneCommand = new DelegateCommand(ExecuteChangeToneCommand);
            _increaseFontSizeCommand = new DelegateCommand(ExecuteIncreaseFontSizeCommand);
            _decreaseFontSizeCommand = new DelegateCommand(ExecuteDecreaseFontSizeCommand, CanExecuteDecreaseFontSizeCommand);
            _toggleMenuCommand = new DelegateCommand(ExecuteToggleMenuCommand);
            _resetLoopCommand = new DelegateCommand(ExecuteResetLoopCommand, CanExecuteWithPanel);
            _wordReportCommand = new DelegateCommand(p => GenerateReport(new CalculationReportGenerator(), "*.docx|*.docx"), CanExecuteWithPanel);
            _rtfReportCommand = new DelegateCommand(p => GenerateReport(new CalculationRTFReportGenerator(), "*.rtf|*.rtf"), CanExecuteWithPanel);
            _docXReportCommand = new DelegateCommand(p => GenerateReport(new CalculationDocXReportGenerator(), "*.docx|*.docx"), CanExecuteWithPanel);
            _preferencesCommand = new DelegateCommand(ExecutePreferencesCommand);
            _aboutCommand = new DelegateCommand(ExecuteAboutCommand);
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Raised after a configuration has been opened or a new one started, so the panel loading
        /// view applies the current culture to the panel now selected.
        /// </summary>
        public event EventHandler ConfigurationLoaded;

        /// <summary>
        /// Set by the main window with its title; passed to the report generators for the footer.
        /// </summary>
        public bool zaldedorVer { get; set; }

        /// <summary>
        /// The loops menu runs this view model's loop commands.
        /// </summary>
        public LoopLoadingViewModel LoopLoadingViewModel { get; private set; }

        /// <summary>
        /// The main window's font size; the dialogs copy it from the window when they open.
        /// </summary>
        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                RaisePropertyChangedEvent("FontSize");
            }
        }

        public bool MenuVisible
        {
            get { return _menuVisible; }
            set
            {
                _menuVisible = value;
                RaisePropertyChangedEvent("MenuVisible");
            }
        }

        public ICommand NewCommand { get { return _newCommand; } }
        public ICommand OpenCommand { get { return _openCommand; } }
        public ICommand SaveCommand { get { return _saveCommand; } }
        public ICommand SaveAsCommand { get { return _saveAsCommand; } }
        public ICommand ExitCommand { get { return _exitCommand; } }
        public ICommand ChangeToneCommand { get { return _changeToneCommand; } }
        public ICommand IncreaseFontSizeCommand { get { return _increaseFontSizeCommand; } }
        public ICommand DecreaseFontSizeCommand { get { return _decreaseFontSizeCommand; } }
        public ICommand ToggleMenuCommand { get { return _toggleMenuCommand; } }
        public ICommand ResetLoopCommand { get { return _resetLoopCommand; } }
        public ICommand WordReportCommand { get { return _wordReportCommand; } }
        public ICommand RtfReportCommand { get { return _rtfReportCommand; } }
        public ICommand DocXReportCommand { get { return _docXReportCommand; } }
        public ICommand PreferencesCommand { get { return _preferencesCommand; } }
        public ICommand AboutCommand { get { return _aboutCommand; } }

        #endregion properties

        #region public methods

        /// <summary>
        /// Rebuilds the battery recommendation text in the language just chosen.
        /// </summary>
        public void UpdateBatteryMessage(object sender, EventArgs e)
        {
            _configuration.Battery.HandleCultureChangeEvent();
        }

        /// <summary>
        /// Called while the main window closes. Unsaved changes to the configuration, its panel or
        /// the panel's loops are offered for saving: Yes saves, No discards, Cancel returns false
        /// so the window stays open.
        /// </summary>
        public bool SaveAndClose()
        {
            if (!CanExecuteWithPanel(null) || !(_configuration.IsDirty || _configuration.SelectedPanel.IsDirty
                                                || _configuration.SelectedPanel.CheckLoopItemIsDirty()))
            {
                return true;
            }

            switch (_messageShower.ShowMessage(_container, DisplayText.designer_SaveChanges, true,
                        DisplayText.No, DisplayText.Yes, DisplayText.Cancel))
            {
                case DialogAction.Yes:
                    ExecuteSaveCommand(null);
                    return true;
                case DialogAction.No:
                    return true;
                default:
                    return false;
            }
        }

        #endregion public methods

        #region commands

        private bool CanExecuteWithPanel(object parameter)
        {
            return _configuration.SelectedPanel != null;
        }

        private void ExecuteNewCommand(object parameter)
        {
            _configuration.New();
            _configuration.Name = null;
            _databasePath = null;
            RaiseConfigurationLoaded();
        }

        /// <summary>
        /// Project database, then one of its configurations by name; the loaded configuration is
        /// copied into the shared one that every view shows.
        /// </summary>
        private void ExecuteOpenCommand(object parameter)
        {
            string path = _fileDialogService.OpenFileDialog(ProjectFileFilter, LastProjectFolder());
            if (path == null)
            {
                return;
            }
            _container.ItemConfigurationDatabase.SetDatabasePath(path);

            DBVersion version;
            var viewModel = ShowConfigurationDialog(false, DisplayText.menu_Open, out version);
            if (viewModel == null)
            {
                return;
            }

            IConfiguration loaded = _fileLoaderService.Load(viewModel.Config, version);
            if (loaded == null)
            {
                if (!string.IsNullOrEmpty(_fileLoaderService.FailMessage))
                {
                    _messageShower.ShowMessage(_container, _fileLoaderService.FailMessage, false);
                }
                return;
            }

            try
            {
                _configuration.Initialise(loaded);
            }
            catch (Exception e)
            {
                // A copy that fails is told, and the open stops before the name is taken over.
                _messageShower.ShowMessage(_container, e.Message, false);
                return;
            }
            // The loader pointed the shared loop calculator at its own copy of the design.
            _container.ItemLoopCalculator.AssignNewConfig(_configuration);
            _configuration.Name = viewModel.Config;
            ResetDirtyFlags();
            _databasePath = path;
            _settingsReader.AddProjectToListOfProjects(viewModel.Config, path);
            RaiseConfigurationLoaded();

            // The devices whose item codes the catalogue no longer knows were left out of their
            // loops; the list is emptied once told, so the next load reports only its own.
            if (_fileLoaderService.UnLoadedDevices.Count > 0)
            {
                string message = string.Join(Environment.NewLine, _fileLoaderService.UnLoadedDevices.Select(code =>
                    string.Format("{0} {1} '{2}' {3}", DisplayText.Device, DisplayText.Item, code, DisplayText.NotRecognised)));
                _fileLoaderService.UnLoadedDevices.Clear();
                _messageShower.ShowMessage(_container, message, false);
            }
        }

        private void ExecuteSaveCommand(object parameter)
        {
            if (_databasePath == null || string.IsNullOrEmpty(_configuration.Name))
            {
                ExecuteSaveAsCommand(parameter);
                return;
            }
            SaveConfiguration(_configuration.Name, _databasePath);
        }

        /// <summary>
        /// The project database must exist already, so it is chosen as for Open; the name is typed
        /// or picked in the configuration dialog in save mode.
        /// </summary>
        private void ExecuteSaveAsCommand(object parameter)
        {
            string path = _fileDialogService.OpenFileDialog(ProjectFileFilter, LastProjectFolder());
            if (path == null)
            {
                return;
            }
            _container.ItemConfigurationDatabase.SetDatabasePath(path);

            DBVersion version;
            var viewModel = ShowConfigurationDialog(true, DisplayText.SaveAs, out version);
            if (viewModel == null)
            {
                return;
            }
            SaveConfiguration(viewModel.Config, path);
        }

        private void ExecuteExitCommand(object parameter)
        {
            // Closing runs the window's Closing handler, which asks about unsaved changes.
            Application.Current.MainWindow.Close();
        }

        private void ExecuteChangeToneCommand(object parameter)
        {
            var dialog = _container.ToneWindow;
            var viewModel = new ToneDialogViewModel
            {
                Tone = _configuration.Tone,
                DefaultTone = _settingsReader.DefaultTone,
                FontSize = FontSize
            };

            _modalDialogService.ShowDialog(dialog, viewModel);
            if (dialog.DialogResult == true)
            {
                _configuration.Tone = viewModel.Tone;
            }
        }

        private void ExecuteIncreaseFontSizeCommand(object parameter)
        {
            FontSize = FontSize + FontSizeStep;
        }

        private void ExecuteDecreaseFontSizeCommand(object parameter)
        {
            FontSize = FontSize - FontSizeStep;
        }

        /// <summary>
        /// A window font size must stay above zero.
        /// </summary>
        private bool CanExecuteDecreaseFontSizeCommand(object parameter)
        {
            return FontSize > FontSizeStep;
        }

        private void ExecuteToggleMenuCommand(object parameter)
        {
            MenuVisible = !MenuVisible;
        }

        /// <summary>
        /// The parameter is the loop number as a string, "1" to "8", as for the loop commands of
        /// LoopLoadingViewModel; the menu shows only the loops the panel has.
        /// </summary>
        private void ExecuteResetLoopCommand(object id)
        {
            _configuration.SelectedPanel.GetLoop((LoopID)Int32.Parse((string)id)).Reset();
        }

        /// <summary>
        /// The generator writes the report to the chosen file and opens it; any message it returns
        /// is shown.
        /// </summary>
        private void GenerateReport(ICalculationReportGenerator generator, string filter)
        {
            string title = _configuration.Name ?? DisplayText.designer_NewConfig;
            string path = _fileDialogService.SaveFileDialog(filter, LastProjectFolder(), title);
            if (path == null)
            {
                return;
            }

            string message = generator.Generate(path, title, _configuration, zaldedorVer);
            if (!string.IsNullOrEmpty(message))
            {
                _messageShower.ShowMessage(_container, message, false);
            }
        }

        private void ExecutePreferencesCommand(object parameter)
        {
            var viewModel = _container.ItemPreferencesViewModel;
            viewModel.FontSize = FontSize;
            viewModel.DeviceTypes = new ObservableCollection<string>(_container.ItemPreferences.DeviceOrder);
            var dialog = _container.PreferencesWindow;

            _modalDialogService.ShowDialog(dialog, viewModel);
            if (dialog.DialogResult == true)
            {
                _container.ItemPreferences.DeviceOrder = viewModel.DeviceTypes.ToList();
                Settings.Default.Save();
            }
        }

        private void ExecuteAboutCommand(object parameter)
        {
            // The about box binds its own properties, so it needs no view model.
            var dialog = _container.AboutWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        #endregion commands

        #region private methods

        private void RaiseConfigurationLoaded()
        {
            if (ConfigurationLoaded != null)
            {
                ConfigurationLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The folder of the project opened last, from the recent list; null when there is none.
        /// </summary>
        private string LastProjectFolder()
        {
            var last = _settingsReader.LastUsedProjects.OrderBy(p => p.Order).FirstOrDefault();
            return last == null ? null : Path.GetDirectoryName(last.DatabaseLocation);
        }

        /// <summary>
        /// Lists the configurations of the project database the configuration dao points at and
        /// lets the user pick one (or, in save mode, type a new name). Returns null when the dialog
        /// is cancelled.
        /// </summary>
        private DbConfigDialogViewModel ShowConfigurationDialog(bool saveDialog, string title, out DBVersion version)
        {
            var viewModel = new DbConfigDialogViewModel(_container.ItemFileRemoveService)
            {
                Title = title,
                FontSize = FontSize,
                SaveDialog = saveDialog,
                Configs = ReadConfigurationNames(out version)
            };
            viewModel.DBVersion = version;
            viewModel.Config = saveDialog ? (_configuration.Name ?? string.Empty) : string.Empty;

            var dialog = _container.DatabaseConfigWindow;
            _modalDialogService.ShowDialog(dialog, viewModel);

            return (dialog.DialogResult == true && viewModel.ConfigSelected) ? viewModel : null;
        }

        /// <summary>
        /// A project database of the current layout names its configurations in tblPanels; one
        /// saved before it (DBVersion.Old) has tblPanelHeader instead. A database with neither
        /// holds no configuration yet.
        /// </summary>
        private ObservableCollection<string> ReadConfigurationNames(out DBVersion version)
        {
            var dao = _container.ItemConfigurationDatabase;
            var names = new ObservableCollection<string>();
            DataSet dataSet;

            version = DBVersion.New;
            try
            {
                dataSet = dao.GetDataSet(dao.GetDbCommand("SELECT PanelName FROM tblPanels"));
            }
            catch (Exception)
            {
                try
                {
                    dataSet = dao.GetDataSet(dao.GetDbCommand("SELECT PanelName FROM tblPanelHeader"));
                    version = DBVersion.Old;
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                    return names;
                }
            }

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                names.Add(row["PanelName"].ToString());
            }
            return names;
        }

        /// <summary>
        /// Writes the configuration under the name into the project database, replacing one of the
        /// same name, and remembers the project in the recent list.
        /// </summary>
        private void SaveConfiguration(string name, string path)
        {
            _container.ItemConfigurationDatabase.SetDatabasePath(path);
            _fileSaverService.Save(_container.ItemFileRemoveService, name, _configuration);

            _configuration.Name = name;
            ResetDirtyFlags();
            _databasePath = path;
            _settingsReader.AddProjectToListOfProjects(name, path);
        }

        /// <summary>
        /// Marks the configuration, its panel and the panel's loops as saved.
        /// </summary>
        private void ResetDirtyFlags()
        {
            _configuration.ResetDirtyFlag();
            _configuration.SelectedPanel.ResetDirtyFlag();
            _configuration.SelectedPanel.ResetLoopItemDirtyFlag();
        }

        #endregion private methods
    }
}
