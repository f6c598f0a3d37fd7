// The pages import these namespaces of Silverlight 2 but use nothing in them; one empty type each lets the imports compile.
namespace System.Windows.Ink
{
    internal static class Placeholder
    {
    }
}

namespace System.Windows.Automation
{
    internal static class Placeholder
    {
    }
}
