// Stand-in for the Silverlight 2 element bases: the state and events the pages touch, no layout or rendering.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public Dispatcher Dispatcher => Dispatcher.Main;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;

        public event EventHandler<RoutedEventArgs> GotFocus;

        /// <summary>
        /// Raised on this element only; in Silverlight GotFocus is a routed event that bubbles up
        /// from the focused element to its ancestors.
        /// </summary>
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public DependencyObject Parent { get; internal set; }

        public event EventHandler<RoutedEventArgs> Loaded;
        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public object FindName(string name)
        {
            return Names.GetValueOrDefault(name);
        }

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }

        internal void RaiseSizeChanged(Size size) { SizeChanged?.Invoke(this, new SizeChangedEventArgs { NewSize = size }); }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public record struct Size(double Width, double Height);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
    }
}
