using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Well-known object type GUIDs.
	/// </summary>
	internal static class Guids
	{

		/// <summary>
		/// Object type GUID of the project information object, compared against the types of object
		/// stubs.
		/// </summary>
		public static readonly Guid ProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
	}
}
