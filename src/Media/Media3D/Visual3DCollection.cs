namespace Dornezo.Windows.Media.Media3D {
	using System;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	///    Collection of 3-D Visual Object.

	/// </summary>
	public class Visual3DCollection : ObservableCollection<Visual3D>, ITreeElement3D, ITreeNode3D {
		/// <summary>
		/// Holds 3D parent node.
		/// </summary>
		private ITreeNode3D parent3D = null;
		/// <summary>
		///    Initializes a new instance of the <see cref="Visual3DCollection"/> class.

		/// </summary>
		/// <param name="parent">
		/// Parent node.
		/// </param>
		public Visual3DCollection(ITreeNode3D parent) {
			parent3D = parent;
		}

		#region ITreeNode3D Members
		/// <summary>
		/// Gets the 3-D node which is the parent of the current
		/// node if the node is not the root.
		/// </summary>
		/// <value>
		/// the 3-D node which is the parent of the current node
		/// if the node is not the root.
		/// </value>
		ITreeNode3D ITreeNode3D.Parent3D {
			get {
				return parent3D;
			}
		}

		/// <summary>
		/// Gets the parent viewport3D node if the current 
		/// node is connected to visual tree.
		/// </summary>
		/// <value>
		/// parent viewport3D node or null if current node
		/// is not connected to the visual tree.
		/// </value>
		Viewport3D ITreeNode3D.Viewport3D {
			get {
				return (parent3D != null) ? parent3D.Viewport3D : null;
			}
		}
		#endregion

		#region ITreeElement3D Members
		/// <summary>
		/// Update node parent node.
		/// </summary>
		/// <param name="parent">
		/// Parent node.
		/// </param>
		void ITreeElement3D.SetParent3D(ITreeNode3D parent) {
			parent3D = parent;
			foreach (Visual3D visualChild in this.Items) {
				ITreeElement3D item = visualChild as ITreeElement3D;
				if (item != null) {
					item.SetParent3D(parent3D);
				}
			}
		}

		/// <summary>
		/// Notification the node hierarchy is about to be changed.

		/// </summary>
		/// <param name="target">
		/// Node subject to having ancestor changed.
		/// </param>
		/// <param name="newParent">
		/// Proposed new parent node.
		/// </param>
		void ITreeElement3D.Ancestor3DChanging(
		  ITreeNode3D target, ITreeNode3D newParent) {
			foreach (Visual3D visualChild in this.Items) {
				ITreeElement3D child = visualChild as ITreeElement3D;
				if (child != null) {
					child.Ancestor3DChanging(target, newParent);
				}
			}
		}

		/// <summary>
		/// Notification the node hierarchy has been changed.

		/// </summary>
		/// <param name="target">
		///    Node subject to having ancestor changed.
		///    </param>
		///    <param name="oldParent">
		///    Old parent.
		///    </param>
		void ITreeElement3D.Ancestor3DChanged(
		  ITreeNode3D target, ITreeNode3D oldParent) {
			foreach (Visual3D visualChild in this.Items) {
				ITreeElement3D child = visualChild as ITreeElement3D;
				if (child != null) {
					child.Ancestor3DChanged(target, oldParent);
				}
			}
		}
		#endregion

		#region ObservableCollection<Visual3D> Members
		/// <summary>
		/// Inserts an item into the collection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which item should be inserted.
		/// </param>
		/// <param name="item">
		/// Visual3D object.
		/// </param>
		protected override void InsertItem(int index, Visual3D item) {
			base.InsertItem(index, item);
			SetVisualParent(item, parent3D);
			InvalidateVisual();
		}

		/// <summary>
		/// Removes the item at the specified index of the collection.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		protected override void RemoveItem(int index) {
			SetVisualParent(Items[index], null);
			base.RemoveItem(index);
			InvalidateVisual();
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to replace.
		/// </param>
		/// <param name="item">
		/// The new value for the element at the specified index.
		/// </param>
		protected override void SetItem(int index, Visual3D item) {
			SetVisualParent(Items[index], null);
			base.SetItem(index, item);
			SetVisualParent(item, parent3D);
			InvalidateVisual();
		}
		#endregion
		/// <summary>
		/// Sets the visual parent.
		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>
		/// <param name="parent3D">
		/// The parent3 D.
		/// </param>
		private static void SetVisualParent(Visual3D item, ITreeNode3D parent3D) {
			ITreeElement3D child = item as ITreeElement3D;
			if (child != null) {
				child.SetParent3D(parent3D);
			}
		}

		/// <summary>
		/// Invalidates the visual.
		/// </summary>
		private void InvalidateVisual() {
			Viewport3D viewport = (parent3D != null) ? parent3D.Viewport3D : null;
			if (viewport != null) {
				viewport.InvalidateScene();
			}
		}
	}
}
