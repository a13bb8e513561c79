/*
 * Holds the current design (panel, PSU, battery item and tone) and tells listeners such as
 * BatteryItem which part changed. Every notification goes through RaisePropertyChangedEvent, which
 * marks the design dirty; New and ResetDirtyFlag clear that flag. Initialise copies another
 * configuration by cloning its panel, PSU and battery, then copying loop contents and settings.
 * New resets the current panel's loops before dropping the panel and replacing the battery.
 */
using System;
using System.ComponentModel;

namespace Designer.Model
{
    public class Configuration : Designer.Model.Interfaces.IConfiguration, INotifyPropertyChanged
    {
        #region Fields

        private BatteryItem _battery;
        private bool _isDirty;
        private PanelItem _selectedPanel;
        private PSUItem _selectedPsu;
        private int _tone;
        /// <summary>
        /// Fixed at construction, and New resets Tone to it, while DefaultTone can be changed
        /// later.
        /// </summary>
        private readonly int _defaultTone;
        private double _defaultAlarmBackUp;
        private Cable _defaultCable;
        private double _defaultQuiesBackUp;
        private double _defaultTemperature;

        #endregion

        #region IConfiguration Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Notify Control's Properties Changed
        protected void RaisePropertyChangedEvent(string name)
        {
            // The flag is set before listeners run, so a handler reading IsDirty already sees
            // true.
            IsDirty = true;

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public string Name { get; set; }
        public bool IsDirty {
            get { return _isDirty; }
            private set { _isDirty = value; }
        }
        /// <summary>
        /// Set by this class whenever the panel changes; it never clears them.
        /// </summary>
        public bool RefreshPSUs { get; set; }
        public bool RefreshLIBs { get; set; }
        public bool RefreshBatteries { get; set; }
        public bool RefreshDevices { get; set; }
        public bool RefreshAux { get; set; }
        public bool RefreshPeriph { get; set; }
        public bool RefreshEqup { get; set; }
        public int DefaultTone { get; set; }
        public bool ToneChanged { get; private set; }
        public int Tone
        {
            get { return _tone; }
            set
            {
                // Clamped to 0..32. Example: setting 40 stores 32, and setting -3 stores 0.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 32)
                {
                    value = 32;
                }
                // Worked out before the equality check, so it follows DefaultTone even when the
                // value is unchanged. With DefaultTone 5, setting 5 gives false and setting 40
                // gives true.
                ToneChanged = !(value == DefaultTone);

                if (value == _tone) 
                    return;

                _tone = value;
                RaisePropertyChangedEvent("Tone");
            }
        }

        public PanelItem SelectedPanel
        {
            get
            {
                return _selectedPanel;
            }
            set
            {
                if (_selectedPanel != value)
                {
                    _selectedPanel = value;
                    // Any different panel, null included, flags every dependent list for a rebuild
                    // before listeners hear of it.
                    RefreshPSUs = true;
                    RefreshLIBs = true;
                    RefreshBatteries = true;
                    RefreshDevices = true;
                    RefreshAux = true;
                    RefreshPeriph = true;
                    RefreshEqup = true;
                    RaisePropertyChangedEvent("SelectedPanel");
                }
            }
        }

        public BatteryItem Battery
        {
            get
            {
                return _battery;
            }
            set
            {
                if (_battery != value)
                {
                    _battery = value;
                    // Listeners include a previous BatteryItem, which unsubscribes when it sees it
                    // is no longer this configuration's battery.
                    RaisePropertyChangedEvent("Battery");
                }
            }
        }
        public PSUItem SelectedPsu
        {
            get
            {
                return _selectedPsu;
            }
            set
            {
                if (_selectedPsu != value)
                {
                    _selectedPsu = value;
                    // A BatteryItem listening here recomputes its draws and recommendation for the
                    // new PSU.
                    RaisePropertyChangedEvent("SelectedPsu");
                }
            }
        }


        /// <summary>
        /// Clears the flag without raising any event.
        /// </summary>
        public void ResetDirtyFlag()
        {
            _isDirty = false;
        }

        public Configuration(double defaultAlarmBackup, double defaultQuiesBackUp, Cable defaultCable, double defaultTemp, int defaultTone)
        {
            _defaultAlarmBackUp = defaultAlarmBackup;
            _defaultQuiesBackUp = defaultQuiesBackUp;
            _defaultCable = defaultCable;
            _defaultTemperature = defaultTemp;
            // Sets both the fixed default and the adjustable DefaultTone before New uses them. No
            // panel is set yet, so New only resets the tone and creates an empty battery.
            _defaultTone = DefaultTone = defaultTone;
            New();  
        }

        public void Initialise(Designer.Model.Interfaces.IConfiguration config)
        {

            try
            {
                // Panel, PSU and battery must all be non-null in the source. Any exception stops
                // the copy, values already assigned stay in place, and the exception is passed on
                // to the caller.
                var panel = config.SelectedPanel.Clone();
                var psu = config.SelectedPsu.Clone();
                var battery = config.Battery.Clone();

                // Panel, then PSU, then battery are assigned, each raising its own event.
                SelectedPanel = panel;
                SelectedPsu = psu;
                Battery = battery;

                // The source battery must have a selected battery. In manual mode this string
                // selects the matching catalogue entry of the clone; in auto mode it is only
                // stored.
                Battery.SelectedBatteryModel = FormatBatteryDescription(config.Battery);

                // Each value that differs recalculates the clone's draws and recommendation.
                Battery.BatteryBackUpAlarm = config.Battery.BatteryBackUpAlarm;
                Battery.BatteryBackUpQuies = config.Battery.BatteryBackUpQuies;
                Battery.BatteryDeRate = config.Battery.BatteryDeRate;



                // LoopOne is expected on both panels; the other loops are copied only where the
                // cloned panel has them.
                SelectedPanel.LoopOne.Initialise(config.SelectedPanel.LoopOne);

                if (SelectedPanel.LoopTwo != null)
                {
                    SelectedPanel.LoopTwo.Initialise(config.SelectedPanel.LoopTwo);
                }

                if (SelectedPanel.LoopThree != null)
                {
                    SelectedPanel.LoopThree.Initialise(config.SelectedPanel.LoopThree);
                }

                if (SelectedPanel.LoopFour != null)
                {
                    SelectedPanel.LoopFour.Initialise(config.SelectedPanel.LoopFour);
                }

                if (SelectedPanel.LoopFive != null)
                {
                    SelectedPanel.LoopFive.Initialise(config.SelectedPanel.LoopFive);
                }

                if (SelectedPanel.LoopSix != null)
                {
                    SelectedPanel.LoopSix.Initialise(config.SelectedPanel.LoopSix);
                }

                if (SelectedPanel.LoopSeven != null)
                {
                    SelectedPanel.LoopSeven.Initialise(config.SelectedPanel.LoopSeven);
                }

                if (SelectedPanel.LoopEight != null)
                {
                    SelectedPanel.LoopEight.Initialise(config.SelectedPanel.LoopEight);
                }

                // Copied last, through the clamping setter.
                Tone = config.Tone;

            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                throw;
            }
        }

        public void New()
        {
            Tone = _defaultTone;
            // The Tone setter compares against DefaultTone, which a caller may have changed, so the
            // flag is cleared explicitly.
            ToneChanged = false;

            // The outgoing panel's loops are reset before it is dropped.
            if (SelectedPanel != null)
            {
                if (SelectedPanel.LoopOne != null)
                {
                    SelectedPanel.LoopOne.Reset();
                }
                if (SelectedPanel.LoopTwo != null)
                {
                    SelectedPanel.LoopTwo.Reset();
                }
                if (SelectedPanel.LoopThree != null)
                {
                    SelectedPanel.LoopThree.Reset();
                }
                if (SelectedPanel.LoopFour != null)
                {
                    SelectedPanel.LoopFour.Reset();
                }
                if (SelectedPanel.LoopFive != null)
                {
                    SelectedPanel.LoopFive.Reset();
                }
                if (SelectedPanel.LoopSix != null)
                {
                    SelectedPanel.LoopSix.Reset();
                }
                if (SelectedPanel.LoopSeven != null)
                {
                    SelectedPanel.LoopSeven.Reset();
                }
                if (SelectedPanel.LoopEight != null)
                {
                    SelectedPanel.LoopEight.Reset();
                }
            }

            // When a panel was set, this raises SelectedPanel and sets every Refresh flag.
            SelectedPanel = null;

            // The replacement is an unconfigured item; a previous item listening here sees the
            // Battery event and stops listening.
            Battery = new BatteryItem();
            // Cleared last because the events above marked the design dirty.
            IsDirty = false;
        }

        public void RaisePropertyChanged(string name)
        {
            RaisePropertyChangedEvent(name);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Same format as BatteryItem's description string, so it matches an entry in the clone's
        /// catalogue; needs a non-null SelectedBattery.
        /// </summary>
        private string FormatBatteryDescription(BatteryItem inputBatteryItem)
        {
            return String.Format("{0}\t[{1}]", inputBatteryItem.SelectedBattery.PartNumber, inputBatteryItem.SelectedBattery.Description);
        }

        #endregion
    }

}
