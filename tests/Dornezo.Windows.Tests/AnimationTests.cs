// Tests the storyboard animations: ScaleAnimation building, running and refreshing its storyboard
// in both directions, and CircleEase's curve.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dornezo.Windows.Controls.Animation;
using Xunit;
using CircleEase = Dornezo.Windows.Controls.Animation.CircleEase;
using EasingDoubleKeyFrame = Dornezo.Windows.Controls.Animation.EasingDoubleKeyFrame;
using QuadraticEase = Dornezo.Windows.Controls.Animation.QuadraticEase;

namespace Dornezo.Windows.Tests
{
    /// <summary>
    /// Each test runs inside Sta.Run. The storyboard checks read the key frames back as text
    /// through Tracks, so both tracks and both directions can be compared in one assertion.
    /// </summary>
    public class AnimationTests
    {
        // RadAnimation.GetDurationSecondsForLength(100) = 0.1 + 0.4 * sqrt(100 / 500).
        private const double ScaleSeconds = 0.278885438;

        /// <summary>Each track as "seconds:value" frames, e.g. "0:1 0.279:0.01".</summary>
        private static string[] Tracks(Storyboard storyboard)
        {
            // The cast throws if the storyboard holds any timeline other than
            // DoubleAnimationUsingKeyFrames. "0.###" rounds each key time to three decimals, so
            // 0.278885438 prints as 0.279. Invariant formatting keeps the dot as the decimal
            // separator whatever the test machine's culture is.
            return storyboard.Children.Cast<DoubleAnimationUsingKeyFrames>()
                .Select(track => string.Join(" ", track.KeyFrames.Cast<DoubleKeyFrame>().Select(
                    f => System.FormattableString.Invariant($"{f.KeyTime.TimeSpan.TotalSeconds:0.###}:{f.Value}"))))
                .ToArray();
        }

        [Fact]
        public void ScaleAnimation_BuildsRunsAndRefreshesItsStoryboard()
        {
            Sta.Run(() =>
            {
                var target = new Border();
                var easing = new CircleEase();
                var animation = new ScaleAnimation { Direction = AnimationDirection.Out, Easing = easing };

                // Building the storyboard also changes the target: the asserts below find a
                // TransformGroup installed as its RenderTransform, with a centred origin.
                Storyboard storyboard = animation.CreateAnimation(target, target);

                var transforms = (TransformGroup)target.RenderTransform;
                // The order is part of the contract. The track path indexes child [0] of the
                // group, so the ScaleTransform has to stay first.
                Assert.Equal(new[] { typeof(ScaleTransform), typeof(SkewTransform), typeof(RotateTransform), typeof(TranslateTransform) },
                    transforms.Children.Select(t => t.GetType()));
                Assert.Equal(new Point(0.5, 0.5), target.RenderTransformOrigin);
                // Out runs from full size at time 0 down to 0.01 at the end, on both tracks.
                Assert.Equal(new[] { "0:1 0.279:0.01", "0:1 0.279:0.01" }, Tracks(storyboard));
                foreach (DoubleAnimationUsingKeyFrames track in storyboard.Children)
                {
                    Assert.Same(target, Storyboard.GetTarget(track));
                    // The path text is the same for both tracks because its (n) tokens refer to
                    // the path's parameter list, and that list is not compared here.
                    Assert.Equal("(0).(1)[0].(2)", Storyboard.GetTargetProperty(track).Path);
                    Assert.All(track.KeyFrames.Cast<EasingDoubleKeyFrame>(), f => Assert.Same(easing, f.EasingFunction));
                }
                // Compared to six decimals: 0.1 + 0.4 * sqrt(0.2) = 0.1 + 0.4 * 0.4472136 =
                // 0.2788854.
                Assert.Equal(ScaleSeconds, ((DoubleAnimationUsingKeyFrames)storyboard.Children[0]).KeyFrames[1].KeyTime.TimeSpan.TotalSeconds, 6);
                Assert.True(storyboard.CanFreeze); // CircleEase is a Freezable

                bool completed = false;
                storyboard.Completed += (s, e) => completed = true;
                storyboard.Begin();
                // Waiting for Completed means the checks below see the transform's values after
                // the last frame, not partway through.
                Sta.PumpUntil(() => completed);
                var scale = (ScaleTransform)transforms.Children[0];
                Assert.Equal(0.01, scale.ScaleX, 9);
                Assert.Equal(0.01, scale.ScaleY, 9);

                // Refreshed the other way with no easing: same two tracks, swapped values, fallback easing.
                animation.Direction = AnimationDirection.In;
                animation.Easing = null;
                // The same storyboard object is refreshed in place. Tracks still reports exactly
                // two tracks, so no tracks are added.
                animation.UpdateAnimation(target, storyboard, target);

                Assert.Equal(new[] { "0:0.01 0.279:1", "0:0.01 0.279:1" }, Tracks(storyboard));
                Assert.All(storyboard.Children.Cast<DoubleAnimationUsingKeyFrames>().SelectMany(t => t.KeyFrames.Cast<EasingDoubleKeyFrame>()),
                    f => Assert.IsType<QuadraticEase>(f.EasingFunction));
            });
        }

        [Theory]
        [InlineData(EasingMode.EaseIn, 0.5, 0.133974596)]  // 1 - sqrt(1 - 0.25)
        [InlineData(EasingMode.EaseOut, 0.5, 0.866025404)] // 1 - (1 - sqrt(1 - 0.25))
        public void CircleEase_FollowsAQuarterCircle(EasingMode mode, double time, double expected)
        {
            // Precision 9. EaseOut at 0.5 equals 1 minus EaseIn at 0.5: 1 - 0.1339746 = 0.8660254.
            Sta.Run(() => Assert.Equal(expected, new CircleEase { EasingMode = mode }.Ease(time), 9));
        }
    }
}
