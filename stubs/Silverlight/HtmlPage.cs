// Stand-in for Silverlight's bridge to the hosting page: script and navigation are written to the console,
// where the browser would run them, and scriptable objects are kept for the Sidebar stand-in.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        internal static readonly Dictionary<string, object> ScriptableObjects = new Dictionary<string, object>();

        public static HtmlWindow Window { get; } = new HtmlWindow();

        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            ScriptableObjects[scriptKey] = instance;
        }
    }

    public sealed class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
            return null;
        }

        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("Navigate " + target + ": " + navigateToUri);
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }
}
