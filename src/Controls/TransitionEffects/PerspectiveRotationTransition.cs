/*
 * Turns transition progress into a 3D rotation of the old and new slides about one axis for the
 * perspective effect. For each progress value it eases the two slides separately, scales by
 * RotationLength, and places the angle on the X or Y rotation according to Direction. The old
 * slide turns from 0 to RotationLength while the new one turns from minus RotationLength back to
 * 0, and the new slide is drawn in front once its eased progress passes the midpoint.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public sealed class PerspectiveRotationTransition : PerspectiveTransition
    {
        #region Public Constructors

        /// <summary>
        /// Defaults rotate each plane about its centre (0.5, 0.5) with a rotation length of 180 and
        /// a camera distance of 2.
        /// </summary>
        public PerspectiveRotationTransition()
        {
            this.NewPlaneCenterOfRotationX = 0.5;
            this.NewPlaneCenterOfRotationY = 0.5;
            this.OldPlaneCenterOfRotationX = 0.5;
            this.OldPlaneCenterOfRotationY = 0.5;
            this.RotationLength = 180;
            this.CameraDistance = 2;
        }

        #endregion Public Constructors

        #region Public Properties

        public System.Windows.Media.Animation.IEasingFunction NewPlaneEasing { get; set; }

        public System.Windows.Media.Animation.IEasingFunction OldPlaneEasing { get; set; }

        public RotationDirection Direction { get; set; }

        public double RotationLength { get; set; }

        public double CameraDistance { get; set; }

        public double NewPlaneCenterOfRotationX { get; set; }

        public double NewPlaneCenterOfRotationY { get; set; }

        public double NewPlaneCenterOfRotationZ { get; set; }

        public double OldPlaneCenterOfRotationX { get; set; }

        public double OldPlaneCenterOfRotationY { get; set; }

        public double OldPlaneCenterOfRotationZ { get; set; }

        public bool NewPlaneRenderBack { get; set; }

        public bool OldPlaneRenderBack { get; set; }

        #endregion Public Properties

        #region Internal Methods

        internal override PerspectiveTransitionState OnProgressChanged(double progress)
        {
            // A null easing leaves progress linear, so each plane can follow its own easing.
            var newP = this.NewPlaneEasing == null ? progress : this.NewPlaneEasing.Ease(progress);
            var oldP = this.OldPlaneEasing == null ? progress : this.OldPlaneEasing.Ease(progress);

            var rotLen = this.RotationLength;

            // With RotationLength 180 and progress 0.25 left unchanged by easing, newRot is 180 ×
            // -0.75 = -135 and oldRot is 45; at progress 1 the new plane reaches 0.
            var newRot = rotLen * (newP - 1);
            var oldRot = rotLen * oldP;

            double oldX = 0, oldY = 0, newX = 0, newY = 0;

            // Top and Bottom set the X rotation, Right and the default set Y, with Bottom and the
            // default negating the angle; any value other than Top, Right or Bottom takes the
            // default case.
            switch (this.Direction)
            {
                case RotationDirection.Top:
                    oldX = oldRot;
                    newX = newRot;
                    break;
                case RotationDirection.Right:
                    oldY = oldRot;
                    newY = newRot;
                    break;
                case RotationDirection.Bottom:
                    oldX = -oldRot;
                    newX = -newRot;
                    break;
                default:
                    oldY = -oldRot;
                    newY = -newRot;
                    break;
            }

            // Both colour multipliers stay white, and Z rotation and local offsets stay zero.
            return new PerspectiveTransitionState()
            {
                CameraDistance = this.CameraDistance,
                NewPlaneColorMultiply = System.Windows.Media.Colors.White,
                OldPlaneColorMultiply = System.Windows.Media.Colors.White,
                NewPlaneRenderBack = this.NewPlaneRenderBack,
                OldPlaneRenderBack = this.OldPlaneRenderBack,
                IsNewInFrontOfOld = newP > 0.5,
                OldPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    CenterOfRotationX = this.OldPlaneCenterOfRotationX,
                    CenterOfRotationY = this.OldPlaneCenterOfRotationY,
                    CenterOfRotationZ = this.OldPlaneCenterOfRotationZ,
                    RotationX = oldX,
                    RotationY = oldY
                },
                NewPlaneTransform = new PerspectiveTransitionPlaneState()
                {
                    CenterOfRotationX = this.NewPlaneCenterOfRotationX,
                    CenterOfRotationY = this.NewPlaneCenterOfRotationY,
                    CenterOfRotationZ = this.NewPlaneCenterOfRotationZ,
                    RotationX = newX,
                    RotationY = newY,
                }
            };
        }

        #endregion Internal Methods
    }
}
