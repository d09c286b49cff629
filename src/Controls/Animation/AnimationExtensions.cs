/*
 * Fluent builder for the storyboards of the animations. Create starts a new storyboard and every
 * track call adds a track; Update takes an existing storyboard and every track call rewrites the
 * next of its tracks in order, adding none, so the same chain of calls first builds a storyboard
 * and later refreshes it. Tracks animate the target's default transforms (a TransformGroup of
 * Scale, Skew, Rotate and Translate) with EasingDoubleKeyFrame frames.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    internal class AnimationExtensions
    {
        /// <summary>
        /// The easing of frames as they are built: a straight line.
        /// </summary>
        private static readonly IEasingFunction DefaultEasing = new LinearEase();

        /// <summary>
        /// The easing that Easings(null) applies.
        /// </summary>
        private static readonly IEasingFunction FallbackEasing = new QuadraticEase();

        private readonly Storyboard storyboard;
        private readonly bool isUpdate;
        private FrameworkElement target;
        private int trackIndex;
        private DoubleAnimationUsingKeyFrames lastTrack;

        private AnimationExtensions(Storyboard storyboard, bool isUpdate)
        {
            this.storyboard = storyboard;
            this.isUpdate = isUpdate;
        }

        /// <summary>
        /// Gets the storyboard being built or updated.
        /// </summary>
        public Storyboard Instance
        {
            get { return storyboard; }
        }

        /// <summary>
        /// Starts a builder that adds its tracks to a new storyboard.
        /// </summary>
        public static AnimationExtensions Create()
        {
            return new AnimationExtensions(new Storyboard(), false);
        }

        /// <summary>
        /// Starts a builder that rewrites the tracks of the storyboard, in order.
        /// </summary>
        public static AnimationExtensions Update(Storyboard storyboard)
        {
            return new AnimationExtensions(storyboard, true);
        }

        /// <summary>
        /// Makes the element the target of the following tracks.
        /// </summary>
        public AnimationExtensions Animate(FrameworkElement target)
        {
            this.target = target;
            return this;
        }

        /// <summary>
        /// Gives the target a TransformGroup of ScaleTransform, SkewTransform, RotateTransform and
        /// TranslateTransform as its RenderTransform, unless it already has one.
        /// </summary>
        public AnimationExtensions EnsureDefaultTransforms()
        {
            var group = target.RenderTransform as TransformGroup;
            if (group == null || group.Children.Count != 4
                || !(group.Children[0] is ScaleTransform) || !(group.Children[1] is SkewTransform)
                || !(group.Children[2] is RotateTransform) || !(group.Children[3] is TranslateTransform))
            {
                group = new TransformGroup();
                group.Children.Add(new ScaleTransform());
                group.Children.Add(new SkewTransform());
                group.Children.Add(new RotateTransform());
                group.Children.Add(new TranslateTransform());
                target.RenderTransform = group;
            }

            return this;
        }

        /// <summary>
        /// Adds (or rewrites) a track of the default ScaleTransform's ScaleX.
        /// </summary>
        /// <param name="timeValuePairs">Key frames as pairs of time in seconds and value.</param>
        public AnimationExtensions ScaleX(params double[] timeValuePairs)
        {
            return AnimateTransform(0, ScaleTransform.ScaleXProperty, timeValuePairs);
        }

        /// <summary>
        /// Adds (or rewrites) a track of the default ScaleTransform's ScaleY.
        /// </summary>
        /// <param name="timeValuePairs">Key frames as pairs of time in seconds and value.</param>
        public AnimationExtensions ScaleY(params double[] timeValuePairs)
        {
            return AnimateTransform(0, ScaleTransform.ScaleYProperty, timeValuePairs);
        }

        /// <summary>
        /// Sets the easing of every frame of the last track; null sets the fallback easing.
        /// </summary>
        public AnimationExtensions Easings(IEasingFunction easing)
        {
            foreach (EasingDoubleKeyFrame frame in lastTrack.KeyFrames)
            {
                frame.EasingFunction = easing ?? FallbackEasing;
            }

            return this;
        }

        /// <summary>
        /// Sets the storyboard's speed to RadAnimation.SpeedRatio. It sets rather than multiplies,
        /// so calling it again changes nothing.
        /// </summary>
        public AnimationExtensions AdjustSpeed()
        {
            storyboard.SpeedRatio = RadAnimation.SpeedRatio;
            return this;
        }

        /// <summary>
        /// Fills the next track with one frame per time-value pair, animating the given property of
        /// the transform at the given index in the target's default TransformGroup.
        /// </summary>
        private AnimationExtensions AnimateTransform(int transformIndex, DependencyProperty property, double[] timeValuePairs)
        {
            DoubleAnimationUsingKeyFrames track;
            if (isUpdate)
            {
                track = (DoubleAnimationUsingKeyFrames) storyboard.Children[trackIndex];
                track.KeyFrames.Clear();
            }
            else
            {
                track = new DoubleAnimationUsingKeyFrames();
                storyboard.Children.Add(track);
            }

            trackIndex++;

            for (int i = 0; i + 1 < timeValuePairs.Length; i += 2)
            {
                track.KeyFrames.Add(new EasingDoubleKeyFrame
                                        {
                                            KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(timeValuePairs[i])),
                                            Value = timeValuePairs[i + 1],
                                            EasingFunction = DefaultEasing
                                        });
            }

            Storyboard.SetTarget(track, target);
            Storyboard.SetTargetProperty(track, new PropertyPath("(0).(1)[" + transformIndex + "].(2)",
                                                                 UIElement.RenderTransformProperty,
                                                                 TransformGroup.ChildrenProperty,
                                                                 property));
            lastTrack = track;
            return this;
        }
    }
}
