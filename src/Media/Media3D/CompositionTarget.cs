using System;
using System.Windows.Media;
using System.Windows.Threading;

namespace Dornezo.Windows.Media.Media3D
{
    // This class allows us to call custom rendering in the main rendering loop. In order to do it there have
    // to exist an event which triggers call. We have to use this class only due this reason.
	/// <summary>
    /// Provides members that exchange information between the compositor and the
    /// builders of the objects that participate in composition such as Visual and
    /// Video.
	/// </summary>
    public static class CompositionTarget
    {
        /// <summary>
        /// Initializes a new instance of the CompositionTarget class.
        /// </summary>
        static CompositionTarget()
        {
            // The CompositionTarget object must react on the Rendering event.
            System.Windows.Media.CompositionTarget.Rendering += new EventHandler(CompositionTargetRendering);
        }

        /// <summary>
        /// Occurs after each frame is rendered and before the UI is presented to the user.
        /// </summary>
        public static event EventHandler Rendering;

        /// <summary>
        /// Occurs after each frame is rendered and before the UI is presented to the user.
        /// </summary>
        internal static event EventHandler RenderingComplete;

        private static void CompositionTargetRendering(object sender, EventArgs e)
        {
            EventHandler handler = Rendering;

            if (handler != null)
            {
                handler(null, null);
            }

            handler = RenderingComplete;

            if (handler != null)
            {
                handler(null, null);
            }
        }
    }
}
