// Stand-in for Windows Sidebar and the Silverlight plug-in: starts the gadget, shows its page in front as text and
// passes the user's commands, one a line, from the input to it.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Threading;
using SilverlightGadgetUtilities;

namespace Sidebar
{
    public class Program
    {
        Application docked, settings;
        FrameworkElement focused;

        Application Front => settings ?? docked;
        UserControl Page => (UserControl)Front.RootVisual;

        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        /// <summary>
        /// A new start of the gadget, read afresh from its stores, that runs the commands of the input until "quit"
        /// or its end; MessageBox reads its answers from the same input.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Console.SetIn(input);
            Console.SetOut(output);
            HtmlPage.ScriptableObjects.Clear();
            Dispatcher.Queue.Clear();
            SilverlightGadget.Start();
            new Program().Loop();
        }

        void Loop()
        {
            if (!Handle(() => Start(docked = new SilverlightGadgetDocked.App()))) return;
            for (string line; (line = Console.ReadLine()) != null && line != "quit";)
            {
                if (!Handle(() => Command(line.Split(' ', 3)))) return;
                if (SilverlightGadget.Closed)
                {
                    Console.WriteLine("The gadget closed.");
                    break;
                }
            }
            docked.RaiseExit();
            settings?.RaiseExit();
        }

        /// <summary>
        /// Runs the input, then the Dispatcher's queue, and shows the screen; an exception goes to the front page's
        /// App, and one it leaves unhandled ends the program (false).
        /// </summary>
        bool Handle(Action input)
        {
            for (Action work = input; work != null; work = Dispatcher.Queue.Count > 0 ? Dispatcher.Queue.Dequeue() : null)
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    if (Front != null && Front.RaiseUnhandledException(e)) continue;
                    Console.WriteLine("Unhandled: " + e);
                    return false;
                }
            }
            Show();
            return true;
        }

        void Start(Application app)
        {
            app.RaiseStartup();
            // A page with no Width or Height set sends NaN here, where Silverlight would report
            // the laid-out size.
            Page.RaiseSizeChanged(new Size(Page.Width, Page.Height));
            Page.RaiseLoaded();
        }

        void Command(string[] words)
        {
            string text = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "click":
                    Use<Button>(words[1], button => button.RaiseClick());
                    break;
                case "type":
                    Use<Control>(words[1], box =>
                    {
                        if (box is PasswordBox password) password.Password = text;
                        else if (box is TextBox textBox) textBox.Text = text;
                    });
                    break;
                case "focus":
                    focused = null;
                    Page.RaiseGotFocus();
                    break;
                case "set":
                    SilverlightGadget.Settings[words[1]] = text;
                    break;
                case "undock":
                case "dock":
                    SilverlightGadget.Docked = words[0] == "dock";
                    ((dynamic)HtmlPage.ScriptableObjects["dockedGadget"]).IsVisible = SilverlightGadget.Docked;
                    if (SilverlightGadget.Docked) Events().ForEach(e => e.RaiseDock());
                    break;
                case "settings":
                    Events().ForEach(e => e.RaiseShowSettings());
                    focused = null;
                    Start(settings = new SilverlightGadgetSettings.App());
                    break;
                // The Sidebar tells the settings page whether it closed with a commit or a cancel;
                // here ok and cancel raise the same two events, with nothing to tell them apart.
                case "ok":
                case "cancel":
                    Events().ForEach(e => e.RaiseSettingsClosing());
                    Events().ForEach(e => e.RaiseSettingsClosed());
                    settings = null;
                    focused = null;
                    break;
                case "size":
                    Page.RaiseSizeChanged(new Size(double.Parse(words[1]), double.Parse(text)));
                    break;
                default:
                    Console.WriteLine("Commands: click NAME, type NAME TEXT, focus, set KEY VALUE, undock, dock, settings, ok, cancel, size W H, quit");
                    break;
            }
        }

        static System.Collections.Generic.List<SilverlightGadgetEvents> Events()
        {
            return HtmlPage.ScriptableObjects.Values.OfType<SilverlightGadgetEvents>().ToList();
        }

        /// <summary>
        /// Gives the named control focus, which GotFocus tells the page when it moves, and then the user's input;
        /// refused where the user can't reach the control.
        /// </summary>
        void Use<T>(string name, Action<T> input) where T : Control
        {
            var target = Page.FindName(name) as T;
            string refused = target == null ? "no such " + typeof(T).Name : target is TextBox { IsReadOnly: true } ? "read-only" : null;
            for (FrameworkElement e = target; e != null && refused == null; e = e.Parent as FrameworkElement)
            {
                refused = e.Visibility == Visibility.Collapsed ? "collapsed"
                    : e is Control { IsEnabled: false } ? "disabled"
                    : e is BusyIndicator { IsBusy: true } ? "busy"
                    : !e.IsHitTestVisible ? "locked" : null;
            }
            if (refused != null)
            {
                Console.WriteLine("Refused, " + name + ": " + refused);
                return;
            }
            if (focused != target)
            {
                focused = target;
                Page.RaiseGotFocus();
            }
            input(target);
        }

        void Show()
        {
            Console.WriteLine("[" + (SilverlightGadget.Docked ? "docked " : "undocked ") + Measure(SilverlightGadget.GadgetSize)
                + (SilverlightGadget.FlyoutShown ? ", flyout shown" : "")
                + (settings != null ? ", settings " + Measure(SilverlightGadget.PageSize) : "") + "]");
            Show(Page, 0);
        }

        static string Measure(Size size)
        {
            return size.Width + "x" + size.Height;
        }

        static void Show(UIElement element, int depth)
        {
            var e = (FrameworkElement)element;
            if (e.Visibility == Visibility.Collapsed) return;
            string shows = e switch
            {
                TextBlock block => block.Text,
                TextBox box => box.Text,
                PasswordBox box => new string('*', box.Password.Length),
                ContentControl { Content: string content } => content,
                _ => ""
            };
            string state = (e is BusyIndicator { IsBusy: true } ? " busy" : "") + (e is Control { IsEnabled: false } ? " disabled" : "")
                + (e.IsHitTestVisible ? "" : " locked") + (e.Opacity != 1 ? " opacity " + e.Opacity : "");
            Console.WriteLine(new string(' ', 2 * depth) + (e.GetType().Name + " " + e.Name).Trim() + (state == "" ? "" : " [" + state.Trim() + "]") + (shows == "" ? "" : ": " + shows));
            if (e is Panel panel) panel.Children.ForEach(child => Show(child, depth + 1));
            else if (e is ContentControl { Content: UIElement content }) Show(content, depth + 1);
        }
    }
}
