/*
 * Holds colour, overburn, wavelength and progress-map settings for a light-mapped transition and
 * hands them to a new MappedLightTransitionEffect each time one is created.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using System.Windows.Media;
    using Dornezo.Windows.Controls.TransitionControl;

    public class MappedLightTransition : ShaderTransitionProvider
    {
        #region Public Constructors

        public MappedLightTransition()
        {
            // Defaults are white light with overburn and wavelength of 1; ProgressMap has no
            // default and stays null unless set.
            this.Color = Colors.White;
            this.OverBurn = 1;
            this.WaveLength = 1;
        }

        #endregion Public Constructors

        #region Public Properties

        public Color Color { get; set; }

        public double OverBurn { get; set; }

        public Brush ProgressMap { get; set; }

        public double WaveLength { get; set; }

        #endregion Public Properties

        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            // OverBurn feeds the effect's Overburn property, whose name differs in case.
            return new MappedLightTransitionEffect()
            {
                Color = this.Color,
                Overburn = this.OverBurn,
                ProgressMap = this.ProgressMap,
                WaveLength = this.WaveLength
            };
        }

        #endregion Protected Methods
    }
}
