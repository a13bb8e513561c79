/*
 * Exposes up to four onboard sounder currents and validates them for WPF bindings through
 * IDataErrorInfo. The indexer maps a property name to one sounder current and calls
 * ValidateOnBoardSounder, which checks the sign, the combined total of all four, and a per-sounder
 * cap chosen by the panel model given through PanelModelType. Every indexer call also updates
 * HasError. Setting MaxOnBoardSounders recomputes which sounders are enabled. The constructor
 * reads the font size from the running application's main window.
 */
using Designer.Properties;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.WPF.MVVM;
using System.ComponentModel;
using System.Windows;

namespace Designer.ViewModel
{
	class OnBoardSounderViewModel : ViewModelBase, IDataErrorInfo
	{
		#region Fields
		bool _hasError;
		int _maxOnboardSounders;
		double _sounderFourCurrent;
		bool _sounderFourEnabled;
		double _sounderOneCurrent;
		bool _sounderOneEnabled;
		double _sounderThreeCurrent;
		bool _sounderThreeEnabled;
		double _sounderTwoCurrent;
		bool _sounderTwoEnabled;
		double _fontSize;
		PanelModel _panelModel;
		#endregion // Fields

		#region IDataErrorInfo Members
		public string Error
		{
			// Only per-property errors from the indexer are reported; no object-level error is
			// ever given.
			get { return null; }
		}

		public string this[string columnName]
		{
			get
			{
				// A name that matches none of the four current properties leaves the result null,
				// which bindings treat as valid.
				string result = null;

				if (columnName == "SounderOneCurrent")
				{
					result = ValidateOnBoardSounder(SounderOneCurrent);
				}
				if (columnName == "SounderTwoCurrent")
				{
					result = ValidateOnBoardSounder(SounderTwoCurrent);
				}
				if (columnName == "SounderThreeCurrent")
				{
					result = ValidateOnBoardSounder(SounderThreeCurrent);
				}
				if (columnName == "SounderFourCurrent")
				{
					result = ValidateOnBoardSounder(SounderFourCurrent);
				}
				// HasError reflects only the most recently queried property, so a valid field
				// queried after an invalid one clears it.
				HasError = result != null;

				return result;
			}
		}

		string ValidateOnBoardSounder(double amount)
		{
			// The total includes the value being checked, so 400, 400, 300 and 0 give 1100 and
			// fail the total check although each is within its own cap.
			double total = SounderOneCurrent + SounderTwoCurrent + SounderThreeCurrent + SounderFourCurrent;

			// Checks run in order: sign, then total, then per-model cap, and the first failure's
			// message is returned.
			if (amount < 0)
			{
				return string.Format("{0} {1}", DisplayText.MustBeGreaterThan, "0");
			}

			if (total > 1000)
			{
				return string.Format("{0} {1}", DisplayText.TotalSccCurrent, "1000");
			}

			// Caps are 500 for ID50/ID60, 700 for the next group and 1000 for the last; a model
			// not listed gets only the total limit, e.g. ID60 with 600 fails with the 500 message.
			switch (_panelModel)
			{
				case PanelModel.ID50:
				case PanelModel.ID60:
					if (amount > 500)
					{
						return string.Format("{0} {1}", DisplayText.MustBeLessThanOrEqualTo, "500");
					}
					break;
				case PanelModel.ID2000:
				case PanelModel.ID3000:
				case PanelModel.ID50_Opal:
				case PanelModel.ID60_Opal:
					if (amount > 700)
					{
						return string.Format("{0} {1}", DisplayText.MustBeLessThanOrEqualTo, "700");
					}
					break;
				case PanelModel.ID3000_Opal:
				case PanelModel.Pearl:
				case PanelModel.FB2L:
				case PanelModel.XLS80e:
				case PanelModel.XLS80e_AP:
					if (amount > 1000)
					{
						return string.Format("{0} {1}", DisplayText.MustBeLessThanOrEqualTo, "1000");
					}
					break;
			}
			return null;
		}
		#endregion // IDataErrorInfo Members
	

		#region Public Properties
		/// <summary>
		/// Write-only; if never set, validation uses the enum's default value for the per-model
		/// cap.
		/// </summary>
		public PanelModel PanelModelType
		{
			set
			{
				_panelModel = value;
			}

		}
		public bool HasError
		{
			get
			{
				return _hasError;
			}

			set
			{
				if (_hasError == value)
					return;

				_hasError = value;
				RaisePropertyChangedEvent("HasError");
			}
		}

		public double SounderOneCurrent
		{
			get
			{
				return _sounderOneCurrent;
			}
			set
			{
				if (_sounderOneCurrent == value)
					return;

				_sounderOneCurrent = value;
				RaisePropertyChangedEvent("SounderOneCurrent");
			}
		}

		public double SounderTwoCurrent
		{
			get
			{
				return _sounderTwoCurrent;
			}
			set
			{
				if (_sounderTwoCurrent == value)
					return;

				_sounderTwoCurrent = value;
				RaisePropertyChangedEvent("SounderTwoCurrent");
			}
		}


		public double SounderThreeCurrent
		{
			get
			{
				return _sounderThreeCurrent;
			}
			set
			{
				if (_sounderThreeCurrent == value)
					return;

				_sounderThreeCurrent = value;
				RaisePropertyChangedEvent("SounderThreeCurrent");
			}
		}

		public double SounderFourCurrent
		{
			get
			{
				return _sounderFourCurrent;
			}
			set
			{
				if (_sounderFourCurrent == value)
					return;

				_sounderFourCurrent = value;
				RaisePropertyChangedEvent("SounderFourCurrent");
			}
		}

		public int MaxOnBoardSounders
		{
			get
			{
				return _maxOnboardSounders;
			}
			set
			{
				if (_maxOnboardSounders == value)
					return;

				_maxOnboardSounders = value;
				// Enabled flags are updated before MaxOnBoardSounders is announced, so listeners
				// reacting to it see consistent flags.
				UpdateSoundersEnabled();
				RaisePropertyChangedEvent("MaxOnBoardSounders");
			}
		}

		public bool SounderOneEnabled
		{
			get
			{
				return _sounderOneEnabled;
			}
			set
			{
				if (_sounderOneEnabled == value)
					return;

				_sounderOneEnabled = value;
				RaisePropertyChangedEvent("SounderOneEnabled");
			}
		}

		public bool SounderTwoEnabled
		{
			get
			{
				return _sounderTwoEnabled;
			}
			set
			{
				if (_sounderTwoEnabled == value)
					return;

				_sounderTwoEnabled = value;
				RaisePropertyChangedEvent("SounderTwoEnabled");
			}
		}

		public bool SounderThreeEnabled
		{
			get
			{
				return _sounderThreeEnabled;
			}
			set
			{
				if (_sounderThreeEnabled == value)
					return;

				_sounderThreeEnabled = value;
				RaisePropertyChangedEvent("SounderThreeEnabled");
			}
		}

		public bool SounderFourEnabled
		{
			get
			{
				return _sounderFourEnabled;
			}
			set
			{
				if (_sounderFourEnabled == value)
					return;

				_sounderFourEnabled = value;
				RaisePropertyChangedEvent("SounderFourEnabled");
			}
		}

		public double FontSize
		{
			get
			{
				return _fontSize;
			}
			set
			{
				if (_fontSize == value)
					return;

				_fontSize = value;
				RaisePropertyChangedEvent("FontSize");
			}
		}

		public OnBoardSounderViewModel()
		{
			// Needs Application.Current and its MainWindow to be non-null when this view model is
			// constructed.
			FontSize = Application.Current.MainWindow.FontSize;
		}
		#endregion // Public Properties

		#region Private Members
		/// <summary>
		/// Each flag turns on when the count exceeds its index: 2 enables one and two, 0 or less
		/// enables none, and 4 or more enables all four.
		/// </summary>
		void UpdateSoundersEnabled()
		{
			SounderOneEnabled = _maxOnboardSounders > 0;
			SounderTwoEnabled = _maxOnboardSounders > 1;
			SounderThreeEnabled = _maxOnboardSounders > 2;
			SounderFourEnabled = _maxOnboardSounders > 3;
		}
		#endregion // Private Members
	}
}
