/*
 * Task abstraction giving a name, a validity flag and a nullable microsecond cycle time per
 * project and application.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Trace.Configuration.Common.Task
{
	#region ITaskWrapper

	public interface ITaskWrapper
	{
		string Name { get; }
		ulong? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication);
		bool Valid { get; }
	}
	#endregion
}
