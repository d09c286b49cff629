/*
 * Breaks the old content into blocks that grow and then shrink down to the new content. The shader
 * takes only float constants, so the bool IsPixelLED and the int MinimumPixels are each forwarded
 * to a private double property tied to a register: IsPixelLED c1 (1 or 0), MinimumPixels c2.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionEffects
{
	internal class PixelateTransitionEffect : BaseTransitionEffect
	{
		/// <summary>
		/// Default metadata values raise no change callback, so the defaults reach the shader only
		/// through these explicit UpdateShaderValue calls.
		/// </summary>
		public PixelateTransitionEffect()
		{
			this.UpdateShaderValue(PixelateTransitionEffect.PixelLEDValueProperty);
			this.UpdateShaderValue(PixelateTransitionEffect.MinimumPixelsValueProperty);
		}

		/// <summary>
		/// Whether each block is drawn as a round light (register c1, as 1 or 0).
		/// </summary>
		public bool IsPixelLED
		{
			get { return (bool)this.GetValue(PixelateTransitionEffect.IsPixelLEDProperty); }
			set { this.SetValue(PixelateTransitionEffect.IsPixelLEDProperty, value); }
		}

		public static readonly DependencyProperty IsPixelLEDProperty = DependencyProperty.Register("IsPixelLED", typeof(bool), typeof(PixelateTransitionEffect), new PropertyMetadata(true, OnIsPixelLEDChanged));

		private static readonly DependencyProperty PixelLEDValueProperty = DependencyProperty.Register("PixelLEDValue", typeof(double), typeof(PixelateTransitionEffect), new PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(1)));

		/// <summary>
		/// The number of blocks across the area at the coarsest step (register c2, as a float).
		/// </summary>
		public int MinimumPixels
		{
			get { return (int)this.GetValue(PixelateTransitionEffect.MinimumPixelsProperty); }
			set { this.SetValue(PixelateTransitionEffect.MinimumPixelsProperty, value); }
		}

		public static readonly DependencyProperty MinimumPixelsProperty = DependencyProperty.Register("MinimumPixels", typeof(int), typeof(PixelateTransitionEffect), new PropertyMetadata(15, OnMinimumPixelsChanged));

		private static readonly DependencyProperty MinimumPixelsValueProperty = DependencyProperty.Register("MinimumPixelsValue", typeof(double), typeof(PixelateTransitionEffect), new PropertyMetadata(15.0, ShaderEffect.PixelShaderConstantCallback(2)));

		private static void OnIsPixelLEDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			d.SetValue(PixelateTransitionEffect.PixelLEDValueProperty, (bool)e.NewValue ? 1.0 : 0.0);
		}

		private static void OnMinimumPixelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			d.SetValue(PixelateTransitionEffect.MinimumPixelsValueProperty, (double)(int)e.NewValue);
		}
	}
}
