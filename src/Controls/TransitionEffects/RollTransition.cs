/*
 * Rolls the slides like a wheel about their common lower-left corner: both turn clockwise about the
 * z-axis, the old slide from 0 to 90 degrees, which swings it down out of view, while the new one
 * follows from minus 90 degrees (beside the view on the left) to 0. The planes stay flat to the
 * camera, so both are always drawn, never overlap, and keep their colours.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    public sealed class RollTransition : PerspectiveTransition
    {
        #region Private Fields

        private const double CameraDistance = 2;

        private const double RollAngle = 90;

        #endregion Private Fields

        #region Internal Methods

        /// <summary>
        /// At progress 0.25 the old plane is turned by 22.5 degrees and the new one by -67.5.
        /// </summary>
        internal override PerspectiveTransitionState OnProgressChanged(double progress)
        {
            return new PerspectiveTransitionState()
            {
                CameraDistance = CameraDistance,
                NewPlaneColorMultiply = System.Windows.Media.Colors.White,
                OldPlaneColorMultiply = System.Windows.Media.Colors.White,
                IsNewInFrontOfOld = true,
                OldPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    CenterOfRotationX = 0,
                    CenterOfRotationY = 1,
                    RotationZ = RollAngle * progress
                },
                NewPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    CenterOfRotationX = 0,
                    CenterOfRotationY = 1,
                    RotationZ = RollAngle * (progress - 1)
                }
            };
        }

        #endregion Internal Methods
    }
}
