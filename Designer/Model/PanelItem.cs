/*
 * Models a fire panel's current load. It wraps a fixed FirePanel description, owns up to eight
 * LoopItem slots, and keeps quiescent and alarm current totals in step with the active loops,
 * auxiliaries, peripherals, external equipment and on-board sounders. Each mutator marks the
 * affected collection as updated and then re-runs the alarm and quiescent load calculations. Those
 * calculations sum the intrinsic panel current, the per-item currents and the active loops. Loops
 * report changes to their own totals back through PropertyChanged, which re-triggers the panel
 * sums. Any notification raised while someone listens also sets IsDirty, and Clone rebuilds a
 * panel by replaying the same public setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Designer.Common;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.Model
{
    public class PanelItem : INotifyPropertyChanged
    {
        #region "Panel Attributes from FirePanelInfo" 
        /// <summary>
        /// Read-only pass-throughs to the FirePanel given to the constructor; nothing in this class
        /// writes to that object.
        /// </summary>
        public string ItemCode
        {
            get { return _panelData.ItemCode; }
        }

        public PanelModel Model
        {
            get { return _panelData.Model; }
        }

        public int MaxNumberOfLoops
        {
            get { return _panelData.MaxNumberOfLoops; }
        }

        /// <summary>
        /// Set by RaisePropertyChanged whenever a notification fires with at least one subscriber,
        /// and cleared only by ResetDirtyFlag; loop-level dirtiness is tracked separately and read
        /// through CheckLoopItemIsDirty.
        /// </summary>
        public bool IsDirty { get; private set; }

        #endregion

        /// <summary>
        /// Only the direction of the new value matters: any larger value adds one loop and any
        /// smaller value removes one, so setting 4 when the count is 1 yields 2, and callers such
        /// as Clone step it one at a time. The change event is raised even when AddLoop will not
        /// grow past MaxNumberOfLoops or RemoveLoop is already at zero; an equal value does
        /// nothing.
        /// </summary>
        public int NumberOfLoops
        {
            get { return _numberOfLoops; }
            set
            {
                if (value > _numberOfLoops)
                {
                    AddLoop();
                    RaisePropertyChanged("NumberOfLoops");
                }
                else if (value < _numberOfLoops)
                {
                    RemoveLoop();
                    RaisePropertyChanged("NumberOfLoops");
                }
            }
        }

        /// <summary>
        /// Pushes the new LED count to every created loop, active or not, and then recalculates the
        /// alarm total; no work is done when the value is unchanged.
        /// </summary>
        public int NumberOfLoopLEDs
        {
            get { return _numberLoopLEDsInAlarm; }
            set
            {
                if (value != _numberLoopLEDsInAlarm)
                {
                    _numberLoopLEDsInAlarm = value;
                    // The loops must hold the new count before the alarm total is recomputed,
                    // because their alarm currents feed into it.
                    UpdateLoopLEDsOnLoops(value);
                    CalculateTotalAverageAlarmCurrentLoad();
                    RaisePropertyChanged("NumberOfLoopLEDs");
                }
            }
        }

        /// <summary>
        /// Copied to every created loop and followed by a recalculation of the quiescent total
        /// only; the alarm total is not recomputed by this setter.
        /// </summary>
        public LEDBlinkColour BlinkColour
        {
            get { return _blinkColour; }
            set
            {
                if (value != _blinkColour)
                {
                    _blinkColour = value;
                    UpdateLoopBlinkColour();
                    RaisePropertyChanged("BlinkColour");
                }
            }
        }

        #region "Global Panel Configuration Properties" 

        public int MaxLoopAddresses
        {
            get { return _panelData.MaxLoopAddresses; }
        }

        public int MaxCLIPAddresses
        {
            get { return _panelData.MaxCLIPAddresses; }
        }

        public int MaxOnBoardSounders
        {
            get { return _panelData.MaxOnBoardSounders; }
        }

        public double SupplyVoltage_Volts
        {
            get { return _panelData.SupplyVoltage_Volts; }
        }

        /// <summary>
        /// Returns the FirePanel's list itself, which is the same list handed to each LoopItem when
        /// it is created.
        /// </summary>
        public List<DutyFactor> DutyFactors
        {
            get { return _panelData.DutyFactors; }
        }

        public string Protocol
        {
            get { return _panelData.Protocol; }
        }

        public string DefaultPSU
        {
            get { return _panelData.DefaultPSU; }
        }

        public string LibItemCode
        {
            get { return _panelData.LibItemCode; }
        }

        #endregion

        #region "Loop notification properties"

        /// <summary>
        /// Sum of panel, auxiliary, peripheral, external equipment, active-loop and on-board
        /// sounder currents, written only by CalculateTotalAverageAlarmCurrentLoad; the
        /// notification fires only when the value actually changes.
        /// </summary>
        public double AlarmTotalAverageCurrent
        {
            get { return _alarmTotalAverageCurrent; }
            private set
            {
                if (value != _alarmTotalAverageCurrent)
                {
                    _alarmTotalAverageCurrent = value;
                    RaisePropertyChanged("AlarmTotalAverageCurrent");
                }
            }
        }

        /// <summary>
        /// Same parts as the alarm total minus the sounder current, written only by
        /// CalculateTotalAverageQuiesCurrentLoad.
        /// </summary>
        public double QuiesTotalAverageCurrent
        {
            get { return _quiesTotalAverageCurrent; }
            private set
            {
                if (value != _quiesTotalAverageCurrent)
                {
                    _quiesTotalAverageCurrent = value;
                    RaisePropertyChanged("QuiesTotalAverageCurrent");
                }
            }
        }

        /// <summary>
        /// This and the other auto-properties for panel and loop currents raise no change
        /// notification, so updating them never sets IsDirty on its own.
        /// </summary>
        public double QuiesPanelCurrent { get; private set; }

        public double QuiesTotalLoopCurrent { get; private set; }

        public double QuiesAuxiliaryCurrent
        {
            get { return _quiesAuxiliaryCurrent; }
            private set
            {
                if (value != _quiesAuxiliaryCurrent)
                {
                    _quiesAuxiliaryCurrent = value;
                    RaisePropertyChanged("QuiesAuxiliaryCurrent");
                }
            }
        }

        public double QuiesPeripheralCurrent
        {
            get { return _quiesPeripheralCurrent; }
            private set
            {
                if (value != _quiesPeripheralCurrent)
                {
                    _quiesPeripheralCurrent = value;
                    RaisePropertyChanged("QuiesPeripheralCurrent");
                }
            }
        }

        /// <summary>
        /// Auxiliary quiescent current as a whole-number percentage of the panel's
        /// MaxAuxOutCurrent; CalculatePercentage does the rounding.
        /// </summary>
        public double QuiesAuxiliaryPercentage
        {
            get { return _quiesAuxiliaryPercentage; }
            private set
            {
                if (value != _quiesAuxiliaryPercentage)
                {
                    _quiesAuxiliaryPercentage = value;
                    RaisePropertyChanged("QuiesAuxiliaryPercentage");
                }
            }
        }

        public double AlarmPanelCurrent { get; private set; }

        public double AlarmTotalLoopCurrent { get; private set; }

        public double AlarmAuxiliaryCurrent
        {
            get { return _alarmAuxiliaryCurrent; }
            private set
            {
                if (value != _alarmAuxiliaryCurrent)
                {
                    _alarmAuxiliaryCurrent = value;
                    RaisePropertyChanged("AlarmAuxiliaryCurrent");
                }
            }
        }

        public double AlarmPeripheralCurrent
        {
            get { return _alarmPeripheralCurrent; }
            private set
            {
                if (value != _alarmPeripheralCurrent)
                {
                    _alarmPeripheralCurrent = value;
                    RaisePropertyChanged("AlarmPeripheralCurrent");
                }
            }
        }

        public double AlarmAuxiliaryPercentage
        {
            get { return _alarmAuxiliaryPercentage; }
            private set
            {
                if (value != _alarmAuxiliaryPercentage)
                {
                    _alarmAuxiliaryPercentage = value;
                    RaisePropertyChanged("AlarmAuxiliaryPercentage");
                }
            }
        }

        /// <summary>
        /// True when the raw sum of the four on-board sounder values exceeds MaxSounderOutput times
        /// 1000; recomputed on each sounder change.
        /// </summary>
        public bool SounderCurrentLimitExceeded
        {
            get { return _sounderCurrentLimitExceeded; }
            private set
            {
                if (value != _sounderCurrentLimitExceeded)
                {
                    _sounderCurrentLimitExceeded = value;
                    RaisePropertyChanged("SounderCurrentLimitExceeded");
                }
            }
        }

        /// <summary>
        /// The public setter changes the value used by the next alarm calculation but triggers no
        /// recalculation itself, and the next sounder-current change overwrites it.
        /// </summary>
        public double TotalSounderCurrent
        {
            get { return _totalSounderCurrent; }
            set
            {
                if (_totalSounderCurrent != value)
                {
                    _totalSounderCurrent = value;
                    RaisePropertyChanged("TotalSounderCurrent");
                }
            }
        }

        /// <summary>
        /// Also publicly settable; CalculateTotalSounderCurrentAndPercentage overwrites it on each
        /// sounder change.
        /// </summary>
        public double SounderCurrentPercentage
        {
            get { return _sounderCurrentPercentage; }
            set
            {
                if (_sounderCurrentPercentage != value)
                {
                    _sounderCurrentPercentage = value;
                    RaisePropertyChanged("SounderCurrentPercentage");
                }
            }
        }

        /// <summary>
        /// Each of the four sounder setters recomputes the sounder totals before the alarm total,
        /// because the alarm total reads TotalSounderCurrent. They raise no notification for
        /// themselves; listeners see the change through TotalSounderCurrent,
        /// SounderCurrentPercentage, SounderCurrentLimitExceeded and AlarmTotalAverageCurrent.
        /// </summary>
        public double OnBoardSounderOneCurrent
        {
            get { return _onboardSounderOneCurrent; }
            set
            {
                if (_onboardSounderOneCurrent != value)
                {
                    _onboardSounderOneCurrent = value;
                    CalculateTotalSounderCurrentAndPercentage();
                    CalculateTotalAverageAlarmCurrentLoad();
                }
            }
        }

        public double OnBoardSounderTwoCurrent
        {
            get { return _onboardSounderTwoCurrent; }
            set
            {
                if (_onboardSounderTwoCurrent != value)
                {
                    _onboardSounderTwoCurrent = value;
                    CalculateTotalSounderCurrentAndPercentage();
                    CalculateTotalAverageAlarmCurrentLoad();
                }
            }
        }

        public double OnBoardSounderThreeCurrent
        {
            get { return _onboardSounderThreeCurrent; }
            set
            {
                if (_onboardSounderThreeCurrent != value)
                {
                    _onboardSounderThreeCurrent = value;
                    CalculateTotalSounderCurrentAndPercentage();
                    CalculateTotalAverageAlarmCurrentLoad();
                }
            }
        }

        public double OnBoardSounderFourCurrent
        {
            get { return _onboardSounderFourCurrent; }
            set
            {
                if (_onboardSounderFourCurrent != value)
                {
                    _onboardSounderFourCurrent = value;
                    CalculateTotalSounderCurrentAndPercentage();
                    CalculateTotalAverageAlarmCurrentLoad();
                }
            }
        }

        #endregion

        #region "Loops"

        /// <summary>
        /// Slot 0 is created unconditionally in CreateLoops, so this does not return null after
        /// construction.
        /// </summary>
        public LoopItem LoopOne
        {
            get { return _loops[0]; }
        }

        /// <summary>
        /// CreateLoops fills _loops with eight entries, padding slots at or beyond MaxNumberOfLoops
        /// with null. A null result therefore means the panel cannot have this loop, not that the
        /// loop is inactive; activity is governed by NumberOfLoops. The same holds for LoopThree to
        /// LoopEight.
        /// </summary>
        public LoopItem LoopTwo
        {
            get
            {
                if (_loops.Count >= 2)
                {
                    return _loops[1];
                }
                return null;
            }
        }

        public LoopItem LoopThree
        {
            get
            {
                if (_loops.Count >= 3)
                {
                    return _loops[2];
                }

                return null;
            }
        }

        public LoopItem LoopFour
        {
            get
            {
                if (_loops.Count >= 4)
                {
                    return _loops[3];
                }

                return null;
            }
        }

        public LoopItem LoopFive
        {
            get
            {
                if (_loops.Count >= 5)
                {
                    return _loops[4];
                }

                return null;
            }
        }

        public LoopItem LoopSix
        {
            get
            {
                if (_loops.Count >= 6)
                {
                    return _loops[5];
                }

                return null;
            }
        }

        public LoopItem LoopSeven
        {
            get
            {
                if (_loops.Count >= 7)
                {
                    return _loops[6];
                }

                return null;
            }
        }

        public LoopItem LoopEight
        {
            get
            {
                if (_loops.Count >= 8)
                {
                    return _loops[7];
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Each lib serves a pair of loops: LibOne loops one and two, LibTwo three and four,
        /// LibThree five and six, LibFour seven and eight. The lib is pushed to whichever loops of
        /// the pair exist, regardless of NumberOfLoops, and reassigning the same reference does
        /// nothing. No notification is raised, so setting a lib does not mark the panel dirty.
        /// </summary>
        public LibBasic LibOne
        {
            get { return _libOne; }
            set
            {
                if (value != _libOne)
                {
                    _libOne = value;
                    // LoopOne always exists, so only the second loop of the pair needs a null
                    // check.
                    LoopOne.SetLib(_libOne);
                    if (LoopTwo != null)
                    {
                        LoopTwo.SetLib(_libOne);
                    }
                }
            }
        }

        public LibBasic LibTwo
        {
            get { return _libTwo; }
            set
            {
                if (value != _libTwo)
                {
                    _libTwo = value;
                    if (LoopThree != null)
                    {
                        LoopThree.SetLib(_libTwo);
                    }
                    if (LoopFour != null)
                    {
                        LoopFour.SetLib(_libTwo);
                    }
                }
            }
        }

        public LibBasic LibThree
        {
            get { return _libThree; }
            set
            {
                if (value != _libThree)
                {
                    _libThree = value;
                    if (LoopFive != null)
                    {
                        LoopFive.SetLib(_libThree);
                    }
                    if (LoopSix != null)
                    {
                        LoopSix.SetLib(_libThree);
                    }
                }
            }
        }

        public LibBasic LibFour
        {
            get { return _libFour; }
            set
            {
                if (value != _libFour)
                {
                    _libFour = value;
                    if (LoopSeven != null)
                    {
                        LoopSeven.SetLib(_libFour);
                    }
                    if (LoopEight != null)
                    {
                        LoopEight.SetLib(_libFour);
                    }
                }
            }
        }

        #region Data structures

        private double _alarmAuxiliaryCurrent;
        private double _alarmAuxiliaryPercentage;
        private double _alarmPeripheralCurrent;
        private double _alarmTotalAverageCurrent;
        private double _quiesAuxiliaryCurrent;
        private double _quiesAuxiliaryPercentage;
        private double _quiesPeripheralCurrent;
        private double _quiesTotalAverageCurrent;
        private bool _sounderCurrentLimitExceeded;
        private double _sounderCurrentPercentage;
        private double _totalSounderCurrent;
        private double _onboardSounderFourCurrent;
        private double _onboardSounderOneCurrent;
        private double _onboardSounderThreeCurrent;
        private double _onboardSounderTwoCurrent;
        /// <summary>
        /// Stash for the external equipment totals, taken by RemoveAllEquipments and restored by
        /// AddAllEquipments.
        /// </summary>
        private double _tempAlarmExternalEquipmentCurrent;
        private double _tempQuiesExternalEquipmentCurrent;
        private double _alarmExternalEquipmentCurrent;
        private double _quiesExternalEquipmentCurrent;
        private readonly ILBCalculatorService _calculator;
        private readonly IItemFactoryService _factoryService;
        private readonly ILoopCalculator _loopCalculator;
        private readonly FirePanel _panelData;
        private readonly ISettingsReader _settingsReader;
        /// <summary>
        /// Set when the auxiliary dictionary changes and cleared by CalculateAuxiliaryCurrents
        /// after it re-sums, so the sum runs once per change even though both the alarm and the
        /// quiescent calculations call it. _periphUpdated and _equpUpdated follow the same pattern.
        /// </summary>
        private bool _auxUpdated;
        private BatteryItem _battery;
        private LibBasic _libFour;
        private LibBasic _libOne;
        private LibBasic _libThree;
        private LibBasic _libTwo;
        /// <summary>
        /// These hold the same instances as the matching _loops entries; every read in this class
        /// goes through _loops instead.
        /// </summary>
        private LoopItem _loopEight;
        private LoopItem _loopFive;
        private LoopItem _loopFour;
        private LoopItem _loopOne;
        private LoopItem _loopSeven;
        private LoopItem _loopSix;
        private LoopItem _loopThree;
        private LoopItem _loopTwo;
        private bool _periphUpdated;
        private bool _equpUpdated;

        private LEDBlinkColour _blinkColour = LEDBlinkColour.Off;
        /// <summary>
        /// The starting value matters: ConfigureInitialNumberLoopLEDsInAlarm sets 2 for single-loop
        /// models, which equals this value, so in that case the setter pushes nothing to the loops.
        /// </summary>
        private int _numberLoopLEDsInAlarm = 2;
        /// <summary>
        /// CreateLoops resets this to zero, and the constructor's AddLoop then brings it to one.
        /// </summary>
        private int _numberOfLoops = 1;
        private readonly Dictionary<string, AuxUIData> _auxiliaries = new Dictionary<string, AuxUIData>();
        private readonly Dictionary<string, PeriphUIData> _peripherals = new Dictionary<string, PeriphUIData>();
        /// <summary>
        /// Holds the equipment removed by RemoveAllEquipments until AddAllEquipments puts it back
        /// and clears it.
        /// </summary>
        public Dictionary<string, EquipmentUIData> tempEquipments = new Dictionary<string, EquipmentUIData>();

        /// <summary>
        /// Eight entries after construction, indexed by loop position, with null for loops the
        /// panel does not support.
        /// </summary>
        public List<LoopItem> _loops = new List<LoopItem>();

        private readonly Dictionary<string, EquipmentUIData> _equipments =
            new Dictionary<string, EquipmentUIData>();

        public Dictionary<string, AuxUIData> Auxiliaries
        {
            get { return _auxiliaries; }
        }

        public Dictionary<string, PeriphUIData> Peripherals
        {
            get { return _peripherals; }
        }

        public BatteryItem Battery
        {
            get { return _battery; }
            private set
            {
                _battery = value;
                RaisePropertyChanged("Battery");
            }
        }
        public Dictionary<string, EquipmentUIData> Equipments
        {
            get { return _equipments; }
        }
        #endregion

        #region EquipmentMethods
        /// <summary>
        /// Keyed by ItemCode: an existing entry keeps its stored object and only takes the new
        /// Quantity; otherwise the passed object itself is stored. The updated flag is set before
        /// recalculating so that the first calculation re-sums the dictionary.
        /// </summary>
        public void AddEquipment(EquipmentUIData equipment)
        {
            EquipmentUIData temp;
            if (_equipments.TryGetValue(equipment.ItemCode, out temp))
            {
                temp.Quantity = equipment.Quantity;
            }
            else
            {
                _equipments.Add(equipment.ItemCode, equipment);
            }

            _equpUpdated = true;
            CalculateTotalAverageAlarmCurrentLoad();
            CalculateTotalAverageQuiesCurrentLoad();
        }

        /// <summary>
        /// Removes the entry with the same ItemCode whatever its quantity; an unknown code changes
        /// nothing and triggers no recalculation.
        /// </summary>
        public void RemoveEquipment(EquipmentUIData equipment)
        {
            if (_equipments.ContainsKey(equipment.ItemCode))
            {
                _equipments.Remove(equipment.ItemCode);

                _equpUpdated = true;
                CalculateTotalAverageAlarmCurrentLoad();
                CalculateTotalAverageQuiesCurrentLoad();
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a key already present in tempEquipments throws
        /// ArgumentException.
        /// </summary>
        private void CopyEquipmentsToTempEquipments()
        {
            foreach (var equipment in Equipments)
            {
                tempEquipments.Add(equipment.Key, equipment.Value);
            }
        }

        /// <summary>
        /// Likewise throws if Equipments already holds one of the stashed codes, for example after
        /// AddEquipment was called while the equipment was removed.
        /// </summary>
        private void CopyTempEquipmentsToEquipments()
        {
            foreach (var equipment in tempEquipments)
            {
                Equipments.Add(equipment.Key, equipment.Value);
            }
        }

        /// <summary>
        /// A zero total leaves the previous stash in place, so removing when the totals are already
        /// zero keeps the values from an earlier removal.
        /// </summary>
        private void CopyEquipmentCurrentsToTemp()
        {
            if (QuiesExternalEquipmentCurrent != 0)
            {
                _tempQuiesExternalEquipmentCurrent = QuiesExternalEquipmentCurrent;
            }

            if (AlarmExternalEquipmentCurrent != 0)
            {
                _tempAlarmExternalEquipmentCurrent = AlarmExternalEquipmentCurrent;
            }
        }

        /// <summary>
        /// Clears the equipment but keeps both the items and their totals in the temp stash for
        /// AddAllEquipments. The flag is set after the recalculation, so this pass uses the zeroed
        /// totals directly, and the next pass re-sums the now empty dictionary, which also gives
        /// zero.
        /// </summary>
        public void RemoveAllEquipments()
        {
            CopyEquipmentCurrentsToTemp();
            QuiesExternalEquipmentCurrent = 0;
            AlarmExternalEquipmentCurrent = 0;
            CopyEquipmentsToTempEquipments();
            _equipments.Clear();

            CalculateTotalAverageAlarmCurrentLoad();
            CalculateTotalAverageQuiesCurrentLoad();
            _equpUpdated = true;
        }

        /// <summary>
        /// Does nothing unless something was stashed, so an empty stash leaves the current
        /// equipment and its totals untouched.
        /// </summary>
        public void AddAllEquipments()
        {
            if (tempEquipments == null || tempEquipments.Count <= 0)
            {
                return;
            }

            // The restored totals are used by the calculations below; the flag set at the end
            // makes the next calculation re-sum the restored dictionary instead.
            QuiesExternalEquipmentCurrent = _tempQuiesExternalEquipmentCurrent;
            AlarmExternalEquipmentCurrent = _tempAlarmExternalEquipmentCurrent;
            CopyTempEquipmentsToEquipments();

            CalculateTotalAverageAlarmCurrentLoad();
            CalculateTotalAverageQuiesCurrentLoad();

            // The stash is emptied only after copying, so a second call returns early.
            tempEquipments.Clear();
            _equpUpdated = true;
        }

        public double AlarmExternalEquipmentCurrent
        {
            get { return _alarmExternalEquipmentCurrent; }
            private set
            {
                if (value != _alarmExternalEquipmentCurrent)
                {
                    _alarmExternalEquipmentCurrent = value;
                    RaisePropertyChanged("AlarmExternalEquipmentCurrent");
                }
            }
        }

        public double QuiesExternalEquipmentCurrent
        {
            get { return _quiesExternalEquipmentCurrent; }
            private set
            {
                if (value != _quiesExternalEquipmentCurrent)
                {
                    _quiesExternalEquipmentCurrent = value;
                    RaisePropertyChanged("QuiesExternalEquipmentCurrent");
                }
            }
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Loops are created before the count is raised, since the recalculation inside AddLoop
        /// reads LoopOne once the count is above zero. AddLoop lifts the count from zero to one
        /// when MaxNumberOfLoops is at least one, so the following NumberOfLoops = 1 matches and
        /// changes nothing. Notifications raised during construction set no dirty flag, because no
        /// handler can be attached yet.
        /// </summary>
        public PanelItem(FirePanel panelData, ISettingsReader settingsReader ,
            ILoopCalculator loopCalculator, ILBCalculatorService calculator, IItemFactoryService factoryService)
        {
            _panelData = panelData;
            _settingsReader = settingsReader;
            _calculator = calculator;
            _factoryService = factoryService;
            _loopCalculator = loopCalculator;

            CreateLoops();

            AddLoop();
            NumberOfLoops = 1;

            // Runs last so the LED count reaches every loop already created.
            ConfigureInitialNumberLoopLEDsInAlarm();
        }
        #endregion

        #region General Methods

        #region "Loop Methods"

        /// <summary>
        /// Positions 0 to 7 map straight to _loops. A valid position can still return null when the
        /// panel does not support that loop, and any other value throws ArgumentException.
        /// </summary>
        public LoopItem GetLoop(int index)
        {
            switch (index)
            {
                case 0:
                    return _loops[0];
                case 1:
                    return _loops[1];
                case 2:
                    return _loops[2];
                case 3:
                    return _loops[3];
                case 4:
                    return _loops[4];
                case 5:
                    return _loops[5];
                case 6:
                    return _loops[6];
                case 7:
                    return _loops[7];
                default:
                    throw new ArgumentException("Invalid loopID: " + index);
            }
        }

        /// <summary>
        /// Same mapping keyed by LoopID, with LoopOne at position 0; an undefined LoopID value
        /// throws ArgumentException.
        /// </summary>
        public LoopItem GetLoop(LoopID id)
        {
            switch (id)
            {
                case LoopID.LoopOne:
                    return _loops[0];
                case LoopID.LoopTwo:
                    return _loops[1];
                case LoopID.LoopThree:
                    return _loops[2];
                case LoopID.LoopFour:
                    return _loops[3];
                case LoopID.LoopFive:
                    return _loops[4];
                case LoopID.LoopSix:
                    return _loops[5];
                case LoopID.LoopSeven:
                    return _loops[6];
                case LoopID.LoopEight:
                    return _loops[7];
                default:
                    throw new ArgumentException("Invalid loopID: " + id);
            }
        }

        /// <summary>
        /// Grows the active count by one up to MaxNumberOfLoops and recalculates both totals even
        /// when capped. For example, with a maximum of 2 and two active loops, the count stays at
        /// 2.
        /// </summary>
        public void AddLoop()
        {
            if (_numberOfLoops < _panelData.MaxNumberOfLoops)
            {
                _numberOfLoops = _numberOfLoops + 1;
            }

            CalculateTotalAverageQuiesCurrentLoad();
            CalculateTotalAverageAlarmCurrentLoad();
        }

        /// <summary>
        /// Shrinks by one, stopping at zero, where the loop sums contribute nothing. LoopItem
        /// objects stay in _loops, so a loop keeps its contents if the count grows again.
        /// </summary>
        public void RemoveLoop()
        {
            if (_numberOfLoops > 0)
            {
                _numberOfLoops = _numberOfLoops - 1;
            }
            CalculateTotalAverageQuiesCurrentLoad();
            CalculateTotalAverageAlarmCurrentLoad();
        }

        #endregion

        #region "Auxiliary Methods"
        /// <summary>
        /// Same update-or-add rule as AddEquipment, keyed by ItemCode.
        /// </summary>
        public void AddAuxiliary(AuxUIData aux)
        {
            AuxUIData temp;
            if (_auxiliaries.TryGetValue(aux.ItemCode, out temp))
            {
                temp.Quantity = aux.Quantity;
            }
            else
            {
                _auxiliaries.Add(aux.ItemCode, aux);
            }

            _auxUpdated = true;
            CalculateTotalAverageAlarmCurrentLoad();
            CalculateTotalAverageQuiesCurrentLoad();
        }

        /// <summary>
        /// Works as update-or-remove: the entry is dropped, and the passed object is put back when
        /// its Quantity is above zero. For example, an item with Quantity 3 replaces the stored
        /// entry with the passed object, while Quantity 0 deletes it. A code not already present is
        /// ignored.
        /// </summary>
        public void RemoveAuxiliary(AuxUIData aux)
        {
            if (_auxiliaries.ContainsKey(aux.ItemCode))
            {
                _auxiliaries.Remove(aux.ItemCode);
                if (aux.Quantity > 0)
                {
                    _auxiliaries.Add(aux.ItemCode, aux);
                }

                _auxUpdated = true;

                CalculateTotalAverageAlarmCurrentLoad();
                CalculateTotalAverageQuiesCurrentLoad();
            }

        }
        #endregion

        #region "Peripheral Methods"
        /// <summary>
        /// Same update-or-add rule as AddAuxiliary.
        /// </summary>
        public void AddPeripheral(PeriphUIData per)
        {
            PeriphUIData temp;
            if (_peripherals.TryGetValue(per.ItemCode, out temp))
            {

                temp.Quantity = per.Quantity;
            }
            else
            {
                _peripherals.Add(per.ItemCode, per);
            }

            _periphUpdated = true;
            CalculateTotalAverageAlarmCurrentLoad();
            CalculateTotalAverageQuiesCurrentLoad();
        }

        /// <summary>
        /// Same update-or-remove rule as RemoveAuxiliary.
        /// </summary>
        public void RemovePeripheral(PeriphUIData per)
        {
            if (_peripherals.ContainsKey(per.ItemCode))
            {
                _peripherals.Remove(per.ItemCode);
                if (per.Quantity > 0)
                {
                    _peripherals.Add(per.ItemCode, per);
                }

                _periphUpdated = true;
                CalculateTotalAverageAlarmCurrentLoad();
                CalculateTotalAverageQuiesCurrentLoad();
            }
        }
        #endregion

        #region Clone Panel Data
        /// <summary>
        /// Builds a new panel on the same FirePanel and services, then replays state through the
        /// public members so that every total is recomputed. The peripheral, auxiliary and
        /// equipment objects are added as they are, so both panels hold the same instances, and a
        /// Quantity update made through AddPeripheral, AddAuxiliary or AddEquipment on either panel
        /// is seen by both.
        /// </summary>
        public PanelItem Clone()
        {
            var clonedPanel = new PanelItem(_panelData, _settingsReader, 
                _loopCalculator, _calculator, _factoryService);

            foreach (var per in Peripherals.Values)
            {
                clonedPanel.AddPeripheral(per);
            }

            foreach (var aux in Auxiliaries.Values)
            {
                clonedPanel.AddAuxiliary(aux);
            }

            foreach (var equ in Equipments.Values)
            {
                clonedPanel.AddEquipment(equ);
            }

            // Steps one loop at a time because the NumberOfLoops setter moves by at most one per
            // assignment; a source with 3 loops takes two steps, 1 to 2 to 3. A source with zero
            // loops still leaves the clone at one.
            for (int i = 1; i < NumberOfLoops; i++)
            {
                clonedPanel.NumberOfLoops++;
            }

            clonedPanel.LibOne = LibOne;
            clonedPanel.LibTwo = LibTwo;
            clonedPanel.LibThree = LibThree;
            clonedPanel.LibFour = LibFour;
            // The LED count and blink colour setters push their values to every created loop of
            // the clone.
            clonedPanel.NumberOfLoopLEDs = NumberOfLoopLEDs;
            clonedPanel.BlinkColour = BlinkColour;
            clonedPanel.OnBoardSounderOneCurrent = OnBoardSounderOneCurrent;
            clonedPanel.OnBoardSounderTwoCurrent = OnBoardSounderTwoCurrent;
            clonedPanel.OnBoardSounderThreeCurrent = OnBoardSounderThreeCurrent;
            clonedPanel.OnBoardSounderFourCurrent = OnBoardSounderFourCurrent;

            return clonedPanel;
        }
        #endregion

        #endregion

        #region Private Methods

        #region Convert

        /// <summary>
        /// Converts the panel info to a PanelDisplay Data Structure
        /// </summary>
        /// <param name="panelInfo"> The panel information</param>
        /// <returns>A PanelDisplay type that has the panel info required by the UI</returns>
        public static PanelUIData ConvertToPanelDisplay(FirePanel panelInfo)
        {
            // Only display fields are carried over; no loop or load data is included.
            return new PanelUIData(panelInfo.ItemCode, panelInfo.PartNumber, panelInfo.Description,
                panelInfo.Details, panelInfo.Protocol, panelInfo.Image);
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Fills _loops with exactly eight entries in LoopID order, creating a LoopItem only when
        /// its position is below MaxNumberOfLoops and storing null otherwise, so index-based access
        /// stays in range. The count is zeroed because no loop is active until the constructor
        /// calls AddLoop.
        /// </summary>
        private void CreateLoops()
        {
            _numberOfLoops = 0;

            // Loop one is created even when MaxNumberOfLoops is zero.
            _loopOne = CreateLoop(LoopID.LoopOne);
            _loops.Add(_loopOne);

            _loopTwo = _panelData.MaxNumberOfLoops > 1 ? CreateLoop(LoopID.LoopTwo) : null;
            _loops.Add(_loopTwo);

            _loopThree = _panelData.MaxNumberOfLoops > 2 ? CreateLoop(LoopID.LoopThree) : null;
            _loops.Add(_loopThree);

            _loopFour = _panelData.MaxNumberOfLoops > 3 ? CreateLoop(LoopID.LoopFour) : null;
            _loops.Add(_loopFour);

            _loopFive = _panelData.MaxNumberOfLoops > 4 ? CreateLoop(LoopID.LoopFive) : null;
            _loops.Add(_loopFive);

            _loopSix = _panelData.MaxNumberOfLoops > 5 ? CreateLoop(LoopID.LoopSix) : null;
            _loops.Add(_loopSix);

            _loopSeven = _panelData.MaxNumberOfLoops > 6 ? CreateLoop(LoopID.LoopSeven) : null;
            _loops.Add(_loopSeven);

            _loopEight = _panelData.MaxNumberOfLoops > 7 ? CreateLoop(LoopID.LoopEight) : null;
            _loops.Add(_loopEight);
        }

        /// <summary>
        /// Subscribed to every created loop; each of the two loop total names triggers only its
        /// matching panel total. Loops beyond NumberOfLoops also raise these events, but they are
        /// left out of the sums.
        /// </summary>
        private void _loop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AlarmTotalAverageLoopCurrent")
            {
                CalculateTotalAverageAlarmCurrentLoad();
            }
            else if (e.PropertyName == "QuiesTotalAverageLoopCurrent")
            {
                CalculateTotalAverageQuiesCurrentLoad();
            }
        }

        /// <summary>
        /// Creates a loop using the cable type and temperature from settings,
        /// the panel's protocol, duty factors and address limits, and the first lib
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private LoopItem CreateLoop(LoopID id)
        {
            // "CLIP" in any letter case selects the CLIP protocol; any other string selects
            // Opal. A null Protocol throws here.
            var protocol = _panelData.Protocol.ToUpper() == "CLIP" ? Zaldedor.Tools.LBC.Calculations.Protocol.CLIP : Zaldedor.Tools.LBC.Calculations.Protocol.Opal;
            var cable = new Cable(_settingsReader.DefaultCableType);
            var cableTemperature = _settingsReader.DefaultCableTemperature;

            // Passes LibOne's current value; during construction no lib has been assigned yet, so
            // loops receive their libs later through the LibOne to LibFour setters.
            var loop = new LoopItem(id, LibOne, protocol, _panelData.DutyFactors,
                _panelData.MaxLoopAddresses, _panelData.MaxCLIPAddresses, cable, cableTemperature, _loopCalculator, _calculator, Model);

            // This subscription is what keeps the panel totals following edits made inside the
            // loop.
            loop.PropertyChanged += _loop_PropertyChanged;
            return loop;
        }



        #endregion

        #region Load Calculation Methods
        /// <summary>
        /// The panel's own quiescent figure is divided by 1000, the same scaling applied to each
        /// per-item sum. The helpers refresh only the parts whose flags are set, the active-loop
        /// sum is always recomputed, and the total comes last so it reads fresh parts. Example: 0.1
        /// panel, 0.05 auxiliary, 0.02 peripheral, 0 equipment and 0.3 loop give 0.47.
        /// </summary>
        private void CalculateTotalAverageQuiesCurrentLoad()
        {
            QuiesPanelCurrent = _panelData.IntrinisicPanelCurrentQuiescent_mA / 1000;
            CalculateAuxiliaryCurrents();
            CalculatePeripheralCurrents();
            CalculateExternalEquipmentCurrents();
            CalculateQuiesLoopCurrent();
            QuiesTotalAverageCurrent = QuiesPanelCurrent + QuiesAuxiliaryCurrent + QuiesPeripheralCurrent +
                                       QuiesExternalEquipmentCurrent + QuiesTotalLoopCurrent;
        }

        /// <summary>
        /// Mirrors the quiescent sequence and also adds TotalSounderCurrent, which is not
        /// recomputed here; code that changes sounder values must run
        /// CalculateTotalSounderCurrentAndPercentage before this.
        /// </summary>
        private void CalculateTotalAverageAlarmCurrentLoad()
        {
            AlarmPanelCurrent = _panelData.IntrinisicPanelCurrentAlarm_mA / 1000;
            CalculateAuxiliaryCurrents();
            CalculatePeripheralCurrents();
            CalculateExternalEquipmentCurrents();
            CalculateAlarmLoopCurrent();
            AlarmTotalAverageCurrent = AlarmPanelCurrent + AlarmAuxiliaryCurrent + AlarmPeripheralCurrent +
                                       AlarmExternalEquipmentCurrent + AlarmTotalLoopCurrent + TotalSounderCurrent;
        }

        /// <summary>
        /// Re-sums only when _auxUpdated is set, computes the quiescent and alarm parts in one pass
        /// and then clears the flag, so whichever total calculation runs first does the work. Each
        /// item contributes its current times Quantity, and an empty dictionary gives zero.
        /// Example: Iq 20 with Quantity 3 plus Iq 10 with Quantity 1 gives 70, stored as 0.07.
        /// </summary>
        private void CalculateAuxiliaryCurrents()
        {
            double alarm = 0;
            double quies = 0;

            if (_auxUpdated)
            {
                foreach (var aux in _auxiliaries.Values)
                {
                    quies += aux.Iq * aux.Quantity;
                    alarm += aux.Ia * aux.Quantity;
                }

                QuiesAuxiliaryCurrent = quies / 1000;
                AlarmAuxiliaryCurrent = alarm / 1000;

                QuiesAuxiliaryPercentage = CalculatePercentage(QuiesAuxiliaryCurrent, _panelData.MaxAuxOutCurrent);
                AlarmAuxiliaryPercentage = CalculatePercentage(AlarmAuxiliaryCurrent, _panelData.MaxAuxOutCurrent);

                _auxUpdated = false;
            }
        }

        /// <summary>
        /// Same flag pattern as the auxiliaries, without a percentage.
        /// </summary>
        private void CalculateExternalEquipmentCurrents()
        {
            double alarm = 0;
            double quies = 0;

            if (_equpUpdated)
            {
                foreach (var equ in _equipments.Values)
                {
                    quies += equ.Iq * equ.Quantity;
                    alarm += equ.Ia * equ.Quantity;
                }

                QuiesExternalEquipmentCurrent = quies / 1000;
                AlarmExternalEquipmentCurrent = alarm / 1000;

                _equpUpdated = false;
            }
        }

        /// <summary>
        /// Same flag pattern; no percentage is kept for peripherals.
        /// </summary>
        private void CalculatePeripheralCurrents()
        {
            double alarm = 0;
            double quies = 0;
            if (_periphUpdated)
            {
                foreach (var per in _peripherals.Values)
                {
                    quies += per.Iq * per.Quantity;
                    alarm += per.Ia * per.Quantity;
                }

                AlarmPeripheralCurrent = alarm / 1000;
                QuiesPeripheralCurrent = quies / 1000;

                _periphUpdated = false;
            }
        }

        /// <summary>
        /// Adds the quiescent current of the first NumberOfLoops loops in position order; for
        /// example, a count of 2 adds loops one and two only. The count never exceeds
        /// MaxNumberOfLoops, and every position below that holds a created loop, so these reads do
        /// not meet a null slot.
        /// </summary>
        private void CalculateQuiesLoopCurrent()
        {
            double loopCurrents = 0;
            if (NumberOfLoops > 0)
            {
                loopCurrents = loopCurrents + LoopOne.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 1)
            {
                loopCurrents = loopCurrents + LoopTwo.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 2)
            {
                loopCurrents = loopCurrents + LoopThree.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 3)
            {
                loopCurrents = loopCurrents + LoopFour.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 4)
            {
                loopCurrents = loopCurrents + LoopFive.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 5)
            {
                loopCurrents = loopCurrents + LoopSix.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 6)
            {
                loopCurrents = loopCurrents + LoopSeven.QuiesTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 7)
            {
                loopCurrents = loopCurrents + LoopEight.QuiesTotalAverageLoopCurrent;
            }

            QuiesTotalLoopCurrent = loopCurrents;
        }

        /// <summary>
        /// Same as the quiescent sum, using each active loop's alarm current.
        /// </summary>
        private void CalculateAlarmLoopCurrent()
        {
            double loopCurrents = 0;
            if (NumberOfLoops > 0)
            {
                loopCurrents = loopCurrents + LoopOne.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 1)
            {
                loopCurrents = loopCurrents + LoopTwo.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 2)
            {
                loopCurrents = loopCurrents + LoopThree.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 3)
            {
                loopCurrents = loopCurrents + LoopFour.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 4)
            {
                loopCurrents = loopCurrents + LoopFive.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 5)
            {
                loopCurrents = loopCurrents + LoopSix.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 6)
            {
                loopCurrents = loopCurrents + LoopSeven.AlarmTotalAverageLoopCurrent;
            }

            if (NumberOfLoops > 7)
            {
                loopCurrents = loopCurrents + LoopEight.AlarmTotalAverageLoopCurrent;
            }

            AlarmTotalLoopCurrent = loopCurrents;
        }

        /// <summary>
        /// The four raw values are summed and divided by 1000 to give TotalSounderCurrent in the
        /// unit of MaxSounderOutput; the limit check compares the raw sum with MaxSounderOutput
        /// times 1000, which is the same test. Example: 200 + 300 + 0 + 0 gives 0.5; with a maximum
        /// of 1 that is 50 percent and not over the limit.
        /// </summary>
        private void CalculateTotalSounderCurrentAndPercentage()
        {
            TotalSounderCurrent = (OnBoardSounderOneCurrent + OnBoardSounderTwoCurrent + OnBoardSounderThreeCurrent +
                                   OnBoardSounderFourCurrent)/1000;
            SounderCurrentPercentage = CalculatePercentage(TotalSounderCurrent, _panelData.MaxSounderOutput);
            SounderCurrentLimitExceeded = IsSounderCurrentTooHigh();
        }

        private bool IsSounderCurrentTooHigh()
        {
            return OnBoardSounderOneCurrent + OnBoardSounderTwoCurrent + OnBoardSounderThreeCurrent + OnBoardSounderFourCurrent >
                   _panelData.MaxSounderOutput*1000;
        }

        /// <summary>
        /// Models ID50, ID60 and their Opal variants start with 2 LEDs, all others with 10. Since
        /// the field already starts at 2, only the ten-LED case actually updates the loops and
        /// raises a notification.
        /// </summary>
        private void ConfigureInitialNumberLoopLEDsInAlarm()
        {
            var isPanelSingleLoop = Model == PanelModel.ID50 || Model == PanelModel.ID60 ||
                                    Model == PanelModel.ID50_Opal || Model == PanelModel.ID60_Opal;
            NumberOfLoopLEDs = isPanelSingleLoop ? 2 : 10;
        }
        #endregion

        #region Update Loop Changes
        /// <summary>
        /// Null slots are skipped, while inactive loops still receive the value.
        /// </summary>
        private void UpdateLoopLEDsOnLoops(int number)
        {
            foreach (var loop in _loops)
            {
                if (loop != null)
                {
                    loop.NumberOfLoopLEDs = number;
                }
            }
            CalculateTotalAverageAlarmCurrentLoad();
        }

        /// <summary>
        /// Only the quiescent total is recalculated after the colour changes.
        /// </summary>
        private void UpdateLoopBlinkColour()
        {
            foreach (var loop in _loops)
            {
                if (loop != null)
                {
                    loop.LedBlinkColour = _blinkColour;
                }
            }

            CalculateTotalAverageQuiesCurrentLoad();
        }

        #endregion

        #region Utility
        /// <summary>
        /// Rounds to a whole number using Math.Round's default midpoint-to-even rule, so 12.5
        /// becomes 12 and 13.5 becomes 14. A max of zero does not throw: a positive value gives
        /// Infinity and a zero value gives NaN. Each call writes a trace line.
        /// </summary>
        private double CalculatePercentage(double value, double max)
        {
            Trace.WriteLine("Calc percentage for : " + value + " when max is " + max);
            return Math.Round((value / max) * 100);
        }
        #endregion

        #endregion

        #region IsDirty

        /// <summary>
        /// Clears only the panel's own flag; loop flags are reset by ResetLoopItemDirtyFlag.
        /// </summary>
        public void ResetDirtyFlag()
        {
            IsDirty = false;
        }

        /// <summary>
        /// Calls Reset IsDirty on all Loops in panel
        /// </summary>
        public void ResetLoopItemDirtyFlag()
        {
            foreach (var loop in _loops)
            {
                if (loop != null)
                {
                    loop.ResetDirtyFlag();
                }
            }
        }

        /// <summary>
        /// Performs a check to see if any of the loops have changed from original values,
        /// if any change is found then the method returns true
        /// used when assessing if the panel has unsaved changes
        /// </summary>
        /// <returns></returns>
        public bool CheckLoopItemIsDirty()
        {
            // Returns true at the first dirty loop. Null slots are skipped, and inactive loops are
            // checked too.
            bool isDirty = false;
            foreach (var loop in _loops)
            {
                if (loop != null)
                {
                    isDirty = loop.IsDirty;
                    if (isDirty)
                        return isDirty;
                }
            }
            return isDirty;
        }

        #endregion
        public void HandleCultureChangeEvent()
        {
            // Re-raises Model so listeners re-read it; like every notification here, it also sets
            // IsDirty while a handler is attached.
            RaisePropertyChanged("Model");
        }

        #region "INotifyPropertyChanged"
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// IsDirty is set only when a handler is attached, so changes made before anyone
        /// subscribes, including all of those made in the constructor, do not mark the panel dirty.
        /// The method is public, so outside code can raise any name and mark the panel dirty the
        /// same way.
        /// </summary>
        public void RaisePropertyChanged(string name)
        {
            if(PropertyChanged!= null)
            {
                IsDirty = true;
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
