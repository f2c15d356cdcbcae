using System.ComponentModel;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Base class for HandledEventArgs and CancelEventArgs
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public abstract class HandledCancelEventArgs : CancelEventArgs
	{
		/// <summary>
		/// The internal constructors mean only this assembly can derive from this class.
		/// </summary>
		internal HandledCancelEventArgs() { }
		internal HandledCancelEventArgs(bool bCancel, bool bHandled)
			: base(bCancel)
		{
			// Handled is the only state added here. Cancel is kept by the CancelEventArgs base.
			_bHandled = bHandled;
		}

		private bool _bHandled;

		/// <summary>
		/// Indicates if the event was handled.
		/// </summary>
		public bool Handled
		{
			get { return _bHandled; }
			set { _bHandled = value; }
		}
	}
}
