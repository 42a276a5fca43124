/*
 * Registers an attached Commands property, so XAML can set a CommandBindingCollection on any
 * dependency object through the GetCommands/SetCommands accessor pair. The value defaults to null
 * and is only stored here, not added to any element's CommandBindings.
 */
using System.Windows;
using System.Windows.Input;

namespace STA2
{
    public static class CommandHelper
    {
        public static readonly DependencyProperty CommandsProperty =
            DependencyProperty.RegisterAttached("Commands", typeof(CommandBindingCollection),
                                                typeof(CommandHelper), new PropertyMetadata(null));

        public static CommandBindingCollection GetCommands(DependencyObject obj)
        {
            return (CommandBindingCollection)obj.GetValue(CommandsProperty);
        }

        public static void SetCommands(DependencyObject obj, CommandBindingCollection value)
        {
            obj.SetValue(CommandsProperty, value);
        }
    }
}
