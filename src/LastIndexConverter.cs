using System;
using System.Windows.Data;
using System.Globalization;

namespace STA2
{
	/// <summary>
	/// Turns a count of items into the index of the last one, so a slider never goes past it.
	/// </summary>
	public class LastIndexConverter: IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A count of 5 gives 4.0 and a count of 0 gives -1.0. A value that is not an int gives
			// 0.0.
			return value is int ? (double)((int)value - 1) : 0.0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
