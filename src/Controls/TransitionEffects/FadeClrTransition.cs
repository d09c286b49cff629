/*
 * Cross-fades by opacity as progress changes: the old opacity is 1 − progress and the new opacity
 * equals progress, so 0.25 gives 0.75 and 0.25.
 */
using System.Windows;
using Dornezo.Windows.Controls.TransitionControl;

namespace Dornezo.Windows.Controls.TransitionEffects {
    public class FadeClrTransition : ClrTransition {
        protected override void OnProgressChanged(double oldProgress, double newProgress)
        {
            // A null element is skipped.
            if(Context.OldVisualElement != null)
            {
                Context.OldVisualElement.Opacity = 1 - newProgress;
            }

            if(Context.CurrentVisualElement != null)
            {
                Context.CurrentVisualElement.Opacity = newProgress;
            }
        }
    }
}
