/*
 * Works out how large a standby battery a panel design needs and which catalogue battery to use.
 * The panel's quiescent and alarm currents pass through the selected PSU's losses. They then go to
 * the calculator with the back-up times and derate, which gives MinBatterySize. That setter picks
 * a recommendation that fits the PSU, and the recommendation setter either selects it (auto mode)
 * or checks the user's choice against it. Events from the configuration and the current panel
 * restart this chain, so most setters here can run the rest of it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Designer.Properties;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.Services.DAO.DTOs;

namespace Designer.Model
{
    public class BatteryItem: INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Default back-up times and derate fed to the calculator; changing any of them through its
        /// setter reruns the whole calculation.
        /// </summary>
        private double _batteryBackUpAlarm = 0.5;
        private double _batteryBackUpQuies = 24;
        private double _batteryDerate = 1.25;
        private string _batteryChoiceStatus = DisplayText.BatteryItem_MessageBatteryOK;
        /// <summary>
        /// Auto mode is on by default, so a newly built item selects whatever it recommends.
        /// </summary>
        private bool _autoSelectBattery = true;
        private bool _batterySelectedTooLarge;
        private bool _batterySelectedTooSmall;
        private bool _largerPsuRequired;
        /// <summary>
        /// Starts at 0; if the calculator also returns 0 the MinBatterySize setter returns early,
        /// so no recommendation is worked out until an input changes.
        /// </summary>
        private double _minBatterySize;
        private string _reccomendedBatteryText;
        private BatteryBasic _recommendedBattery;
        private BatteryBasic _selectedBattery;
        private string _selectedBatteryModel;
        private double _totalAlarmCurrentBatteryDraw;
        private double _totalQuiescentCurrentBatteryDraw;
        /// <summary>
        /// Catalogue shared with clones; the recommendation and the model lookup both search it in
        /// list order.
        /// </summary>
        private readonly List<BatteryBasic> _availableBatteries;
        private BatteryData _batteryData;
        private readonly Designer.Model.Interfaces.IConfiguration _config;
        private readonly ILBCalculatorService _calculator;

        /// <summary>
        /// Built once in the constructor, one string per catalogue entry in the same order, in the
        /// format SetBatteryToUserSelectedBattery matches on.
        /// </summary>
        public ObservableCollection<string> Batteries { get; set; }

        public string BatteryChoiceStatus
        {
            get { return _batteryChoiceStatus; }
            set
            {
                if (_batteryChoiceStatus == value)
                    return;

                _batteryChoiceStatus = value;
                RaisePropertyChanged("BatteryChoiceStatus");
            }
        }

        public BatteryBasic RecommendedBattery
        {
            get { return _recommendedBattery; }
            // A new recommendation replaces the selection only in auto mode; a manual selection is
            // checked against it again. The event is raised after that, so listeners already see
            // the matching selection.
            private set
            {
                if (_recommendedBattery == value)
                    return;

                _recommendedBattery = value;

                // In auto mode a null recommendation leaves the previous selection and its flags
                // as they were, because SelectRecommendedBattery returns early on null.
                if (AutoSelectBattery)
                {
                    SelectRecommendedBattery();
                }
                else
                {
                    CheckBatterySelectedIsSuitable();
                }

                RaisePropertyChanged("RecommendedBattery");
            }
        }

        public double TotalAlarmCurrentBatteryDraw
        {
            get { return _totalAlarmCurrentBatteryDraw; }
            private set
            {
                if (_totalAlarmCurrentBatteryDraw == value)
                    return;

                _totalAlarmCurrentBatteryDraw = value;
                RaisePropertyChanged("TotalAlarmCurrentBatteryDraw");
            }
        }

        public double TotalQuiescentCurrentBatteryDraw
        {
            get { return _totalQuiescentCurrentBatteryDraw; }
            private set
            {
                if (_totalQuiescentCurrentBatteryDraw == value)
                    return;

                _totalQuiescentCurrentBatteryDraw = value;
                RaisePropertyChanged("TotalQuiescentCurrentBatteryDraw");
            }
        }

        public BatteryBasic SelectedBattery
        {
            get { return _selectedBattery; }
            set
            {
                if (value == _selectedBattery)
                    return;

                _selectedBattery = value;
                // The check runs before SelectedBattery is raised, so listeners already see
                // up-to-date status flags.
                CheckBatterySelectedIsSuitable();
                RaisePropertyChanged("SelectedBattery");
            }
        }

        public string SelectedBatteryModel
        {
            get { return _selectedBatteryModel; }
            set
            {
                if (_selectedBatteryModel == value)
                    return;

                _selectedBatteryModel = value;
                // In auto mode the text is only stored; in manual mode it is looked up in the
                // catalogue and, on a match, replaces SelectedBattery.
                if (!AutoSelectBattery)
                {
                    SetBatteryToUserSelectedBattery();
                }
                RaisePropertyChanged("SelectedBatteryModel");
            }
        }

        public double MinBatterySize
        {
            get { return _minBatterySize; }
            set
            {
                if (_minBatterySize == value)
                    return;

                _minBatterySize = value;
                // The recommendation, and through it any selection or recheck, is settled before
                // MinBatterySize is announced.
                DetermineRecommendedBattery();
                RaisePropertyChanged("MinBatterySize");
            }
        }

        public double BatteryDeRate
        {
            get { return _batteryDerate; }
            set
            {
                if (_batteryDerate == value)
                    return;

                _batteryDerate = value;
                // Any input change reruns all three steps: both draws, then the minimum size.
                UpdateBatteryCalculations();
                RaisePropertyChanged("BatteryDeRate");
            }
        }

        public double BatteryBackUpQuies
        {
            get { return _batteryBackUpQuies; }
            set
            {
                if (_batteryBackUpQuies == value)
                    return;

                _batteryBackUpQuies = value;
                UpdateBatteryCalculations();
                RaisePropertyChanged("BatteryBackUpQuies");
            }
        }

        public double BatteryBackUpAlarm
        {
            get { return _batteryBackUpAlarm; }
            set
            {
                if (_batteryBackUpAlarm == value)
                    return;

                _batteryBackUpAlarm = value;
                UpdateBatteryCalculations();
                RaisePropertyChanged("BatteryBackUpAlarm");
            }
        }

        public string ReccomendedBatteryText
        {
            get { return _reccomendedBatteryText; }
            private set
            {
                if (_reccomendedBatteryText == value)
                    return;

                _reccomendedBatteryText = value;
                RaisePropertyChanged("ReccomendedBatteryText");
            }
        }

        public bool AutoSelectBattery
        {
            get { return _autoSelectBattery; }
            set
            {
                if (_autoSelectBattery == value)
                    return;

                _autoSelectBattery = value;

                // Turning auto on selects the current recommendation at once; turning it off keeps
                // whatever is selected.
                if (value)
                {
                    SelectRecommendedBattery();
                }
                RaisePropertyChanged("AutoSelectBattery");
            }
        }

        public bool BatterySelectedTooSmall
        {
            get { return _batterySelectedTooSmall; }
            set
            {
                if (_batterySelectedTooSmall == value)
                    return;

                _batterySelectedTooSmall = value;
                // Too-small always writes the status and so takes precedence; cleared, it leaves the
                // error of a battery that is still too large.
                BatteryChoiceStatus = value || BatterySelectedTooLarge ? "BatteryError" : "BatteryOK";
                RaisePropertyChanged("BatterySelectedTooSmall");
            }
        }

        public bool BatterySelectedTooLarge
        {
            get { return _batterySelectedTooLarge; }
            set
            {
                if (_batterySelectedTooLarge == value)
                    return;

                _batterySelectedTooLarge = value;

                if (!BatterySelectedTooSmall)
                {
                    BatteryChoiceStatus = value ? "BatteryError" : "BatteryOK";
                }

                RaisePropertyChanged("BatterySelectedTooLarge");
            }
        }

        public bool LargerPSURequired
        {
            get { return _largerPsuRequired; }
            set
            {
                if (_largerPsuRequired == value)
                    return;

                _largerPsuRequired = value;
                RaisePropertyChanged("LargerPSURequired");
            }
        }

        /// <summary>
        /// Cached from the configuration and replaced only in _config_PropertyChanged. Only the
        /// panel is subscribed to; PSU changes arrive through the configuration's events.
        /// </summary>
        PanelItem _panel;
        PSUItem _psu;


        /// <summary>
        /// Subscribes first, then builds the display list and runs the full calculation. In auto
        /// mode a new item therefore already holds a selection whenever the calculator returns a
        /// non-zero size and a battery fits.
        /// </summary>
        public BatteryItem(Designer.Model.Interfaces.IConfiguration config, ILBCalculatorService calculator, List<BatteryBasic> batteries)
        {
            _config = config;
            _config.PropertyChanged += _config_PropertyChanged;
            _calculator = calculator;
            _availableBatteries = batteries;
            _panel = _config.SelectedPanel;
            _psu = _config.SelectedPsu;

            if (_panel != null)
            {
                _panel.PropertyChanged += _panel_PropertyChanged;
                
            }
      
            Batteries = CreateBatteryDisplayList(batteries);
            UpdateBatteryCalculations();
        }

        /// <summary>
        /// Leaves configuration, calculator and catalogue unset and subscribes to nothing, so its
        /// draws stay 0 and it has no recommendation.
        /// </summary>
        public BatteryItem()
        {
        }

        public BatteryItem Clone()
        {
            try
            {
                // Initialiser assignments run after the constructor. Its own auto selection is
                // made first, then overwritten by the source's SelectedBattery, and then the mode
                // is copied. Copying true changes nothing, since a new item is already in auto
                // mode.
                return new BatteryItem(_config, _calculator, _availableBatteries)
                {
                    SelectedBattery = this.SelectedBattery,
                    AutoSelectBattery = this.AutoSelectBattery
                };
            }
            catch (Exception exc)
            {
                // On failure the caller still gets an item, but an unconfigured one.
                Console.WriteLine(exc.Message);
                return new BatteryItem();
            }
        }

        void _config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Once another item replaces this one in the configuration, this one stops listening.
            if (e.PropertyName == "Battery" && _config.Battery != this)
            {
                _config.PropertyChanged -= _config_PropertyChanged;
                if (_panel != null)
                    _panel.PropertyChanged -= _panel_PropertyChanged;
            }

            // A null panel is ignored: the previous panel and its figures are kept. The previous
            // panel is no longer listened to.
            if (e.PropertyName == "SelectedPanel")
            {
                if (_config.SelectedPanel == null)
                    return;
                
                if (_panel != null)
                    _panel.PropertyChanged -= _panel_PropertyChanged;
                _panel = _config.SelectedPanel;
                _panel.PropertyChanged += _panel_PropertyChanged;
                UpdateBatteryCalculations();
            }

            if (e.PropertyName == "SelectedPsu")
            {
                // The PSU may become null; draws are then computed without supply losses. Its
                // battery bay may differ even when the minimum size does not, so the recommendation
                // and the selection are checked against it again.
                _psu = _config.SelectedPsu;
                UpdateBatteryCalculations();  
                DetermineRecommendedBattery();
                CheckBatterySelectedIsSuitable();
            }
        }

        /// <summary>
        /// Only the two panel totals the draws read trigger a recalculation; other panel changes
        /// are ignored.
        /// </summary>
        void _panel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AlarmTotalAverageCurrent" || e.PropertyName=="QuiesTotalAverageCurrent")
                UpdateBatteryCalculations();
        }

        #region Private Methods

        private ObservableCollection<string> CreateBatteryDisplayList(IEnumerable<BatteryBasic> batteries)
        {
            var batList = new ObservableCollection<string>();

            foreach (var battery in batteries)
            {
                batList.Add(FormatBatteryDescription(battery));
            }

            return batList;
        }

        /// <summary>
        /// Draws come first because CalculateMinBatterySize reads both.
        /// </summary>
        private void UpdateBatteryCalculations()
        {
            CalculateTotalQuiescentCurrentBatteryDraw();
            CalculateTotalAlarmCurrentBatteryDraw();
            CalculateMinBatterySize();
        }

        private void CalculateTotalQuiescentCurrentBatteryDraw()
        {
            var tempTotalQuiescentCurrentBatteryDraw = 0.0;
            if (_panel != null)
            {
                // Without a PSU the panel current is used as it is; without a panel the draw is 0.
                tempTotalQuiescentCurrentBatteryDraw = (_psu == null)
                                                           ? _panel.QuiesTotalAverageCurrent
                                                           : _psu.ApplyPowerSupplyLosses(
                                                               _panel.QuiesTotalAverageCurrent);
            }
            TotalQuiescentCurrentBatteryDraw = tempTotalQuiescentCurrentBatteryDraw;
        }

        private void CalculateTotalAlarmCurrentBatteryDraw()
        {
            var tempTotalAlarmCurrentBatteryDraw = 0.0;
            if (_panel != null)
            {
                tempTotalAlarmCurrentBatteryDraw = (_psu == null)
                                                       ? _panel.AlarmTotalAverageCurrent
                                                       : _psu.ApplyPowerSupplyLosses(_panel.AlarmTotalAverageCurrent);
            }
            TotalAlarmCurrentBatteryDraw = tempTotalAlarmCurrentBatteryDraw;
        }

        private void CalculateMinBatterySize()
        {
            // An item built with the parameterless constructor has no calculator and keeps its
            // last minimum size.
            if (_calculator == null)
                return;
            MinBatterySize = _calculator.GetMinRequiredBatterySize(BatteryDeRate, TotalQuiescentCurrentBatteryDraw,
                                                                   BatteryBackUpQuies, TotalAlarmCurrentBatteryDraw,
                                                                   BatteryBackUpAlarm);
        }

        /// <summary>
        /// Rules in order. No panel gives no recommendation. No PSU gives the first catalogue
        /// entry, so the list must hold at least one battery on that path, and neither
        /// LargerPSURequired nor the text is updated. A minimum above the PSU's maximum capacity
        /// gives none plus a too-large text. Otherwise the smallest battery that meets the minimum
        /// and fits the PSU is chosen.
        /// </summary>
        private void DetermineRecommendedBattery()
        {
            if (_panel == null)
            {
                RecommendedBattery = null;
                return;
            }

            BatteryBasic recommendedBatteryTemp = null;

            if (_psu == null)
            {
                RecommendedBattery = _availableBatteries[0];
                return;
            }
                
            LargerPSURequired = MinBatterySize > _psu.MaxBateryCapacity;

            if (LargerPSURequired)
            {
                RecommendedBattery = null;
                ReccomendedBatteryText = string.Format("{0} : {1}(Ah) {2}", DisplayText.RecSize, Math.Round(MinBatterySize, 0), DisplayText.TooLargeForPSU);
                return;
            }
  
            // With this starting value a battery of 999 Ah or more can never be picked, and the
            // strict < keeps the first of equal sizes. Example: minimum 7.3, PSU maximum 38, sizes
            // 12, 7, 17, 40: 7 is too small, 40 too large, and 12 beats 17, so 12 is recommended.
            var smallestSize = 999.0;
            foreach (var battery in _availableBatteries)
            {
                // If battery is Suitable Size and Size fits battery bay
                if (battery.SizeAH >= MinBatterySize && battery.SizeAH <= _psu.MaxBateryCapacity)
                {
                    if (battery.SizeAH < smallestSize)
                    {
                        smallestSize = battery.SizeAH;
                        recommendedBatteryTemp = battery;
                    }
                }
            }

            // If nothing fits, the recommendation becomes null and the previous text is left
            // unchanged.
            RecommendedBattery = recommendedBatteryTemp;

            if (RecommendedBattery != null)
            {
                ReccomendedBatteryText = string.Format("{0} : {1} {2} {3}(Ah)", DisplayText.Recommended,
                                                       RecommendedBattery.ItemCode, DisplayText.MinSize,
                                                       Math.Round(MinBatterySize, 2));
            }
        }

        /// <summary>
        /// Without a selection, a recommendation or a PSU, both flags clear and the status becomes
        /// OK. Too small is measured against the recommended battery's size, not MinBatterySize.
        /// With a 12 Ah recommendation and a 7.3 Ah minimum, a 7 Ah choice is too small; too large
        /// is left to the PSU.
        /// </summary>
        private void CheckBatterySelectedIsSuitable()
        {
            if (SelectedBattery == null || RecommendedBattery == null || _psu == null)
            {
                BatterySelectedTooSmall = false;
                BatterySelectedTooLarge = false;
                return;
            }

            BatterySelectedTooSmall = (SelectedBattery.SizeAH < RecommendedBattery.SizeAH);

            if (_psu.IsBatteryToLargeForPSU(SelectedBattery.SizeAH))
            {
                BatterySelectedTooLarge = true;
            }
            else
            {
                BatterySelectedTooLarge = false;
            }

           }

        /// <summary>
        /// Reached only in auto mode, so the model setter below just stores the text. The explicit
        /// check matters when the recommendation is the object already selected: SelectedBattery's
        /// setter then returns early, and the flags would not be rechecked against a new PSU.
        /// </summary>
        private void SelectRecommendedBattery()
        {
            if(RecommendedBattery==null)
                return;

            SelectedBattery = RecommendedBattery;
            SelectedBatteryModel = FormatBatteryDescription(SelectedBattery);

            CheckBatterySelectedIsSuitable();
        }

        /// <summary>
        /// Takes the first catalogue entry whose description string equals SelectedBatteryModel;
        /// with no match the selection is left unchanged.
        /// </summary>
        private void SetBatteryToUserSelectedBattery()
        {
            foreach (var selectedBattery in _availableBatteries.Where(bat =>FormatBatteryDescription(bat) == SelectedBatteryModel))
            {
                SelectedBattery = selectedBattery;
                return;
            }
        }

        /// <summary>
        /// Accepts 0 to 1000 inclusive and returns an empty string when valid.
        /// </summary>
        private String ValidateBackUpTime(double time)
        {
            if (time < 0)
            {
                return String.Format("{0} {1}", DisplayText.MustBeGreaterThan, " 0!");
            }
            else if (time > 1000)
            {
                return String.Format("{0} {1}", DisplayText.MustBeLessThanOrEqualTo, "1000!");
            }

            return string.Empty;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// No object-level error is reported; only the indexer validates.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Validation comes after the fact: the setters have already stored the value and
        /// recalculated with it. Any other column name gives null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                String errorMessage = null;
                if (columnName == "BatteryBackUpQuies")
                {
                    errorMessage = ValidateBackUpTime(BatteryBackUpQuies);
                }

                if (columnName == "BatteryBackUpAlarm")
                {
                    errorMessage = ValidateBackUpTime(BatteryBackUpAlarm);
                }
                return errorMessage;
            }
        }



        /// <summary>
        /// Re-raises BatteryBackUpAlarm so bindings read it again, and reruns the recommendation so
        /// ReccomendedBatteryText is formatted again from DisplayText.
        /// </summary>
        public void HandleCultureChangeEvent()
        {
            RaisePropertyChanged("BatteryBackUpAlarm");
            DetermineRecommendedBattery();
        }


        /// <summary>
        /// Part number, a tab, then the description in brackets. Configuration builds the same
        /// string and SetBatteryToUserSelectedBattery matches on it, so all three must stay in
        /// step.
        /// </summary>
        private string FormatBatteryDescription(BatteryBasic battery)
        {
            return String.Format("{0}\t[{1}]", battery.PartNumber, battery.Description);
        }
    }


}
