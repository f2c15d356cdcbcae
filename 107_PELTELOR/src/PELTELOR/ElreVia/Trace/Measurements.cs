/*
 * Holds samples as two public arrays, timestamps and values; nothing here fills them or keeps
 * their lengths in step.
 */
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;

namespace PELTELOR.ElreVia.Trace
{
	class Measurements
	{
		public Measurements()
		{ }

		public uint[] timestamps;
		public object[] values;
	}
}
