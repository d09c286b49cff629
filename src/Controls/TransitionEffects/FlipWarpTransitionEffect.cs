/*
 * Flips the old content away and warps the new one in. It has no constants of its own: the shader
 * reads only the two samplers and Progress, all set up by TransitionEffect.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
	/// <summary>
	/// Loads FlipWarpTransitionEffect.ps; registers: s0 input, s1 oldSampler, c0 progress.
	/// </summary>
	internal class FlipWarpTransitionEffect : BaseTransitionEffect
	{
	}
}
