/*
 * Contract for removing a saved project by name and database version, returning a bool.
 */
using Designer.Model.Interfaces;

namespace Designer.Services.Interfaces
{
    public interface IFileRemoveService
    {
        bool Remove(string name, DBVersion version);
    }
}
