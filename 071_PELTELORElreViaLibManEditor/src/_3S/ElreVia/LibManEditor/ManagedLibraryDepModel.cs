/*
 * Builds a read-only, three-column tree table of a managed library's direct dependencies. Each
 * dependency becomes a root ManagedLibraryDepNode, which builds its own subtree in its
 * constructor. The roots are then sorted by display name.
 */
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// 
	/// </summary>
	/// 
	internal class ManagedLibraryDepModel: AbstractTreeTableModel
	{
		public ManagedLibraryDepModel(IManagedLibrary managedLibrary)
		{
			if(managedLibrary == null) throw new System.ArgumentNullException("managedLibrary");

			// The column order here must match COLUMN_TITLE, COLUMN_VERSION and COLUMN_COMPANY in
			// ManagedLibraryDepNode, which GetValue switches on.
			base.UnderlyingModel.AddColumn("Title", HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				IconTextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn("Version", HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn("Company", HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox, false);
			
			string[] stDependencies = managedLibrary.Dependencies;
			// The foreach below throws if Dependencies is null; the assert only reports this in
			// debug builds.
			Debug.Assert(stDependencies != null);
			foreach(string stDependency in stDependencies)
			{
				ManagedLibraryDepNode depNode = new ManagedLibraryDepNode(null, stDependency);
				base.UnderlyingModel.AddRootNode(depNode);
			}
			
			// Sorts with ManagedLibraryDepNodeComparer, which compares display names ordinally and
			// ignores case.
			base.Sort(null, true, ManagedLibraryDepNodeComparer.Singleton);
		}
	}
}
