/*
 * Exposes application settings through ISettingsReader, mostly by reading and writing
 * Settings.Default, and keeps the list of recently opened projects. Market and Language live only
 * in memory. DefaultCableType and DefaultCableTemperature save at once when set, while the
 * DeviceOrder and NumberOfProjectsToRemember setters do not save. The recent list is held as a
 * JSON string in one setting via ServiceStack.Text, and it is rebuilt, serialised and saved after
 * each add or remove.
 */
using System.Collections.Generic;
using System.Linq;
using Designer.Model;
using Designer.Properties;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.Enums;
using ServiceStack.Text;

namespace Designer.Services
{
    public class SettingsReader : ISettingsReader
    {
        #region Private variables
        /// <summary>
        /// Market and Language are held only in these fields and are never written to
        /// Settings.Default.
        /// </summary>
        private Market _market;
        private Language _language;
        /// <summary>
        /// Starts empty so that LastUsedProjects has a list when no setting is stored.
        /// </summary>
        private List<ProjectsOpened> _lastUsedProjects = new List<ProjectsOpened>();
        #endregion
        #region Properties
        public Market Market
        {
            get { return _market; }
            set { _market = value; }
        }
        public Language Language
        {
            get { return _language; }
            set { _language = value; }
        }
        public string DeviceOrder
        {
            get { return Settings.Default.DeviceOrder; }
            set { Settings.Default.DeviceOrder = value; }
        }
        public int Risk
        {
            get { return Settings.Default.Risk; }
        }
        public int DefaultTone
        {
            get { return Settings.Default.DefaultTone; }
        }
        public int Temperature
        {
            get { return Settings.Default.Temperature; }
        }
        public double LEDCurrent
        {
            get { return Settings.Default.LedCurrent; }
        }
        public double LEDCurrentCLIP
        {
            get { return Settings.Default.LedCurrentCLIP; }
        }
        public int CautionThreshold
        {
            get { return Settings.Default.CautionThreshold; }
        }
        public double CableCSA
        {
            get { return Settings.Default.CableCSA; }
        }
        public string PreviousLocation
        {
            get { return Settings.Default.PreviousLocation; }
        }
        public CableType DefaultCableType
        {
            // Stored as an int and cast back to the enum, so any stored number casts, even one
            // that no CableType member has.
            get { return (CableType)Settings.Default.DefaultCableType; }
            set
            {
                Settings.Default.DefaultCableType = (int)value;
                Settings.Default.Save();
            }
        }

        public double DefaultCableTemperature
        {
            get { return Settings.Default.DefaultCableTemperature; }
            set
            {
                Settings.Default.DefaultCableTemperature = value;
                Settings.Default.Save();
            }

        }

        /// <summary>
        /// Bounds how many older entries survive each add or remove. With 0, an add keeps only the
        /// new project and a remove empties the list.
        /// </summary>
        public int NumberOfProjectsToRemember
        {
            get { return Settings.Default.NumberOfProjectsToRemember; }
            set { Settings.Default.NumberOfProjectsToRemember = value; }
        }

        public List<ProjectsOpened> LastUsedProjects
        {
            // Returns the live list. Add and remove replace it with a new list, so a reference
            // taken earlier goes stale after either call.
            get { return _lastUsedProjects; }
        }

        #endregion

        /// <summary>
        /// The recent list is loaded once here; after that the in-memory list is the source and
        /// every change writes it back.
        /// </summary>
        public SettingsReader()
        {
            LoadLastUsedProjectsList();
        }

        private void LoadLastUsedProjectsList()
        {
            var projects = Settings.Default.LastOpenedProjects;
            // With nothing stored, the empty list set at field initialisation stays.
            if (string.IsNullOrEmpty(projects))
                return;
            // The deserialised list replaces the empty one, including each entry's stored Order.
            _lastUsedProjects = JsonSerializer.DeserializeFromString<List<ProjectsOpened>>(projects);
        }
        public void AddProjectToListOfProjects(string projectName, string databaseLocation)
        {
            // The project goes to the front with order 0; an existing entry with the same name and
            // location is removed first so it appears only once.
            var project = new ProjectsOpened {Order = 0, ProjectName = projectName, DatabaseLocation = databaseLocation};
            // Only the first matching entry is removed.
            if (_lastUsedProjects.Any(x => x.ProjectName == projectName &&
                                           x.DatabaseLocation == databaseLocation))
            {
                _lastUsedProjects.Remove(_lastUsedProjects.First(x => x.ProjectName == projectName &&
                                                                      x.DatabaseLocation == databaseLocation));
            }
            var projectsList = new List<ProjectsOpened>{project};
            // Up to NumberOfProjectsToRemember older entries follow the new one and are renumbered
            // from 1, so the list can hold one more than that setting. If it is 3 and 5 are
            // stored, the result holds the new project plus the first 3 older ones.
            for (var i = 0; i < NumberOfProjectsToRemember; i++)
            {
                if(i>=_lastUsedProjects.Count)
                    break;
                var item = _lastUsedProjects[i];
                // Order is changed on the same objects that were in the old list.
                item.Order = i+1;
                projectsList.Add(item);
            } 
            _lastUsedProjects = projectsList;
            // The whole list is serialised and saved each time, so the stored setting always
            // matches memory after an add.
            Settings.Default.LastOpenedProjects = JsonSerializer.SerializeToString(LastUsedProjects);
            Settings.Default.Save();
        }
        /// <summary>
        /// If no entry matches, the list is still renumbered, trimmed and saved. Example: with a
        /// limit of 3, removing the second of four entries leaves three, numbered 0, 1 and 2.
        /// </summary>
        public void RemoveProjectFromListOfProjects(string projectName, string databaseLocation)
        {
            if (_lastUsedProjects.Any(x => x.ProjectName == projectName &&
                                           x.DatabaseLocation == databaseLocation))
            {
                _lastUsedProjects.Remove(_lastUsedProjects.First(x => x.ProjectName == projectName &&
                                                                      x.DatabaseLocation == databaseLocation));
            }
            var projectsList = new List<ProjectsOpened>();
            // Here the remaining entries are renumbered from 0 and cut to
            // NumberOfProjectsToRemember.
            for (var i = 0; i < NumberOfProjectsToRemember; i++)
            {
                if (i >= _lastUsedProjects.Count)
                    break;
                var item = _lastUsedProjects[i];
                item.Order = i;
                projectsList.Add(item);
            }
            _lastUsedProjects = projectsList;
            Settings.Default.LastOpenedProjects = JsonSerializer.SerializeToString(LastUsedProjects);
            Settings.Default.Save();
        }
    }
}
