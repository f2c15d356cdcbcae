using System;
using _3S.ElreVia.Trace;

namespace _3S.ElreVia.Trace
{
	/// <summary>
	/// Raised when the selected signal of the trace editor changes.
	/// </summary>
	public delegate void SelectedSignalChangedEventHandler(Object sender, SelectedSignalChangedEventArgs e);
}
