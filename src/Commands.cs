/*
 * Declares the application's routed UI commands as shared static instances, each with display
 * text, a name and, for most of them, a keyboard shortcut. Windows bind these commands to their
 * own handlers, and WPF routing raises them from menus, buttons or the listed key gestures.
 */
using System.Windows.Input;

namespace STA2
{
	public static class Cmd
	{
		public static readonly RoutedUICommand OpenVideo =
			new RoutedUICommand(
				"Open Video", "OpenVideo", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.V, ModifierKeys.Control) }
			);

		public static readonly RoutedUICommand OpenTranslated =
			new RoutedUICommand(
				"Open Translated", "OpenTranslated", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.T, ModifierKeys.Control) }
			);

		/// <summary>
		/// Has no input gesture, so it runs only from elements that reference the command.
		/// </summary>
		public static readonly RoutedUICommand ChooseFont =
			new RoutedUICommand("Choose Font", "ChoseFont", typeof(Cmd));

		/// <summary>
		/// The four navigation commands share the Alt modifier: Home, Right, Left and End map to
		/// first, next, previous and last.
		/// </summary>
		public static readonly RoutedUICommand First =
			new RoutedUICommand(
				"First", "First", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.Home, ModifierKeys.Alt) }
			);

		public static readonly RoutedUICommand Next =
			new RoutedUICommand(
				"Next", "Next", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.Right, ModifierKeys.Alt) }
			);

		public static readonly RoutedUICommand Previous =
			new RoutedUICommand(
				"Previous", "Previous", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.Left, ModifierKeys.Alt) }
			);

		public static readonly RoutedUICommand Last =
			new RoutedUICommand(
				"Last", "Last", typeof(Cmd),
				new InputGestureCollection
				{ new KeyGesture(Key.End, ModifierKeys.Alt) }
			);
	}
}
