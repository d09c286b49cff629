/*
 * Holds a minimum pixel count and an LED-style flag for a pixelate transition and copies them into
 * a new PixelateTransitionEffect each time one is created.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using Dornezo.Windows.Controls.TransitionControl;

    public class PixelateTransition : ShaderTransitionProvider
    {
        #region Public Constructors

        public PixelateTransition()
        {
            // MinimumPixels starts at 15 and IsPixelLED at true until set.
            this.MinimumPixels = 15;
            this.IsPixelLED = true;
        }

        #endregion Public Constructors

        #region Public Properties

        public int MinimumPixels { get; set; }

        public bool IsPixelLED { get; set; }

        #endregion Public Properties

        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new PixelateTransitionEffect()
            {
                IsPixelLED = this.IsPixelLED,
                MinimumPixels = this.MinimumPixels
            };
        }

        #endregion Protected Methods
    }
}
