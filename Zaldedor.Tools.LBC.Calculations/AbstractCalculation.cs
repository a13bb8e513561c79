/*
 * Base for the calculation classes: stores a result label and writes trace lines only once a
 * constructor has set that label.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
	abstract class AbstractCalculation
	{
		protected string _nameForResult =
				string.Empty;

		#region Protected Methods

		protected void Trace(string name, string message)
		{
			if (name == "")
			{ return; }

			System.Diagnostics.Trace.WriteLine(name + " " + message);
		}

		#endregion
	}
}
