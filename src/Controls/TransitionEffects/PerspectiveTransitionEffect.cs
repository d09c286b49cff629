/*
 * Draws the old and the new content as two flat planes in 3D. At every Progress value (and once at
 * 0, from the constructor) it asks its perspective transition for the state, places each plane's
 * unit square in the scene (turned about its centre of rotation, then moved by its local offset),
 * projects the corners through a camera on the negative z-axis and computes, with Rad3D, the
 * homography from the content's texture to the projected quad. The shader gets its inverse, which
 * maps a screen point back to a texture point, together with the plane's colour multiplier and
 * whether the plane is drawn at all, and which plane lies in front.
 *
 * Registers, in the order the dependency properties are declared:
 * c1-c3 new plane's screen-to-texture rows, c4 new plane's colour, c5 new plane drawn (1 or 0),
 * c6-c8 old plane's screen-to-texture rows, c9 old plane's colour, c10 old plane drawn (1 or 0),
 * c11 new plane in front of the old one (1 or 0). A screen point (x, y) in 0..1 gives the texture
 * point (p.x / p.w, p.y / p.w) with p = x * row1 + y * row2 + row3.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Controls.TransitionEffects
{
	internal class PerspectiveTransitionEffect : BaseTransitionEffect
	{
		private readonly Func<double, PerspectiveTransitionState> stateAtProgress;

		/// <summary>
		/// Computes the planes of progress 0 (the constructor of TransitionEffect has already sent
		/// Progress itself). A value equal to its default raises no change callback, so every
		/// register is then sent explicitly.
		/// </summary>
		public PerspectiveTransitionEffect(Func<double, PerspectiveTransitionState> stateAtProgress)
		{
			this.stateAtProgress = stateAtProgress;
			this.UpdatePlanes(this.Progress);

			this.UpdateShaderValue(PerspectiveTransitionEffect.NewPlaneRow1Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.NewPlaneRow2Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.NewPlaneRow3Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.NewPlaneColorMultiplyProperty);
			this.UpdateShaderValue(PerspectiveTransitionEffect.NewPlaneVisibleProperty);
			this.UpdateShaderValue(PerspectiveTransitionEffect.OldPlaneRow1Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.OldPlaneRow2Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.OldPlaneRow3Property);
			this.UpdateShaderValue(PerspectiveTransitionEffect.OldPlaneColorMultiplyProperty);
			this.UpdateShaderValue(PerspectiveTransitionEffect.OldPlaneVisibleProperty);
			this.UpdateShaderValue(PerspectiveTransitionEffect.IsNewInFrontOfOldProperty);
		}

		public static readonly DependencyProperty NewPlaneRow1Property = DependencyProperty.Register("NewPlaneRow1", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(1, 0, 0, 0), ShaderEffect.PixelShaderConstantCallback(1)));

		public static readonly DependencyProperty NewPlaneRow2Property = DependencyProperty.Register("NewPlaneRow2", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(0, 1, 0, 0), ShaderEffect.PixelShaderConstantCallback(2)));

		public static readonly DependencyProperty NewPlaneRow3Property = DependencyProperty.Register("NewPlaneRow3", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(0, 0, 0, 1), ShaderEffect.PixelShaderConstantCallback(3)));

		public static readonly DependencyProperty NewPlaneColorMultiplyProperty = DependencyProperty.Register("NewPlaneColorMultiply", typeof(Color), typeof(PerspectiveTransitionEffect), new PropertyMetadata(Colors.White, ShaderEffect.PixelShaderConstantCallback(4)));

		public static readonly DependencyProperty NewPlaneVisibleProperty = DependencyProperty.Register("NewPlaneVisible", typeof(double), typeof(PerspectiveTransitionEffect), new PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(5)));

		public static readonly DependencyProperty OldPlaneRow1Property = DependencyProperty.Register("OldPlaneRow1", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(1, 0, 0, 0), ShaderEffect.PixelShaderConstantCallback(6)));

		public static readonly DependencyProperty OldPlaneRow2Property = DependencyProperty.Register("OldPlaneRow2", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(0, 1, 0, 0), ShaderEffect.PixelShaderConstantCallback(7)));

		public static readonly DependencyProperty OldPlaneRow3Property = DependencyProperty.Register("OldPlaneRow3", typeof(Point4D), typeof(PerspectiveTransitionEffect), new PropertyMetadata(new Point4D(0, 0, 0, 1), ShaderEffect.PixelShaderConstantCallback(8)));

		public static readonly DependencyProperty OldPlaneColorMultiplyProperty = DependencyProperty.Register("OldPlaneColorMultiply", typeof(Color), typeof(PerspectiveTransitionEffect), new PropertyMetadata(Colors.White, ShaderEffect.PixelShaderConstantCallback(9)));

		public static readonly DependencyProperty OldPlaneVisibleProperty = DependencyProperty.Register("OldPlaneVisible", typeof(double), typeof(PerspectiveTransitionEffect), new PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(10)));

		public static readonly DependencyProperty IsNewInFrontOfOldProperty = DependencyProperty.Register("IsNewInFrontOfOld", typeof(double), typeof(PerspectiveTransitionEffect), new PropertyMetadata(0.0, ShaderEffect.PixelShaderConstantCallback(11)));

		/// <summary>
		/// Recomputes the planes whenever Progress changes, animated changes included.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == ProgressProperty)
			{
				this.UpdatePlanes((double)e.NewValue);
			}
		}

		/// <summary>
		/// Asks for the state at the given progress and writes every plane register; the
		/// callbacks of the properties copy the values into the shader.
		/// </summary>
		private void UpdatePlanes(double progress)
		{
			var state = this.stateAtProgress(progress);

			// With the field-of-view factor equal to the distance, a point in the plane z = 0 keeps
			// its x and y, so an unturned plane at no offset fills 0..1 exactly.
			var camera = Simple3D.PerspectiveCamera.CreateLookAtCenterPerspectiveCamera(state.CameraDistance, state.CameraDistance);

			this.SetPlane(state.NewPlaneTransform, camera, state.NewPlaneRenderBack, NewPlaneRow1Property, NewPlaneRow2Property, NewPlaneRow3Property, NewPlaneVisibleProperty);
			this.SetPlane(state.OldPlaneTransform, camera, state.OldPlaneRenderBack, OldPlaneRow1Property, OldPlaneRow2Property, OldPlaneRow3Property, OldPlaneVisibleProperty);

			this.SetValue(NewPlaneColorMultiplyProperty, state.NewPlaneColorMultiply);
			this.SetValue(OldPlaneColorMultiplyProperty, state.OldPlaneColorMultiply);
			this.SetValue(IsNewInFrontOfOldProperty, state.IsNewInFrontOfOld ? 1.0 : 0.0);
		}

		/// <summary>
		/// Projects one plane and writes its screen-to-texture rows and whether it is drawn: a plane
		/// showing its back is drawn only when renderBack is set, and an edge-on plane (whose
		/// homography has no inverse) never.
		/// </summary>
		private void SetPlane(PerspectiveTransitionPlaneState plane, Simple3D.Camera camera, bool renderBack, DependencyProperty row1Property, DependencyProperty row2Property, DependencyProperty row3Property, DependencyProperty visibleProperty)
		{
			Point[] corners = ProjectPlane(plane, camera);
			Point ul = corners[0], ur = corners[1], ll = corners[2], lr = corners[3];

			// The texture's x and y axes keep their turn on screen (y points down) only while the
			// front of the plane faces the camera.
			bool isBackFace = (ur.X - ul.X) * (ll.Y - ul.Y) - (ur.Y - ul.Y) * (ll.X - ul.X) < 0;

			Matrix3D textureToScreen = Simple3D.Rad3D.CalculateNewTransform(new Size(1, 1), ul, ur, ll, lr);
			bool isVisible = (!isBackFace || renderBack) && textureToScreen.HasInverse;
			if (textureToScreen.HasInverse)
			{
				textureToScreen.Invert();
			}

			this.SetValue(row1Property, new Point4D(textureToScreen.M11, textureToScreen.M12, textureToScreen.M13, textureToScreen.M14));
			this.SetValue(row2Property, new Point4D(textureToScreen.M21, textureToScreen.M22, textureToScreen.M23, textureToScreen.M24));
			this.SetValue(row3Property, new Point4D(textureToScreen.OffsetX, textureToScreen.OffsetY, textureToScreen.OffsetZ, textureToScreen.M44));
			this.SetValue(visibleProperty, isVisible ? 1.0 : 0.0);
		}

		/// <summary>
		/// Returns the screen corners (upper-left, upper-right, lower-left, lower-right) of the
		/// plane's unit square: moved by minus the centre of rotation, turned about x, then y, then
		/// z (degrees), moved back, moved by the local offset, and projected.
		/// </summary>
		private static Point[] ProjectPlane(PerspectiveTransitionPlaneState plane, Simple3D.Camera camera)
		{
			var world = Matrix3D.Identity;
			world.Translate(new Vector3D(-plane.CenterOfRotationX, -plane.CenterOfRotationY, -plane.CenterOfRotationZ));
			world.Rotate(new Quaternion(new Vector3D(1, 0, 0), plane.RotationX));
			world.Rotate(new Quaternion(new Vector3D(0, 1, 0), plane.RotationY));
			world.Rotate(new Quaternion(new Vector3D(0, 0, 1), plane.RotationZ));
			// The camera looks at the origin, so the square's middle (0.5, 0.5) is moved there and
			// the projected points are moved back by (0.5, 0.5) below.
			world.Translate(new Vector3D(plane.CenterOfRotationX + plane.LocalOffsetX - 0.5, plane.CenterOfRotationY + plane.LocalOffsetY - 0.5, plane.CenterOfRotationZ + plane.LocalOffsetZ));

			var square = new[]
			{
				new Simple3D.Point3D(0, 0, 0),
				new Simple3D.Point3D(1, 0, 0),
				new Simple3D.Point3D(0, 1, 0),
				new Simple3D.Point3D(1, 1, 0)
			};

			Point[] corners = camera.Project(Simple3D.ThreeDTools.Transform(square, world));
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i].Offset(0.5, 0.5);
			}

			return corners;
		}
	}
}
