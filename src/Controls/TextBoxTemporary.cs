/*
 * Declares a watermark text box subtype that adds no members and differs only by type.
 */
namespace Dornezo.Windows.Controls
{
    public class TextBoxTemporary : TextBoxWatermark
    {
    }
}
