/*
 * Carries the TransitionStatus for TransitionStatusChanged. The presenter raises only the three
 * shared static instances, and the private setter keeps Status fixed once an instance is
 * constructed.
 */
using System;

namespace Dornezo.Windows.Controls.TransitionControl
{
	public class TransitionStatusChangedEventArgs : System.EventArgs
	{
		public TransitionStatus Status { get; private set; }

		public static readonly TransitionStatusChangedEventArgs Started = new TransitionStatusChangedEventArgs(TransitionStatus.Started);

		public static readonly TransitionStatusChangedEventArgs Interrupted = new TransitionStatusChangedEventArgs(TransitionStatus.Interrupted);

		public static readonly TransitionStatusChangedEventArgs Completed = new TransitionStatusChangedEventArgs(TransitionStatus.Completed);

		public TransitionStatusChangedEventArgs(TransitionStatus status)
		{
			Status = status;
		}
	}
}
