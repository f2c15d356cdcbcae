using System;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The editor view of a POU whose body is a CFC implementation object: the POU editor, filled
	/// with the CFC editor on the POU's body.
	/// </summary>
	[TypeGuid("{0439A81C-EDBD-4420-993B-1D9B73027C74}")]
	public class CFCPOUEditorFactory : IModelessEditorViewFactory
	{
		public IEditorView Create()
		{
			POUEditor.IPOUEditor editor = APEnvironment.CreatePOUEditor();
			CFCEditor cfcEditor = new CFCEditor();
			cfcEditor.Initialize(editor);
			editor.Initialize(cfcEditor);
			return editor;
		}

		/// <summary>
		/// A POU with two embedded objects: the declaration first, then a CFC implementation.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return typeof(POUObject.IPOUObject).IsAssignableFrom(objectType)
				&& embeddedObjectTypes != null && embeddedObjectTypes.Length == 2
				&& typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		public string Name
		{
			get { return Strings.POUEditorFactoryName; }
		}

		public string Description
		{
			get { return Strings.POUEditorFactoryDescription; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}
	}
}
