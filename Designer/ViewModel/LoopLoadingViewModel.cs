/*
 * Mirrors the loops of the panel selected in Configuration into bindable properties, and drives
 * dialogs and copy and paste for those loops. The constructor subscribes to
 * Configuration.PropertyChanged. A "SelectedPanel" change attaches a handler to each loop present,
 * sets NumberOfLoopsToDisplay and resets the loops. A "Tone" change reloads device data and
 * rebuilds every loop's device lists. Loop changes reach LoopPropertyChanged, which turns each
 * loop's alarm and quiescent currents into milliamp text and rounded percentages, and three fault
 * flags into a "RED" or "GREEN" colour. The commands take the loop number as a string parameter,
 * which GetLoopID parses. Copy and paste share the _copiedLoopSettings field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.WPF.MVVM;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.ViewModel
{
    public class LoopLoadingViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Holds the source of the settings reader, modal dialog service, configuration, dialog
        /// windows, device mapper and preferences. LoadDevicesFromDatabase and the dialog commands
        /// read items from it again on each call.
        /// </summary>
        private readonly Designer.Model.Interfaces.IUnityReplacement     _container;
        private readonly Zaldedor.Tools.WPF.MVVM.Services.IModalDialogService _modalService;
        private Designer.Services.Interfaces.ILoopCalculator             LoopCalculator; 
        /// <summary>
        /// Holds the clone made by the copy command. It stays null until the first copy, and while
        /// it is null CanExecutePasteLoopCommand returns false.
        /// </summary>
        private Designer.Model.LoopItem                                  _copiedLoopSettings;
        private Designer.Services.Interfaces.ISettingsReader             _settingsReader;

        /// <summary>
        /// For each loop there are two kinds of field. The string fields hold whole-milliamp text
        /// made by ConvertToMilliAmpString. The double fields hold percentages rounded to zero
        /// decimals. LoopPropertyChanged fills both kinds, keyed by the loop's Id.
        /// </summary>
        private string _LoopEightDeviceAlarmCurrent;
        private double _LoopEightDeviceAlarmCurrentPercentage;
        private double _LoopEightDeviceQuiesCurrentPercentage;
        private string _LoopEightDeviceQuiescentCurrent;
        private string _LoopFiveDeviceAlarmCurrent;
        private double _LoopFiveDeviceAlarmCurrentPercentage;
        private double _LoopFiveDeviceQuiesCurrentPercentage;
        private string _LoopFiveDeviceQuiescentCurrent;
        private string _LoopFourDeviceAlarmCurrent;
        private double _LoopFourDeviceAlarmCurrentPercentage;
        private double _LoopFourDeviceQuiesCurrentPercentage;
        private string _LoopFourDeviceQuiescentCurrent;
        private string _LoopOneDeviceAlarmCurrent;
        private double _LoopOneDeviceAlarmCurrentPercentage;
        private double _LoopOneDeviceQuiesCurrentPercentage;
        private string _LoopOneDeviceQuiescentCurrent;
        private string _LoopSevenDeviceAlarmCurrent;
        private double _LoopSevenDeviceAlarmCurrentPercentage;
        private double _LoopSevenDeviceQuiesCurrentPercentage;
        private string _LoopSevenDeviceQuiescentCurrent;
        private string _LoopSixDeviceAlarmCurrent;
        private double _LoopSixDeviceAlarmCurrentPercentage;
        private double _LoopSixDeviceQuiesCurrentPercentage;
        private string _LoopSixDeviceQuiescentCurrent;
        private string _LoopThreeDeviceAlarmCurrent;
        private double _LoopThreeDeviceAlarmCurrentPercentage;
        private double _LoopThreeDeviceQuiesCurrentPercentage;
        private string _LoopThreeDeviceQuiescentCurrent;
        private string _LoopTwoDeviceAlarmCurrent;
        private double _LoopTwoDeviceAlarmCurrentPercentage;
        private double _LoopTwoDeviceQuiesCurrentPercentage;
        private string _LoopTwoDeviceQuiescentCurrent;
        /// <summary>
        /// Stays 0 until the first SelectedPanel notification. After that it follows the panel's
        /// NumberOfLoops, or is 1 when no panel is selected.
        /// </summary>
        private int    _NumberOfLoopsToDisplay;
        /// <summary>
        /// Every loop starts as "GREEN" before any fault flag is evaluated. LoopPropertyChanged
        /// switches each one between the literal strings "RED" and "GREEN", so any binding that
        /// compares against these must use the same spelling.
        /// </summary>
        private string _loopEightColour = "GREEN";
        private string _loopFiveColour = "GREEN";
        private string _loopFourColour = "GREEN";
        private string _loopOneColour = "GREEN";
        private string _loopSevenColour = "GREEN";
        private string _loopSixColour = "GREEN";
        private string _loopThreeColour = "GREEN";
        private string _loopTwoColour = "GREEN";
        /// <summary>
        /// LoopPropertyChanged writes this each time a loop evaluates to RED and leaves it as it is
        /// on GREEN. It therefore names the last loop found at fault, not every loop at fault.
        /// </summary>
        private string _loopFaultMessage;
        #endregion

        #region  ICommand(s)
        /// <summary>
        /// Each command is built once in the constructor and exposed read-only through the matching
        /// property below.
        /// </summary>
        private readonly ICommand _changeLoopNameCommand;
        private readonly ICommand _copyLoopCommand;
        private readonly ICommand _pasteLoopCommand;
        private readonly ICommand _resetLoopNameCommand;
        private readonly ICommand _showLoopCommand;
        #endregion

        #region properties
        /// <summary>
        /// The configuration is taken once from the container in the constructor. Its
        /// PropertyChanged event is the entry point for all the loop tracking in this class.
        /// </summary>
        public Designer.Model.Interfaces.IConfiguration Configuration { get; private set; }


        /// <summary>
        /// The setter is private: only the SelectedPanel handlers change this value. The equality
        /// guard stops a second notification when the panel's loop count has not changed.
        /// </summary>
        public int NumberOfLoopsToDisplay
        {
            get { return _NumberOfLoopsToDisplay; }
            private set
            {
                if(_NumberOfLoopsToDisplay == value)                    return;
                _NumberOfLoopsToDisplay = value;
                RaisePropertyChangedEvent("NumberOfLoopsToDisplay");
            }
        }


        /// <summary>
        /// This percentage and its seven siblings have private setters and change only when the
        /// loop raises "AlarmCurrentPercentage". The value arrives already rounded to a whole
        /// number.
        /// </summary>
        public double LoopOneDeviceAlarmCurrentPercentage
        {
            get { return _LoopOneDeviceAlarmCurrentPercentage; }
            private set
            {
                if(value == _LoopOneDeviceAlarmCurrentPercentage) return;
                _LoopOneDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopOneDeviceAlarmCurrentPercentage");
            }
        }
        /// <summary>
        /// Milliamp text for loop one's alarm current. For example, a loop value of 0.0347 A is
        /// stored as "35". The setter is public, unlike the percentage's, but the shown code only
        /// writes it from LoopPropertyChanged.
        /// </summary>
        public String LoopOneDeviceAlarmCurrent
        {
            get { return _LoopOneDeviceAlarmCurrent; }
            set
            {
                if(value == _LoopOneDeviceAlarmCurrent) return;
                _LoopOneDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopOneDeviceAlarmCurrent");
            }
        }
        /// <summary>
        /// Loops two to eight repeat loop one's pair exactly; only the backing field and the
        /// notified name change.
        /// </summary>
        public double LoopTwoDeviceAlarmCurrentPercentage
        {
            get { return _LoopTwoDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopTwoDeviceAlarmCurrentPercentage) return;
                _LoopTwoDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopTwoDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopTwoDeviceAlarmCurrent
        {
            get { return _LoopTwoDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopTwoDeviceAlarmCurrent) return;
                _LoopTwoDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopTwoDeviceAlarmCurrent");
            }
        }
        public double LoopThreeDeviceAlarmCurrentPercentage
        {
            get { return _LoopThreeDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopThreeDeviceAlarmCurrentPercentage) return;
                _LoopThreeDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopThreeDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopThreeDeviceAlarmCurrent
        {
            get { return _LoopThreeDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopThreeDeviceAlarmCurrent) return;
                _LoopThreeDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopThreeDeviceAlarmCurrent");
            }
        }
        public double LoopFourDeviceAlarmCurrentPercentage
        {
            get { return _LoopFourDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopFourDeviceAlarmCurrentPercentage) return;
                _LoopFourDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopFourDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopFourDeviceAlarmCurrent
        {
            get { return _LoopFourDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopFourDeviceAlarmCurrent) return;
                _LoopFourDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopFourDeviceAlarmCurrent");
            }
        }
        public double LoopFiveDeviceAlarmCurrentPercentage
        {
            get { return _LoopFiveDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopFiveDeviceAlarmCurrentPercentage) return;
                _LoopFiveDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopFiveDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopFiveDeviceAlarmCurrent
        {
            get { return _LoopFiveDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopFiveDeviceAlarmCurrent) return;
                _LoopFiveDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopFiveDeviceAlarmCurrent");
            }
        }
        public double LoopSixDeviceAlarmCurrentPercentage
        {
            get { return _LoopSixDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopSixDeviceAlarmCurrentPercentage) return;
                _LoopSixDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopSixDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopSixDeviceAlarmCurrent
        {
            get { return _LoopSixDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopSixDeviceAlarmCurrent) return;
                _LoopSixDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopSixDeviceAlarmCurrent");
            }
        }
        public double LoopSevenDeviceAlarmCurrentPercentage
        {
            get { return _LoopSevenDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopSevenDeviceAlarmCurrentPercentage) return;
                _LoopSevenDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopSevenDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopSevenDeviceAlarmCurrent
        {
            get { return _LoopSevenDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopSevenDeviceAlarmCurrent) return;
                _LoopSevenDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopSevenDeviceAlarmCurrent");
            }
        }
        public double LoopEightDeviceAlarmCurrentPercentage
        {
            get { return _LoopEightDeviceAlarmCurrentPercentage; }
            private set
            {
                if (value == _LoopEightDeviceAlarmCurrentPercentage) return;
                _LoopEightDeviceAlarmCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopEightDeviceAlarmCurrentPercentage");
            }
        }
        public String LoopEightDeviceAlarmCurrent
        {
            get { return _LoopEightDeviceAlarmCurrent; }
            set
            {
                if (value == _LoopEightDeviceAlarmCurrent) return;
                _LoopEightDeviceAlarmCurrent = value;
                RaisePropertyChangedEvent("LoopEightDeviceAlarmCurrent");
            }
        }


        /// <summary>
        /// The quiescent properties mirror the alarm ones. Each percentage is set on
        /// "QuiesCurrentPercentage" and each text on "QuiesTotalAverageLoopCurrent". The property
        /// names here shorten "Quiescent" to "Quies" in the percentages but not in the text, and
        /// bindings must use these exact names.
        /// </summary>
        public double LoopOneDeviceQuiesCurrentPercentage
        {
            get { return _LoopOneDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopOneDeviceQuiesCurrentPercentage) return;
                _LoopOneDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopOneDeviceQuiesCurrentPercentage");
            }
        }
        /// <summary>
        /// Milliamp text for loop one's quiescent current, in the same whole-mA format as the alarm
        /// text.
        /// </summary>
        public String LoopOneDeviceQuiescentCurrent
        {
            get { return _LoopOneDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopOneDeviceQuiescentCurrent) return;
                _LoopOneDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopOneDeviceQuiescentCurrent");
            }
        }
        public double LoopTwoDeviceQuiesCurrentPercentage
        {
            get { return _LoopTwoDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopTwoDeviceQuiesCurrentPercentage) return;
                _LoopTwoDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopTwoDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopTwoDeviceQuiescentCurrent
        {
            get { return _LoopTwoDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopTwoDeviceQuiescentCurrent) return;
                _LoopTwoDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopTwoDeviceQuiescentCurrent");
            }
        }
        public double LoopThreeDeviceQuiesCurrentPercentage
        {
            get { return _LoopThreeDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopThreeDeviceQuiesCurrentPercentage) return;
                _LoopThreeDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopThreeDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopThreeDeviceQuiescentCurrent
        {
            get { return _LoopThreeDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopThreeDeviceQuiescentCurrent) return;
                _LoopThreeDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopThreeDeviceQuiescentCurrent");
            }
        }
        public double LoopFourDeviceQuiesCurrentPercentage
        {
            get { return _LoopFourDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopFourDeviceQuiesCurrentPercentage) return;
                _LoopFourDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopFourDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopFourDeviceQuiescentCurrent
        {
            get { return _LoopFourDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopFourDeviceQuiescentCurrent) return;
                _LoopFourDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopFourDeviceQuiescentCurrent");
            }
        }
        public double LoopFiveDeviceQuiesCurrentPercentage
        {
            get { return _LoopFiveDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopFiveDeviceQuiesCurrentPercentage) return;
                _LoopFiveDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopFiveDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopFiveDeviceQuiescentCurrent
        {
            get { return _LoopFiveDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopFiveDeviceQuiescentCurrent) return;
                _LoopFiveDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopFiveDeviceQuiescentCurrent");
            }
        }
        public double LoopSixDeviceQuiesCurrentPercentage
        {
            get { return _LoopSixDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopSixDeviceQuiesCurrentPercentage) return;
                _LoopSixDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopSixDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopSixDeviceQuiescentCurrent
        {
            get { return _LoopSixDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopSixDeviceQuiescentCurrent) return;
                _LoopSixDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopSixDeviceQuiescentCurrent");
            }
        }
        public double LoopSevenDeviceQuiesCurrentPercentage
        {
            get { return _LoopSevenDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopSevenDeviceQuiesCurrentPercentage) return;
                _LoopSevenDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopSevenDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopSevenDeviceQuiescentCurrent
        {
            get { return _LoopSevenDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopSevenDeviceQuiescentCurrent) return;
                _LoopSevenDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopSevenDeviceQuiescentCurrent");
            }
        }
        public double LoopEightDeviceQuiesCurrentPercentage
        {
            get { return _LoopEightDeviceQuiesCurrentPercentage; }
            private set
            {
                if (value == _LoopEightDeviceQuiesCurrentPercentage) return;
                _LoopEightDeviceQuiesCurrentPercentage = value;
                RaisePropertyChangedEvent("LoopEightDeviceQuiesCurrentPercentage");
            }
        }
        public String LoopEightDeviceQuiescentCurrent
        {
            get { return _LoopEightDeviceQuiescentCurrent; }
            set
            {
                if (value == _LoopEightDeviceQuiescentCurrent) return;
                _LoopEightDeviceQuiescentCurrent = value;
                RaisePropertyChangedEvent("LoopEightDeviceQuiescentCurrent");
            }
        }

        /// <summary>
        /// The colour properties compare strings by value. Assigning the same colour again raises
        /// no event, so a loop that stays RED does not re-notify the view.
        /// </summary>
        public String LoopOneColour
        {
            get { return _loopOneColour; }
            set
            {
                if(value == _loopOneColour) return;
                _loopOneColour = value;
                RaisePropertyChangedEvent("LoopOneColour");
            }
        }
        public String LoopTwoColour
        {
            get { return _loopTwoColour; }
            set
            {
                if(_loopTwoColour == value) return;
                _loopTwoColour = value;
                RaisePropertyChangedEvent("LoopTwoColour");
            }
        }
        public String LoopThreeColour
        {
            get { return _loopThreeColour; }
            set
            {
                if(_loopThreeColour == value) return;
                _loopThreeColour = value;
                RaisePropertyChangedEvent("LoopThreeColour");
            }
        }
        public String LoopFourColour
        {
            get { return _loopFourColour; }
            set
            {
                if(_loopFourColour == value) return;
                _loopFourColour = value;
                RaisePropertyChangedEvent("LoopFourColour");
            }
        }
        public String LoopFiveColour
        {
            get { return _loopFiveColour; }
            set
            {
                if(_loopFiveColour == value) return;
                _loopFiveColour = value;
                RaisePropertyChangedEvent("LoopFiveColour");
            }
        }
        public String LoopSixColour
        {
            get { return _loopSixColour; }
            set
            {
                if(_loopSixColour == value) return;
                _loopSixColour = value;
                RaisePropertyChangedEvent("LoopSixColour");
            }
        }
        public String LoopSevenColour
        {
            get { return _loopSevenColour; }
            set
            {
                if(_loopSevenColour == value) return;
                _loopSevenColour = value;
                RaisePropertyChangedEvent("LoopSevenColour");
            }
        }
        public String LoopEightColour
        {
            get { return _loopEightColour; }
            set
            {
                if(_loopEightColour == value) return;
                _loopEightColour = value;
                RaisePropertyChangedEvent("LoopEightColour");
            }
        }
        /// <summary>
        /// The text is built from two display-text resources joined by a single space, such as the
        /// Loop1 text followed by the HasFault text.
        /// </summary>
        public string LoopFaultMessage
        {
            get { return _loopFaultMessage; }
            set
            {
                if(_loopFaultMessage == value) return;
                _loopFaultMessage = value;
                RaisePropertyChangedEvent("LoopFaultMessage");
            }
        }
        /// <summary>
        /// The command properties only hand out the instances built in the constructor. Bindings
        /// see the same object for the view model's whole life.
        /// </summary>
        public ICommand ChangeLoopNameCommand
        {
            get { return _changeLoopNameCommand; }
        }
        public ICommand ResetLoopNameCommand 
        {
            get { return _resetLoopNameCommand; }
        }
        public ICommand ShowLoopCommand 
        {
            get { return _showLoopCommand;      }
        }
        public ICommand CopyLoopCommand 
        {
            get { return _copyLoopCommand;      }
        }
        public ICommand PasteLoopCommand 
        {
            get { return _pasteLoopCommand;     }
        }
        #endregion


        #region public methods
        /// <summary>
        /// The commands are built before the container fields are assigned. Their predicates read
        /// Configuration, which is not set until the end of this constructor.
        /// </summary>
        public LoopLoadingViewModel(Designer.Model.Interfaces.IUnityReplacement container)
        {
            // Rename, reset name and show share one predicate that needs only a selected panel.
            // Copy and paste each have their own predicate, which also looks at the panel's
            // maximum loop count.
            _changeLoopNameCommand   = new DelegateCommand(ExecuteChangeLoopNameCommand,  CanExecuteLoopCommand);
            _resetLoopNameCommand    = new DelegateCommand(ExecuteResetLoopNameCommand,   CanExecuteLoopCommand);
            _showLoopCommand         = new DelegateCommand(ExecuteShowLoopCommand,        CanExecuteLoopCommand);
            _copyLoopCommand         = new DelegateCommand(ExecuteCopyLoopCommand,        CanExecuteCopyLoopCommand);
            _pasteLoopCommand        = new DelegateCommand(ExecutePasteLoopCommand,       CanExecutePasteLoopCommand);

            // _settingsReader, _modalService and Configuration are all taken from the container
            // here. Every later command depends on Configuration being non-null.
            _container               = container;
            _settingsReader          = _container.ItemSettingsReader;
            _modalService            = _container.ItemModalDialogService;
            Configuration            = _container.ItemConfiguration;

            // No load happens here. Until Configuration raises "SelectedPanel", no loop handler is
            // attached and NumberOfLoopsToDisplay stays 0. The shown code never removes this
            // subscription.
            Configuration.PropertyChanged += Configuration_PropertyChanged;
        }
        #endregion


        #region private methods

        #region event handlers

        /// <summary>
        /// Two independent checks run on the property name, so a single notification can match at
        /// most one branch. Any other property name is ignored.
        /// </summary>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A tone change needs a panel because LoadDevicesFromDatabase reads
            // SelectedPanel.Model. Passing true selects GetNewDevices. The one device list is
            // shared by all eight loop updates, and UpdateLoopDevices skips loops the panel does
            // not have.
            if (e.PropertyName == "Tone" && Configuration.SelectedPanel != null)
            {
                var devices = LoadDevicesFromDatabase(true);
                UpdateLoopDevices(LoopID.LoopOne,   devices);
                UpdateLoopDevices(LoopID.LoopTwo,   devices);
                UpdateLoopDevices(LoopID.LoopThree, devices);
                UpdateLoopDevices(LoopID.LoopFour,  devices);
                UpdateLoopDevices(LoopID.LoopFive,  devices);
                UpdateLoopDevices(LoopID.LoopSix,   devices);
                UpdateLoopDevices(LoopID.LoopSeven, devices);
                UpdateLoopDevices(LoopID.LoopEight, devices);


            }
            // A change of panel refreshes the command predicates first, because all of them depend
            // on whether a panel is selected.
            if(e.PropertyName == "SelectedPanel")
            {
                UpdateCanExecutes();
                // With no panel, one loop is shown and nothing else is attached or reset. Handlers
                // already on the previous panel's loops are not removed here.
                if (Configuration.SelectedPanel == null)
                {
                    NumberOfLoopsToDisplay = 1;
                    return;
                }
                // Removing before adding keeps one subscription if the same panel is selected
                // again. Removing a handler that was never attached does nothing.
                Configuration.SelectedPanel.PropertyChanged -= SelectedPanel_PropertyChanged;
                Configuration.SelectedPanel.PropertyChanged += SelectedPanel_PropertyChanged;

                // The helper skips null loops. For example, a two-loop panel gets handlers only on
                // LoopOne and LoopTwo.
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopOne,   LoopOne_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopTwo,   LoopTwo_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopThree, LoopThree_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopFour,  LoopFour_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopFive,  LoopFive_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopSix,   LoopSix_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopSeven, LoopSeven_PropertyChanged);
                AttachPropertyChangedHandler(Configuration.SelectedPanel.LoopEight, LoopEight_PropertyChanged);

                // The display count is set before the resets, so the view already knows how many
                // loops to show when any reset notifications arrive.
                NumberOfLoopsToDisplay = Configuration.SelectedPanel.NumberOfLoops;

                // LoopOne is reset without a null check, so every selected panel must have a first
                // loop. The other loops are reset only when present. The handlers are attached
                // above, so any property changes that Reset raises reach LoopPropertyChanged.
                Configuration.SelectedPanel.LoopOne.Reset();
                if (Configuration.SelectedPanel.LoopTwo   != null) Configuration.SelectedPanel.LoopTwo.Reset();
                if (Configuration.SelectedPanel.LoopThree != null) Configuration.SelectedPanel.LoopThree.Reset();
                if (Configuration.SelectedPanel.LoopFour  != null) Configuration.SelectedPanel.LoopFour.Reset();
                if (Configuration.SelectedPanel.LoopFive  != null) Configuration.SelectedPanel.LoopFive.Reset();
                if (Configuration.SelectedPanel.LoopSix   != null) Configuration.SelectedPanel.LoopSix.Reset();
                if (Configuration.SelectedPanel.LoopSeven != null) Configuration.SelectedPanel.LoopSeven.Reset();
                if (Configuration.SelectedPanel.LoopEight != null) Configuration.SelectedPanel.LoopEight.Reset();
            }
        }

        /// <summary>
        /// Keeps the displayed loop count in step when the panel changes its NumberOfLoops after it
        /// was selected. The count is read from Configuration.SelectedPanel, not from sender.
        /// </summary>
        private void SelectedPanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumberOfLoops")
            {
                NumberOfLoopsToDisplay = Configuration.SelectedPanel.NumberOfLoops;
            }
        }

        /// <summary>
        /// Unsubscribing before subscribing means repeated calls leave at most one subscription of
        /// this handler on the item. A null item is skipped, because its loop is absent.
        /// </summary>
        private void AttachPropertyChangedHandler(Model.LoopItem item, PropertyChangedEventHandler handler)
        {
            if (item != null)
            {
                item.PropertyChanged -= handler;
                item.PropertyChanged += handler;
            }

        }

        /// <summary>
        /// Every per-loop handler funnels into this method. It picks the target property from two
        /// things: the changed property name and the sender's Id.
        /// </summary>
        private void LoopPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var loopSettings = sender as Model.LoopItem;
            // A sender that is not a LoopItem is ignored, as are property names not listed below
            // and Ids outside the eight cases.
            if (loopSettings == null) return;

            switch (e.PropertyName)
			{
				// Total alarm current is converted from amps to whole-milliamp text for the
				// matching loop.
				case "AlarmTotalAverageLoopCurrent":
					switch (loopSettings.Id)
					{
                        case LoopID.LoopOne:   LoopOneDeviceAlarmCurrent   = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopTwo:   LoopTwoDeviceAlarmCurrent   = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopThree: LoopThreeDeviceAlarmCurrent = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopFour:  LoopFourDeviceAlarmCurrent  = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopFive:  LoopFiveDeviceAlarmCurrent  = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopSix:   LoopSixDeviceAlarmCurrent   = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopSeven: LoopSevenDeviceAlarmCurrent = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
                        case LoopID.LoopEight: LoopEightDeviceAlarmCurrent = ConvertToMilliAmpString(loopSettings.AlarmTotalAverageLoopCurrent); break;
					}
					break;
                // Math.Round with zero digits uses the default to-even rule on exact halves. For
                // example, 42.5 becomes 42 and 43.5 becomes 44.
                case "AlarmCurrentPercentage":
                    switch (loopSettings.Id)
                    {
                        case LoopID.LoopOne:   LoopOneDeviceAlarmCurrentPercentage   = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopTwo:   LoopTwoDeviceAlarmCurrentPercentage   = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopThree: LoopThreeDeviceAlarmCurrentPercentage = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopFour:  LoopFourDeviceAlarmCurrentPercentage  = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopFive:  LoopFiveDeviceAlarmCurrentPercentage  = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopSix:   LoopSixDeviceAlarmCurrentPercentage   = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopSeven: LoopSevenDeviceAlarmCurrentPercentage = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                        case LoopID.LoopEight: LoopEightDeviceAlarmCurrentPercentage = Math.Round(loopSettings.AlarmCurrentPercentage, 0); break;
                    }
                    break;
                // Total quiescent current gets the same amps-to-milliamp conversion as the alarm
                // current.
                case "QuiesTotalAverageLoopCurrent":
                    switch (loopSettings.Id)
                    {
                        case LoopID.LoopOne:   LoopOneDeviceQuiescentCurrent   = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopTwo:   LoopTwoDeviceQuiescentCurrent   = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopThree: LoopThreeDeviceQuiescentCurrent = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopFour:  LoopFourDeviceQuiescentCurrent  = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopFive:  LoopFiveDeviceQuiescentCurrent  = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopSix:   LoopSixDeviceQuiescentCurrent   = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopSeven: LoopSevenDeviceQuiescentCurrent = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                        case LoopID.LoopEight: LoopEightDeviceQuiescentCurrent = ConvertToMilliAmpString(loopSettings.QuiesTotalAverageLoopCurrent); break;
                    }
                    break;
                // The quiescent percentage is rounded the same way as the alarm percentage.
                case "QuiesCurrentPercentage":
                    switch (loopSettings.Id)
                    {
                        case LoopID.LoopOne:   LoopOneDeviceQuiesCurrentPercentage   = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopTwo:   LoopTwoDeviceQuiesCurrentPercentage   = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopThree: LoopThreeDeviceQuiesCurrentPercentage = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopFour:  LoopFourDeviceQuiesCurrentPercentage  = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopFive:  LoopFiveDeviceQuiesCurrentPercentage  = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopSix:   LoopSixDeviceQuiesCurrentPercentage   = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopSeven: LoopSevenDeviceQuiesCurrentPercentage = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                        case LoopID.LoopEight: LoopEightDeviceQuiesCurrentPercentage = Math.Round(loopSettings.QuiesCurrentPercentage, 0); break;
                    }
                    break;
                // Any of these five properties triggers a recheck, but the colour depends only on
                // LoopCurrentTooHigh, NotEnoughIsolators and TooManyClipDevices. A change in
                // either address count just re-evaluates those three flags.
                case "LoopCurrentTooHigh":
				case "NotEnoughIsolators":
                case "TooManyClipDevices":
                case "NumberOpalAddresses":
                case "NumberCLIPAddresses":
					switch (loopSettings.Id)
					{
                        case LoopID.LoopOne:
                        // Any one flag set gives RED. For example, a loop where only
                        // NotEnoughIsolators is true is RED; with all three false it is GREEN.
                        LoopOneColour   = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        // The colour is assigned first and then read back. The fault message is
                        // therefore written only when the new colour is RED, and a GREEN result
                        // leaves the message untouched.
                        if (LoopOneColour == "RED")
                        {                            
                            LoopFaultMessage = Properties.DisplayText.Loop1 + " "  + Properties.DisplayText.HasFault;
                        }
                        break;
			            // Loops two to eight follow the same rule, each with its own Loop display
			            // text.
			            case LoopID.LoopTwo:
                        LoopTwoColour   = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopTwoColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop2 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
                        case LoopID.LoopThree:
                        LoopThreeColour = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopThreeColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop3 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
                        case LoopID.LoopFour:
                        LoopFourColour  = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopFourColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop4 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
                        case LoopID.LoopFive:
                        LoopFiveColour  = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopFiveColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop5 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
                        case LoopID.LoopSix:
                        LoopSixColour   = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopSixColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop6 + " " + Properties.DisplayText.HasFault;
                        } 
                        break;
                        case LoopID.LoopSeven:
                        LoopSevenColour = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopSevenColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop7 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
                        case LoopID.LoopEight:
                        LoopEightColour = (loopSettings.LoopCurrentTooHigh || loopSettings.NotEnoughIsolators || loopSettings.TooManyClipDevices) ? "RED" : "GREEN";
                        if (LoopEightColour == "RED")
                        {
                            LoopFaultMessage = Properties.DisplayText.Loop8 + " " + Properties.DisplayText.HasFault;
                        }
                        break;
					}
					break;
			}
		}

        /// <summary>
        /// Each loop has its own wrapper so that AttachPropertyChangedHandler can remove and re-add
        /// a distinct delegate per loop. The loop is still identified by the sender's Id, not by
        /// which wrapper ran.
        /// </summary>
        private void LoopOne_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           LoopPropertyChanged(sender, e);
        }
        private void LoopTwo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopThree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopFour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopFive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopSix_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopSeven_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        private void LoopEight_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LoopPropertyChanged(sender, e);
        }
        #endregion
        /*  COMMANDS
         * ***********************************************************************************************
         */
        #region commands

        private void UpdateCanExecutes()
        {
            // Each call evaluates a predicate and discards the bool. Whether bound controls
            // refresh depends on how DelegateCommand handles CanExecute. ResetLoopNameCommand is
            // not in this list.
            ChangeLoopNameCommand.CanExecute(null);
            ShowLoopCommand.CanExecute(null);
            CopyLoopCommand.CanExecute(null);
            PasteLoopCommand.CanExecute(null);
        }

        /// <summary>
        /// The parameter is ignored: the only requirement is a selected panel.
        /// </summary>
        private bool CanExecuteLoopCommand(object parameter)
        {
            return Configuration.SelectedPanel != null;
        }

        /// <summary>
        /// The parameter is the loop number as a string. The dialog opens with the current name and
        /// an empty new name, with the application main window as its owner.
        /// </summary>
        private void ExecuteChangeLoopNameCommand(object id)
        {
            var settings = Configuration.SelectedPanel.GetLoop(GetLoopID(id));
            var selectionViewModel   = new ChangeLoopNameViewModel { CurrentName = settings.Name, NewName = "" };
            var dialog = _container.ChangeLoopNameWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;

            // The modal service shows the dialog and runs the delegate with the result. The
            // entered name is read from dialog.DataContext, not from the delegate's argument.
            _modalService.ShowDialog<ChangeLoopNameViewModel>(dialog, selectionViewModel, delegate(ChangeLoopNameViewModel userMadeSelection)
            {
                // A DialogResult that is null or false leaves the name unchanged.
                if (dialog.DialogResult != null && dialog.DialogResult.Value)
                {
                    var viewModel = (ChangeLoopNameViewModel)dialog.DataContext;                    
                    // The raw id string is prefixed to the entered name. For example, id "3" and
                    // the name "Stairs" give "(3) Stairs".
                    settings.Name = "(" + id + ") " + viewModel.NewName;
                }
            });
        }

        /// <summary>
        /// Restoring the name is left entirely to the loop's ResetName, for the loop that GetLoopID
        /// resolves.
        /// </summary>
        private void ExecuteResetLoopNameCommand(object id)
        {
            Configuration.SelectedPanel.GetLoop(GetLoopID(id)).ResetName();
        }

        private void ExecuteCopyLoopCommand(object id)
        {
            // A copy is kept, so later edits to the loop do not change what is pasted.
            _copiedLoopSettings = Configuration.SelectedPanel.GetLoop(GetLoopID(id)).Clone();
            // The predicates are re-evaluated because holding a copy is what makes paste
            // available.
            UpdateCanExecutes();
        }

        /// <summary>
        /// Copy is refused on panels whose MaxNumberOfLoops is 1, since there is no other loop to
        /// paste into. For example, a maximum of 1 gives false and a maximum of 2 with a selected
        /// panel gives true.
        /// </summary>
        private bool CanExecuteCopyLoopCommand(object parameter)
        {
            if (Configuration.SelectedPanel != null && Configuration.SelectedPanel.MaxNumberOfLoops == 1)
            {
                return false;
            }
            return (Configuration.SelectedPanel != null);
        }

        private void ExecutePasteLoopCommand(object id)
        {
            // GetLoopID throws for a parameter it cannot parse, before the copy is touched.
            var index = GetLoopID(id);
            // Pasting onto the loop the copy came from is a no-op, compared by Id.
            if (index == _copiedLoopSettings.Id)            return;
            // The same clone stays in _copiedLoopSettings after pasting, so it can be pasted into
            // several loops in turn.
            Configuration.SelectedPanel.GetLoop(index).Initialise(_copiedLoopSettings);
            UpdateCanExecutes();
        }

        /// <summary>
        /// Needs a selected panel with more than one loop slot and a loop already copied. The id
        /// parameter is ignored.
        /// </summary>
        private bool CanExecutePasteLoopCommand(object id)
        {
            if ((Configuration.SelectedPanel != null) && Configuration.SelectedPanel.MaxNumberOfLoops == 1)
            {
                return false;
            }
            return (Configuration.SelectedPanel != null) && (_copiedLoopSettings != null);
        }

        private void ExecuteShowLoopCommand(object id)
        {
            // The string parameter is turned into a LoopID before the dialog work starts.
            InitialiseAndShowLoopDialog(GetLoopID(id));
        }

        /// <summary>
        /// Opens the loop designer on the live loop settings, so edits apply as the user makes
        /// them. A clone taken beforehand is used to undo the devices and boosters on cancel.
        /// </summary>
        private void InitialiseAndShowLoopDialog(LoopID id)
        {
            var loopSettings = Configuration.SelectedPanel.GetLoop(id);
            // This clone is the only record of the devices, non-unique devices and boosters as
            // they were before the dialog.
            var originalSettings = loopSettings.Clone();
            // The device data is loaded twice with refreshDevices false. Only the first call can
            // see Configuration.RefreshDevices as true, because LoadDevicesFromDatabase clears it.
            var availableDevices   = CreateAvailableDevicesDisplayData(LoadDevicesFromDatabase(false), loopSettings.Devices);
            var selectedDevices    = CreateSelectedDeviceDisplayData(LoadDevicesFromDatabase(false), loopSettings.Devices);
            // ShowCLIP compares the panel protocol case-insensitively, so "clip" and "CLIP" both
            // enable it.
            var viewModel        = new LoopDesignerDialogViewModel(_container, loopSettings, availableDevices, selectedDevices)
            {
                DialogTitle      = loopSettings.Name,
                ExpanderText     = Properties.DisplayText.ItemDetails,
                ShowAll = true,
                ShowCLIP = (Configuration.SelectedPanel.Protocol.ToUpper() == "CLIP")
            };
            var dialog       = _container.LoopDesignerWindow;
            ((Window)dialog).Owner = Application.Current.MainWindow;
            // Captured by the delegate below. The code reads it after ShowDialog returns, so it
            // relies on the delegate having run by then.
            var updateLoopSettings = true;
            _modalService.ShowDialog<LoopDesignerDialogViewModel>(dialog, viewModel, delegate(LoopDesignerDialogViewModel userMadeSelection)
            {
                // Only an explicit false result counts as cancel. A null DialogResult leaves
                // updateLoopSettings true.
                if (dialog.DialogResult != null && !dialog.DialogResult.Value)
                {
                    // Devices and non-unique devices are restored together from the clone, then
                    // boosters. Other loop settings changed in the dialog are not restored here.
                    loopSettings.InitialiseDevices(originalSettings.Devices, originalSettings.NonUniqueDevices);
                    loopSettings.InitialiseBoosters(originalSettings.Boosters);
                    updateLoopSettings = false;
                }
            });
            // The device counts are recalculated only when the dialog was not cancelled.
            if (updateLoopSettings)
            {
                viewModel.UpdateLoopSettingsDeviceCounts();
            }
        }

        #endregion
        
        #region utility
        /// <summary>
        /// Converts amps to whole milliamps as text. For example, 0.0347 becomes 34.7, which rounds
        /// to 35 and gives "35". Exact halves round to even. The result is a whole number, so it
        /// prints with no decimal separator in any culture.
        /// </summary>
        private String ConvertToMilliAmpString(double ampValue)
        {
            return (Math.Round(ampValue * 1000, 0)).ToString();
        }
        #endregion

        #region devices and boosters


        /// <summary>
        /// Consumes the Configuration.RefreshDevices flag: it is read, then cleared. Only
        /// GetDevices receives the flag, and it is cleared on both paths. Market and language are
        /// set on the reader from the UI culture before the mapper reads them.
        /// </summary>
        private List<DeviceBasic> LoadDevicesFromDatabase(bool refreshDevices)
        {
            var settingsHaveChanged = Configuration.RefreshDevices;
            if(settingsHaveChanged)
            {
                Configuration.RefreshDevices = false;
            }
            var settingsReader = _container.ItemSettingsReader;
            SetMarketAndLanguage(settingsReader);
            var deviceMapper = _container.ItemDeviceMapper;
            // When true, GetNewDevices is called without the changed flag. Otherwise GetDevices is
            // called and told whether the settings changed since the last load.
            return refreshDevices ? deviceMapper.GetNewDevices(settingsReader.Market, Configuration.SelectedPanel.Model, settingsReader.Language, settingsReader.Risk, Configuration.Tone) :
                                    deviceMapper.GetDevices(   settingsReader.Market, Configuration.SelectedPanel.Model, settingsReader.Language, settingsReader.Risk, Configuration.Tone, settingsHaveChanged);
        }

        /// <summary>
        /// Converts every catalogue device for display and sets its quantity from the loop's device
        /// with the same ItemCode. A device not on the loop gets 0. With duplicate item codes on
        /// the loop, Find uses the first match.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData> CreateAvailableDevicesDisplayData(List<DeviceBasic> devices, List<Common.DeviceUIData> loopDevices)
        {
            var data = new System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData>();

            foreach (var device in devices)
            {
                var converted = ConvertToDeviceDisplay(device);
                var assigned = loopDevices.Find(d => d.ItemCode == device.ItemCode);
                converted.Quantity = assigned != null ? assigned.Quantity : 0;
                // Sounders and sounder strobes are always offered at Med volume here,
                // whatever the source data says.
                SetVolumeIfSounderType(ref converted);
                data.Add(converted);
            }
            // The order is applied in place, so the collection returned is the one built here.
            OrderDisplayData(data);
            return data;
        }

        /// <summary>
        /// The ref parameter makes the new volume stick whether DeviceUIData is a class or a
        /// struct.
        /// </summary>
        private void SetVolumeIfSounderType(ref Common.DeviceUIData device)
        {
            if(device.Category == DeviceCategory.Sounders || device.Category == DeviceCategory.SounderStrobes)
            {
                device.Volume = Volume.Med;
            }
        }

        /// <summary>
        /// Rebuilds the list in the order given by the preferences' DeviceOrder. Each entry
        /// collects the devices whose category IsMatch accepts and sorts them by PartNumber. A
        /// device that matches no entry is dropped, and one that matches two entries appears twice.
        /// </summary>
        private void OrderDisplayData(System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData> data)
        {
            var result = new System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData>();
            foreach (var order in _container.ItemPreferences.DeviceOrder)
            {
                var matchingDevices = new System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData>();
                foreach (var device in data)
                {
                    if (Model.Preferences.IsMatch(device.Category.ToString(), order))
                    {
                        matchingDevices.Add(device);
                    }
                }
                // OrderBy is stable, so devices with equal part numbers keep their relative order.
                foreach (var sorted in matchingDevices.OrderBy(d => d.PartNumber))
                {
                    result.Add(sorted);
                }
            }
            // The same collection instance is cleared and refilled, not replaced, so the caller's
            // reference stays valid.
            data.Clear();
            foreach (var item in result)
            {
                data.Add(item);
            }
        }

        /// <summary>
        /// Puts the loop's existing device objects into a new collection. The entries are the same
        /// objects, not copies.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData> CreateSelectedDeviceDisplayData(List<DeviceBasic> devices, List<Common.DeviceUIData> loopDevices)
        {
            var data = new System.Collections.ObjectModel.ObservableCollection<Common.DeviceUIData>();
            foreach(var device in loopDevices)
            {
                data.Add(device);
            }
            return data;
        }

        private Common.DeviceUIData ConvertToDeviceDisplay(DeviceBasic info)
        {
            // Every converted device gets an address limit of half the panel's loop address count.
            // For example, 254 gives 127.
            var maxAddress = Configuration.SelectedPanel.MaxLoopAddresses / 2;

            // Only the catalogue fields vary. The argument after Category is true when Ri_Ohms is
            // above zero, and the remaining settings use the Common.Constants defaults and
            // Guid.Empty.
            return new Common.DeviceUIData(0, info.ItemCode, info.PartNumber, info.Description, info.Details, info.Protocol, info.Image, 
                                                     info.Ia_mA, info.Iq_mA, info.Ri_Ohms, info.RLed_mA, info.GLed_mA, info.YLed_mA,
                                                     info.Volume, info.Category, info.Ri_Ohms > 0, info.IsolatorSwitchable, info.RemoteLEDUsed, info.RemoteLEDSupported, 
                                                     info.NumberAddressesSEN, info.NumberAddressesMOD, 0, maxAddress,
                                                     Common.Constants.INTERNALZONENUM_DEFAULTVALUE, Common.Constants.NETWORKTYPE_DEFAULTVALUE,
                                                     Common.Constants.PHYSICALDEVTYPE_DEFAULTVALUE, Common.Constants.PRIORITYSCAN_DEFAULTVALUE,
                                                     Common.Constants.ZONEREFNUM_DEFAULTVALUE, Common.Constants.PARAMETERINDEX_DEFAULTVALUE,
                                                     Common.Constants.NETWORKZONENUM_DEFAULTVALUE, Common.Constants.CELLNUMBER_DEFAULTVALUE, Guid.Empty,
                                                     Common.Constants.DESCRIPTION2_DEFAULTVALUE, Common.Constants.LEDOPERATION_DEFAULTVALUE,
                                                     Common.Constants.CHANNEL_DEFAULTVALUE, Common.Constants.REMOTEOPMODE_DEFAULTVALUE,
                                                     Common.Constants.ZONEADDRESS_DEFAULTVALUE);
 
        }

        /// <summary>
        /// Rebuilds a loop's device lists from the freshly loaded device data. Sounders and
        /// sounder strobes are re-created from the new data while keeping the loop's quantity,
        /// isolation, remote LED and volume; every other device is kept as the same object.
        /// </summary>
        private void UpdateLoopDevices(LoopID loopID, List<DeviceBasic> devices)
        {
            // Does nothing without a configuration, a selected panel or the requested loop. This
            // is what lets the tone handler call it for all eight loops.
            if (Configuration == null) return;
            if (Configuration.SelectedPanel == null) return;
            if (Configuration.SelectedPanel.GetLoop(loopID) == null) return;
            // The device lists are read from a clone, and only the final InitialiseDevices call
            // writes to the live loop.
            var loopSettings = Configuration.SelectedPanel.GetLoop(loopID).Clone();

            var uniqueDevices = new List<Common.DeviceUIData>();
            // The first pass builds one entry per device type. Sounders and sounder strobes are
            // rebuilt from the new data, and every other device is kept as the same object.
            foreach(var device in loopSettings.Devices)
            {
                if(device.Category == DeviceCategory.Sounders || device.Category == DeviceCategory.SounderStrobes)
                {
					// The new entry is found by ItemCode in the freshly loaded list. The new
					// catalogue data, such as currents and images, replaces the old, while the
					// loop's chosen settings are copied across.
					var dialogDevice = ConvertToDeviceDisplay(devices.Find(d => d.ItemCode == device.ItemCode));
					dialogDevice.Quantity  	 = device.Quantity;
					dialogDevice.IsIsolated = device.IsIsolated;
					dialogDevice.IsRemoteLed = device.IsRemoteLed;
					dialogDevice.Volume     = device.Volume;
					uniqueDevices.Add(dialogDevice);
                }
                else
                {
                    uniqueDevices.Add(device);
                }
            }
            // The second pass builds one entry per physical unit. For example, a sounder with
            // Quantity 3 gives three new objects, each with Quantity 3. A detector with Quantity 3
            // adds the same object three times. Quantity 0 adds nothing here but still has an
            // entry in the first list.
            var replicatedDevices = new List<Common.DeviceUIData>();
            foreach(var device in loopSettings.Devices)
            {
                if(device.Category == DeviceCategory.Sounders || device.Category == DeviceCategory.SounderStrobes)
                {
                    for(int i=0; i < device.Quantity; i++)
                    {
                        var dialogDevice = ConvertToDeviceDisplay(devices.Find(d => d.ItemCode == device.ItemCode));
                        dialogDevice.Quantity  	 = device.Quantity;
                        dialogDevice.IsIsolated = device.IsIsolated;
					    dialogDevice.IsRemoteLed = device.IsRemoteLed;
                        dialogDevice.Volume     = device.Volume;
                        // Only the per-unit list copies InternalZoneNum onto the rebuilt sounders.
                        // The entries in the first list take the default from
                        // ConvertToDeviceDisplay.
                        dialogDevice.InternalZoneNum = device.InternalZoneNum;
                        replicatedDevices.Add(dialogDevice);
                    }
                }
                else
                {
                    for(int i=0; i < device.Quantity; i++)
                    {
                        replicatedDevices.Add(device);
                    } 
                }

            }
            
            // The argument order, unique list then per-unit list, matches the restore call in
            // InitialiseAndShowLoopDialog.
            Configuration.SelectedPanel.GetLoop(loopID).InitialiseDevices(uniqueDevices, replicatedDevices);

        }

        #endregion

        /// <summary>
        /// returns loop id used to index loops in a loop collection.
        /// </summary>
        private LoopID GetLoopID(object id)
        {
            // The cast means a non-string parameter throws InvalidCastException. A null or
            // non-numeric string fails TryParse and throws ArgumentException.
            var i = 0;
            // The number is cast straight to LoopID with no range check, so it must match the
            // numeric values of the LoopID members.
            if (Int32.TryParse((String)id, out i)) return (LoopID)i;
            throw new System.ArgumentException("Invalid loopId : " + id);
        }

        /// <summary>
        /// Derives market and language from the UI culture's language part. For example, "de-DE"
        /// splits to "de" and sets Germany with German. Split always returns at least one element, so index
        /// 0 is always present.
        /// </summary>
        private void SetMarketAndLanguage(Services.Interfaces.ISettingsReader settingsReader)
        {
            string[] splitCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Split('-');
            string language = string.Empty;
            if (splitCulture != null)
            {
                language = splitCulture[0];
            }

            // Cultures not listed leave the reader's market and language as they were. The
            // invariant culture has an empty name, which also falls to the default case.
            switch (language)
            {
                // French and Dutch both map to the Benelux market with French language.
                case "fr":
                case "nl":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.Benelux;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.French;
                    break;
                // Every English culture, whatever its region, maps to UK.
                case "en":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.UK;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.English;
                    break;
                // German cultures map to the Germany market with German language.
                case "de":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.Germany;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.German;
                    break;
                // Swedish maps to the Nordic market and Swedish language.
                case "sv":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.Nordic;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.Swedish;
                    break;
                // Italian cultures map to the Italy market with Italian language.
                case "it":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.Italy;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.Italian;
                    break;
                // Spanish cultures map to the Spain market with Spanish language.
                case "es":
                    settingsReader.Market = Zaldedor.Tools.LBC.Common.Enums.Market.Spain;
                    settingsReader.Language = Zaldedor.Tools.LBC.Common.Enums.Language.Spanish;
                    break;
                // The reader keeps its previous values, possibly from an earlier call.
                default:
                    break;
            }
        }

        #endregion
    }
}
