/*
 * Exposes application settings. Risk, tone, temperature, LED currents, caution threshold and cable
 * area are read-only. Market, language, device order, cable defaults and the number of remembered
 * projects can all be set.
 */
using System.Collections.Generic;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Enums;


namespace Designer.Services.Interfaces
{
    public interface ISettingsReader
    {
        int Risk { get; }

        int DefaultTone { get; }

        int Temperature { get; }

        double LEDCurrent { get; }

        double LEDCurrentCLIP { get; }

        int CautionThreshold { get; }

        double CableCSA { get; }

        Market Market { get; set; }

        Language Language { get; set; }

        string DeviceOrder { get; set; }

        CableType DefaultCableType { get; set; }

        double DefaultCableTemperature { get; set; }

        int NumberOfProjectsToRemember { get; set; }

        List<ProjectsOpened> LastUsedProjects { get; }

        /// <summary>
        /// LastUsedProjects has no setter. These two methods take a project name together with a
        /// database location.
        /// </summary>
        void AddProjectToListOfProjects(string projectName, string databaseLocation);

        void RemoveProjectFromListOfProjects(string projectName, string databaseLocation);
    }
}
