using System.Windows;

using Dornezo.Windows.Media;
using System.Windows.Media.Media3D;


namespace Dornezo.Windows.Media.Media3D
{
	/// <summary>
	/// A AmbientLight object is a light that goes on surfaces evenly.
	/// This is useful to prevent pitch black items because of the lack of a directional or point light.
	/// </summary>
	public class AmbientLight : Light
	{        
        internal override void TransformParameters(Matrix3D cameraTransform, Matrix3D externalTransform)
        {
            // Only the global light matters, so we skip transformation
        }
	}
}
