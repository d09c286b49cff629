/*
 * Moves 3D geometry by a fixed offset along each axis. The three offset dependency properties
 * share one change callback, which rebuilds the inherited TransformMatrix as a pure translation
 * and then passes the change on to the base handling. Constructors that take an offset raise a
 * flag so that the setters skip the rebuild. They then build the matrix once.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	public class TranslateTransform3D: AffineTransform3D {
		[Description( "Identifies the OffsetX dependency property." )]
		public static readonly DependencyProperty OffsetXProperty
			= Freezable.Register( "OffsetX", typeof( double ), typeof( TranslateTransform3D ),
				new PropertyMetadata( (double) 0, OffsetChangedHandler ) );
		[Description( "Identifies the OffsetY dependency property." )]
		public static readonly DependencyProperty OffsetYProperty
			= Freezable.Register( "OffsetY", typeof( double ), typeof( TranslateTransform3D ),
				new PropertyMetadata( (double) 0, OffsetChangedHandler ) );
		[Description( "Identifies the OffsetZ dependency property." )]
		public static readonly DependencyProperty OffsetZProperty
			= Freezable.Register( "OffsetZ", typeof( double ), typeof( TranslateTransform3D ),
				new PropertyMetadata( (double) 0, OffsetChangedHandler ) );
		[Description( "Gets or sets the X-axis value of the translation's offset. This is a dependency property." )]
		public double OffsetX {
			get {
				return (double) GetValue( OffsetXProperty );
			}
			set {
				SetValue( OffsetXProperty, value );
			}
		}
		[Description( "Gets or sets the Y-axis value of the translation's offset. This is a dependency property." )]
		public double OffsetY {
			get {
				return (double) GetValue( OffsetYProperty );
			}
			set {
				SetValue( OffsetYProperty, value );
			}
		}
		[Description( "Gets or sets the Z-axis value of the translation's offset. This is a dependency property." )]
		public double OffsetZ {
			get {
				return (double) GetValue( OffsetZProperty );
			}
			set {
				SetValue( OffsetZProperty, value );
			}
		}
		/// <summary>
		/// All offsets stay at their default of 0, and no rebuild is requested here.
		/// </summary>
		public TranslateTransform3D() {
		}

		public TranslateTransform3D( Vector3D offset ) {
			// Without the flag, each setter would rebuild the matrix from a partly assigned
			// offset.
			bypassUpdate = true;
			OffsetX      = offset.X;
			OffsetY      = offset.Y;
			OffsetZ      = offset.Z;
			bypassUpdate = false;
			UpdateMatrix();
		}

		public TranslateTransform3D( double offsetX, double offsetY, double offsetZ ) {
			bypassUpdate = true;
			OffsetX      = offsetX;
			OffsetY      = offsetY;
			OffsetZ      = offsetZ;
			bypassUpdate = false;
			UpdateMatrix();
		}

		[Description( "One of the offset properties changed callback." )]
		protected static void OffsetChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			var trans = source as TranslateTransform3D;
			if ( trans != null ) {
				trans.UpdateMatrix();
			}
			PropertyChangedHandler( source, eventArgs );
		}

		private void UpdateMatrix() {
			if ( !bypassUpdate ) {
				Matrix3D newMatrix = Matrix3D.Identity;
				// Translating the identity gives a matrix that differs from identity only in its
				// offsets. With (1, 2, 3), the origin maps to (1, 2, 3) and a point at (4, 0, 0)
				// maps to (5, 2, 3).
				newMatrix.Translate( new Vector3D( OffsetX, OffsetY, OffsetZ ) );
				TransformMatrix = newMatrix;
			}
		}

		/// <summary>
		/// True only while an offset constructor assigns its properties.
		/// </summary>
		private bool bypassUpdate = false;
	}
}
