using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.Trace
{
	/// <summary>
	/// Supplies the cursor drawing data for one signal.
	/// </summary>
	internal delegate FCursorsDrawInfo GetCursorsDrawInfo(TraceSignal ts);
}
