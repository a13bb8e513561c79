using System;
using System.ComponentModel;

namespace Designer.Model.Interfaces
{
    /// <summary>
    /// Public API for the main container <see cref="Configuration"/>
    /// considered to be a composition and is thus relevant for
    /// unit testing.
    /// </summary>
    public interface IConfiguration : INotifyPropertyChanged
    {
        string Name { get; set; }

        #region DB Check Flags
        
        /// <summary>
        /// The interface offers no setter, so ResetDirtyFlag is the only way it exposes to clear
        /// this flag.
        /// </summary>
        bool IsDirty { get; }

        bool RefreshPSUs { get; set; }

        bool RefreshLIBs { get; set; }

        bool RefreshBatteries { get; set; }

        bool RefreshDevices { get; set; }

        bool RefreshAux { get; set; }

        bool RefreshPeriph { get; set; }

        bool RefreshEqup { get; set; }
        
        #endregion

        #region Tone item

        int DefaultTone { get; set; }

        /// <summary>
        /// Read-only, unlike Tone and DefaultTone, so the implementation decides its value rather
        /// than callers.
        /// </summary>
        bool ToneChanged { get; }

        int Tone { get; set; }

        #endregion         

        PanelItem SelectedPanel { get; set; }

        PSUItem SelectedPsu { get; set; }

        BatteryItem Battery { get; set; }

        void Initialise(IConfiguration config);

        /// <summary>
        /// To initialise a New Database
        /// </summary>
        void New();

        /// <summary>
        /// Lets outside code raise change notifications by property name.
        /// </summary>
        void RaisePropertyChanged(string name);

        void ResetDirtyFlag();
    }
}
