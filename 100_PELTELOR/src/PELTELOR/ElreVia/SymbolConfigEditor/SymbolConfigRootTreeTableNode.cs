using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The invisible sentinel of a model: it places each signature below the namespaces of its
	/// qualified name (a library's signatures below the library's namespace).
	/// </summary>
	internal class SymbolConfigRootTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
	{
		internal SymbolConfigRootTreeTableNode(SymbolConfigEditorBaseModel model)
			: base(model, null, "")
		{
		}

		internal override Icon Icon
		{
			get { return null; }
		}

		internal void RefreshSignaturesHierarchically(SignatureType sigType, IEnumerable<ISymbolConfigSignature> sigs, LDictionary<string, LibrarySymbolInfo> libResTable)
		{
			foreach (var sig in sigs)
			{
				if (sig == null || string.IsNullOrEmpty(sig.Name))
					continue;
				var path = new List<string>();
				LibrarySymbolInfo info;
				if (sig.LibraryId != null && libResTable.TryGetValue(sig.LibraryId, out info))
					path.AddRange(info.NameSpace);
				var idents = sig.Name.Split('.');
				// A library's signature may already carry its namespace in its name.
				if (path.Count > 0 && idents.Length > path.Count && idents.Take(path.Count).SequenceEqual(path, System.StringComparer.OrdinalIgnoreCase))
					path.Clear();
				path.AddRange(idents);

				AbstractSymbolConfigPouContainerTreeTableNode container = this;
				for (int i = 0; i < path.Count - 1; i++)
					container = container.GetOrCreateNamespace(path[i]);
				container.GetOrCreatePou(path[path.Count - 1]).UpdateSig(sigType, sig);
			}
		}

		/// <summary>Shows the visible rows and tells the view that the whole tree changed.</summary>
		internal override void UpdateVisibility()
		{
			base.UpdateVisibility();
			Model.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}
	}
}
