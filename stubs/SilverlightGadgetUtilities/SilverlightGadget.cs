// Stand-in for the gadget utilities library that bridges a Silverlight page to the Windows Sidebar's gadget API:
// the gadget's state is kept here for the Sidebar stand-in to show and act on.
using System.IO.IsolatedStorage;
using System.Windows;

namespace SilverlightGadgetUtilities
{
    public static class SilverlightGadget
    {
        internal static Size GadgetSize, PageSize;
        internal static bool FlyoutShown, Closed;

        public static GadgetSettings Settings { get; private set; }
        public static bool Docked { get; internal set; }

        public static void SetGadgetSize(double width, double height)
        {
            GadgetSize = new Size(width, height);
        }

        public static void SetPageSize(double width, double height)
        {
            PageSize = new Size(width, height);
        }

        public static void Flyout()
        {
            FlyoutShown = true;
        }

        public static void Close()
        {
            Closed = true;
        }

        internal static void Start()
        {
            Settings = new GadgetSettings();
            Docked = true;
            FlyoutShown = Closed = false;
            GadgetSize = PageSize = new Size();
        }
    }

    /// <summary>
    /// The gadget's settings, shared by its pages; a key never written reads "", as the Sidebar's readString does.
    /// </summary>
    public class GadgetSettings
    {
        readonly IsolatedStorageSettings store = new IsolatedStorageSettings("gadget");

        public string this[string key]
        {
            get { return store.Contains(key) ? (string)store[key] : ""; }
            set { store[key] = value; }
        }
    }
}
