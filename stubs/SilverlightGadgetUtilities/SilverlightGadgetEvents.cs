// Stand-in for the gadget utilities' event source: the Sidebar stand-in raises the Sidebar's gadget events here.
using System;
using System.Windows.Browser;

namespace SilverlightGadgetUtilities
{
    public class SilverlightGadgetEvents
    {
        public SilverlightGadgetEvents(string name)
        {
            HtmlPage.RegisterScriptableObject(name, this);
        }

        /// <summary>
        /// Never raised here, though the Sidebar fires its visibility event when the gadget is
        /// shown or hidden.
        /// </summary>
        public event EventHandler VisibilityChanged;
        public event EventHandler ShowSettings;
        public event EventHandler Dock;
        public event EventHandler<SettingsClosingEventArgs> SettingsClosing;
        public event EventHandler<SettingsClosingEventArgs> SettingsClosed;

        internal void RaiseShowSettings() { ShowSettings?.Invoke(this, EventArgs.Empty); }

        internal void RaiseDock() { Dock?.Invoke(this, EventArgs.Empty); }

        internal void RaiseSettingsClosing() { SettingsClosing?.Invoke(this, new SettingsClosingEventArgs()); }

        internal void RaiseSettingsClosed() { SettingsClosed?.Invoke(this, new SettingsClosingEventArgs()); }
    }

    public class SettingsClosingEventArgs : EventArgs
    {
    }
}
