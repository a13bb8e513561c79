/*
 * Implements ILBCalculatorService as a thin facade. Each method creates a fresh calculator and
 * forwards its arguments, so no state carries between calls. Calculators are built with their
 * parameterless constructors, which leave the result label empty, so traces keyed on that label
 * are skipped. Temperature conversions are computed inline.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;

namespace Zaldedor.Tools.LBC.Calculations
{
	public class LBCCalculations : ILBCalculatorService
	{
		#region Constructors
		public LBCCalculations()
		{
		}
		#endregion

		#region ILBCalculatorService Members

		/// <summary>
		/// Risk is a percentage: 0 returns worst, 100 returns typical, and values in between
		/// interpolate linearly.
		/// </summary>
		public double GetTolerance(int risk, double typical, double worst)
		{
			var calc = new DeviceToleranceCalc();
			return calc.Calculate(risk, typical, worst);
		}

		public double GetDistribution(int risk)
		{
			var calc = new DistributionCalc();
			return calc.Calculate(risk);
		}

		/// <summary>
		/// At 20 °C this returns the copper base of 1.68e-08, and the value rises 0.393% per degree
		/// above that.
		/// </summary>
		public double Resistivity(double operatingTemperature)
		{
			var calc = new Resistivity();
			return calc.Calculate(operatingTemperature);
		}

		public double DriveVoltage(double supplyVoltage, double libVoltage, double libResistance, double peakCurrent, double minEOLV)
		{
			var calc = new DriveVoltage();
			return calc.Calculate(supplyVoltage, libVoltage, libResistance, peakCurrent, minEOLV);
		}

		/// <summary>
		/// With sft the result is 0.5 + distribution × 0.5; otherwise it is 2 + distribution × 2,
		/// so distribution 0.5 gives 3.
		/// </summary>
		public double DriveFactor(double distribution, bool sft)
		{
			var calc = new DriveFactor();
			return calc.Calculate(distribution, sft);
		}
		

		/// <summary>
		/// The loop resistance is passed as rCable; limited reports whether the computed length
		/// exceeded MaxLForComms and was capped to it.
		/// </summary>
		public double LengthForResistance(LengthForResistanceArguments args, out bool limited)
		{
			var calc = new CableLength();
			return calc.Calculate(args.Resistivity, args.CSA, args.LoopResistance, args.MaxLForComms, out limited);
		}

		/// <summary>
		/// Uses the single-formula CableResistance path, not the segment-based no-booster or
		/// booster classes.
		/// </summary>
		public double LoopResistance(LoopResistanceArguments args)
		{
			var calc = new CableResistance();
			return calc.Calculate(args);
		}

		/// <summary>
		/// 20 °C gives 20 × 1.8 + 32 = 68.
		/// </summary>
		public double CelsiusToFarenheit(double celsius)
		{
			return ((celsius * 1.8) + 32);
		}

		public double FarenheitToCelsius(double farenheit)
		{
			// Writing 5.0 / 9.0 keeps the division in floating point; 68 °F gives 20.
			return ((5.0 / 9.0) * (farenheit - 32));
		}

		public int CalculateMaxLoopLength(LoopLengthEstimationArgs args, out bool lengthLimited, out bool DFLimited, out bool DDLimited)
		{
			var calc = new LoopLengthEstimationCalc();
			return calc.Calculate(args, out lengthLimited, out DFLimited, out DDLimited);
		}

		/// <summary>
		/// DFLimited is false for a single duty factor and true whenever pollLoopAsCLIP picks the
		/// lowest factor.
		/// </summary>
		public double CalculateOpalDF(List<DutyFactor> dutyfactors, bool pollLoopAsCLIP, int numCLIP, out bool DFLimited)
		{
			var calc = new DutyFactorCalc();
			return calc.Calculate(dutyfactors, pollLoopAsCLIP, numCLIP, out DFLimited);
		}

		public bool CheckEn54IsolatorCover(int numDevices, int numRelayIsol, int numFETIsol)
		{
			var calc = new En54IsolatorCoverCalc();
			return calc.Calculate(numDevices, numRelayIsol, numFETIsol);
		}

		/// <summary>
		/// The alarm term is doubled inside MinRequiredBatterySize, so pass the plain alarm draw
		/// here.
		/// </summary>
		public double GetMinRequiredBatterySize(double derate, double quiesDraw, double quiesHours, double alarmDraw, double alarmHours)
		{
			var calc = new MinRequiredBatterySize();
			return calc.Calculate(derate, quiesDraw, quiesHours, alarmDraw, alarmHours);
		}

        public double CalculateRequiredBatteryCapacity(double totalAlarmCurrentDrawFromBattery, double totalQuiesCurrentDrawFromBattery, double battery20DeratingCoefficient, double batteryAgeDeratingCoefficient, double quiesBackUpHours, double alarmBackUpHours)
        {
            return 0.0;
        }

        public double CalculatePSUCurrentConversionEfficiency(double totalCurrent, double I1, double kpce1, double I2, double kpce2, double I3, double kpce3)
        {
            return 0.0;
        }
        #endregion
	}
}
