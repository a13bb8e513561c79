/*
 * Turns the flags and lengths of a LoopItem into bindable results: the loop length, a list of
 * error messages, a list of warning messages and a red or green traffic-light string. The
 * constructor subscribes to the item's PropertyChanged and computes everything once. After that,
 * each notification reruns only the updates tied to the changed property name. UpdateMessages
 * clears both collections and refills them in place, so bound views learn of the change through
 * the collections' own notifications rather than a property change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Zaldedor.Tools.WPF.Controls;
using Zaldedor.Tools.WPF.MVVM;
using Designer.Model;
using Designer.Model.Interfaces;
using Zaldedor.Tools.Services.DAO;

namespace Designer.ViewModel
{
    public class LoopResultsViewModel : ViewModelBase
    {
        #region Private Data Members

        double _length;

        /// <summary>
        /// Starts as GREEN, and the constructor overwrites it at once through UpdateLights.
        /// </summary>
        string _TrafficLightColour = "GREEN";

        LoopItem _loopSettings;

        string _trafficLightToolTip;

        /// <summary>
        /// Created once and reused: UpdateMessages clears it rather than replacing it.
        /// </summary>
        ObservableCollection<ConfigMessage> _errorMessages = new ObservableCollection<ConfigMessage>();

        ObservableCollection<ConfigMessage> _warningMessages = new ObservableCollection<ConfigMessage>();

        #endregion

        #region Construction

        public LoopResultsViewModel(IUnityReplacement container, LoopItem loopSettings)
        {
            _loopSettings = loopSettings;
            // Subscribing before the first updates means later changes are caught. The event also
            // keeps this view model reachable for as long as the item is.
            _loopSettings.PropertyChanged += _loopSettings_PropertyChanged;
            UpdateLength();
            UpdateMessages();
            UpdateLights();   
        }

        #endregion

        void _loopSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so a renamed property in LoopItem
            // would no longer trigger a refresh.
            if (e.PropertyName == "LengthNSFT")
            {
                UpdateLength();
            }
            else if (e.PropertyName == "LoopCurrentTooHigh"
                || e.PropertyName == "NotEnoughIsolators" || e.PropertyName == "TooManyModules"
                || e.PropertyName == "TooManyDetectors" || e.PropertyName == "TooManyClipDevices")
            {
                // These five flags feed the message lists. Three of them (LoopCurrentTooHigh,
                // NotEnoughIsolators and TooManyClipDevices) also decide the light colour.
                UpdateMessages();
                UpdateLights();
            }
            else if (e.PropertyName == "ExceedsSFTLimit" || e.PropertyName == "ExceedsDDLimit"
                || e.PropertyName == "LimitedForComms" || e.PropertyName == "BackWardsCompatibleMode")
            {
                // These flags only change warnings, so the light is left as it is.
                UpdateMessages();
            }
        }

        private void UpdateLength()
        {
            Length = _loopSettings.LengthNSFT;
        }

        /// <summary>
        /// Add Error and warning messages based on loop contents
        /// </summary>
        private void UpdateMessages()
        {
            if (_loopSettings == null)
                return;

            WarningMessages.Clear();
            ErrorMessages.Clear();
            
            // This check comes first and returns early, so no other message is listed. For
            // example, with two boosters the errors hold only the single-loop message and the
            // warnings only the split message. The OK entry is never added on this path.
            if (_loopSettings.LoopCurrentTooHigh)
            {
                // Exactly two boosters selects the split advice. Any other count (0, 1 or 3)
                // selects the booster advice.
                if (_loopSettings.Boosters.Count == 2)
                {
                    ErrorMessages.Add(new Error(Designer.Properties.DisplayText.AlarmCurrentTooHighForSingleLoop));
                    WarningMessages.Add(new Warning(Designer.Properties.DisplayText.LoopMustBeSplit));
                    return;
                }
                else
                {
                    ErrorMessages.Add(new Error(Designer.Properties.DisplayText.AlarmCurrentRequiresABooster));
                    WarningMessages.Add(new Warning(Designer.Properties.DisplayText.AlternativelyLoopCouldBeSplit));
                    return;
                }
            }

            // These four checks are independent, so several errors can be listed together.
            if (_loopSettings.NotEnoughIsolators)
            {
                ErrorMessages.Add(new Error(Designer.Properties.DisplayText.NotEnoughIsolators));
            }

            if (_loopSettings.TooManyDetectors)
            {
                ErrorMessages.Add(new Error(Designer.Properties.DisplayText.TooManyDetectors));
            }

            if (_loopSettings.TooManyModules)
            {
                ErrorMessages.Add(new Error(Designer.Properties.DisplayText.TooManyModules));
            }

            if (_loopSettings.TooManyClipDevices)
            {
                ErrorMessages.Add(new Error(Designer.Properties.DisplayText.TooManyClipDevices));
            }

            if (_loopSettings.LimitedForComms)
            {
                WarningMessages.Add(new Info(Designer.Properties.DisplayText.LoopAtMaximumCommunicationLength));
            }

            if (!_loopSettings.DesignSFT)
            {
                if (_loopSettings.Boosters.Count == 1)
                {
                    WarningMessages.Add(new Warning(Designer.Properties.DisplayText.OneOrMoreSoundsMayNotFunctionBoosterFail));
                }
                else
                {
                    WarningMessages.Add(new Warning(Designer.Properties.DisplayText.OneOrMoreSoundsMayNotFunctionBoosterFail));
                }
            }

            // Applies only when the loop has no boosters. The limit is appended in metres, so a
            // LengthSFT of 450 produces the text followed by " 450m.".
            if (_loopSettings.ExceedsSFTLimit)
            {
                if (_loopSettings.Boosters.Count == 0)
                {
                    WarningMessages.Add(new Warning(Designer.Properties.DisplayText.OneOrMoreSoundsMayNotFunctionLoopBreak + " " + _loopSettings.LengthSFT + "m."));
                }
            }

            if (_loopSettings.ExceedsDDLimit)
            {
                WarningMessages.Add(new Warning(Designer.Properties.DisplayText.DualDeviceDetectionNotGuaranteedIfLengthExceeds + " " + _loopSettings.LengthDD + "m."));
            }

            if (_loopSettings.BackWardsCompatibleMode)
            {
                WarningMessages.Add(new Warning(Designer.Properties.DisplayText.BackwardCompatibleModeDeliversLessPowerToLoop));
            }

            // Ensures the error list is never empty after a full pass: with no faults it shows a
            // single OK info entry.
            if (ErrorMessages.Count == 0)
            {
                ErrorMessages.Add(new Info(Designer.Properties.DisplayText.OK));
            }
        }

        /// <summary>
        /// TooManyDetectors and TooManyModules add errors yet leave the light GREEN. Only the three
        /// flags tested here turn it RED.
        /// </summary>
        private void UpdateLights()
        {
            TrafficLightColour = (_loopSettings.LoopCurrentTooHigh ||
              _loopSettings.NotEnoughIsolators || _loopSettings.TooManyClipDevices) ?
              "RED" : "GREEN";
        }

        #region Public Properties

        public double Length
        {
            get { return _length; }
            set
            {
                // The exact comparison means assigning an unchanged length raises no notification.
                if (_length != value)
                {
                    _length = value;
                    RaisePropertyChangedEvent("Length");
                }
            }
        }

        public string TrafficLightColour
        {
            get { return _TrafficLightColour; }
            set
            {
                if (_TrafficLightColour != value)
                {
                    _TrafficLightColour = value;
                    RaisePropertyChangedEvent("TrafficLightColour");
                }
            }
        }


        public string TrafficLightToolTip
        {
            get { return _trafficLightToolTip; }
            set
            {
                if (_trafficLightToolTip != value)
                {
                    _trafficLightToolTip = value;
                    RaisePropertyChangedEvent("TrafficLightToolTip");
                }
            }
        }

        /// <summary>
        /// Replacing the collection here raises no property change. UpdateMessages then fills
        /// whichever instance is current.
        /// </summary>
        public ObservableCollection<ConfigMessage> ErrorMessages
        {
            get { return _errorMessages; }
            set { _errorMessages = value; }
        }

        public ObservableCollection<ConfigMessage> WarningMessages
        {
            get { return _warningMessages; }
            set { _warningMessages = value; }
        }

        /// <summary>
        /// Assigning a new item here neither subscribes to it nor recomputes the length, messages
        /// or light.
        /// </summary>
        public LoopItem LoopSettings
        {
            get { return _loopSettings; }
            set { _loopSettings = value; }
        }

        #endregion
    }
}
