/*
 * Wraps a pixel shader transition in three dependency properties, each tied by
 * PixelShaderConstantCallback to one shader constant register, so any change is copied into that
 * register.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionEffects
{
	internal class WaveTransitionEffect : BaseTransitionEffect
	{
		/// <summary>
		/// Default metadata values raise no change callback, so the defaults 0.5, 0.2 and 0.7 reach
		/// the shader only through these explicit UpdateShaderValue calls.
		/// </summary>
		public WaveTransitionEffect()
		{
			this.UpdateShaderValue(WaveTransitionEffect.AngleProperty);
			this.UpdateShaderValue(WaveTransitionEffect.AmplitudeProperty);
			this.UpdateShaderValue(WaveTransitionEffect.FadeProperty);
		}

		public double Angle
		{
			get { return (double)this.GetValue(WaveTransitionEffect.AngleProperty); }
			set { this.SetValue(WaveTransitionEffect.AngleProperty, value); }
		}

		/// <summary>
		/// Angle feeds register 2, Amplitude register 1 and Fade register 3, so declaration order
		/// does not follow register order.
		/// </summary>
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(WaveTransitionEffect), new PropertyMetadata(0.5, ShaderEffect.PixelShaderConstantCallback(2)));

		public double Amplitude
		{
			get { return (double)this.GetValue(WaveTransitionEffect.AmplitudeProperty); }
			set { this.SetValue(WaveTransitionEffect.AmplitudeProperty, value); }
		}

		public static readonly DependencyProperty AmplitudeProperty = DependencyProperty.Register("Amplitude", typeof(double), typeof(WaveTransitionEffect), new PropertyMetadata(0.2, ShaderEffect.PixelShaderConstantCallback(1)));

		public double Fade
		{
			get { return (double)this.GetValue(WaveTransitionEffect.FadeProperty); }
			set { this.SetValue(WaveTransitionEffect.FadeProperty, value); }
		}

		public static readonly DependencyProperty FadeProperty = DependencyProperty.Register("Fade", typeof(double), typeof(WaveTransitionEffect), new PropertyMetadata(0.7, ShaderEffect.PixelShaderConstantCallback(3)));
	}
}
