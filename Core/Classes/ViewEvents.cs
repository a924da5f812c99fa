/*
 * Parses the attached Bind string whenever it changes and hooks a Relay onto each event named in a
 * valid pair. When that event fires, the Relay looks up the target member on the element's
 * DataContext at that moment, so a DataContext set after Bind still receives the event.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace BELTATRO.Core.Classes
{
    /// <summary>
    /// Hands a view's events to its view model: <c>ViewEvents.Bind="Loaded=LoadedCommand, MouseDoubleClick=OnDoubleClick"</c>
    /// runs the named command (with <c>ViewEvents.CommandParameter</c>) or calls the named method of the element's
    /// DataContext, passing (sender, e) when the method takes them.
    /// </summary>
    public static class ViewEvents
    {
        public static readonly DependencyProperty BindProperty = DependencyProperty.RegisterAttached(
            "Bind", typeof(string), typeof(ViewEvents), new PropertyMetadata(null, OnBindChanged));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(ViewEvents), new PropertyMetadata(null));

        public static string GetBind(DependencyObject element) => (string)element.GetValue(BindProperty);

        public static void SetBind(DependencyObject element, string value) => element.SetValue(BindProperty, value);

        public static object GetCommandParameter(DependencyObject element) => element.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(DependencyObject element, object value) => element.SetValue(CommandParameterProperty, value);

        private static void OnBindChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            foreach (string pair in ((string)args.NewValue ?? "").Split(','))
            {
                string[] parts = pair.Split('=');
                // Pairs are split at commas; a pair that does not split at '=' into exactly two
                // parts is skipped.
                if (parts.Length != 2)
                    continue;
                // The event is found by reflection on the element's runtime type. The Relay's
                // Invoke(object, EventArgs) is then bound to that event's own handler type, which
                // fits handlers whose argument derives from EventArgs.
                EventInfo eventInfo = element.GetType().GetEvent(parts[0].Trim());
                var relay = new Relay { Element = (FrameworkElement)element, Member = parts[1].Trim() };
                MethodInfo invoke = typeof(Relay).GetMethod(nameof(Relay.Invoke));
                eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, relay, invoke));
            }
        }

        private class Relay
        {
            public FrameworkElement Element;
            public string Member;

            public void Invoke(object sender, EventArgs e)
            {
                // DataContext is read each time the event fires; with none set, the event is
                // ignored.
                object target = Element.DataContext;
                if (target == null)
                    return;
                // A property holding an ICommand wins over a method with the same name; the
                // command runs only when CanExecute allows the current CommandParameter.
                if (target.GetType().GetProperty(Member)?.GetValue(target) is ICommand command)
                {
                    object parameter = GetCommandParameter(Element);
                    if (command.CanExecute(parameter))
                        command.Execute(parameter);
                    return;
                }
                // Otherwise a public or non-public instance method is used. A two-parameter method
                // receives (sender, e), any other is called with no arguments, and a missing
                // method is ignored.
                MethodInfo method = target.GetType().GetMethod(Member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                method?.Invoke(target, method.GetParameters().Length == 2 ? new[] { sender, e } : null);
            }
        }
    }
}
