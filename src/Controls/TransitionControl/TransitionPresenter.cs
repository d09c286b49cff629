/*
 * Presents content and plays an animated transition from a snapshot of the old Host visuals to the
 * new content whenever CurrentContent or CurrentContentTemplate changes. A change callback first
 * runs PrepareAnimation, which captures the Host as an image brush, stops any running transition
 * and shows the old presenter, and only then copies the new value into Content or ContentTemplate.
 * The next measure pass posts StartAnimation to the dispatcher, which asks the Transition provider
 * for a Transition instance and plays it. The private transitionState field links these steps, and
 * TransitionStatusChanged reports Started, Interrupted and Completed along the way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.TransitionControl
{
	/// <summary>
	/// XAML child content is assigned to CurrentContent rather than Content, so it goes through the
	/// transition path.
	/// </summary>
	[ContentProperty("CurrentContent")]
	public class TransitionPresenter : ContentPresenter
	{
		public static readonly DependencyProperty HostProperty;
		public static readonly DependencyProperty TransitionProperty;
		public static readonly DependencyProperty EasingProperty;
		public static readonly DependencyProperty DurationProperty;
		public static readonly DependencyProperty CurrentContentProperty;
		public static readonly DependencyProperty CurrentContentTemplateProperty;
		public static readonly DependencyProperty OldContentPresenterProperty;
		internal static readonly DependencyProperty TargetElementProperty;
		public static readonly DependencyProperty OldVisualBrushProperty;
		public static readonly DependencyProperty OldVisualWidthProperty;
		public static readonly DependencyProperty OldVisualHeightProperty;
		public static readonly DependencyProperty IsTransitionPlayingProperty;
		private static readonly DependencyPropertyKey OldVisualBrushPropertyKey;
		private static readonly DependencyPropertyKey OldVisualWidthPropertyKey;
		private static readonly DependencyPropertyKey OldVisualHeightPropertyKey;
		/// <summary>
		/// Idle means nothing is pending; Prepared means a snapshot was taken and the presenter
		/// waits for layout; Playing means StartAnimation has run; Complete means the instance
		/// reported its end; Interrupted means a new change arrived while Playing.
		/// </summary>
		private enum TransitionStates
		{
			Idle = 0,
			Prepared = 1,
			Playing = 2,
			Complete = 3,
			Interrupted = 4,
		}

		private TransitionStates transitionState = TransitionStates.Idle;

		/// <summary>
		/// Held between StartAnimation and StopAnimation so StopAnimation can detach from it and
		/// notify it; null when nothing is playing.
		/// </summary>
		private Transition CurrentTransitionInstance { get; set; }

		static TransitionPresenter()
		{
			TransitionPresenter.HostProperty = DependencyProperty.Register("Host", typeof(Panel), typeof(TransitionPresenter), null);
			TransitionPresenter.TransitionProperty = DependencyProperty.Register("Transition", typeof(TransitionProvider), typeof(TransitionPresenter), null);
			TransitionPresenter.EasingProperty = DependencyProperty.Register("Easing", typeof(IEasingFunction), typeof(TransitionPresenter), null);
			// Duration defaults to 500 ms and is passed unchanged to every transition in its
			// TransitionContext.
			TransitionPresenter.DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(TransitionPresenter), new PropertyMetadata(TimeSpan.FromMilliseconds(500.0)));
			TransitionPresenter.CurrentContentProperty = DependencyProperty.Register("CurrentContent", typeof(object), typeof(TransitionPresenter), new PropertyMetadata(new PropertyChangedCallback(TransitionPresenter.OnContentChange)));
			TransitionPresenter.CurrentContentTemplateProperty = DependencyProperty.Register("CurrentContentTemplate", typeof(DataTemplate), typeof(TransitionPresenter), new PropertyMetadata(new PropertyChangedCallback(TransitionPresenter.OnContentTemplateChange)));
			TransitionPresenter.OldContentPresenterProperty = DependencyProperty.Register("OldContentPresenter", typeof(FrameworkElement), typeof(TransitionPresenter), null);
			TransitionPresenter.TargetElementProperty = DependencyProperty.Register("TargetElement", typeof(FrameworkElement), typeof(TransitionPresenter), null);
			// The keys stay private, so OldVisualBrush, OldVisualWidth and OldVisualHeight can be
			// written only through the protected setters.
			TransitionPresenter.OldVisualBrushPropertyKey = DependencyProperty.RegisterReadOnly("OldVisualBrush", typeof(Brush), typeof(TransitionPresenter), null);
			TransitionPresenter.OldVisualWidthPropertyKey = DependencyProperty.RegisterReadOnly("OldVisualWidth", typeof(double), typeof(TransitionPresenter), null);
			TransitionPresenter.OldVisualHeightPropertyKey = DependencyProperty.RegisterReadOnly("OldVisualHeight", typeof(double), typeof(TransitionPresenter), null);
			TransitionPresenter.OldVisualBrushProperty = TransitionPresenter.OldVisualBrushPropertyKey.DependencyProperty;
			TransitionPresenter.OldVisualWidthProperty = TransitionPresenter.OldVisualWidthPropertyKey.DependencyProperty;
			TransitionPresenter.OldVisualHeightProperty = TransitionPresenter.OldVisualHeightPropertyKey.DependencyProperty;
		}

		public TransitionPresenter()
		{
			// Content and ContentTemplate are otherwise set only by the change callbacks of
			// CurrentContent and CurrentContentTemplate.
			this.Content = null;
			this.ContentTemplate = null;

			this.Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
		}
		public TransitionProvider Transition
		{
			get { return (TransitionProvider)this.GetValue(TransitionPresenter.TransitionProperty); }
			set { this.SetValue(TransitionPresenter.TransitionProperty, value); }
		}

		public IEasingFunction Easing
		{
			get { return (IEasingFunction)this.GetValue(TransitionPresenter.EasingProperty); }
			set { this.SetValue(TransitionPresenter.EasingProperty, value); }
		}

		public object CurrentContent
		{
			get { return this.GetValue(TransitionPresenter.CurrentContentProperty); }
			set { this.SetValue(TransitionPresenter.CurrentContentProperty, value); }
		}

		public TimeSpan Duration
		{
			get { return (TimeSpan)this.GetValue(TransitionPresenter.DurationProperty); }
			set { this.SetValue(TransitionPresenter.DurationProperty, value); }
		}

		public DataTemplate CurrentContentTemplate
		{
			get { return (DataTemplate)this.GetValue(TransitionPresenter.CurrentContentTemplateProperty); }
			set { this.SetValue(TransitionPresenter.CurrentContentTemplateProperty, value); }
		}

		public Brush OldVisualBrush
		{
			get { return (Brush)this.GetValue(TransitionPresenter.OldVisualBrushProperty); }
			protected set { this.SetValue(TransitionPresenter.OldVisualBrushPropertyKey, value); }
		}

		public double OldVisualWidth
		{
			get { return (double)this.GetValue(TransitionPresenter.OldVisualWidthProperty); }
			protected set { this.SetValue(TransitionPresenter.OldVisualWidthPropertyKey, value); }
		}

		public double OldVisualHeight
		{
			get { return (double)this.GetValue(TransitionPresenter.OldVisualHeightProperty); }
			protected set { this.SetValue(TransitionPresenter.OldVisualHeightPropertyKey, value); }
		}

		public FrameworkElement OldContentPresenter
		{
			get { return (FrameworkElement)this.GetValue(TransitionPresenter.OldContentPresenterProperty); }
			set { this.SetValue(TransitionPresenter.OldContentPresenterProperty, value); }
		}

		public Panel Host
		{
			get { return (Panel)this.GetValue(TransitionPresenter.HostProperty); }
			set { this.SetValue(TransitionPresenter.HostProperty, value); }
		}

		internal FrameworkElement TargetElement
		{
			get { return (FrameworkElement)this.GetValue(TransitionPresenter.TargetElementProperty); }
			set { this.SetValue(TransitionPresenter.TargetElementProperty, value); }
		}

		private event EventHandler ContentChanging;

		public event EventHandler<TransitionStatusChangedEventArgs> TransitionStatusChanged;

		public event EventHandler<TriggeringTransitionEventArgs> TriggeringTransition;

		protected override Size MeasureOverride(Size availableSize)
		{
			Size result = base.MeasureOverride(availableSize);
			// The new content has now been measured, and BeginInvoke defers the start until after
			// this layout pass. Several measure passes can queue several calls, but only the first
			// still finds Prepared or Interrupted, because it moves the state on.
			if (this.transitionState == TransitionStates.Prepared || this.transitionState == TransitionStates.Interrupted)
			{
				this.Dispatcher.BeginInvoke(new Action(() => StartAnimation()));
			}

			return result;
		}

		/// <summary>
		/// Returns at once when a transition is already prepared and waiting, so a burst of changes
		/// keeps the first snapshot. A change during Playing is marked Interrupted, which later
		/// suppresses a second Started event.
		/// </summary>
		public void PrepareAnimation()
		{
			if (this.transitionState != TransitionStates.Prepared && this.transitionState != TransitionStates.Interrupted)
			{
				TransitionStates newState = TransitionStates.Prepared;
				if (this.transitionState == TransitionStates.Playing)
				{
					newState = TransitionStates.Interrupted;
				}
				// Without a Host there is nothing to snapshot, so the state stays unchanged and
				// MeasureOverride starts no transition.
				if (this.Host == null)
				{
					return;
				}

				Size hostSize = this.Host.RenderSize;
				// The snapshot is taken only when the presenter is loaded and the Host is at least
				// 1 by 1; otherwise OldVisualBrush and its size keep their previous values.
				if (this.IsLoaded && hostSize.Width >= 1.0 && hostSize.Height >= 1.0)
				{

					// Stretch.None keeps the image at its rendered size. The alignment follows
					// this presenter, so a Right-aligned presenter anchors the snapshot to the
					// right edge, and Stretch maps to Center.
					this.OldVisualBrush = new ImageBrush
					{
						ImageSource = ExportHelper.GetElementImage(this.Host),
						Stretch = Stretch.None,
						AlignmentX = TransitionPresenter.HorizontalAlignmentToAlignmentX(this.HorizontalAlignment),
						AlignmentY = TransitionPresenter.VerticalAlignmentToAlignmentY(this.VerticalAlignment)
					};
					this.OldVisualWidth = hostSize.Width;
					this.OldVisualHeight = hostSize.Height;
				}

				// StopAnimation resets the state to Idle and raises Interrupted for a playing
				// instance. The new state must therefore be assigned after it, from the value
				// computed before it.
				this.StopAnimation();
				this.MakeOldContentVisible();
				this.transitionState = newState;
			}
		}

		private static AlignmentX HorizontalAlignmentToAlignmentX(HorizontalAlignment alignment)
		{
			switch (alignment)
			{
				case HorizontalAlignment.Left:
					return AlignmentX.Left;
				case HorizontalAlignment.Right:
					return AlignmentX.Right;
				default:
					return AlignmentX.Center;
			}
		}

		private static AlignmentY VerticalAlignmentToAlignmentY(VerticalAlignment alignment)
		{
			switch (alignment)
			{
				case VerticalAlignment.Top:
					return AlignmentY.Top;
				case VerticalAlignment.Bottom:
					return AlignmentY.Bottom;
				default:
					return AlignmentY.Center;
			}
		}

		private static void OnContentTemplateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TransitionPresenter transitionPresenter = (TransitionPresenter)d;
			// Runs before ContentTemplate is replaced, so the snapshot still shows the old
			// template.
			transitionPresenter.OnContentChanging(e);
			transitionPresenter.ContentTemplate = (DataTemplate)e.NewValue;
		}

		private static void OnContentChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TransitionPresenter transitionPresenter = (TransitionPresenter)d;
			// The Host is captured while it still renders the old content; assigning Content
			// afterwards invalidates measure, which leads to MeasureOverride.
			transitionPresenter.OnContentChanging(e);
			transitionPresenter.Content = e.NewValue;
		}

		private object OldContent { get; set; }

		private void OnContentChanging(DependencyPropertyChangedEventArgs e)
		{
			// Kept for the TransitionContext and cleared in StartAnimation; a template change keeps
			// the content. Before the presenter is loaded no animation is prepared, so the first
			// content simply appears.
			this.OldContent = e.Property == TransitionPresenter.CurrentContentTemplateProperty ? this.Content : e.OldValue;
			if (this.IsLoaded)
			{
				this.PrepareAnimation();
			}
			if (this.ContentChanging != null)
			{
				this.ContentChanging(this, System.EventArgs.Empty);
			}
		}

		public void StartAnimation()
		{
			if (this.transitionState == TransitionStates.Prepared || this.transitionState == TransitionStates.Interrupted)
			{
				if (this.Transition != null)
				{
					// Any TriggeringTransition handler that sets Cancel skips the animation; in
					// the Prepared state this is reported as Interrupted.
					if (this.RaiseTriggeringTransition())
					{
						TransitionContext context = new TransitionContext
						{

							CurrentContent = this.Content,
							CurrentVisualElement = this,
							Duration = Duration,
							Easing = Easing,
							Host = Host,
							OldContent = this.OldContent,
							OldVisualBrush = OldVisualBrush,
							OldVisualElement = this.OldContentPresenter
						};

						// The provider may return null, in which case nothing plays and the
						// content is made visible further down.
						this.CurrentTransitionInstance = this.Transition.CreateTransition(context);

						if (this.CurrentTransitionInstance != null)
						{
							// Context is set on the instance again here. The completion handler is
							// attached before PlayAnimation, so
							// OnCurrentTransitionInstanceAnimationComplete receives its end.
							this.CurrentTransitionInstance.Context = context;
							this.CurrentTransitionInstance.AnimationCompleted += new EventHandler(this.OnCurrentTransitionInstanceAnimationComplete);
							this.MakeCurrentContentVisible();
							this.CurrentTransitionInstance.PlayAnimation();
							// Started is raised only for a fresh transition, because an
							// interrupted one already reported Interrupted from StopAnimation.
							if (this.transitionState == TransitionStates.Prepared)
							{
								this.OnTransitionStatusChanged(TransitionStatusChangedEventArgs.Started);
							}
						}
					}
					else if (this.transitionState == TransitionStates.Prepared)
					{
						this.OnTransitionStatusChanged(TransitionStatusChangedEventArgs.Interrupted);
					}
				}

				this.OldContent = null;
				// The state becomes Playing only when an instance is playing; after a cancelled or
				// absent transition it goes back to Idle, so the next change raises Started again.
				this.transitionState = this.CurrentTransitionInstance != null ? TransitionStates.Playing : TransitionStates.Idle;
				// With no provider or no instance, this is the only place the new content becomes
				// visible, because MakeOldContentVisible hid it in PrepareAnimation.
				if (this.Transition == null || this.CurrentTransitionInstance == null)
				{
					this.MakeCurrentContentVisible();
				}
			}
		}

		private void OnTransitionStatusChanged(TransitionStatusChangedEventArgs e)
		{
			if (this.TransitionStatusChanged != null)
			{
				this.TransitionStatusChanged(this, e);
			}
		}

		private void OnTriggeringTransition(TriggeringTransitionEventArgs e)
		{
			if (this.TriggeringTransition != null)
			{
				this.TriggeringTransition(this, e);
			}
		}

		/// <summary>
		/// Gives the old presenter full opacity and LayoutAnimationPanel width and height weights
		/// of 1, and sets this presenter to opacity 0 and weights of 0; MakeCurrentContentVisible
		/// does the reverse.
		/// </summary>
		private void MakeOldContentVisible()
		{
			if (this.OldContentPresenter != null)
			{
				LayoutAnimationPanel.SetWidthWeight(this.OldContentPresenter, 1.0);
				LayoutAnimationPanel.SetHeightWeight(this.OldContentPresenter, 1.0);
				this.OldContentPresenter.Opacity = 1.0;
			}
			this.Opacity = 0.0;
			LayoutAnimationPanel.SetWidthWeight(this, 0.0);
			LayoutAnimationPanel.SetHeightWeight(this, 0.0);
		}

		private void MakeCurrentContentVisible()
		{
			if (this.OldContentPresenter != null)
			{
				LayoutAnimationPanel.SetWidthWeight(this.OldContentPresenter, 0.0);
				LayoutAnimationPanel.SetHeightWeight(this.OldContentPresenter, 0.0);
				this.OldContentPresenter.Opacity = 0.0;
			}
			this.Opacity = 1.0;
			LayoutAnimationPanel.SetWidthWeight(this, 1.0);
			LayoutAnimationPanel.SetHeightWeight(this, 1.0);
		}

		/// <summary>
		/// Setting Complete before StopAnimation makes it report Completed instead of Interrupted.
		/// </summary>
		private void OnCurrentTransitionInstanceAnimationComplete(object sender, System.EventArgs e)
		{
			this.transitionState = TransitionStates.Complete;
			this.StopAnimation();
		}

		/// <summary>
		/// Returns false when a handler cancelled. A new args object is made for each call, so one
		/// cancel affects only this transition.
		/// </summary>
		private bool RaiseTriggeringTransition()
		{
			TriggeringTransitionEventArgs triggeringTransitionEventArgs = new TriggeringTransitionEventArgs();
			this.OnTriggeringTransition(triggeringTransitionEventArgs);
			return !triggeringTransitionEventArgs.Cancel;
		}

		/// <summary>
		/// Reads the old state before resetting to Idle: Complete yields a Completed event, and any
		/// other state with a live instance yields Interrupted. The handler is removed before
		/// NotifyAnimationCompleted, so any AnimationCompleted it raises no longer reaches
		/// OnCurrentTransitionInstanceAnimationComplete. With no instance, no event is raised.
		/// </summary>
		internal void StopAnimation()
		{
			bool wasComplete = this.transitionState == TransitionStates.Complete;
			this.transitionState = TransitionStates.Idle;
			if (this.CurrentTransitionInstance != null)
			{
				this.CurrentTransitionInstance.AnimationCompleted -= new EventHandler(this.OnCurrentTransitionInstanceAnimationComplete);
				this.CurrentTransitionInstance.NotifyAnimationCompleted();
				this.CurrentTransitionInstance = null;
				if (this.TransitionStatusChanged != null)
				{
					if (wasComplete)
					{
						this.TransitionStatusChanged(this, TransitionStatusChangedEventArgs.Completed);
					}
					else
					{
						this.TransitionStatusChanged(this, TransitionStatusChangedEventArgs.Interrupted);
					}
				}
			}
		}
	}
}
