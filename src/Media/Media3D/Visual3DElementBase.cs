using System.Windows;
using System.Windows.Media;
using Dornezo.Windows.Media;

namespace Dornezo.Windows.Media.Media3D
{
    // Base Visual3D object
    // This object provides ancestors abstract methods that are used by the derivates.
    // The ancestor methods are not exposed to outside objects because of the explicit
    // interface implementation of the ITreeElement3D:
    // ((ITreeElement3D)this).Ancestor3DChanging(this, parent)
    /// <summary>
    /// Provides a lightweight shell object for 3-D visual components. 
    /// Visual3DElementBase derives from Visual3D and implements ITreeElement3D 
    /// for tree services. 
    /// </summary>
    public abstract class Visual3DElementBase : Visual3D, ITreeElement3D, ITreeNode3D
    {
        protected abstract void OnAncestor3DChanging(ITreeNode3D target, ITreeNode3D newParent);

        /// <summary>
        /// Occurs when any value in the parent hierarchy changes.
        /// </summary>
        /// <param name="target">The visual element or 2-D visual where the Ancestor3DChanged 
        /// event was handled.</param>
        /// <param name="oldParent">The old parent 3-D element or 2-D visual.</param>
        protected abstract void OnAncestor3DChanged(ITreeNode3D target, ITreeNode3D oldParent);

        /// <summary>
        /// This defines the Parent property for the TreeElement3D.
        /// </summary>
        private ITreeNode3D parent3D = null;

        /// <summary>
        /// Defines the Parent property.
        /// </summary>
        public ITreeNode3D Parent3D => parent3D;

        /// <summary>
        /// Defines the 3-D Viewport that contains the current element.
        /// </summary>
        public Viewport3D Viewport3D => Parent3D != null ? Parent3D.Viewport3D : null;

        #region ITreeElement3D Interface

        void ITreeElement3D.SetParent3D(ITreeNode3D parent)
        {
            ITreeNode3D oldParent = parent3D;

            ((ITreeElement3D)this).Ancestor3DChanging(this, parent);
            parent3D = parent;
            ((ITreeElement3D)this).Ancestor3DChanged(this, oldParent);
        }

        /// <summary>
        /// The 3-D analog of the OnAncestorChanging protected method in the Visual class.
        /// </summary>
        /// <param name="target">The visual element or 2-D visual where the Ancestor3DChanging 
        /// event was handled.</param>
        /// <param name="newParent">The new parent 3-D element or 2-D visual.</param>
        void ITreeElement3D.Ancestor3DChanging(ITreeNode3D target, ITreeNode3D newParent)
        {
            OnAncestor3DChanging(target, newParent);
        }

        /// <summary>
        /// The 3-D analog of the OnAncestorChanged protected method in the Visual class.
        /// </summary>
        /// <param name="target">The visual element or 2-D visual where the 
        /// Ancestor3DChanged event was handled.</param>
        /// <param name="oldParent">The old parent 3-D element or 2-D visual.</param>
        void ITreeElement3D.Ancestor3DChanged(ITreeNode3D target, ITreeNode3D oldParent)
        {
            OnAncestor3DChanged(target, oldParent);
        }

        #endregion ITreeElement3D Interface

        protected Visual3DElementBase() { }
    }



}
