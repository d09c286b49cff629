/*
 * Supplies a motion-blurred zoom by returning a new MotionBlurredZoomTransitionEffect each time one
 * is requested; it carries no settings.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public class MotionBlurredZoomTransition : ShaderTransitionProvider
    {
        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new MotionBlurredZoomTransitionEffect();
        }

        #endregion Protected Methods
    }
}
