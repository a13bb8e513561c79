using System.Collections.Generic;
using Designer.Model.Interfaces;

namespace Designer.Services.Interfaces
{
    public interface IFileLoaderService
    {
        /// <summary>
        /// This list is populated when loading a project from database
        /// </summary>
        List<string> UnLoadedDevices { get; }

        /// <summary>
        /// Message to store failure descriptions
        /// </summary>
        string FailMessage { get; }

        /// <summary>
        /// After Load, check UnLoadedDevices and FailMessage, which report what the call could not
        /// bring in.
        /// </summary>
        IConfiguration Load(string name, DBVersion version);
    }
}
