/*
 * A font dialog for a family, style, weight and size. The constructor fills the lists.
 * SetPropertiesFromObject selects the current font of a dependency object, and
 * ApplyPropertiesToObject writes the choices back to it. OnOk parses the size box into _fontSize,
 * so ApplyPropertiesToObject needs a successful OnOk first, because until then _fontSize holds 0.
 * Stretch has no list: it is copied from the object and handed back unchanged.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FontChooser
{
	/// <summary>
	/// Picks a font family, style, weight and size, previewing PreviewSampleText in it.
	/// </summary>
	public partial class FontChooser : Window
	{
		double _fontSize;
		FontStretch _fontStretch;

		public FontChooser()
		{
			InitializeComponent();

			// The list is sorted by Source, so families appear alphabetically by name, which
			// SetPropertiesFromObject also matches on.
			FamilyList.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
			StyleList.ItemsSource = new FontStyle[] { FontStyles.Normal, FontStyles.Italic, FontStyles.Oblique };
			WeightList.ItemsSource = new FontWeight[]
			{
				FontWeights.Thin, FontWeights.ExtraLight, FontWeights.Light, FontWeights.Normal, FontWeights.Medium,
				FontWeights.SemiBold, FontWeights.Bold, FontWeights.ExtraBold, FontWeights.Black
			};
			SizeBox.ItemsSource = new double[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 72 };
		}

		public string PreviewSampleText
		{
			get { return Preview.Text; }
			set { Preview.Text = value; }
		}

		public void SetPropertiesFromObject(DependencyObject obj)
		{
			var family = (FontFamily)obj.GetValue(TextElement.FontFamilyProperty);

			// The family is matched by Source rather than by reference, because the object's
			// FontFamily need not be one of the listed instances. With no match, nothing is
			// selected.
			FamilyList.SelectedItem = FamilyList.Items.Cast<FontFamily>().FirstOrDefault(f => f.Source == family.Source);
			FamilyList.ScrollIntoView(FamilyList.SelectedItem);
			// Style and weight are selected by value equality with the listed items, so a weight
			// not in WeightList, such as 350, leaves nothing selected.
			StyleList.SelectedItem = obj.GetValue(TextElement.FontStyleProperty);
			WeightList.SelectedItem = obj.GetValue(TextElement.FontWeightProperty);
			// ToString uses the current culture, the same culture that the TryParse in OnOk reads
			// back with.
			SizeBox.Text = obj.GetValue(TextElement.FontSizeProperty).ToString();
			_fontStretch = (FontStretch)obj.GetValue(TextElement.FontStretchProperty);
			Preview.FontStretch = _fontStretch;
		}

		public void ApplyPropertiesToObject(DependencyObject obj)
		{
			// A null selection is skipped, so a family, style or weight that was not found in the
			// lists leaves the object's own value in place.
			if (FamilyList.SelectedItem != null)
				obj.SetValue(TextElement.FontFamilyProperty, FamilyList.SelectedItem);

			if (StyleList.SelectedItem != null)
				obj.SetValue(TextElement.FontStyleProperty, StyleList.SelectedItem);

			if (WeightList.SelectedItem != null)
				obj.SetValue(TextElement.FontWeightProperty, WeightList.SelectedItem);

			obj.SetValue(TextElement.FontStretchProperty, _fontStretch);
			obj.SetValue(TextElement.FontSizeProperty, _fontSize);
		}

		void OnOk(object sender, RoutedEventArgs e)
		{
			// For example, "14" sets _fontSize to 14, and setting DialogResult ends ShowDialog
			// with true. Text such as "0" or "abc" keeps the dialog open and refocuses SizeBox.
			if (double.TryParse(SizeBox.Text, out _fontSize) && _fontSize > 0)
				DialogResult = true;
			else
				SizeBox.Focus();
		}
	}
}
