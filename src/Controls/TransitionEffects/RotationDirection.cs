/*
 * Declares four named rotation directions: left, top, right and bottom.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    public enum RotationDirection
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
