/*
 * Data carriers passed from a perspective transition to its effect: one describes the whole scene
 * (camera distance, draw order, per-plane colour multiply and back-face rendering), the other one
 * plane's rotation, centre of rotation and local offset on each axis.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using System.Windows.Media;

    public class PerspectiveTransitionPlaneState
    {
        #region Public Properties

        public double RotationX { get; set; }

        public double RotationY { get; set; }

        public double RotationZ { get; set; }

        public double CenterOfRotationX { get; set; }

        public double CenterOfRotationY { get; set; }

        public double CenterOfRotationZ { get; set; }

        public double LocalOffsetX { get; set; }

        public double LocalOffsetY { get; set; }

        public double LocalOffsetZ { get; set; }

        #endregion Public Properties
    }

    /// <summary>
    /// Its two plane transforms are null unless assigned; PerspectiveRotationTransition always
    /// fills both.
    /// </summary>
    public class PerspectiveTransitionState
    {
        #region Public Properties

        public double CameraDistance { get; set; }

        public PerspectiveTransitionPlaneState NewPlaneTransform { get; set; }

        public PerspectiveTransitionPlaneState OldPlaneTransform { get; set; }

        public Color NewPlaneColorMultiply { get; set; }

        public Color OldPlaneColorMultiply { get; set; }

        public bool IsNewInFrontOfOld { get; set; }

        public bool NewPlaneRenderBack { get; set; }

        public bool OldPlaneRenderBack { get; set; }

        #endregion Public Properties
    }
}
