/*
 * Edits a derate coefficient in a dialog and reports its validity through IDataErrorInfo. WPF
 * queries the indexer for each bound property, and each query refreshes HasError from the result.
 */
using System.ComponentModel;
using System.Windows;
using Designer.Properties;
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
  internal class DerateDialogViewModel : ViewModelBase, IDataErrorInfo
  {
    private double _derate;
    private double _fontSize;
    private bool _hasError;

    public bool HasError
    {
      get { return _hasError; }
      set
      {
        _hasError = value;
        RaisePropertyChangedEvent( "HasError" );
      }
    }

    public double FontSize
    {
      get { return _fontSize; }
      set
      {
        _fontSize = value;
        RaisePropertyChangedEvent( "FontSize" );
      }
    }

    public double DeRateCoefficient
    {
      get { return _derate; }
      set
      {
        _derate = value;
        RaisePropertyChangedEvent( "DeRateCoefficient" );
      }
    }

    public DerateDialogViewModel()
    {
      // Matches the main window's font size, so Application.Current.MainWindow must be set when
      // the dialog is built.
      FontSize = Application.Current.MainWindow.FontSize;
    }

    #region Implementation of IDataErrorInfo

    public string Error
    {
	  get { return null; }
    }
    public string this[string columnName]
    {
      get
      {
		string errMsg = null;

	    // Any other property name yields no message and sets HasError to false.
	    if(columnName == "DeRateCoefficient")
	    {
		    errMsg = ValidateDerateCoefficient(DeRateCoefficient);
	    }

	    HasError = errMsg != null;
		return errMsg;
      }
    }
    #endregion    
    #region Validation code

    private string ValidateDerateCoefficient(double value)
    {
      // The accepted range is 0 to 9.99 inclusive: -0.5 returns the first message, 10 returns the
      // second, and 5 returns null.
      if (value < 0)
      {
        return DisplayText.MustBeGreaterThanZero;
      }
      if (value > 9.99)
      {
        return DisplayText.MustBeLessThan100;
      }
      return null;  //no errors
    }


    #endregion
  }
}
