/*
 * Turns a List<Volume> into localized labels in the same order for a combo box's items; a null
 * value gives an empty list and ConvertBack returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Converters
{
	/// <summary>
	/// Converts the volume enum to a localized string for the combobox.
	/// </summary>
	public class VolumeToLocalizedVolume : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var localizedVolumes = new List<string>();
			if (value != null)
			{
				// The cast requires a List<Volume>; values other than Low, Med and High are
				// skipped, so the output can be shorter than the input.
				foreach (Volume volume in (List<Volume>)value)
				{
					switch (volume)
					{
						case Volume.Low:
							localizedVolumes.Add(DisplayText.LOW);
							break;
						case Volume.Med:
							localizedVolumes.Add(DisplayText.MED);
							break;
						case Volume.High:
							localizedVolumes.Add(DisplayText.HI);
							break;
					}
				}
			}

			return localizedVolumes;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
