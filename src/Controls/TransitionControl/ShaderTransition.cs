/*
 * Runs a transition by attaching a shader effect to the host and animating its Progress from 0 to
 * 1 in a storyboard, with optional layout-weight tracks. StartAnimationOverride sets the effect's
 * old sampler from the context brush and attaches the effect. It then builds one of three
 * storyboards, chosen by LayoutAnimation, subscribes to Completed and begins it. When the
 * storyboard finishes it reports completion. AnimationCompletedOverride then unsubscribes, removes
 * the storyboard and detaches the effect.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionControl {
    internal sealed class ShaderTransition : Transition
    {
        /// <summary>
        /// Supplied by the provider; its OldSampler is overwritten on every start.
        /// </summary>
        private readonly TransitionEffect effect;

        public ShaderLayoutAnimation LayoutAnimation { get; private set; }
        public IEasingFunction Easing { get; private set; }

        /// <summary>
        /// Every layout branch replaces this with a fresh storyboard before it is begun.
        /// </summary>
        private Storyboard storyboard = new Storyboard();
        /// <summary>
        /// Kept so the same delegate instance can be detached in AnimationCompletedOverride.
        /// </summary>
        private EventHandler storyboardCompletedHandler;

        public ShaderTransition(TransitionEffect effect, ShaderLayoutAnimation layoutAnimation, IEasingFunction easing)
        {
            this.effect = effect;
            LayoutAnimation = layoutAnimation;
            Easing = easing;
        }

        protected override void StartAnimationOverride()
        {
            // The effect must get the old visual and be attached to the host before the storyboard
            // resolves Effect.Progress.
            effect.OldSampler = Context.OldVisualBrush;
            Context.Host.Effect = effect;

            // Fit and Animated both start from the instant storyboard and add layout-weight
            // tracks; any other value gets only the Progress animation.
            switch (LayoutAnimation)
            {
                case ShaderLayoutAnimation.Fit:
                    CreateFitLayoutStoryboard();
                    break;
                case ShaderLayoutAnimation.Animated:
                    CreateAnimatedLayoutStoryboard();
                    break;
                default:
                    CreateInstantLayoutStoryboard();
                    break;
            }

            storyboardCompletedHandler = OnStoryboardCompleted;
            // Subscribed only after the storyboard is built, because each Create method replaces
            // the storyboard field.
            storyboard.Completed += storyboardCompletedHandler;
            storyboard.Begin();
        }

        public void OnStoryboardCompleted(object sender, EventArgs e)
        {
            NotifyAnimationCompleted();
        }

        protected override void AnimationCompletedOverride()
        {
            // Detaches the saved delegate; Remove drops the storyboard's clocks so the animated
            // weights return to their base values, and clearing Effect stops the shader.
            storyboard.Completed -= storyboardCompletedHandler;
            storyboard.Remove();
            Context.Host.Effect = null;
        }

        private void CreateInstantLayoutStoryboard()
        {
            // A new storyboard on each start, so tracks added by an earlier run do not pile up.
            storyboard = new Storyboard();
            storyboard.Duration = Context.Duration;

            var animation = new DoubleAnimation
            {
                From = 0d,
                To = 1d,
                Duration = Context.Duration,
                EasingFunction = Easing
            };

            Storyboard.SetTarget(animation, Context.Host);
            // This path is resolved through the host's current Effect when Begin runs, which is
            // why the effect is attached first.
            Storyboard.SetTargetProperty(animation, new PropertyPath("Effect.Progress"));

            storyboard.Children.Add(animation);
        }

        /// <summary>
        /// Holds the host's max width and height weights at 1 for the whole duration and drops them
        /// to 0 only at the final key time. For example, with 400 ms the weights are 1 until 400 ms
        /// and then 0.
        /// </summary>
        private void CreateFitLayoutStoryboard()
        {
            CreateInstantLayoutStoryboard();

            var zeroTime = KeyTime.FromTimeSpan(TimeSpan.Zero);
            var finalTime = KeyTime.FromTimeSpan(Context.Duration);

            var animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = zeroTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = finalTime });

            Storyboard.SetTarget(animation, Context.Host);
            // LayoutAnimationPanel's dependency property, animated on the host element.
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.MaxWidthWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = zeroTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = finalTime });

            Storyboard.SetTarget(animation, Context.Host);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.MaxHeightWeightProperty));

            storyboard.Children.Add(animation);
        }

        /// <summary>
        /// Splits the duration in half. The old element's width and height weights snap from 1 to 0
        /// at the midpoint, and the new element's snap from 0 to 1. Meanwhile the host's max
        /// weights ramp linearly 0, 1, 0. With 400 ms, middleTime is 200 ms, so the max weight is
        /// 0.5 at 100 ms. These tracks do not use Easing.
        /// </summary>
        private void CreateAnimatedLayoutStoryboard()
        {
            CreateInstantLayoutStoryboard();

            var initialTime = KeyTime.FromTimeSpan(TimeSpan.Zero);
            // Integer tick division, so an odd tick count rounds down by one tick.
            var middleTime = KeyTime.FromTimeSpan(TimeSpan.FromTicks(Context.Duration.Ticks / 2));
            var finalTime = KeyTime.FromTimeSpan(Context.Duration);

            var animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = initialTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = middleTime });

            Storyboard.SetTarget(animation, Context.OldVisualElement);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.WidthWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = initialTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = middleTime });

            Storyboard.SetTarget(animation, Context.OldVisualElement);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.HeightWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = initialTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = middleTime });

            Storyboard.SetTarget(animation, Context.CurrentVisualElement);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.WidthWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 0, KeyTime = initialTime });
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = 1, KeyTime = middleTime });

            Storyboard.SetTarget(animation, Context.CurrentVisualElement);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.HeightWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            // Linear frames interpolate between key times, unlike the discrete frames above, which
            // jump.
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 0, KeyTime = initialTime });
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 1, KeyTime = middleTime });
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 0, KeyTime = finalTime });

            Storyboard.SetTarget(animation, Context.Host);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.MaxWidthWeightProperty));

            storyboard.Children.Add(animation);

            animation = new DoubleAnimationUsingKeyFrames { Duration = Context.Duration };
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 0, KeyTime = initialTime });
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 1, KeyTime = middleTime });
            animation.KeyFrames.Add(new LinearDoubleKeyFrame { Value = 0, KeyTime = finalTime });

            Storyboard.SetTarget(animation, Context.Host);
            Storyboard.SetTargetProperty(animation, new PropertyPath(LayoutAnimationPanel.MaxHeightWeightProperty));

            storyboard.Children.Add(animation);
        }
    }
}
