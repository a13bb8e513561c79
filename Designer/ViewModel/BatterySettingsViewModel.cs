/*
 * Backs the battery settings view: it exposes the shared configuration and a font size, and offers
 * a command that opens the derate dialog over the main window, starting it from the current
 * battery derate and writing the dialog's coefficient back to Configuration.Battery.BatteryDeRate
 * only when the user confirms.
 */
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services.Interfaces;
using Zaldedor.Tools.WPF.MVVM;
using Zaldedor.Tools.WPF.MVVM.Services;
using System.Windows;
using System.Windows.Input;

namespace Designer.ViewModel
{
    public class BatterySettingsViewModel : ViewModelBase
    {
        #region fields
        private double _fontSize;
        private readonly IModalDialogService _modalService;
        private readonly ICommand _chooseDerateCommand;
        private ILoopCalculator _loopCalc;

        private readonly IUnityReplacement _container;
        #endregion fields
        #region constructors
        public BatterySettingsViewModel(IUnityReplacement container, ILoopCalculator loopCalc)
        {
            // The command is built before the container fields are assigned, but it only reads
            // them when executed, by which time the constructor has finished.
            _chooseDerateCommand = new DelegateCommand(ExecuteChooseDerateCommand);
            _container = container;
            _loopCalc = loopCalc;
            _modalService = _container.ItemModalDialogService;
            Configuration = _container.ItemConfiguration;

            // Uses 12.0 when the application has no main window yet; otherwise it copies the
            // window's font size once, so later font changes on the window are not followed.
            FontSize = Application.Current.MainWindow == null ? 12.0 : Application.Current.MainWindow.FontSize;
        }
        #endregion constructors
        #region properties
        public double FontSize
        {
            get { return _fontSize; }
            set{_fontSize = value; RaisePropertyChangedEvent("FontSize");}
        }
        public IConfiguration Configuration { get; private set; }
        /// <summary>
        /// Executing it needs a main window, since the dialog is owned by it and seeded with its
        /// font size; a DialogResult of false or null leaves the derate unchanged.
        /// </summary>
        public ICommand ChooseDeRateCommand { get { return _chooseDerateCommand; } }
        #endregion properties
        #region methods
        /// <summary>
        /// Command to launch a modal derate dialog which uses a DerateDialogViewModel.
        /// </summary>
        private void ExecuteChooseDerateCommand(object parameter)
        {

            // use the container to get the dialog window.
            var dialog = _container.DerateWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;

            // invoke the modal dialog. When the user confirms it, the chosen derate is stored.
            _modalService.ShowDialog<DerateDialogViewModel>(dialog,
                    new DerateDialogViewModel() { FontSize = Application.Current.MainWindow.FontSize, DeRateCoefficient = Configuration.Battery.BatteryDeRate },
                    userMadeSelection =>
                    {
                        //Save battery De-rate
                        if (dialog.DialogResult.HasValue)
                            if (dialog.DialogResult.Value)
                                Configuration.Battery.BatteryDeRate = ((DerateDialogViewModel)dialog.DataContext).DeRateCoefficient;
                    }
                );// end modal dialog

        }


        #endregion methods
    }
}
