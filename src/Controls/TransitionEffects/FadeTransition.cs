/*
 * Supplies a fade by returning a new FadeTransitionEffect each time one is requested; it passes no
 * settings.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public class FadeTransition : ShaderTransitionProvider
    {
        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new FadeTransitionEffect();
        }

        #endregion Protected Methods
    }
}
