/*
 * The two ways an oriented animation can run: In brings its target in, Out takes it out.
 */
namespace Dornezo.Windows.Controls.Animation
{
    /// <summary>
    /// Whether an oriented animation brings its target in or takes it out.
    /// </summary>
    public enum AnimationDirection
    {
        In,
        Out
    }
}
