using System.Collections.Generic;
using System.Linq;

namespace Zaldedor.Tools.LBC.Calculations
{
	/// <summary>
	/// Class to calcilate the duty factor for a given number of protocols
	/// used based on one or more protocols and optionally treating the protocol as a clip
	/// </summary>
	class DutyFactorCalc : AbstractCalculation
	{
		#region Constructors

		public DutyFactorCalc() { }

		public DutyFactorCalc(string nameForResult)
		{
			_nameForResult = nameForResult + " = ";
		}

		#endregion

		#region Public Methods

		public double Calculate(List<DutyFactor> dutyfactors, bool pollLoopAsCLIP, int numCLIP, out bool DFLimited)
		{
			// A single protocol is used as it is and is never marked limited. An empty list throws
			// at the OrderBy below.
			if (dutyfactors.Count == 1)
			{
				DFLimited = false;
				return dutyfactors[0].Factor;
			}

			if (pollLoopAsCLIP)
			{
				DFLimited = true;
				// Polling as a CLIP takes the lowest factor and always reports it as limited.
				return dutyfactors.OrderBy(n => n.Factor).ToList()[0].Factor;
			}

			double CLIPDF = 0;
			double chosenDF = 0;

			IOrderedEnumerable<DutyFactor> orderedDutyFactorsByMaxCLIP = dutyfactors.OrderByDescending(n => n.MaxCLIP);

			if (orderedDutyFactorsByMaxCLIP.ToList().Count > 0)
			{
				// CLIPDF is the factor of the protocol with the lowest MaxCLIP.
				CLIPDF = orderedDutyFactorsByMaxCLIP.ToList()[orderedDutyFactorsByMaxCLIP.Count() - 1].Factor;

				// Of the protocols that allow numCLIP devices, the highest factor is chosen. If
				// none qualifies, the one with the largest MaxCLIP is used.
				var chosenDFs = (from n in orderedDutyFactorsByMaxCLIP where n.MaxCLIP >= numCLIP orderby n.Factor descending select n);
				if (chosenDFs.ToList().Count != 0)
				{
					chosenDF = chosenDFs.ToList()[0].Factor;
				}
				else
				{
					chosenDF = orderedDutyFactorsByMaxCLIP.ToList()[0].Factor;
				}
			}

			// Limited when the chosen factor falls below the factor of the lowest-MaxCLIP
			// protocol.
			DFLimited = chosenDF < CLIPDF ? true : false;
			return chosenDF;
		}
		#endregion
	}
}
