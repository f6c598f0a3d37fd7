// Stand-in for Silverlight 2's brushes and storyboards: with no renderer, an animation puts its end value at once.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public record struct Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Red => new Color(255, 255, 0, 0);
        public static Color Green => new Color(255, 0, 128, 0);
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
        readonly List<Action> restore = new List<Action>();

        public List<DoubleAnimation> Children { get; } = new List<DoubleAnimation>();

        public void Begin()
        {
            Stop();
            foreach (var animation in Children)
            {
                object target = Names[animation.TargetName];
                var property = target.GetType().GetProperty(animation.TargetProperty);
                object before = property.GetValue(target);
                restore.Add(() => property.SetValue(target, before));
                // From and Duration are ignored; Silverlight would start from From, or the current
                // value, and take Duration to reach To.
                property.SetValue(target, animation.To);
            }
        }

        public void Stop()
        {
            restore.ForEach(r => r());
            restore.Clear();
        }
    }

    public class DoubleAnimation : DependencyObject
    {
        public string TargetName { get; set; }
        public string TargetProperty { get; set; }
        public double? From { get; set; }
        public double? To { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
