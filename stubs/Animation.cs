// Stands in for the Windows Phone 8 Silverlight runtime, which can't be had here: timers and
// animations run on the phone's clock (PhoneRuntime.Phone), which moves only when time is let pass.
using System;
using System.Collections.Generic;
using System.Linq;
using PhoneRuntime;

namespace System.Windows.Media.Animation
{
    public struct RepeatBehavior
    {
        public RepeatBehavior(double count)
        {
            Count = count;
        }

        public double Count { get; }
    }

    public abstract class Timeline
    {
        internal UIElement Target;
        internal DependencyProperty Property;

        public double SpeedRatio { get; set; } = 1;
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; } = new RepeatBehavior(1);

        internal abstract double NaturalSeconds { get; }

        internal double Seconds => NaturalSeconds / SpeedRatio * (AutoReverse ? 2 : 1) * RepeatBehavior.Count;
    }

    /// <summary>Lasts 1 s, as no Duration is set.</summary>
    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }

        internal override double NaturalSeconds => 1;
    }

    public class Storyboard : Timeline
    {
        object pending;

        public List<Timeline> Children { get; } = new List<Timeline>();

        public event EventHandler Completed;

        internal override double NaturalSeconds => Children.Max(child => child.Seconds);

        public static void SetTarget(Timeline timeline, UIElement target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline timeline, PropertyPath path)
        {
            timeline.Property = (DependencyProperty)path.Path;
        }

        /// <summary>Starts over; Completed comes at the end, with each value held at its end.</summary>
        public void Begin()
        {
            Stop();
            Hold(animation => animation.From);
            pending = Phone.Schedule(Seconds, () =>
            {
                pending = null;
                Hold(animation => AutoReverse || animation.AutoReverse ? animation.From : animation.To);
                Completed?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>Cancels the storyboard and takes its values away.</summary>
        public void Stop()
        {
            Phone.Cancel(pending);
            pending = null;
            foreach (DoubleAnimation animation in Children.OfType<DoubleAnimation>())
                animation.Target.Animated.Remove(animation.Property);
        }

        void Hold(Func<DoubleAnimation, double?> value)
        {
            foreach (DoubleAnimation animation in Children.OfType<DoubleAnimation>())
                if (value(animation) is double held)
                    animation.Target.Animated[animation.Property] = held;
        }
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        object pending;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        /// <summary>Raises Tick every Interval until Stop; on a running timer it changes nothing.</summary>
        public void Start()
        {
            if (pending == null)
                pending = Phone.Schedule(Interval.TotalSeconds, () =>
                {
                    pending = null;
                    Start();
                    Tick?.Invoke(this, EventArgs.Empty);
                });
        }

        public void Stop()
        {
            Phone.Cancel(pending);
            pending = null;
        }
    }
}
