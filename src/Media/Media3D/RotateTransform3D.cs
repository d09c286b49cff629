/*
 * Rotates 3D geometry about a centre point: three centre coordinates and a Rotation3D are
 * dependency properties whose shared change callback rebuilds the inherited TransformMatrix from
 * the rotation's matrix about that centre. The callback also moves a Changed subscription from the
 * old rotation object to the new one. As a result, edits made inside the rotation object rebuild
 * the matrix and raise this transform's own change. Constructors that set several properties
 * suppress the per-property rebuild and build the matrix once at the end.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Implements a rotation around an arbitrary point.
	/// </summary>
	public class RotateTransform3D: AffineTransform3D {
		[Description( "Identifies the CenterX dependency property." )]
		public static readonly DependencyProperty CenterXProperty
			= Freezable.Register( "CenterX", typeof( double ), typeof( RotateTransform3D ),
				new PropertyMetadata( (double) 0, CenterRotationChangedHandler ) );
		[Description( "Identifies the CenterY dependency property." )]
		public static readonly DependencyProperty CenterYProperty
			= Freezable.Register( "CenterY", typeof( double ), typeof( RotateTransform3D ),
				new PropertyMetadata( (double) 0, CenterRotationChangedHandler ) );
		[Description( "Identifies the CenterZ dependency property." )]
		public static readonly DependencyProperty CenterZProperty
			= Freezable.Register( "CenterZ", typeof( double ), typeof( RotateTransform3D ),
				new PropertyMetadata( (double) 0, CenterRotationChangedHandler ) );
		[Description( "Identifies the Rotation dependency property." )]
		public static readonly DependencyProperty RotationProperty
			= Freezable.Register( "Rotation", typeof( Rotation3D ), typeof( RotateTransform3D ),
				new PropertyMetadata( null, CenterRotationChangedHandler ) );
		[Description( "Gets or sets the X coordinate of the Point3D about which to rotate. This is a dependency property." )]
		public double CenterX {
			get {
				return (double) GetValue( CenterXProperty );
			}
			set {
				SetValue( CenterXProperty, value );
			}
		}
		[Description( "Gets or sets the Y coordinate of the Point3D about which to rotate. This is a dependency property." )]
		public double CenterY {
			get {
				return (double) GetValue( CenterYProperty );
			}
			set {
				SetValue( CenterYProperty, value );
			}
		}
		[Description( "Gets or sets the Z coordinate of the Point3D about which to rotate. This is a dependency property." )]
		public double CenterZ {
			get {
				return (double) GetValue( CenterZProperty );
			}
			set {
				SetValue( CenterZProperty, value );
			}
		}
		[Description( "Gets or sets a Rotation3D that specifies the rotation. This is a dependency property." )]
		public Rotation3D Rotation {
			get {
				return (Rotation3D) GetValue( RotationProperty );
			}
			set {
				SetValue( RotationProperty, value );
			}
		}
		public RotateTransform3D() {
		}

		/// <summary>
		/// Only Rotation is set here, so its callback builds the matrix with the default centre of
		/// (0, 0, 0).
		/// </summary>
		public RotateTransform3D( Rotation3D rotation ) {
			Rotation = rotation;
		}

		public RotateTransform3D( Rotation3D rotation, Point3D center ): this( rotation, center.X, center.Y, center.Z ) {
		}

		public RotateTransform3D( Rotation3D rotation, double centerX, double centerY, double centerZ ) {
			// Makes each of the four property callbacks below skip the rebuild; the subscription
			// to the rotation's Changed event still happens, because only UpdateMatrix checks the
			// flag.
			bypassUpdate = true;
			Rotation     = rotation;
			CenterX      = centerX;
			CenterY      = centerY;
			CenterZ      = centerZ;
			bypassUpdate = false;
			UpdateMatrix();
		}

		[Description( "Center or rotation property changed callback." )]
		protected static void CenterRotationChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			var trans = source as RotateTransform3D;
			if ( trans != null ) {
				trans.UpdateMatrix();
				// For centre changes the old and new values are doubles, so both casts give null
				// and the block below is skipped; only a Rotation change moves the subscription.
				var oldRot = eventArgs.OldValue as Rotation3D;
				var newRot = eventArgs.NewValue as Rotation3D;
				if ( ( oldRot != null ) || ( newRot != null ) ) {
					if ( oldRot != null ) {
						// Unhooking the replaced rotation stops its later edits from rebuilding
						// this transform's matrix.
						oldRot.Changed -= trans.RotationChanged;
					}
					if ( newRot != null ) {
						newRot.Changed += trans.RotationChanged;
					}
					trans.OnChildObjectChanged( oldRot, newRot );
				}
			}
			// Called after the matrix rebuild, so the new TransformMatrix is already in place when
			// the base handling runs.
			PropertyChangedHandler( source, eventArgs );
		}

		/// <summary>
		/// Handles in-place edits of the current rotation object: it rebuilds the matrix first,
		/// then raises this object's change notification.
		/// </summary>
		private void RotationChanged( object sender, EventArgs e ) {
			UpdateMatrix();
			OnChanged();
		}

		private void UpdateMatrix() {
			if ( !bypassUpdate ) {
				// A null rotation, which is the default, yields the identity matrix, so the
				// transform leaves points unchanged.
				if ( Rotation != null ) {
					TransformMatrix = Rotation.GetMatrix( new Point3D( CenterX, CenterY, CenterZ ) );
				} else {
					TransformMatrix = Matrix3D.Identity;
				}
			}
		}

		/// <summary>
		/// True only while the four-value constructor assigns its properties.
		/// </summary>
		private bool bypassUpdate = false;
	}
}
