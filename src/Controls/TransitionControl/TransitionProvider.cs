/*
 * Factory types that build a Transition for a given context. The base provider returns a CLR fade.
 * The shader provider wraps its own effect in a ShaderTransition, using the provider's layout mode
 * and the context's easing. It falls back when browser-hosted or when no effect is created.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using Dornezo.Windows.Controls.TransitionEffects;

namespace Dornezo.Windows.Controls.TransitionControl
{
    [TypeConverter(typeof(TransitionConverter))]
    public abstract class TransitionProvider
    {
        public virtual Transition CreateTransition(TransitionContext context)
        {
            return new FadeClrTransition();
        }
    }

    public abstract class ShaderTransitionProvider : TransitionProvider
    {
        protected abstract TransitionEffect CreateTransitionEffect();

        protected virtual Transition CreateFallBackTransition()
        {
            return new FadeClrTransition();
        }

        public ShaderLayoutAnimation LayoutAnimation { get; set; }

        public override Transition CreateTransition(TransitionContext context)
        {
            // Browser-hosted applications get the fallback before any effect is created.
            if(BrowserInteropHelper.IsBrowserHosted)
            {
                return CreateFallBackTransition();
            }

            return CreateShaderTransition(context);
        }

        private Transition CreateShaderTransition(TransitionContext context)
        {
            var effect = CreateTransitionEffect();
            if (effect != null)
            {
                return new ShaderTransition(effect, LayoutAnimation, context.Easing);
            }

            // A null effect falls back to the base provider's fade, not to the overridable
            // CreateFallBackTransition.
            return base.CreateTransition(context);
        }
    }
}
