/*
 * Holds the inputs a transition reads: the host element, the outgoing and incoming elements and
 * content, a brush of the old visual, and the timing and easing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls
{
    public class TransitionContext
    {
        public FrameworkElement Host { get; internal set; }
        public FrameworkElement OldVisualElement { get; internal set; }
        public FrameworkElement CurrentVisualElement { get; internal set; }
        /// <summary>
        /// ShaderTransition hands this brush to its effect as OldSampler.
        /// </summary>
        public Brush OldVisualBrush { get; internal set; }
        public TimeSpan Duration { get; internal set; }
        public IEasingFunction Easing { get; internal set; }

        public object OldContent { get; internal set; }
        public object CurrentContent { get; internal set; }
    }
}
