/*
 * Converts a control's font to one pipe-separated string and back again. The size is written and
 * read with the invariant culture. Style, weight and stretch round-trip through their ToString
 * names and WPF's converters, and the family goes last.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace STA2
{
	/// <summary>
	/// Keeps a control's font as one culture-independent string:
	/// size|style|weight|stretch|family
	/// </summary>
	public static class FontSettingsHelper
	{
		public static string GetElementFontSettings(Control element)
		{
			return string.Join("|",
				element.FontSize.ToString(CultureInfo.InvariantCulture),
				element.FontStyle.ToString(),
				element.FontWeight.ToString(),
				element.FontStretch.ToString(),
				element.FontFamily.Source);
		}

		public static void SetElementFontSettings(Control element, string settings)
		{
			// The limit of 5 keeps any '|' in the family name inside the last part, so
			// "12|Normal|Bold|Normal|A|B" gives the family "A|B". With fewer than five parts,
			// indexing throws at the first missing part.
			string[] parts = settings.Split(new char[] { '|' }, 5);

			element.FontSize = double.Parse(parts[0], CultureInfo.InvariantCulture);
			element.FontStyle = (FontStyle)new FontStyleConverter().ConvertFromInvariantString(parts[1]);
			element.FontWeight = (FontWeight)new FontWeightConverter().ConvertFromInvariantString(parts[2]);
			element.FontStretch = (FontStretch)new FontStretchConverter().ConvertFromInvariantString(parts[3]);
			element.FontFamily = new FontFamily(parts[4]);
		}
	}
}
