/*
 * Holds angle, thickness and darkening settings for a linear fade and copies them into a new
 * LinearFadeTransitionEffect whenever one is created, so later changes reach only effects created
 * afterwards.
 */
namespace Dornezo.Windows.Controls.TransitionEffects
{
    using System.Windows;
    using Dornezo.Windows.Controls.TransitionControl;

    public class LinearFadeTransition : ShaderTransitionProvider
    {
        #region Public Constructors

        public LinearFadeTransition()
        {
            // All three settings default to 0.5 and are handed to the effect unchecked, with no
            // range enforced here.
            this.Thickness = this.Darker = this.Angle = 0.5;
        }

        #endregion Public Constructors

        #region Public Properties

        public double Angle { get; set; }

        public double Thickness { get; set; }

        public double Darker { get; set; }

        #endregion Public Properties

        #region Protected Methods

        protected override TransitionEffect CreateTransitionEffect()
        {
            return new LinearFadeTransitionEffect()
            {
                Angle = this.Angle,
                Darker = this.Darker,
                Thickness = this.Thickness
            };
        }

        #endregion Protected Methods
    }
}
