/*
 * Holds the current and proposed name of a loop for a rename dialog, raising a property-change
 * notification on each set so bound fields refresh.
 */
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
	class ChangeLoopNameViewModel : ViewModelBase
	{
		private string _currentName;
		private string _newName;

		public string NewName
		{
			get { return _newName; }
			set
			{
				_newName = value;
				RaisePropertyChangedEvent("NewName");
			}
		}

		public string CurrentName
		{
			get { return _currentName; }
			set
			{
				_currentName = value;
				RaisePropertyChangedEvent("CurrentName");
			}
		}
	}
}
