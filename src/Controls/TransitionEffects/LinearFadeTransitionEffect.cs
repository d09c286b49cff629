/*
 * Fades from the old content to the new one along a straight edge that sweeps across the area. Each
 * dependency property is tied by PixelShaderConstantCallback to one shader constant register, in the
 * order they are declared: Angle c1, Thickness c2, Darker c3.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionEffects
{
	internal class LinearFadeTransitionEffect : BaseTransitionEffect
	{
		/// <summary>
		/// Default metadata values raise no change callback, so the defaults reach the shader only
		/// through these explicit UpdateShaderValue calls.
		/// </summary>
		public LinearFadeTransitionEffect()
		{
			this.UpdateShaderValue(LinearFadeTransitionEffect.AngleProperty);
			this.UpdateShaderValue(LinearFadeTransitionEffect.ThicknessProperty);
			this.UpdateShaderValue(LinearFadeTransitionEffect.DarkerProperty);
		}

		/// <summary>
		/// The direction of the sweeping edge (register c1).
		/// </summary>
		public double Angle
		{
			get { return (double)this.GetValue(LinearFadeTransitionEffect.AngleProperty); }
			set { this.SetValue(LinearFadeTransitionEffect.AngleProperty, value); }
		}

		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(LinearFadeTransitionEffect), new PropertyMetadata(0.5, ShaderEffect.PixelShaderConstantCallback(1)));

		/// <summary>
		/// The width of the band in which the two contents blend (register c2).
		/// </summary>
		public double Thickness
		{
			get { return (double)this.GetValue(LinearFadeTransitionEffect.ThicknessProperty); }
			set { this.SetValue(LinearFadeTransitionEffect.ThicknessProperty, value); }
		}

		public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(LinearFadeTransitionEffect), new PropertyMetadata(0.5, ShaderEffect.PixelShaderConstantCallback(2)));

		/// <summary>
		/// How much the band is darkened (register c3).
		/// </summary>
		public double Darker
		{
			get { return (double)this.GetValue(LinearFadeTransitionEffect.DarkerProperty); }
			set { this.SetValue(LinearFadeTransitionEffect.DarkerProperty, value); }
		}

		public static readonly DependencyProperty DarkerProperty = DependencyProperty.Register("Darker", typeof(double), typeof(LinearFadeTransitionEffect), new PropertyMetadata(0.5, ShaderEffect.PixelShaderConstantCallback(3)));
	}
}
