/*
 * Holds the bindable state of a loop LED dialog (a LED count, a PanelModel and a font size); each
 * setter stores its value and raises PropertyChanged with the property's name so WPF bindings
 * refresh.
 */
using System.ComponentModel;
using System.Windows;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Designer.ViewModel
{
    internal class LoopLEDsDialogViewModel : INotifyPropertyChanged
    {
        #region Properties
        private double _fontSize;
        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public int NumberOfLoopLEDs
        {
            get { return _numberLoopLEDs; }
            set
            {
                _numberLoopLEDs = value;
                RaisePropertyChanged("NumberOfLoopLEDs");
            }
        }
        private int _numberLoopLEDs;
        public PanelModel PanelModel
        {
            get { return _panelModel; }
            set
            {
                _panelModel = value;
                RaisePropertyChanged("PanelModel");
            }
        }
        private PanelModel _panelModel;

        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                RaisePropertyChanged("FontSize");
            }
        }


        #endregion

        public LoopLEDsDialogViewModel()
        {
            // Copies the main window's font size once, so a main window must exist at
            // construction, and later changes to it are not followed.
            FontSize = Application.Current.MainWindow.FontSize;
        }

        public event PropertyChangedEventHandler PropertyChanged;
		private void RaisePropertyChanged(string name)
		{
			// With no subscribers the event is null and nothing is raised.
			if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
    }
}
