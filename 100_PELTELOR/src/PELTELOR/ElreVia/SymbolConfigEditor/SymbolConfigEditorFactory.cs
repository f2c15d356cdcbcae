/*
 * Tells the host which objects the symbol configuration editor opens on, and creates a fresh
 * editor for each view, using the shared editor icons.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>Opens the symbol configuration editor on symbol configuration objects.</summary>
	[TypeGuid("{35E18CD7-67FD-4F23-8857-5E7C51F04B84}")]
	public class SymbolConfigEditorFactory : IModelessEditorViewFactory
	{
		public IEditorView Create()
		{
			return new SymbolConfigEditor();
		}

		public string Name
		{
			get { return "SymbolConfigEditor"; }
		}

		public string Description
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return CommonIcons.SmallSymbolConfigIcon; }
		}

		public Icon LargeIcon
		{
			get { return CommonIcons.LargeSymbolConfigIcon; }
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only the object's type counts; the embedded types are ignored, and any type
			// implementing ISymbolConfigObject is accepted.
			return typeof(ISymbolConfigObject).IsAssignableFrom(objectType);
		}
	}
}
