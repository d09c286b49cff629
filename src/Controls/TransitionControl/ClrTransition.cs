/*
 * Drives a transition by animating its Progress dependency property from 0 to 1 over the context's
 * duration and passing every change to the abstract OnProgressChanged, where derived classes draw
 * the effect. A new storyboard is built each time the animation starts; its completion is reported
 * to the base class, which then has it removed.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.TransitionControl
{
    /// <summary>
    /// This Transition is based on an animation between two contents. 
    /// Deriving classes will determine what animation type this is.
    /// </summary>
    public abstract class ClrTransition : Transition
    {
        /// <summary>
        /// Identifies the Progress dependency property.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof (double), typeof (Transition),
                                        new PropertyMetadata(0.0, OnProgressPropertyChange));

        private Storyboard storyboard = new Storyboard();

        /// <summary>
        /// Gets or sets the current progess of the transition.
        /// </summary>
        public double Progress
        {
            get { return (double) GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>
        /// Notifies when the progress is changed.
        /// </summary>
        protected abstract void OnProgressChanged(double oldProgress, double newProgress);

        private static void OnProgressPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var transition = ((ClrTransition) d);
            transition.OnProgressChanged((double) e.OldValue, (double) e.NewValue);
        }

        /// <summary>
        /// Starts animation.
        /// </summary>
        protected override void StartAnimationOverride()
        {
            storyboard = new Storyboard();

            // Duration comes from Context, so Context must be set before the animation starts; a
            // null Context throws here.
            var animation = new DoubleAnimation
                                {
                                    From = 0.0,
                                    To = 1.0,
                                    Duration = Context.Duration
                                };

            storyboard.Children.Add(animation);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(ProgressProperty));
            storyboard.Completed += (sender, e) => NotifyAnimationCompleted();
            storyboard.Begin();
            
            // Gives derived classes a starting call even when Progress already holds 0, since the
            // property callback fires only when the value actually changes.
            OnProgressChanged(0.0, 0.0);
        }

        /// <summary>
        /// Defines the code to execute when the animation completed.
        /// </summary>
        protected override void AnimationCompletedOverride()
        {
            // Removing the storyboard drops its animated value, so Progress falls back to its
            // non-animated value: setting that to 1 first keeps the end state (the new content
            // shown), also when the transition is cut short. This runs only once, because the base
            // class calls it solely on the step from Playing to Complete.
            Progress = 1.0;
            storyboard.Remove();
            storyboard = null;
        }
    }
}
