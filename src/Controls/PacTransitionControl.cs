using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dornezo.Windows.Controls.Animation;
using Dornezo.Windows.Controls.TransitionControl;

namespace Dornezo.Windows.Controls
{
    /// <summary>
    /// Represents a <see cref="ContentControl"/> that provides transition animations between two items.
    /// </summary>
    [TemplatePart(Name = ContentPresenterPartName, Type = typeof(TransitionPresenter))]
    public class PacTransitionControl : ContentControl
    {
        public static readonly DependencyProperty IsTransitionIdleProperty;

        public static readonly DependencyProperty EasingProperty =
                DependencyProperty.Register(
                        name: "Easing",
                        propertyType: typeof(IEasingFunction),
                        ownerType: typeof(PacTransitionControl),
                        typeMetadata: null);
        public static readonly DependencyProperty TransitionProperty =
                DependencyProperty.Register(
                        name: "Transition",
                        propertyType: typeof(TransitionProvider),
                        ownerType: typeof(PacTransitionControl),
                        typeMetadata: null);
        public static readonly DependencyProperty DurationProperty =
                DependencyProperty.Register(
                        name: "Duration",
                        propertyType: typeof(TimeSpan),
                        ownerType: typeof(PacTransitionControl),
                        typeMetadata: new PropertyMetadata(TimeSpan.FromSeconds(RadAnimation.GetDurationSecondsForLength(500))));

        private static readonly DependencyPropertyKey IsTransitionIdlePropertyKey
                = DependencyProperty.RegisterReadOnly(
                        "IsTransitionIdle",
                        typeof(bool),
                        typeof(PacTransitionControl),
                        new PropertyMetadata(true));
        static PacTransitionControl()
        {
            IsTransitionIdleProperty = IsTransitionIdlePropertyKey.DependencyProperty;
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PacTransitionControl), new FrameworkPropertyMetadata(typeof(PacTransitionControl)));
        }
        public PacTransitionControl()
        {
        }


        /// <summary>
        /// Gets or sets the user-defined easing function that controls the transition animation.
        /// When this value is set to null default fallback easing is used.
        /// </summary>
        public IEasingFunction Easing
        {
            get
            {
                return (IEasingFunction)this.GetValue(EasingProperty);
            }
            set
            {
                this.SetValue(EasingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the user-defined transition that controls the animation of the transition. 
        /// </summary>
        public TransitionProvider Transition
        {
            get
            {
                return (TransitionProvider)this.GetValue(TransitionProperty);
            }
            set
            {
                this.SetValue(TransitionProperty, value);
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return (TimeSpan)this.GetValue(DurationProperty);
            }
            set
            {
                this.SetValue(DurationProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the transition control is idle.
        /// </summary>
        public bool IsTransitionIdle
        {
            get
            {
                return (bool)this.GetValue(IsTransitionIdleProperty);
            }
            private set
            {
                this.SetValue(IsTransitionIdlePropertyKey, value);
            }
        }

        /// <summary>
        /// Occurs when the status of the transition has been changed.
        /// </summary>
        public event EventHandler<TransitionStatusChangedEventArgs> TransitionStatusChanged;

        /// <summary>
        /// Occurs when the transition is about to begin. This event is cancelable.
        /// </summary>
        public event EventHandler<TriggeringTransitionEventArgs> TriggeringTransition;


        private const string ContentPresenterPartName = "PART_ContentPresenter";

        private const string InitializingTransitionStateName = "InitializingTransition";
        private const string TransitionInitializedStateName = "TransitionInitialized";
        private const string TransitionStatesStateGroupName = "TransitionStates";

        private TransitionPresenter contentPresenter;

        private void OnTriggeringTransition(object sender, TriggeringTransitionEventArgs e)
        {
            this.OnTriggeringTransition(e);
        }
        private void OnContentPresenterTransitionStatusChanged(object sender, TransitionStatusChangedEventArgs e)
        {
            this.OnContentPresenterTransitionStatusChanged(e);
        }

        /// <summary>
        /// Occurs when the transition is about to begin. This event is cancelable.
        /// </summary>
        protected virtual void OnTriggeringTransition(TriggeringTransitionEventArgs e)
        {
            if (this.TriggeringTransition != null)
            {
                this.TriggeringTransition(this, e);
            }
        }

        /// <summary>
        /// Occurs when the status of the transition has been changed.
        /// </summary>
        protected virtual void OnContentPresenterTransitionStatusChanged(TransitionStatusChangedEventArgs e)
        {
            switch (e.Status)
            {
                case TransitionStatus.Started:
                    this.IsTransitionIdle = false;
                    break;
                case TransitionStatus.Completed:
                    this.IsTransitionIdle = true;
                    break;
            }
            if (this.TransitionStatusChanged != null)
            {
                this.TransitionStatusChanged(this, e);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.contentPresenter != null)
            {
                this.contentPresenter.StopAnimation();
                this.contentPresenter.TransitionStatusChanged -= this.OnContentPresenterTransitionStatusChanged;
                this.contentPresenter.TriggeringTransition -= this.OnTriggeringTransition;
            }

            this.contentPresenter = this.GetTemplateChild(ContentPresenterPartName) as TransitionPresenter;

            if (this.contentPresenter != null)
            {
                this.contentPresenter.TransitionStatusChanged += this.OnContentPresenterTransitionStatusChanged;
                this.contentPresenter.TriggeringTransition += this.OnTriggeringTransition;
            }
        }

        /// <summary>
        /// Prepares the animation between the old and the new content.
        /// </summary>
        public void PrepareAnimation()
        {
            this.contentPresenter.PrepareAnimation();
        }

        /// <summary>
        /// Starts the animation between the old and the new content.
        /// </summary>
        public void StartAnimation()
        {
            this.contentPresenter.StartAnimation();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
    }
}
