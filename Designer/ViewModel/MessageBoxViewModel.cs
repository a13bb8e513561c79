/*
 * Holds the display state for a message box: body text, font size, captions for submit, cancel and
 * an optional third button, and flags for OK/Cancel mode and the third button. Each property
 * setter ignores a value equal to the current one and otherwise stores it and raises a
 * property-changed notification with the property's name, so bound views refresh only on real
 * changes.
 */
using Designer.Model;
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
	public class MessageBoxViewModel : ViewModelBase
	{
		#region Fields
		string _cancelButtonContent;
		double _fontSize;
		bool _okCancel;
		string _submitButtonContent;
		string _text;
		bool _thirdButton;
		string _thirdButtonContent;
		#endregion

		
		#region Public Properties
		public bool OKCancel
		{
			get
			{
				return _okCancel;
			}
			set
			{
				// Returning early on an equal value avoids a redundant notification and any
				// re-render it would trigger in bound controls.
				if (_okCancel == value)
					return;

				_okCancel = value;
				RaisePropertyChangedEvent("OKCancel");
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text == value)
					return;

				_text = value;
				RaisePropertyChangedEvent("Text");
			}
		}

		public bool ShowThirdButton
		{
			get
			{
				return _thirdButton;
			}
			set
			{
				if (_thirdButton == value)
					return;

				_thirdButton = value;
				RaisePropertyChangedEvent("ShowThirdButton");
			}
		}

		public string SubmitButtonContent
		{
			get
			{
				return _submitButtonContent;
			}
			set
			{
				if (_submitButtonContent == value)
					return;

				_submitButtonContent = value;
				RaisePropertyChangedEvent("SubmitButtonContent");
			}
		}


		public string CancelButtonContent
		{
			get
			{
				return _cancelButtonContent;
			}
			set
			{
				if (_cancelButtonContent == value)
					return;

				_cancelButtonContent = value;
				RaisePropertyChangedEvent("CancelButtonContent");
			}
		}


		public string ThirdButtonContent
		{
			get
			{
				return _thirdButtonContent;
			}
			set
			{
				if (_thirdButtonContent == value)
					return;

				_thirdButtonContent = value;
				RaisePropertyChangedEvent("ThirdButtonContent");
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


		/// <summary>
		/// This is a plain auto-property with no change notification, so a binding reading it will
		/// not see later assignments.
		/// </summary>
		public DialogAction DialogAction { get; set; }
		#endregion // Public Properties
	}
}
