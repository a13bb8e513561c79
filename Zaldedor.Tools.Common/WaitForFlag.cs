/*
 * Spins without sleeping until the referenced flag is true or the time limit passes. A flag that
 * was seen set is consumed by resetting it to false.
 */
using System;

namespace Zaldedor.Tools.Common
{
    public static class WaitForFlag
    {
        public static bool Wait(ref bool flag, int seconds)
        {
            bool expired = false;

            var startTime = DateTime.Now.Ticks;

            do
            {
                // With seconds = 2 the limit is 20,000,000 ticks. With zero, the loop ends after
                // one check unless the flag is already set.
                expired = ((DateTime.Now.Ticks - startTime) > TimeSpan.TicksPerSecond * seconds);

            } while (!expired && !flag);

            if (flag)
            {
                flag = false;
                return true;
            }


            return false;
        }
    }
}
