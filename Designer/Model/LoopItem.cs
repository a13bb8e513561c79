using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Designer.Common;
using Designer.Properties;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Model
{
    /// <summary>
    /// One loop of a panel: its settings (name, cable, temperature, CLIP polling), its devices and
    /// boosters, and what follows from them: the standby (quiescent) and alarm currents, the load
    /// on the loop card, the address counts, the isolator rule and the loop lengths. Every change
    /// recomputes all of these and then announces every one of them. Currents are in A, as the
    /// catalogue holds them.
    /// </summary>
    public class LoopItem : INotifyPropertyChanged
    {
        #region Fields

        private readonly LoopID _id;
        private readonly Protocol _protocol;
        private readonly List<DutyFactor> _dutyFactors;
        private readonly int _maxLoopAddresses;
        private readonly int _maxClipAddresses;
        private readonly Cable _defaultCable;
        private readonly double _defaultTemperature;
        private readonly ILoopCalculator _loopCalculator;
        private readonly ILBCalculatorService _calculator;
        private readonly PanelModel _model;
        private LibBasic _lib;

        private string _name;
        private bool _polledAsClip;
        private Cable _cable;
        private double _temperature;
        private int _numberOfLoopLeds;
        private LEDBlinkColour _ledBlinkColour = LEDBlinkColour.Off;

        private List<DeviceUIData> _devices = new List<DeviceUIData>();
        private List<DeviceUIData> _nonUniqueDevices = new List<DeviceUIData>();
        private List<BoosterUIData> _boosters = new List<BoosterUIData>();

        /// <summary>
        /// Every computed property, in the order they are announced after a recalculation.
        /// </summary>
        private static readonly string[] CalculatedProperties =
        {
            "QuiesTotalAverageLoopCurrent", "AlarmTotalAverageLoopCurrent", "QuiesTotalPeakLoopCurrent",
            "AlarmTotalPeakLoopCurrent", "QuiesCurrentPercentage", "AlarmCurrentPercentage", "TotalDeviceImpedance",
            "NumberCLIPAddresses", "NumberOpalAddresses", "NumberRemoteLEDs", "LengthNSFT", "LengthSFT", "LengthDD",
            "ExceedsSFTLimit", "ExceedsDDLimit", "LimitedForComms", "DesignSFT", "BackWardsCompatibleMode",
            "NotEnoughIsolators", "LoopCurrentTooHigh", "TooManyClipDevices", "TooManyDetectors", "TooManyModules",
            "HasError"
        };

        #endregion

        #region Ctors

        /// <summary>
        /// The cable and temperature given here are also the ones Reset returns to. lib may be null
        /// until the panel's card setter reaches the loop through SetLib; until then no length is
        /// calculated.
        /// </summary>
        public LoopItem(LoopID id, LibBasic lib, Protocol protocol, List<DutyFactor> dutyFactors, int maxLoopAddresses,
            int maxClipAddresses, Cable cable, double temperature, ILoopCalculator loopCalculator,
            ILBCalculatorService calculator, PanelModel model)
        {
            _id = id;
            _lib = lib;
            _protocol = protocol;
            _dutyFactors = dutyFactors;
            _maxLoopAddresses = maxLoopAddresses;
            _maxClipAddresses = maxClipAddresses;
            _defaultCable = cable;
            _defaultTemperature = temperature;
            _loopCalculator = loopCalculator;
            _calculator = calculator;
            _model = model;

            _name = DefaultName;
            _cable = cable;
            _temperature = temperature;
            Recalculate();
        }

        #endregion

        #region Settings

        public LoopID Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    IsDirty = true;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The panel's protocol. Polling the loop as CLIP leaves it as it is.
        /// </summary>
        public Protocol Protcol
        {
            get { return _protocol; }
        }

        /// <summary>
        /// Polling as CLIP changes the duty factor, so everything is recomputed.
        /// </summary>
        public bool PolledAsCLIP
        {
            get { return _polledAsClip; }
            set
            {
                if (value != _polledAsClip)
                {
                    _polledAsClip = value;
                    IsDirty = true;
                    RaisePropertyChanged("PolledAsCLIP");
                    Recalculate();
                }
            }
        }

        public Cable Cable
        {
            get { return _cable; }
            set
            {
                if (value != _cable)
                {
                    _cable = value;
                    IsDirty = true;
                    RaisePropertyChanged("Cable");
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// Cable temperature in °C.
        /// </summary>
        public double Temperature
        {
            get { return _temperature; }
            set
            {
                if (value != _temperature)
                {
                    _temperature = value;
                    IsDirty = true;
                    RaisePropertyChanged("Temperature");
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// How many device LEDs may be lit in alarm. The panel pushes its own count to every loop,
        /// so a change here does not mark the loop dirty.
        /// </summary>
        public int NumberOfLoopLEDs
        {
            get { return _numberOfLoopLeds; }
            set
            {
                if (value != _numberOfLoopLeds)
                {
                    _numberOfLoopLeds = value;
                    RaisePropertyChanged("NumberOfLoopLEDs");
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// The colour every device blinks its LED in while polled; Off draws no LED current. Pushed
        /// by the panel like NumberOfLoopLEDs.
        /// </summary>
        public LEDBlinkColour LedBlinkColour
        {
            get { return _ledBlinkColour; }
            set
            {
                if (value != _ledBlinkColour)
                {
                    _ledBlinkColour = value;
                    RaisePropertyChanged("LedBlinkColour");
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// One entry per device variant, its Quantity saying how many are fitted.
        /// </summary>
        public List<DeviceUIData> Devices
        {
            get { return _devices; }
        }

        /// <summary>
        /// One entry per fitted device; the currents, addresses and isolators are counted from
        /// this list.
        /// </summary>
        public List<DeviceUIData> NonUniqueDevices
        {
            get { return _nonUniqueDevices; }
        }

        /// <summary>
        /// Adding to this list directly recomputes nothing; InitialiseBoosters does.
        /// </summary>
        public List<BoosterUIData> Boosters
        {
            get { return _boosters; }
        }

        public bool IsDirty { get; private set; }

        #endregion

        #region Calculated values

        public double QuiesTotalAverageLoopCurrent { get; private set; }

        public double AlarmTotalAverageLoopCurrent { get; private set; }

        /// <summary>
        /// The average current divided by the loop's duty factor.
        /// </summary>
        public double QuiesTotalPeakLoopCurrent { get; private set; }

        public double AlarmTotalPeakLoopCurrent { get; private set; }

        /// <summary>
        /// Peak current as a percentage of what the loop card and the boosters can deliver; 0
        /// while the loop has no card.
        /// </summary>
        public double QuiesCurrentPercentage { get; private set; }

        public double AlarmCurrentPercentage { get; private set; }

        /// <summary>
        /// Ohms of the isolators switched in on the loop, devices and boosters together.
        /// </summary>
        public double TotalDeviceImpedance { get; private set; }

        /// <summary>
        /// Addresses taken by CLIP devices; each booster takes one too.
        /// </summary>
        public int NumberCLIPAddresses { get; private set; }

        public int NumberOpalAddresses { get; private set; }

        public int NumberRemoteLEDs { get; private set; }

        public double LengthNSFT { get; private set; }

        public double LengthSFT { get; private set; }

        public double LengthDD { get; private set; }

        public bool ExceedsSFTLimit { get; private set; }

        public bool ExceedsDDLimit { get; private set; }

        public bool LimitedForComms { get; private set; }

        /// <summary>
        /// True when the alarm load would still be carried with the largest booster failed. A loop
        /// without boosters does not depend on one.
        /// </summary>
        public bool DesignSFT { get; private set; }

        /// <summary>
        /// The duty factor was lowered for CLIP devices or CLIP polling, so less power reaches the
        /// loop.
        /// </summary>
        public bool BackWardsCompatibleMode { get; private set; }

        public bool NotEnoughIsolators { get; private set; }

        /// <summary>
        /// Alarm or standby peak current above 100 % of what the card and boosters deliver.
        /// </summary>
        public bool LoopCurrentTooHigh { get; private set; }

        public bool TooManyClipDevices { get; private set; }

        /// <summary>
        /// Sensor addresses and module addresses each get half of the panel's loop addresses.
        /// </summary>
        public bool TooManyDetectors { get; private set; }

        public bool TooManyModules { get; private set; }

        /// <summary>
        /// Any of the faults that turn the loop's light red.
        /// </summary>
        public bool HasError { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Replaces both device lists with copies of the lists given; the device objects are kept.
        /// </summary>
        public void InitialiseDevices(List<DeviceUIData> devices, List<DeviceUIData> nonUniqueDevices)
        {
            _devices = new List<DeviceUIData>(devices);
            _nonUniqueDevices = new List<DeviceUIData>(nonUniqueDevices);
            IsDirty = true;
            RaisePropertyChanged("Devices");
            Recalculate();
        }

        public void InitialiseBoosters(List<BoosterUIData> boosters)
        {
            _boosters = new List<BoosterUIData>(boosters);
            IsDirty = true;
            RaisePropertyChanged("Boosters");
            Recalculate();
        }

        /// <summary>
        /// Adds a copy of the device with its Quantity, one fitted device per unit. Nothing is
        /// recomputed, so a caller adding several calls ForceRecalculation once at the end.
        /// </summary>
        public void AddDevice(DeviceUIData device)
        {
            var copy = DeviceUIData.Copy(device);
            _devices.Add(copy);
            for (int i = 0; i < copy.Quantity; i++)
            {
                _nonUniqueDevices.Add(copy);
            }
            IsDirty = true;
        }

        public void SetLib(LibBasic lib)
        {
            _lib = lib;
            Recalculate();
        }

        public void ForceRecalculation()
        {
            Recalculate();
        }

        /// <summary>
        /// A separate loop with the same services, settings, card and copies of the devices and
        /// boosters, so edits to one do not reach the other. Nothing is subscribed to it.
        /// </summary>
        public LoopItem Clone()
        {
            var clone = new LoopItem(_id, _lib, _protocol, _dutyFactors, _maxLoopAddresses, _maxClipAddresses,
                _defaultCable, _defaultTemperature, _loopCalculator, _calculator, _model);
            clone._numberOfLoopLeds = _numberOfLoopLeds;
            clone._ledBlinkColour = _ledBlinkColour;
            clone.CopySettings(this);
            clone.IsDirty = IsDirty;
            clone.Recalculate();
            return clone;
        }

        /// <summary>
        /// Takes over another loop's name, settings, devices and boosters (as copies). The id, the
        /// card and the panel-wide LED settings stay this loop's own.
        /// </summary>
        public void Initialise(LoopItem source)
        {
            CopySettings(source);
            IsDirty = true;
            RaisePropertyChanged("Name");
            RaisePropertyChanged("PolledAsCLIP");
            RaisePropertyChanged("Cable");
            RaisePropertyChanged("Temperature");
            RaisePropertyChanged("Devices");
            RaisePropertyChanged("Boosters");
            Recalculate();
        }

        /// <summary>
        /// Empties the loop and returns its name, cable, temperature and polling to the defaults it
        /// was made with. Every value is announced, changed or not, so views refresh from it.
        /// </summary>
        public void Reset()
        {
            _name = DefaultName;
            _polledAsClip = false;
            _cable = _defaultCable;
            _temperature = _defaultTemperature;
            _devices = new List<DeviceUIData>();
            _nonUniqueDevices = new List<DeviceUIData>();
            _boosters = new List<BoosterUIData>();
            IsDirty = true;
            RaisePropertyChanged("Name");
            RaisePropertyChanged("PolledAsCLIP");
            RaisePropertyChanged("Cable");
            RaisePropertyChanged("Temperature");
            RaisePropertyChanged("Devices");
            RaisePropertyChanged("Boosters");
            Recalculate();
        }

        public void ResetName()
        {
            Name = DefaultName;
        }

        public void ResetDirtyFlag()
        {
            IsDirty = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// "Loop 1" to "Loop 8" in the current language.
        /// </summary>
        private string DefaultName
        {
            get
            {
                switch (_id)
                {
                    case LoopID.LoopOne:
                        return DisplayText.Loop1;
                    case LoopID.LoopTwo:
                        return DisplayText.Loop2;
                    case LoopID.LoopThree:
                        return DisplayText.Loop3;
                    case LoopID.LoopFour:
                        return DisplayText.Loop4;
                    case LoopID.LoopFive:
                        return DisplayText.Loop5;
                    case LoopID.LoopSix:
                        return DisplayText.Loop6;
                    case LoopID.LoopSeven:
                        return DisplayText.Loop7;
                    default:
                        return DisplayText.Loop8;
                }
            }
        }

        private void CopySettings(LoopItem source)
        {
            _name = source.Name;
            _polledAsClip = source.PolledAsCLIP;
            _cable = source.Cable;
            _temperature = source.Temperature;
            _devices = source.Devices.Select(d => d.Clone()).ToList();
            _nonUniqueDevices = source.NonUniqueDevices.Select(d => d.Clone()).ToList();
            _boosters = source.Boosters.Select(b => b.Clone()).ToList();
        }

        /// <summary>
        /// Computes every value from the fitted devices and boosters, then the lengths (which read
        /// the values just computed), and announces them all.
        /// </summary>
        private void Recalculate()
        {
            double quies = 0, alarm = 0, impedance = 0;
            int clip = 0, opal = 0, sensors = 0, modules = 0, remoteLeds = 0, relayIsolators = 0, fetIsolators = 0;

            foreach (var device in _nonUniqueDevices)
            {
                quies += device.Iq + BlinkLedCurrent(device);
                alarm += AlarmCurrent(device);
                if (device.IsIsolated)
                {
                    impedance += device.Ri;
                }

                var addresses = device.NumberSENAddresses + device.NumberMODAddresses;
                if (string.Equals(device.Protocol, "CLIP", StringComparison.OrdinalIgnoreCase))
                {
                    clip += addresses;
                }
                else
                {
                    opal += addresses;
                }
                sensors += device.NumberSENAddresses;
                modules += device.NumberMODAddresses;

                if (device.IsRemoteLed)
                {
                    remoteLeds++;
                }

                // A stand-alone isolator switches with a relay; a FET isolator, or a device's own
                // isolator switched in, counts as a FET isolator.
                if (device.Category == DeviceCategory.Isolator)
                {
                    relayIsolators++;
                }
                else if (device.Category == DeviceCategory.FET || device.IsIsolated)
                {
                    fetIsolators++;
                }
            }

            // In alarm at most NumberOfLoopLEDs device LEDs light red; the largest of them are
            // counted.
            alarm += _nonUniqueDevices.Select(d => d.RLed).OrderByDescending(c => c).Take(_numberOfLoopLeds).Sum();

            foreach (var booster in _boosters)
            {
                quies += booster.QuiescentCurrent;
                alarm += booster.QuiescentCurrent;
                impedance += booster.Ri_Ohms;
                clip++;
            }

            // A single duty factor, or none, leaves nothing to choose.
            double dutyFactor = 1;
            bool dutyFactorLimited = false;
            if (_dutyFactors != null && _dutyFactors.Count > 0)
            {
                dutyFactor = _calculator.CalculateOpalDF(_dutyFactors, _polledAsClip, clip, out dutyFactorLimited);
            }

            var capacity = (_lib != null ? _lib.MaxLoopCurrent : 0) + _boosters.Sum(b => b.BoostCurrent);
            var largestBooster = _boosters.Count > 0 ? _boosters.Max(b => b.BoostCurrent) : 0;

            QuiesTotalAverageLoopCurrent = quies;
            AlarmTotalAverageLoopCurrent = alarm;
            QuiesTotalPeakLoopCurrent = quies / dutyFactor;
            AlarmTotalPeakLoopCurrent = alarm / dutyFactor;
            QuiesCurrentPercentage = capacity > 0 ? QuiesTotalPeakLoopCurrent / capacity * 100 : 0;
            AlarmCurrentPercentage = capacity > 0 ? AlarmTotalPeakLoopCurrent / capacity * 100 : 0;
            TotalDeviceImpedance = impedance;
            NumberCLIPAddresses = clip;
            NumberOpalAddresses = opal;
            NumberRemoteLEDs = remoteLeds;
            BackWardsCompatibleMode = dutyFactorLimited;
            LoopCurrentTooHigh = AlarmCurrentPercentage > 100 || QuiesCurrentPercentage > 100;
            DesignSFT = _boosters.Count == 0 || AlarmTotalPeakLoopCurrent <= capacity - largestBooster;
            NotEnoughIsolators = !_calculator.CheckEn54IsolatorCover(_nonUniqueDevices.Count, relayIsolators, fetIsolators);
            TooManyClipDevices = clip > _maxClipAddresses;
            TooManyDetectors = sensors > _maxLoopAddresses / 2;
            TooManyModules = modules > _maxLoopAddresses / 2;
            HasError = LoopCurrentTooHigh || NotEnoughIsolators || TooManyClipDevices;

            // The loop calculator takes the card from the panel, so there is nothing to work on
            // before the loop has one.
            var lengths = _lib != null ? _loopCalculator.CalculateLengths(this) : new Services.LoopLengths();
            LengthNSFT = lengths.Length_NSFT;
            LengthSFT = lengths.Length_SFT;
            LengthDD = lengths.Length_DD;
            ExceedsSFTLimit = lengths.ExceedsSFTLimit;
            ExceedsDDLimit = lengths.ExceedsDDLimit;
            LimitedForComms = lengths.LimitedForComms;

            foreach (var name in CalculatedProperties)
            {
                RaisePropertyChanged(name);
            }
        }

        /// <summary>
        /// Devices with a volume list their alarm current for Low, Med and High; others have one.
        /// </summary>
        private static double AlarmCurrent(DeviceUIData device)
        {
            var index = device.Volume == Volume.Na ? 0 : (int)device.Volume - 1;
            return device.Ia[Math.Min(index, device.Ia.Count - 1)];
        }

        private double BlinkLedCurrent(DeviceUIData device)
        {
            switch (_ledBlinkColour)
            {
                case LEDBlinkColour.Red:
                    return device.RLed;
                case LEDBlinkColour.Green:
                    return device.GLed;
                case LEDBlinkColour.Yellow:
                    return device.YLed;
                default:
                    return 0;
            }
        }

        #endregion

        #region "INotifyPropertyChanged"
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
