/*
 * Scales 3D geometry by per-axis factors about a centre point. Six dependency properties share one
 * change callback, which rebuilds the inherited TransformMatrix from the current factors and
 * centre and then hands on to the base property handling. The defaults are factors of 1 and a
 * centre at the origin, which give the identity matrix. Constructors that set several properties
 * raise a flag so that the callbacks skip the rebuild. They then build the matrix once, after all
 * values are in place.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Implements a scale transform.
	/// </summary>
	public class ScaleTransform3D: AffineTransform3D {
		[Description( "Identifies the CenterX dependency property." )]
		public static readonly DependencyProperty CenterXProperty
			= Freezable.Register( "CenterX", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 0, CenterScaleChangedHandler ) );
		[Description( "Identifies the CenterY dependency property." )]
		public static readonly DependencyProperty CenterYProperty
			= Freezable.Register( "CenterY", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 0, CenterScaleChangedHandler ) );
		[Description( "Identifies the CenterZ dependency property." )]
		public static readonly DependencyProperty CenterZProperty
			= Freezable.Register( "CenterZ", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 0, CenterScaleChangedHandler ) );
		[Description( "Identifies the ScaleX dependency property." )]
		public static readonly DependencyProperty ScaleXProperty
			= Freezable.Register( "ScaleX", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 1, CenterScaleChangedHandler ) );
		[Description( "Identifies the ScaleY dependency property." )]
		public static readonly DependencyProperty ScaleYProperty
			= Freezable.Register( "ScaleY", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 1, CenterScaleChangedHandler ) );
		[Description( "Identifies the ScaleZ dependency property." )]
		public static readonly DependencyProperty ScaleZProperty
			= Freezable.Register( "ScaleZ", typeof( double ), typeof( ScaleTransform3D ),
				new PropertyMetadata( (double) 1, CenterScaleChangedHandler ) );
		[Description( "Gets or sets the x-coordinate of the transform's center point. This is a dependency property." )]
		public double CenterX {
			get {
				return (double) GetValue( CenterXProperty );
			}
			set {
				SetValue( CenterXProperty, value );
			}
		}
		[Description( "Gets or sets the y-coordinate of the transform's center point. This is a dependency property." )]
		public double CenterY {
			get {
				return (double) GetValue( CenterYProperty );
			}
			set {
				SetValue( CenterYProperty, value );
			}
		}
		[Description( "Gets or sets the z-coordinate of the transform's center point. This is a dependency property." )]
		public double CenterZ {
			get {
				return (double) GetValue( CenterZProperty );
			}
			set {
				SetValue( CenterZProperty, value );
			}
		}
		[Description( "Gets or sets the scale factor in the x-direction. This is a dependency property." )]
		public double ScaleX {
			get {
				return (double) GetValue( ScaleXProperty );
			}
			set {
				SetValue( ScaleXProperty, value );
			}
		}
		[Description( "Gets or sets the scale factor in the y-direction. This is a dependency property." )]
		public double ScaleY {
			get {
				return (double) GetValue( ScaleYProperty );
			}
			set {
				SetValue( ScaleYProperty, value );
			}
		}
		[Description( "Gets or sets the scale factor in the z-direction. This is a dependency property." )]
		public double ScaleZ {
			get {
				return (double) GetValue( ScaleZProperty );
			}
			set {
				SetValue( ScaleZProperty, value );
			}
		}
		public ScaleTransform3D() {
		}
		/// <summary>
		/// Takes the per-axis factors from the vector's X, Y and Z; the centre stays at the origin.
		/// </summary>
		public ScaleTransform3D( Vector3D scale ): this( scale.X, scale.Y, scale.Z ) {
		}

		public ScaleTransform3D( Vector3D scale, Point3D center ): this( scale.X, scale.Y, scale.Z, center.X, center.Y, center.Z ) {
		}

		public ScaleTransform3D( double scaleX, double scaleY, double scaleZ ) {
			// Without the flag, each setter would rebuild the matrix from partly assigned values;
			// the UpdateMatrix call after the flag is cleared builds it once from all three.
			bypassUpdate = true;
			ScaleX       = scaleX;
			ScaleY       = scaleY;
			ScaleZ       = scaleZ;
			bypassUpdate = false;
			UpdateMatrix();
		}

		public ScaleTransform3D( double scaleX, double scaleY, double scaleZ, double centerX, double centerY, double centerZ ) {
			bypassUpdate = true;
			ScaleX       = scaleX;
			ScaleY       = scaleY;
			ScaleZ       = scaleZ;
			// Assigning the centre after the factors causes no intermediate matrix, because no
			// rebuild happens until the flag is cleared.
			CenterX      = centerX;
			CenterY      = centerY;
			CenterZ      = centerZ;
			bypassUpdate = false;
			UpdateMatrix();
		}

		[Description( "Center or scale property changed callback." )]
		protected static void CenterScaleChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			var trans = source as ScaleTransform3D;
			if ( trans != null ) {
				// Outside the constructors, every factor or centre change rebuilds the matrix at
				// once.
				trans.UpdateMatrix();
			}
			PropertyChangedHandler( source, eventArgs );
		}

		private void UpdateMatrix() {
			if ( !bypassUpdate ) {
				// Starting from identity on each rebuild means earlier factor or centre values
				// never accumulate into the new matrix.
				Matrix3D newMatrix = Matrix3D.Identity;
				// ScaleAt scales relative to the centre. With ScaleX 2 and CenterX 1, a point at x
				// 3 maps to 1 + 2 × (3 − 1) = 5, while the centre itself stays at x 1.
				newMatrix.ScaleAt( new Vector3D( ScaleX, ScaleY, ScaleZ ), new Point3D( CenterX, CenterY, CenterZ ) );
				TransformMatrix = newMatrix;
			}
		}
		/// <summary>
		/// True only while a multi-value constructor assigns its properties.
		/// </summary>
		private bool bypassUpdate = false;
	}
}
