/*
 * The parent of the transforms whose matrix keeps parallel lines parallel: translation, scaling
 * and rotation. It adds nothing to Transform3D; it only groups those transforms.
 */
namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Base class from which all concrete affine 3-D transforms derive.
	/// </summary>
	public abstract class AffineTransform3D: Transform3D {
	}
}
