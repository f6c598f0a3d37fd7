// Stand-in for Silverlight 2's controls, the toolkit's BusyIndicator and Data.Input's Label: state and events only.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public Brush Foreground { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
        /// <summary>
        /// A plain list here, so resources have no keys and only a Grid has them; in Silverlight
        /// every FrameworkElement has Resources, a keyed ResourceDictionary.
        /// </summary>
        public List<object> Resources { get; } = new List<object>();
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        public bool IsReadOnly { get; set; }
    }

    public class PasswordBox : Control
    {
        string password = "";

        public string Password
        {
            get { return password; }
            set
            {
                if (password == value) return;
                password = value;
                PasswordChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        public event EventHandler<RoutedEventArgs> PasswordChanged;
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Image : FrameworkElement
    {
    }

    public class BusyIndicator : ContentControl
    {
        public bool IsBusy { get; set; }
    }

    public class Label : ContentControl
    {
    }
}
