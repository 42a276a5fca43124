/*
 * Sets en-US as both the UI culture and the formatting culture of the thread that constructs the
 * application object.
 */
using System.Globalization;
using System.Threading;
using System.Windows;

namespace STA2
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public App()
		{
			CultureInfo culture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");
			Thread.CurrentThread.CurrentUICulture = culture;
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}
}
