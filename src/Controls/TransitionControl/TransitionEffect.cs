/*
 * Base of every pixel shader transition. The new content is the effect's implicit input (sampler
 * s0), the snapshot of the old content is OldSampler (sampler s1), and Progress goes to register c0;
 * ShaderTransition animates Progress from 0 to 1 through the path "Effect.Progress" on the Host.
 * Subclasses supply the pixel shader and put their own constants from register c1 on; one that
 * must react to Progress overrides OnPropertyChanged, which runs for animated changes too (the
 * constructor's UpdateShaderValue calls only the metadata callback, not OnPropertyChanged).
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Dornezo.Windows.Controls.TransitionControl
{
    /// <summary>
    /// A shader effect that blends the old content into the new one as Progress goes from 0 to 1.
    /// </summary>
    public abstract class TransitionEffect : ShaderEffect
    {
        /// <summary>
        /// Identifies the Input dependency property: the new content, sampler register s0.
        /// </summary>
        public static readonly DependencyProperty InputProperty =
            ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(TransitionEffect), 0);

        /// <summary>
        /// Identifies the OldSampler dependency property: the old content, sampler register s1.
        /// </summary>
        public static readonly DependencyProperty OldSamplerProperty =
            ShaderEffect.RegisterPixelShaderSamplerProperty("OldSampler", typeof(TransitionEffect), 1);

        /// <summary>
        /// Identifies the Progress dependency property: constant register c0.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(TransitionEffect),
                                        new PropertyMetadata(0.0, ShaderEffect.PixelShaderConstantCallback(0)));

        /// <summary>
        /// Loads the pixel shader and sends the initial samplers and progress to it, since default
        /// values raise no change callback.
        /// </summary>
        protected TransitionEffect()
        {
            PixelShader = LoadShader();

            UpdateShaderValue(InputProperty);
            UpdateShaderValue(OldSamplerProperty);
            UpdateShaderValue(ProgressProperty);
        }

        /// <summary>
        /// Gets or sets the brush of the new content.
        /// </summary>
        public Brush Input
        {
            get { return (Brush) GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush of the old content.
        /// </summary>
        public Brush OldSampler
        {
            get { return (Brush) GetValue(OldSamplerProperty); }
            set { SetValue(OldSamplerProperty, value); }
        }

        /// <summary>
        /// Gets or sets the progress of the transition: 0 shows the old content, 1 the new.
        /// </summary>
        public double Progress
        {
            get { return (double) GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>
        /// Creates the pixel shader of this effect.
        /// </summary>
        protected abstract PixelShader LoadShader();

        /// <summary>
        /// Returns the pack URI of a resource at the given path (starting with "/") in the
        /// assembly that declares T.
        /// </summary>
        protected static Uri PackUri<T>(string path)
        {
            AssemblyName assemblyName = typeof (T).Assembly.GetName();
            return new Uri("pack://application:,,,/" + assemblyName.Name + ";component" + path, UriKind.Absolute);
        }
    }
}
