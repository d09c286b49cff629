/*
 * Cross-fades from the old content to the new one. It has no constants of its own: the shader reads
 * only the two samplers and Progress, all set up by TransitionEffect.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
	/// <summary>
	/// Loads FadeTransitionEffect.ps; registers: s0 input, s1 oldSampler, c0 progress.
	/// </summary>
	internal class FadeTransitionEffect : BaseTransitionEffect
	{
	}
}
