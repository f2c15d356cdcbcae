using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The diff viewer of objects that no other factory takes: it compares the objects' archived
	/// values line by line.
	/// </summary>
	[TypeGuid("{4E0C4D7A-3B1F-4C55-9E2B-7D61A0F2C8B3}")]
	public class GenericDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return true;
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			GenericDiffViewer viewer = new GenericDiffViewer();
			viewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, stLeftLabel, stRightLabel);
			return viewer;
		}
	}
}
