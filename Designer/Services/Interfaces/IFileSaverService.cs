/*
 * Saving contract that takes a remove service along with the name and configuration.
 */
using Designer.Model.Interfaces;

namespace Designer.Services.Interfaces
{
    public interface IFileSaverService
    {
        void Save(IFileRemoveService removeService, string name, IConfiguration config);
    }
}
