/*
 * Delegate types for trace events about moving signals, adding signal nodes, variables or signals,
 * and FCursor changes, each taking a sender and its own event argument type.
 */
using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
	public delegate void EventHandlerMoveSignal(Object sender, EventArgsMoveSignal eventArgs);
	public delegate void EventHandlerAddSignalNode(Object sender, EventArgsAddSignalNode eventArgs);
	public delegate void EventHandlerAddSignalVariable(Object sender, EventArgsAddSignalVariable eventArgs);
	public delegate void EventHandlerAddSignal(Object sender, EventArgsAddSignal eventArgs);
	public delegate void EventHandlerFCursor(Object sender, EventArgsFCursor eventArgs);
}
