/*
 * Computes LoopLengths for a loop item, while AssignNewConfig supplies a configuration separately
 * from each call.
 */
using Designer.Model;
using Designer.Model.Interfaces;

namespace Designer.Services.Interfaces
{
    public interface ILoopCalculator
    {
        LoopLengths CalculateLengths(LoopItem loop);

        void AssignNewConfig(IConfiguration config);
    }
}
