/*
 * Binding converter that turns a TimeSpan into its default string form, such as 00:01:05.5000000,
 * and returns UnsetValue for any other value; converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace STA2
{
	public class TimeSpanCustomFormatConverter: IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result;

			if (value is TimeSpan)
			{
				TimeSpan ts = (TimeSpan)value;

				result = string.Format("{0}", ts);
			}
			else
				result = DependencyProperty.UnsetValue;

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
