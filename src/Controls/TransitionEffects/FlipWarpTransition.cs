/*
 * Supplies a flip-warp by returning a new FlipWarpTransitionEffect each time one is requested; it
 * carries no settings.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public class FlipWarpTransition : ShaderTransitionProvider
    {
        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new FlipWarpTransitionEffect();
        }

        #endregion Protected Methods
    }
}
