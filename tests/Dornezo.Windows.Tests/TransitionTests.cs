// Tests the transitions: PacTransitionControl playing one on a content change with its events and
// IsTransitionIdle, the status sequence when interrupted or cancelled, every standard provider
// (shader effects: these need the .ps files that fxc compiles into the library), the FadeClr
// fallback, the perspective maths, LayoutAnimationPanel and the ShaderLayoutAnimation modes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using Dornezo.Windows.Controls;
using Dornezo.Windows.Controls.TransitionControl;
using Dornezo.Windows.Controls.TransitionEffects;
using Xunit;
using Point4D = System.Windows.Media.Media3D.Point4D;

namespace Dornezo.Windows.Tests
{
    public class TransitionTests
    {
        /// <summary>A user provider that keeps the default transition, FadeClrTransition.</summary>
        private sealed class ClrFadeProvider : TransitionProvider
        {
        }

        /// <summary>
        /// Returning null from CreateTransitionEffect is the case checked below, where
        /// CreateTransition falls back to FadeClrTransition.
        /// </summary>
        private sealed class NoEffectProvider : ShaderTransitionProvider
        {
            protected override TransitionEffect CreateTransitionEffect()
            {
                return null;
            }
        }

        /// <summary>An effect without shader code: enough for storyboards on a host that is never drawn.</summary>
        private sealed class BlankEffect : TransitionEffect
        {
            /// <summary>
            /// The PixelShader is empty, with no shader source. The host is never drawn, so the
            /// effect's animated properties still run.
            /// </summary>
            protected override PixelShader LoadShader()
            {
                return new PixelShader();
            }
        }

        private sealed class BlankEffectProvider : ShaderTransitionProvider
        {
            protected override TransitionEffect CreateTransitionEffect()
            {
                return new BlankEffect();
            }
        }

        /// <summary>
        /// The same context goes to CreateTransition and is also assigned to Transition.Context
        /// before PlayAnimation. The transition is returned so a test can end it early with
        /// NotifyAnimationCompleted.
        /// </summary>
        private static Transition Play(TransitionProvider provider, TransitionContext context)
        {
            Transition transition = provider.CreateTransition(context);
            transition.Context = context;
            transition.PlayAnimation();
            return transition;
        }

        /// <summary>
        /// Content starts as "A", so setting another value triggers a transition. The 50 ms
        /// duration keeps each PumpUntil wait well inside its 5000 ms default timeout. The window
        /// is returned so the test can close it.
        /// </summary>
        private static PacTransitionControl ShowControl(out Window window)
        {
            var control = new PacTransitionControl { Transition = new ClrFadeProvider(), Duration = TimeSpan.FromMilliseconds(50), Content = "A" };
            window = Sta.Show(control);
            return control;
        }

        [Fact]
        public void PacTransitionControl_FadesToNewContent_ReportingEachStep()
        {
            Sta.Run(() =>
            {
                PacTransitionControl control = ShowControl(out Window window);
                var presenter = (TransitionPresenter)control.Template.FindName("PART_ContentPresenter", control);
                var oldContent = (FrameworkElement)control.Template.FindName("OldContent", control);
                var log = new List<string>();
                control.TriggeringTransition += (s, e) => log.Add("Triggering");
                control.TransitionStatusChanged += (s, e) => log.Add(e.Status + ":" + control.IsTransitionIdle);

                control.Content = "B";
                // Three entries are expected: one TriggeringTransition and two status changes.
                Sta.PumpUntil(() => log.Count == 3);

                Assert.Equal("Triggering Started:False Completed:True", string.Join(" ", log));
                Assert.Equal("B", presenter.Content);
                // Once the fade is complete, the presenter showing "B" is fully opaque and the
                // OldContent part, which showed "A", is fully transparent.
                Assert.Equal(1.0, presenter.Opacity);
                Assert.Equal(0.0, oldContent.Opacity);
                Assert.NotNull(presenter.OldVisualBrush); // the snapshot of "A"
                window.Close();
            });
        }

        [Fact]
        public void PacTransitionControl_KeepsIsTransitionIdle_WithNoSubscriber()
        {
            Sta.Run(() =>
            {
                PacTransitionControl control = ShowControl(out Window window);
                var presenter = (TransitionPresenter)control.Template.FindName("PART_ContentPresenter", control);
                var log = new List<string>();
                // The control's own handler was attached first, so it has run when this one reads the flag.
                presenter.TransitionStatusChanged += (s, e) => log.Add(e.Status + ":" + control.IsTransitionIdle);

                control.Content = "B";
                Sta.PumpUntil(() => log.Count == 2);

                Assert.Equal("Started:False Completed:True", string.Join(" ", log));
                window.Close();
            });
        }

        [Theory]
        [InlineData(false, "Started:False Interrupted:False Completed:True")] // "C" arrives while "B" plays
        [InlineData(true, "Interrupted:True Started:False Completed:True")]   // "B" cancelled, then "C" plays
        public void TransitionStatus_ReportsInterruptions(bool cancel, string expected)
        {
            Sta.Run(() =>
            {
                PacTransitionControl control = ShowControl(out Window window);
                var presenter = (TransitionPresenter)control.Template.FindName("PART_ContentPresenter", control);
                var log = new List<string>();
                // Cancel is set only while the log is empty, so at most the first trigger (for
                // "B") is cancelled and the later one for "C" goes ahead.
                control.TriggeringTransition += (s, e) => e.Cancel = cancel && log.Count == 0;
                control.TransitionStatusChanged += (s, e) =>
                {
                    log.Add(e.Status + ":" + control.IsTransitionIdle);
                    if (log.Count == 1)
                    {
                        // BeginInvoke defers the change to "C" until after this handler returns,
                        // so the new content arrives from the dispatcher and not inside the status
                        // event.
                        control.Dispatcher.BeginInvoke(new Action(() => control.Content = "C"));
                    }
                };

                control.Content = "B";
                // Waits for as many log entries as the expected string has words: three in each
                // case.
                Sta.PumpUntil(() => log.Count == expected.Split(' ').Length);

                Assert.Equal(expected, string.Join(" ", log));
                Assert.Equal("C", presenter.Content);
                Assert.Equal(1.0, presenter.Opacity);
                window.Close();
            });
        }

        [Theory]
        [InlineData("Fade", "FadeTransitionEffect")]
        [InlineData("FlipWarp", "FlipWarpTransitionEffect")]
        [InlineData("LinearFade", "LinearFadeTransitionEffect")]
        [InlineData("MappedLight", "MappedLightTransitionEffect")]
        [InlineData("MotionBlurredZoom", "MotionBlurredZoomTransitionEffect")]
        [InlineData("PerspectiveRotation", "PerspectiveTransitionEffect")]
        [InlineData("Pixelate", "PixelateTransitionEffect")]
        [InlineData("Roll", "PerspectiveTransitionEffect")]
        [InlineData("SlideAndZoom", "PerspectiveTransitionEffect")]
        [InlineData("Wave", "WaveTransitionEffect")]
        public void StandardTransitionName_GivesAProviderThatPlaysItsShaderEffect(string name, string effectType)
        {
            Sta.Run(() =>
            {
                // XAML turns Transition="Name" into the provider through TransitionConverter;
                // MappedLight is not among the standard names, so it is built directly.
                var provider = name == "MappedLight" ? new MappedLightTransition()
                    : (TransitionProvider)TypeDescriptor.GetConverter(typeof(TransitionProvider)).ConvertFromInvariantString(name);
                // Provider class names are the standard name plus "Transition", for example "Roll"
                // gives RollTransition.
                Assert.Equal(name + "Transition", provider.GetType().Name);
                var host = new LayoutAnimationPanel();

                Transition transition = Play(provider, new TransitionContext { Host = host, Duration = TimeSpan.FromMilliseconds(50) });

                // PerspectiveRotation, Roll and SlideAndZoom all share
                // PerspectiveTransitionEffect. The other providers each set their own effect type
                // on the host.
                Assert.Equal(effectType, host.Effect.GetType().Name);
                // Completing the transition takes the effect off the host again.
                transition.NotifyAnimationCompleted();
                Assert.Null(host.Effect);
            });
        }

        [Fact]
        public void ShaderProviderWithoutEffect_FallsBackToFadeClrTransition()
        {
            Sta.Run(() => Assert.IsType<FadeClrTransition>(new NoEffectProvider().CreateTransition(new TransitionContext())));
        }

        [Fact]
        public void RollTransition_TurnsThePlanesAboutTheirLowerLeftCorner()
        {
            Sta.Run(() =>
            {
                var host = new LayoutAnimationPanel();
                // The host is a LayoutAnimationPanel that is never laid out or shown. Only the
                // effect properties are read.
                Transition transition = Play(new RollTransition(), new TransitionContext { Host = host, Duration = TimeSpan.FromMilliseconds(50) });
                var effect = (PerspectiveTransitionEffect)host.Effect;
                transition.NotifyAnimationCompleted(); // removes the storyboard, so Progress can be set

                // At a quarter of the way through, the plane has turned 22.5 degrees, so a whole
                // transition turns 90 degrees. cos 22.5 is 0.9239 and sin 22.5 is 0.3827.
                effect.Progress = 0.25;

                // The old plane has turned 22.5 degrees about (0, 1): its screen-to-texture rows are
                // the inverse turn, offset so that the corner stays put.
                Action<double, double, double, DependencyProperty> row = (x, y, w, property) =>
                {
                    var value = (Point4D)effect.GetValue(property);
                    Assert.Equal(x, value.X, 4);
                    Assert.Equal(y, value.Y, 4);
                    Assert.Equal(0, value.Z, 4);
                    Assert.Equal(w, value.W, 4);
                };
                row(0.9239, -0.3827, 0, PerspectiveTransitionEffect.OldPlaneRow1Property);
                row(0.3827, 0.9239, 0, PerspectiveTransitionEffect.OldPlaneRow2Property);
                // Check of the corner: screen point (0, 1) maps to 0 times row 1, plus 1 times row
                // 2, plus row 3. That gives (0.3827 - 0.3827, 0.9239 + 0.0761, 0, 1) = (0, 1, 0,
                // 1), so the lower-left corner maps to itself.
                row(-0.3827, 0.0761, 1, PerspectiveTransitionEffect.OldPlaneRow3Property);
                Assert.Equal(1.0, (double)effect.GetValue(PerspectiveTransitionEffect.OldPlaneVisibleProperty));
                Assert.Equal(1.0, (double)effect.GetValue(PerspectiveTransitionEffect.NewPlaneVisibleProperty));
                Assert.Equal(1.0, (double)effect.GetValue(PerspectiveTransitionEffect.IsNewInFrontOfOldProperty));
            });
        }

        [Fact]
        public void LayoutAnimationPanel_SizesByWeightedChildren()
        {
            Sta.Run(() =>
            {
                // The small child keeps the default weight of 1, and the large child gets 0.5 in
                // both directions.
                var small = new Border { Width = 100, Height = 50 };
                var large = new Border { Width = 200, Height = 100 };
                LayoutAnimationPanel.SetWidthWeight(large, 0.5);
                LayoutAnimationPanel.SetHeightWeight(large, 0.5);
                var panel = new LayoutAnimationPanel { Children = { small, large } };
                var unbounded = new Size(double.PositiveInfinity, double.PositiveInfinity);

                panel.Measure(unbounded);
                // (1 x 100 + 0.5 x 200) / 1.5 by (1 x 50 + 0.5 x 100) / 1.5
                Assert.Equal(133.333, panel.DesiredSize.Width, 3);
                Assert.Equal(66.667, panel.DesiredSize.Height, 3);

                // With MaxHeightWeight set to 1, the height is the largest child height, 100.
                // WidthScale 0.5 halves the weighted 133.333 to 66.667.
                panel.MaxHeightWeight = 1; // the largest height
                panel.WidthScale = 0.5;
                panel.Measure(unbounded);
                Assert.Equal(66.667, panel.DesiredSize.Width, 3);
                Assert.Equal(100, panel.DesiredSize.Height, 3);

                // Every child gets the whole final size (WPF arranges no smaller than the desired 100 high).
                panel.Arrange(new Rect(0, 0, 80, 120));
                Assert.Equal(new Rect(0, 0, 80, 120), LayoutInformation.GetLayoutSlot(small));
                Assert.Equal(new Rect(0, 0, 80, 120), LayoutInformation.GetLayoutSlot(large));
            });
        }

        [Theory]
        [InlineData(ShaderLayoutAnimation.Instant, 0.0, 0.0, 1.0)]
        [InlineData(ShaderLayoutAnimation.Fit, 1.0, 0.0, 1.0)]
        [InlineData(ShaderLayoutAnimation.Animated, 0.0, 2.0, 0.0)]
        public void ShaderLayoutAnimation_DrivesHostAndContentWeights(ShaderLayoutAnimation mode, double maxWeight, double maxWeightPerProgress, double newWeight)
        {
            Sta.Run(() =>
            {
                var host = new LayoutAnimationPanel();
                var newContent = new Border();
                // The ten-second duration makes sure the first sample after progress leaves 0
                // falls in the first half, below 0.5.
                var context = new TransitionContext { Host = host, OldVisualElement = new Border(), CurrentVisualElement = newContent, Duration = TimeSpan.FromSeconds(10) };
                Transition transition = Play(new BlankEffectProvider { LayoutAnimation = mode }, context);
                var effect = (TransitionEffect)host.Effect;

                // Sampled early in the first half of the (long) transition.
                Sta.PumpUntil(() => effect.Progress > 0);
                double progress = effect.Progress;
                Assert.True(progress < 0.5);
                // Both max weights follow maxWeight + maxWeightPerProgress × progress. For
                // example, in Animated mode at progress 0.1 they are 0.2, in Fit mode they stay 1,
                // and in Instant mode they stay 0.
                Assert.Equal(maxWeight + maxWeightPerProgress * progress, host.MaxWidthWeight, 9);
                Assert.Equal(maxWeight + maxWeightPerProgress * progress, host.MaxHeightWeight, 9);
                // The new content's width weight is 1 in Instant and Fit modes. In Animated mode
                // it is still 0 this early.
                Assert.Equal(newWeight, LayoutAnimationPanel.GetWidthWeight(newContent));

                // Completion removes the effect and sets the host's MaxWidthWeight back to 0,
                // whatever the mode.
                transition.NotifyAnimationCompleted();
                Assert.Null(host.Effect);
                Assert.Equal(0.0, host.MaxWidthWeight);
            });
        }
    }
}
