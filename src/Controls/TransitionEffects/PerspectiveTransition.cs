/*
 * Base for perspective transitions: the created PerspectiveTransitionEffect holds a callback that
 * asks the subclass, through OnProgressChanged, for the full plane state at a given progress
 * value.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public abstract class PerspectiveTransition : ShaderTransitionProvider
    {
        #region Internal Methods

        internal abstract PerspectiveTransitionState OnProgressChanged(double progress);

        #endregion Internal Methods

        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new PerspectiveTransitionEffect(p => this.OnProgressChanged(p));
        }

        #endregion Protected Methods
    }
}
