namespace Dornezo.Windows {
	/// <summary>
	/// Class Handlers.
	/// </summary>
	internal struct ClassHandlers {
		/// <summary>
		/// The routed event.
		/// </summary>
		internal RoutedEvent RoutedEvent;

		/// <summary>
		/// The handlers.
		/// </summary>
		internal RoutedEventHandlerInfoList Handlers;

		/// <summary>
		/// true indicates presence of at least one self-handler.
		/// </summary>
		internal bool HasSelfHandlers;

		// *** Operators ***

		/// <summary>
		/// Operator ==.
		/// </summary>
		/// <param name="classHandlers1">
		/// The class handlers 1.
		/// </param>
		/// <param name="classHandlers2">
		/// The class handlers 2.
		/// </param>
		/// <returns>
		/// The ==.
		/// </returns>
		public static bool operator ==(ClassHandlers classHandlers1, ClassHandlers classHandlers2) {
			return classHandlers1.Equals(classHandlers2);
		}

		/// <summary>
		/// Operator !=.
		/// </summary>
		/// <param name="classHandlers1">
		/// The class handlers 1.
		/// </param>
		/// <param name="classHandlers2">
		/// The class handlers 2.
		/// </param>
		/// <returns>
		/// The !=.
		/// </returns>
		public static bool operator !=(ClassHandlers classHandlers1, ClassHandlers classHandlers2) {
			return !classHandlers1.Equals(classHandlers2);
		}

		// *** Public APIs ***

		/// <summary>
		/// Equals.
		/// </summary>
		/// <param name="o">
		/// The obj.
		/// </param>
		/// <returns>
		/// The equals.
		/// </returns>
		public override bool Equals(object o) {
			return o is ClassHandlers && this.Equals((ClassHandlers)o);
		}

		/// <summary>
		/// Equals.
		/// </summary>
		/// <param name="classHandlers">
		/// The class handlers.
		/// </param>
		/// <returns>
		/// The equals.
		/// </returns>
		public bool Equals(ClassHandlers classHandlers) {
			return classHandlers.RoutedEvent == this.RoutedEvent && classHandlers.Handlers == this.Handlers;
		}

		/// <summary>
		/// Gets hash code.
		/// </summary>
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
