/*
 * Loads each concrete effect's pixel shader from the .ps file under TransitionEffects/Effects
 * named after the runtime subclass, so every subclass needs a file with its own name.
 */
using System.Windows.Media.Effects;
using Dornezo.Windows.Controls.TransitionControl;

namespace Dornezo.Windows.Controls.TransitionEffects
{
    public abstract class BaseTransitionEffect : TransitionEffect
    {
        protected override PixelShader LoadShader()
        {
            return new PixelShader
                       {UriSource = PackUri<BaseTransitionEffect>("/Controls/TransitionControl/TransitionEffects/Effects/" + GetType().Name + ".ps")};
        }
    }
}
