/*
 * Combines an ordered collection of child transforms into one matrix. Because Children is the XAML
 * content property, child elements placed inside the group go into this collection. The group
 * listens to the collection's Changed event and rebuilds its TransformMatrix whenever the
 * collection is replaced or edited.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Enables you to create complicated transformations out of the transformations 
	/// TranslateTransform3D, ScaleTransform3D, and RotateTransform3D.
	/// </summary>
	[ContentProperty( "Children" )]
	public class Transform3DGroup: Transform3D {
		[Description( "Identifies the Children dependency property." )]
		public static readonly DependencyProperty ChildrenProperty
			= Freezable.Register( "Children", typeof( Transform3DCollection ), typeof( Transform3DGroup ),
				new PropertyMetadata( null, ChildrenChangedHandler ) );
		[Description( "Gets or sets a collection of Transform3D objects. This is a dependency property." )]
		public Transform3DCollection Children {
			get {
				return (Transform3DCollection) GetValue( ChildrenProperty );
			}
		}
		public Transform3DGroup() {
			SetValue( ChildrenProperty, new Transform3DCollection() );
			Children.Changed += new EventHandler( ChildrenCollectionChanged );
		}

		internal void UpdateMatrix() {
			Matrix3D newMatrix = Matrix3D.Identity;
			// Appending in list order applies the first child first. For children [scale by 2,
			// translate by (1, 0, 0)], a point at x 3 becomes 6 and then 7. An empty collection
			// leaves the identity.
			foreach ( Transform3D trans in Children ) {
				newMatrix.Append( trans.Value );
			}
			TransformMatrix = newMatrix;
		}

		[Description( "Children property changed callback." )]
		protected static void ChildrenChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			var group = source as Transform3DGroup;
			if ( group != null ) {
				var oldColl = eventArgs.OldValue as Transform3DCollection;
				if ( oldColl != null ) {
					oldColl.Changed -= group.ChildrenCollectionChanged;
				}
				var newColl = eventArgs.NewValue as Transform3DCollection;
				if ( newColl != null ) {
					newColl.Changed += group.ChildrenCollectionChanged;
				}
				group.UpdateMatrix();
			}
			PropertyChangedHandler( source, eventArgs );
		}

		private void ChildrenCollectionChanged( object sender, EventArgs e ) {
			UpdateMatrix();
		}
	}
}
