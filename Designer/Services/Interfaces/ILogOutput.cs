/*
 * Single-method sink that receives log text as one string per call.
 */
namespace Designer.Services.Interfaces
{
    public interface ILogOutput
    {
        void Log(string output);
    }
}
