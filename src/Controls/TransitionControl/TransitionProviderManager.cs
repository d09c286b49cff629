/*
 * Maps the nine standard transition names to one shared provider instance each, created once in
 * the static constructor, and publishes the names as a read-only list.
 */
using Dornezo.Windows.Controls.TransitionControl;
using Dornezo.Windows.Controls.TransitionEffects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dornezo.Windows.Controls.TransitionControl
{
	public static class TransitionProviderManager
	{
		public static readonly ReadOnlyCollection<string> StandardNames;

		private static readonly Dictionary<string, TransitionProvider> StandardTransitions;

		static TransitionProviderManager()
		{
            StandardTransitions = new Dictionary<string, TransitionProvider>();
            // Keys use the default comparer, so lookups are case-sensitive, and a repeated name
            // would make Add throw and fail type initialization.
            StandardTransitions.Add("Fade", new FadeTransition());
            StandardTransitions.Add("FlipWarp", new FlipWarpTransition());
            StandardTransitions.Add("LinearFade", new LinearFadeTransition());
            StandardTransitions.Add("MotionBlurredZoom", new MotionBlurredZoomTransition());
            StandardTransitions.Add("PerspectiveRotation", new PerspectiveRotationTransition());
            StandardTransitions.Add("Pixelate", new PixelateTransition());
            StandardTransitions.Add("Roll", new RollTransition());
            StandardTransitions.Add("SlideAndZoom", new SlideAndZoomTransition());
            StandardTransitions.Add("Wave", new WaveTransition());
            StandardNames = StandardTransitions.Keys.ToList().AsReadOnly();
		}

		internal static bool IsStandardName(string stringValue)
		{
			return TransitionProviderManager.StandardTransitions.ContainsKey(stringValue);
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException for an unknown name and ArgumentNullException
		/// for null, so check IsStandardName before calling. Every call returns the same shared
		/// instance.
		/// </summary>
		internal static object FromName(string stringValue)
		{
			return TransitionProviderManager.StandardTransitions[stringValue];
		}
	}
}
