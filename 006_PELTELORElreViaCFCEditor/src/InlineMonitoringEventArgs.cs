using System;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Tells which watch box of the inline monitoring changed.
	/// </summary>
	public class InlineMonitoringEventArgs : EventArgs
	{
		public InlineMonitoringEventArgs(WatchBox watchBox)
		{
			WatchBox = watchBox;
		}

		public WatchBox WatchBox { get; private set; }
	}
}
