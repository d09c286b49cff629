using System.Windows;

namespace Dornezo.Windows.Media.Media3D
{
    public interface ITreeNode3D
    {
        /// <summary>
        /// Defines the Parent3D property.
        /// </summary>
        ITreeNode3D Parent3D { get; }

        /// <summary>
        /// Defines the 3-D Viewport that contains the current element.
        /// </summary>
        Viewport3D Viewport3D { get; }
    }
}
