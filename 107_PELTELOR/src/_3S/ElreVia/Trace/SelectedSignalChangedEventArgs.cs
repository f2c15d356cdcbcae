/*
 * Delegate type for handlers of selected signal change events.
 */
using System;
using PELTELOR.ElreVia.Trace;

namespace PELTELOR.ElreVia.Trace
{
	public delegate void SelectedSignalChangedEventHandler(Object sender, SelectedSignalChangedEventArgs e);
}
