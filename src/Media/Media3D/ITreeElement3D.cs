using System.Windows;

namespace Dornezo.Windows.Media.Media3D
{
    // This Interface implements the base methods for each element using Ancestor
    // idea.
    internal interface ITreeElement3D : ITreeNode3D
    {
        void SetParent3D(ITreeNode3D parent);

        void Ancestor3DChanging(ITreeNode3D target, ITreeNode3D newParent);

        void Ancestor3DChanged(ITreeNode3D target, ITreeNode3D oldParent);
    }
}
