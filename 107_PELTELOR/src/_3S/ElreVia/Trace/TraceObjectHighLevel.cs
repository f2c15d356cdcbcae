/*
 * Delegate that yields the FCursorsDrawInfo for a given TraceSignal.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
	internal delegate FCursorsDrawInfo GetCursorsDrawInfo(TraceSignal ts);
}
