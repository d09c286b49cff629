/*
 * Reveals the new content in the order given by a progress map (a brush whose brightness says
 * where the change arrives first), lighting the moving front with a colour. Each dependency
 * property is tied to one shader register, in the order they are declared: Color c1, Overburn c2,
 * WaveLength c3, and the map ProgressMap is sampler s2.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionEffects
{
	internal class MappedLightTransitionEffect : BaseTransitionEffect
	{
		/// <summary>
		/// Default metadata values raise no change callback, so the defaults reach the shader only
		/// through these explicit UpdateShaderValue calls.
		/// </summary>
		public MappedLightTransitionEffect()
		{
			this.UpdateShaderValue(MappedLightTransitionEffect.ColorProperty);
			this.UpdateShaderValue(MappedLightTransitionEffect.OverburnProperty);
			this.UpdateShaderValue(MappedLightTransitionEffect.WaveLengthProperty);
			this.UpdateShaderValue(MappedLightTransitionEffect.ProgressMapProperty);
		}

		/// <summary>
		/// The colour of the light on the moving front (register c1, a float4).
		/// </summary>
		public Color Color
		{
			get { return (Color)this.GetValue(MappedLightTransitionEffect.ColorProperty); }
			set { this.SetValue(MappedLightTransitionEffect.ColorProperty, value); }
		}

		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(MappedLightTransitionEffect), new PropertyMetadata(Colors.White, ShaderEffect.PixelShaderConstantCallback(1)));

		/// <summary>
		/// How strongly the light burns over the content (register c2).
		/// </summary>
		public double Overburn
		{
			get { return (double)this.GetValue(MappedLightTransitionEffect.OverburnProperty); }
			set { this.SetValue(MappedLightTransitionEffect.OverburnProperty, value); }
		}

		public static readonly DependencyProperty OverburnProperty = DependencyProperty.Register("Overburn", typeof(double), typeof(MappedLightTransitionEffect), new PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(2)));

		/// <summary>
		/// The width of the lit front, in map brightness (register c3).
		/// </summary>
		public double WaveLength
		{
			get { return (double)this.GetValue(MappedLightTransitionEffect.WaveLengthProperty); }
			set { this.SetValue(MappedLightTransitionEffect.WaveLengthProperty, value); }
		}

		public static readonly DependencyProperty WaveLengthProperty = DependencyProperty.Register("WaveLength", typeof(double), typeof(MappedLightTransitionEffect), new PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(3)));

		/// <summary>
		/// The progress map (sampler s2).
		/// </summary>
		public Brush ProgressMap
		{
			get { return (Brush)this.GetValue(MappedLightTransitionEffect.ProgressMapProperty); }
			set { this.SetValue(MappedLightTransitionEffect.ProgressMapProperty, value); }
		}

		public static readonly DependencyProperty ProgressMapProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("ProgressMap", typeof(MappedLightTransitionEffect), 2);
	}
}
