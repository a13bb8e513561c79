/*
 * Immutable record that ties a Protocol to its duty factor and the maximum CLIP count it supports.
 * DutyFactorCalc ranks lists of these by Factor and MaxCLIP. ToString renders the form "Protocol
 * (factor : maxCLIP)".
 */
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;
namespace Zaldedor.Tools.LBC.Calculations
{
	public class DutyFactor
	{
		#region Constructors
		public DutyFactor(Protocol protocol, double factor, int maxCLIP)
		{
			Protocol = protocol;
			Factor = factor;
			MaxCLIP = maxCLIP;
		}
		#endregion

		#region Properties
		public Protocol Protocol
		{
			get; private set;
		}

		public double Factor
		{
			get; private set;
		}

		public int MaxCLIP
		{
			get; private set;
		}

		#endregion

		#region Overrides
		public override string ToString()
		{
			return Protocol.ToString() + " (" + Factor.ToString() + " : " + MaxCLIP.ToString() + ") ";
		}
		#endregion
	}
}
