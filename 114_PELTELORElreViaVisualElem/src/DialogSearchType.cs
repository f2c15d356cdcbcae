/*
 * Holds integer codes that choose which dialogs a search covers: all of them, only numpads and
 * keypads, or all except those.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Summary description for DialogSearchType.
	/// </summary>
	abstract class DialogSearchType
	{
	
		#region Members
		public static readonly int AllDialogs									= 0x0;
		public static readonly int OnlyNumpadsKeypads							= 0x1;
		public static readonly int AllWithoutNumpadsKeypads						= 0x2;
		#endregion
		
	}
}
