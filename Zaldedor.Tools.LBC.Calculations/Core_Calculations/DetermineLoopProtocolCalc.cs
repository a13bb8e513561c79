/*
 * Decides which protocol a loop runs. A forced CLIP poll wins, a single duty factor entry gives
 * its own protocol, and otherwise the CLIP address count is compared with the MaxCLIP limits of
 * the Opal entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zaldedor.Tools.LBC.Calculations.Core_Calculations
{
    internal class DetermineLoopProtocolCalc
    {
        public Protocol Calculate(List<DutyFactor> dfs, bool pollLoopAsCLIP, int numCLIP)
        {
            if (pollLoopAsCLIP)
                return Protocol.CLIP;

            if (dfs.Count() == 1 )
                return dfs[0].Protocol;


            bool clipRequired = false;

            // clipRequired is overwritten on each pass, so only the last Opal entry in list order
            // decides; with no Opal entries the result is Opal.
            foreach (var opalDF in dfs.Where(n => n.Protocol == Protocol.Opal).ToList())
            {
                // Strictly greater: 40 addresses against a MaxCLIP of 40 stays Opal, while 41
                // switches to CLIP.
                if (numCLIP > opalDF.MaxCLIP)
                    clipRequired = true;
                else
                    clipRequired = false;
            }


            if (clipRequired)
                return Protocol.CLIP;
            else
                return Protocol.Opal;
        }
    }
}
