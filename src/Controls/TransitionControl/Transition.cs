/*
 * Tracks a one-shot transition through three states: PlayAnimation moves it from Init to Playing
 * and calls the derived start hook, and NotifyAnimationCompleted moves it from Playing to
 * Complete, runs the derived completion hook, then raises AnimationCompleted. Each step checks the
 * status first, so repeated or out-of-order calls do nothing.
 */
using System;

namespace Dornezo.Windows.Controls.TransitionControl
{
    /// <summary>
    /// An abstract class that holds the code specific for transition animation.
    /// </summary>
    public abstract class Transition : System.Windows.DependencyObject
    {
        /// <summary>
        /// Event that is triggered after the animation ends.
        /// </summary>
        internal event EventHandler AnimationCompleted;

        /// <summary>
        /// Starts the animation.
        /// </summary>
        internal void PlayAnimation()
        {
            // Only a fresh instance starts; once it is playing or complete, later calls are
            // ignored, so a transition cannot be replayed.
            if (this.status == TransitionStatus.Init)
            {
                // Set before the hook runs, so a hook that finishes at once and calls
                // NotifyAnimationCompleted already sees Playing.
                this.status = TransitionStatus.Playing;

                StartAnimationOverride();
            }
        }

        internal protected TransitionContext Context { get; internal set; }
        
        /// <summary>
        /// Notifies this transition that the animation has completed.
        /// </summary>
        internal protected void NotifyAnimationCompleted()
        {
            if (this.status == TransitionStatus.Playing)
            {
                this.status = TransitionStatus.Complete;

                // Derived cleanup runs before subscribers are told that the animation ended.
                AnimationCompletedOverride();

                OnAnimationCompleted();
            }
        }

        /// <summary>
        /// A method that defines what to do once the animation ends.
        /// </summary>
        protected abstract void AnimationCompletedOverride();

        /// <summary>
        /// A method that defines what to do when the animation starts.
        /// </summary>
        protected abstract void StartAnimationOverride();

        private TransitionStatus status = TransitionStatus.Init;

        /// <summary>
        /// Calls the event that is triggered after the animation ends.
        /// </summary>
        private void OnAnimationCompleted()
        {
            if (AnimationCompleted != null)
                AnimationCompleted(this, EventArgs.Empty);
        }

        private enum TransitionStatus
        {
            Init,
            Playing,
            Complete
        }
    }
}
