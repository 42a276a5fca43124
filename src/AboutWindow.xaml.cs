/*
 * Shows the about dialog and fills VersionText with the executing assembly's version once
 * InitializeComponent has created it.
 */
using System.Reflection;
using System.Windows;

namespace STA2
{
	/// <summary>
	/// Interaction logic for AboutWindow.xaml
	/// </summary>
	public partial class AboutWindow : Window
	{
		public AboutWindow()
		{
			InitializeComponent();
			VersionText.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
		}
	}
}
