/*
 * Set Cancel in a TriggeringTransition handler to skip the animation.
 */
using System;

namespace Dornezo.Windows.Controls.TransitionControl
{
	public class TriggeringTransitionEventArgs : EventArgs
	{
		public bool Cancel { get; set; }

		public TriggeringTransitionEventArgs()
		{
		}
	}
}
