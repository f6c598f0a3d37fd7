// Stand-in for the Silverlight 2 runtime's application: the Sidebar stand-in raises its events as the plug-in does.
using System.IO.IsolatedStorage;

namespace System.Windows
{
    public class Application
    {
        internal IsolatedStorageSettings Settings;

        public Application()
        {
            // Current is the last App constructed, shared by the docked and settings pages, unlike
            // Silverlight, where each plug-in has its own Application.Current.
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void RaiseStartup() { Startup?.Invoke(this, new StartupEventArgs()); }

        internal void RaiseExit() { Exit?.Invoke(this, EventArgs.Empty); }

        internal bool RaiseUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }
}
