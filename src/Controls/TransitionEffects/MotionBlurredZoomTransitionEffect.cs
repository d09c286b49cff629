/*
 * Zooms from the old content to the new one with a motion blur along the zoom. It has no constants
 * of its own: the shader reads only the two samplers and Progress, all set up by TransitionEffect.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
	/// <summary>
	/// Loads MotionBlurredZoomTransitionEffect.ps; registers: s0 input, s1 oldSampler, c0 progress.
	/// </summary>
	internal class MotionBlurredZoomTransitionEffect : BaseTransitionEffect
	{
	}
}
