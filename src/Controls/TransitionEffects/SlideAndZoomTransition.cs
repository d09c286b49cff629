/*
 * Slides the new slide in beside the old one, like a presentation seen from further back, in three
 * phases: up to ZoomOutEnd both slides move back (away from the camera) and grow darker, up to
 * SlideEnd they slide left together at that depth until the new one is in the middle, and after
 * that they come forward again to their full size and colour. The two planes never overlap.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using System;
    using System.Windows.Media;

    public sealed class SlideAndZoomTransition : PerspectiveTransition
    {
        #region Private Fields

        private const double CameraDistance = 2;

        /// <summary>
        /// How far back the slides go; at camera distance 2 they are then shown at 2/3 of their size.
        /// </summary>
        private const double Depth = 1;

        /// <summary>
        /// The distance between the left edges of the two slides: one slide width and a gap.
        /// </summary>
        private const double SlideDistance = 1.1;

        /// <summary>
        /// The colour multiplier falls to 1 - Darkening at full depth.
        /// </summary>
        private const double Darkening = 0.3;

        private const double ZoomOutEnd = 0.3;

        private const double SlideEnd = 0.7;

        #endregion Private Fields

        #region Internal Methods

        /// <summary>
        /// At progress 0.25 both planes are 5/6 of the way back (LocalOffsetZ 0.8333), not yet
        /// moved sideways (old LocalOffsetX 0, new 1.1), and multiplied by the grey (191, 191, 191).
        /// </summary>
        internal override PerspectiveTransitionState OnProgressChanged(double progress)
        {
            // zoom is 0 at full size and 1 at full depth; slide goes from 0 to 1 in the middle phase.
            double zoom = progress < ZoomOutEnd ? progress / ZoomOutEnd
                        : progress > SlideEnd ? (1 - progress) / (1 - SlideEnd)
                        : 1;
            double slide = Math.Min(1, Math.Max(0, (progress - ZoomOutEnd) / (SlideEnd - ZoomOutEnd)));

            var shade = (byte)Math.Round(255 * (1 - Darkening * zoom));
            var color = Color.FromArgb(255, shade, shade, shade);

            return new PerspectiveTransitionState()
            {
                CameraDistance = CameraDistance,
                NewPlaneColorMultiply = color,
                OldPlaneColorMultiply = color,
                IsNewInFrontOfOld = true,
                OldPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    LocalOffsetX = -SlideDistance * slide,
                    LocalOffsetY = 0,
                    LocalOffsetZ = Depth * zoom
                },
                NewPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    LocalOffsetX = SlideDistance * (1 - slide),
                    LocalOffsetY = 0,
                    LocalOffsetZ = Depth * zoom
                }
            };
        }

        #endregion Internal Methods
    }
}
