/*
 * Declares enums naming transition lifecycle states and shader layout animation modes.
 */
namespace Dornezo.Windows.Controls.TransitionControl
{
    public enum TransitionStatus
    {
        Started,
        Interrupted,
        Completed
    }

    public enum ShaderLayoutAnimation
    {
        Instant,
        Fit,
        Animated
    }
}
