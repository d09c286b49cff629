namespace Dornezo.Windows.Media {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Markup;

	/// <summary>
	/// Base class of the 3D engine's objects: it tells its owners through the Changed event
	/// when one of its properties or one of its child objects changes, and finds named children.
	/// </summary>
	[RuntimeNameProperty( "Name" )]
	public abstract class Freezable : DependencyObject {
		/// <summary>
		/// The child objects whose changes are forwarded to this object.
		/// </summary>
		private readonly List<Freezable> children = new List<Freezable>();

		/// <summary>
		/// Occurs when this object, one of its properties or one of its child objects changes.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Registers a dependency property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <param name="propertyType">Type of the property.</param>
		/// <param name="ownerType">Type of the owner.</param>
		/// <param name="typeMetadata">Type metadata.</param>
		/// <returns>The registered dependency property.</returns>
		protected static DependencyProperty Register( string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata ) {
			return DependencyProperty.Register( name, propertyType, ownerType, typeMetadata );
		}

		/// <summary>
		/// Common property changed callback: raises Changed on the object whose property changed.
		/// </summary>
		/// <param name="source">The object whose property changed.</param>
		/// <param name="eventArgs">The arguments of the change.</param>
		protected static void PropertyChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			Freezable freezable = source as Freezable;
			if( freezable != null ) {
				freezable.OnChanged();
			}
		}

		/// <summary>
		/// Finds the child object with the given name, searching the child objects recursively.
		/// </summary>
		/// <param name="name">Name of the object.</param>
		/// <returns>The object with the given name, or null if there is none.</returns>
		public virtual object FindName( string name ) {
			foreach( Freezable child in this.children ) {
				object target = child.Name == name ? child : child.FindName( name );
				if( target != null ) {
					return target;
				}
			}

			return null;
		}

		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		protected virtual void OnChanged() {
			EventHandler handler = this.Changed;
			if( handler != null ) {
				handler( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Replaces a child object: stops forwarding the old child's changes and forwards the new child's
		/// changes to this object's OnChanged. Either may be null.
		/// </summary>
		/// <param name="oldValue">The previous child.</param>
		/// <param name="newValue">The new child.</param>
		protected void OnChildObjectChanged( Freezable oldValue, Freezable newValue ) {
			if( oldValue != null ) {
				oldValue.Changed -= this.ChildChanged;
				this.children.Remove( oldValue );
			}

			if( newValue != null ) {
				newValue.Changed += this.ChildChanged;
				this.children.Add( newValue );
			}
		}

		/// <summary>
		/// Forwards a child's change.
		/// </summary>
		/// <param name="sender">The child.</param>
		/// <param name="e">The event arguments.</param>
		private void ChildChanged( object sender, EventArgs e ) {
			this.OnChanged();
		}
	}
}
