/*
 * The parent of all 3D transforms. Each concrete transform keeps its result in TransformMatrix;
 * storing a new matrix raises the change notification, which is how an owner (a visual, a model,
 * a camera or a Transform3DGroup) learns that it must recalculate. Value hands that matrix out,
 * and TransformBounds maps a box through it.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Provides the parent class for all three-dimensional transformations.
	/// </summary>
	public abstract class Transform3D: Freezable {
		/// <summary>
		/// Gets an identity transform, which leaves points unchanged.
		/// </summary>
		public static Transform3D Identity {
			get {
				return new TranslateTransform3D();
			}
		}

		/// <summary>
		/// Gets the matrix that represents this transform.
		/// </summary>
		public Matrix3D Value {
			get {
				return TransformMatrix;
			}
		}

		/// <summary>
		/// Gets or sets the matrix of this transform; storing a matrix raises the change notification.
		/// </summary>
		protected Matrix3D TransformMatrix {
			get {
				return transformMatrix;
			}
			set {
				transformMatrix = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Transforms the specified box and returns the axis-aligned box that holds its eight
		/// transformed corners. An empty box stays empty.
		/// </summary>
		/// <param name="rect">The box to transform.</param>
		/// <returns>The transformed box.</returns>
		public Rect3D TransformBounds( Rect3D rect ) {
			if ( rect.IsEmpty ) {
				return rect;
			}
			Rect3D result = Rect3D.Empty;
			foreach ( Point3D corner in rect.Corners ) {
				result.Union( TransformMatrix.Transform( corner ) );
			}
			return result;
		}

		/// <summary>
		/// Creates a string representation of the matrix, using the specified format provider.
		/// </summary>
		/// <param name="provider">The format provider.</param>
		public string ToString( IFormatProvider provider ) {
			return Value.ToString( provider );
		}

		/// <summary>
		/// The matrix of the transform; the identity until a concrete transform stores its own.
		/// </summary>
		private Matrix3D transformMatrix = Matrix3D.Identity;
	}
}
