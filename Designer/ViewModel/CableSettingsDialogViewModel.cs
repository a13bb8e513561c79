/*
 * Drives the cable settings dialog in one of two modes fixed by the constructor: edit the cable
 * type and temperature of a single loop, or edit the application-wide defaults in the settings
 * reader. Each property checks _saveToLoopSettings and reads or writes the chosen target directly,
 * so a change takes effect as soon as the bound value is set. Cable types travel to the view as
 * their EnumHelper string values and are mapped back to enum members on write.
 */
using Designer.Model;
using Designer.Services.Interfaces;

using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.WPF.MVVM;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.ViewModel 
{
    public class CableSettingsDialogViewModel : ViewModelBase 
    {
        #region Fields
        private bool _hasError;
        private double _fontSize;
        private LoopItem _loopSettings;

        /// <summary>
        /// Set once by the constructor; when true only _loopSettings is assigned, and when false
        /// only _appSettings is.
        /// </summary>
        private readonly bool _saveToLoopSettings;
        private readonly ISettingsReader _appSettings;
        #endregion

        #region Properties
        public bool HasError 
        {
            get { return _hasError; }
            set { _hasError = value; RaisePropertyChangedEvent( "HasError" ); }
        }


        public double FontSize 
        {
            get { return _fontSize; }
            set { _fontSize = value; RaisePropertyChangedEvent( "FontSize" ); }
        }


        public LoopItem LoopSettings
        { 
            get { return _loopSettings; }
            // The new value must be non-null, since HasError is read from it straight after; the
            // constructors assign the field directly, so HasError is not refreshed there.
            set
            {
                _loopSettings = value;
                HasError = LoopSettings.HasError;
            }
        }

        public string CableDialogHeader 
        {
            get 
            {
                if( !_saveToLoopSettings )
                    return Designer.Properties.DisplayText.CableSettingsDialog_Title_DefaultLoop;

                return Properties.DisplayText.CableSettingsDialog_Title_SingleLoop;
            }
        }


        public IEnumerable<string> CableTypes 
        {
            // Builds a new list on every read, one name per CableType member.
            get { return GetCableTypeNames(); }
        }


        public string CableType 
        {
            get
            {
                if( _saveToLoopSettings )
                    return EnumHelper.GetStringValue( LoopSettings.Cable.CableType );
                else
                    return EnumHelper.GetStringValue( _appSettings.DefaultCableType );          
            }
            set
            {
                // In loop mode the loop gets a new Cable built from the type instead of a change
                // to its existing one; a name that ConvertNameToCableType does not match throws
                // ArgumentException before anything is written.
                if( _saveToLoopSettings )
                    LoopSettings.Cable = new Cable( ConvertNameToCableType( value ) );
                else
                    _appSettings.DefaultCableType = ConvertNameToCableType( value );
            }
        }


        public double CableTemperature 
        {
            get 
            {
                if( _saveToLoopSettings )
                    return LoopSettings.Temperature;
                else
                    return _appSettings.DefaultCableTemperature;
            }
            set
            {
                if( _saveToLoopSettings )
                    LoopSettings.Temperature = value;
                else
                    _appSettings.DefaultCableTemperature = value;
            }
        }

        #endregion
         
        #region Constructors
        public CableSettingsDialogViewModel( double fontSize, ref LoopItem loopSettings )
        {
            _saveToLoopSettings = true;
            _loopSettings = loopSettings;
            FontSize = fontSize;
        }


        public CableSettingsDialogViewModel( double fontSize, ref ISettingsReader settingsProvider )
        {
            _saveToLoopSettings = false;
            _appSettings = settingsProvider;
            FontSize = fontSize;
        }
        #endregion

        #region Methods
        private IEnumerable<string> GetCableTypeNames() 
        {
            // Enum.GetValues lists the members in ascending order of their underlying values,
            // which sets the order of the returned names.
            return Enum.GetValues( typeof( Zaldedor.Tools.LBC.Common.CableType ) )
                .Cast<Zaldedor.Tools.LBC.Common.CableType>()
                .Select( cable => EnumHelper.GetStringValue( cable ) )
                .ToList();
        }


        private Zaldedor.Tools.LBC.Common.CableType ConvertNameToCableType( string name )
        {
            // Each name is compared with the string value of one known member, so the string of
            // Area15mm2 maps back to Area15mm2; the first match wins, only these five members can
            // be returned, and any other string throws.
            if( name == EnumHelper.GetStringValue( Zaldedor.Tools.LBC.Common.CableType.Area05mm2 ) )
                return Zaldedor.Tools.LBC.Common.CableType.Area05mm2;

            if( name == EnumHelper.GetStringValue( Zaldedor.Tools.LBC.Common.CableType.Area10mm2 ) )
                return Zaldedor.Tools.LBC.Common.CableType.Area10mm2;

            if( name == EnumHelper.GetStringValue( Zaldedor.Tools.LBC.Common.CableType.Area15mm2 ) )
                return Zaldedor.Tools.LBC.Common.CableType.Area15mm2;

            if ( name == EnumHelper.GetStringValue( Zaldedor.Tools.LBC.Common.CableType.Area20mm2 ) )
                return Zaldedor.Tools.LBC.Common.CableType.Area20mm2;

            if ( name == EnumHelper.GetStringValue( Zaldedor.Tools.LBC.Common.CableType.Area25mm2 ) )
                return Zaldedor.Tools.LBC.Common.CableType.Area25mm2;

            throw new ArgumentException( "invalid cable type name" );
        }
        #endregion
    }
}
