/*
 * Holds angle, amplitude and fade settings for a wave transition and copies them into a new
 * WaveTransitionEffect each time one is created, so later changes reach only effects created
 * afterwards.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public class WaveTransition : ShaderTransitionProvider
    {
        #region Public Constructors

        public WaveTransition()
        {
            // These defaults apply until set; values are passed to the effect unchecked, with no
            // range enforced here.
            this.Angle = 0.5;
            this.Amplitude = 0.2;
            this.Fade = 0.7;
        }

        #endregion Public Constructors

        #region Public Properties

        public double Angle { get; set; }

        public double Amplitude { get; set; }

        public double Fade { get; set; }

        #endregion Public Properties

        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new WaveTransitionEffect()
            {
                Amplitude = this.Amplitude,
                Angle = this.Angle,
                Fade = this.Fade
            };
        }

        #endregion Protected Methods
    }
}
