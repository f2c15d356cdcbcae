/*
 * Keeps a one-column tree table and an IToolbarConfiguration in step. Its roots are one
 * ToolbarTreeTableNode per toolbar plus a trailing placeholder, and its children are the toolbar
 * items. Every edit changes the view's node list and the configuration's list at the same index.
 * This depends on a node's position equalling its toolbar's or item's position. Child changes
 * raise Inserted or Removed events here, while root changes go only through the UnderlyingModel
 * root methods. The Add methods are iterators, so nothing changes until the result is enumerated.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
	#region ToolbarTreeTableModel

	internal class ToolbarTreeTableModel : AbstractTreeTableModel
	{
		#region Instance members

		#region Declarations
		private IToolbarConfiguration _toolbarStructure;
		#endregion //region Declarations

		#region Properties
		/// <summary>
		/// Gets the toolbar structure this model was constructed from.
		/// </summary>
		/// <remarks>
		/// The nodes of the model are filled by structures of this kind.
		/// </remarks>
		internal IToolbarConfiguration ToolbarStructure { get { return _toolbarStructure; } }
		#endregion //region Properties

		#region Constructors

		internal ToolbarTreeTableModel (IToolbarConfiguration toolbarStructure)
		{
			if (toolbarStructure == null)
				throw new ArgumentNullException ("toolbarStructure");

			_toolbarStructure = toolbarStructure;

			base.UnderlyingModel.AddColumn (
				string.Empty, 
				HorizontalAlignment.Left, 
				CustomizationTreeTableNodeRenderer.Singleton, 
				IconTextBoxTreeTableViewEditor.TextBox, 
				true
				);

			// Roots are added in configuration order, so root index i stands for Toolbars[i].
			foreach (IToolbar toolbar in toolbarStructure.Toolbars) {
				ITreeTableNode node = new ToolbarTreeTableNode (this, toolbar);
				base.UnderlyingModel.AddRootNode (node);
			}

			// The placeholder's index equals Toolbars.Count, so using it as the anchor appends a
			// new toolbar at the end.
			base.UnderlyingModel.AddRootNode (new EmptyForAppendTreeTableNode (null, true));
		}

		#endregion //region Constructors

		#region Methods

		/// <summary>
		/// The new toolbar goes before the anchor root. Because this is an iterator, CreateToolbar
		/// and the insert run only when the caller enumerates the result.
		/// </summary>
		internal IEnumerable<ITreeTableNode> AddToolbar (ITreeTableNode anchorNode)
		{
			IToolbar toolbar = _toolbarStructure.CreateToolbar (string.Empty);

			// Sentinel.GetIndex finds positions among the roots only, so a child anchor gives -1
			// and the method yields nothing.
			int index = base.UnderlyingModel.Sentinel.GetIndex (anchorNode);
			if (index < 0)
				yield break;

			ITreeTableNode node = new ToolbarTreeTableNode (this, toolbar);

			// Both lists take the same index. For example, with the anchor at 2 the new toolbar
			// becomes Toolbars[2] and the anchor moves to 3.
			base.UnderlyingModel.InsertRootNode (index, node);
			_toolbarStructure.Toolbars.Insert (index, toolbar);			

			yield return node;
		}

		/// <summary>
		/// Maps a configuration item to a node. A command item gets a normal node only when its
		/// command resolves and isn't hidden, and otherwise a missing-command node. Separators get
		/// separator nodes, and any other item kind returns null.
		/// </summary>
		internal static ITreeTableNode CreateTreeTableNode (ITreeTableNode parentNode, IToolbarItemBase item)
		{
			if (item is ICommandToolbarItem) {
				ICommand command = APEnvironment.Engine.CommandManager.GetCommand (((ICommandToolbarItem)item).CommandGuid);
				if (command != null && !Common.SafeHidden (((ICommandToolbarItem)item).CommandGuid, command))
					return new CommandTreeTableNode2 (parentNode, ((ICommandToolbarItem)item).CommandGuid);
				else
					return new MissingCommandTreeTableNode (parentNode, ((ICommandToolbarItem)item).CommandGuid);
			}

			if (item is ISeparatorToolbarItem)
				return new SeparatorTreeTableNode (parentNode);
				
			return null;
		}

		internal IEnumerable<ITreeTableNode> AddCommands (IEnumerable<Guid> commandGuids, ITreeTableNode anchorNode)
		{
			// Only children of a toolbar node are accepted as anchors; a root anchor has a null
			// Parent, so the method yields nothing.
			ToolbarTreeTableNode toolbarNode = anchorNode.Parent as ToolbarTreeTableNode;
			if (toolbarNode == null)
				yield break;

			int index = toolbarNode.GetIndex (anchorNode);
			if (index < 0)
				yield break;

			foreach (Guid commandGuid in commandGuids) {

				ICommandToolbarItem item = _toolbarStructure.CreateCommandToolbarItem (commandGuid);

				// The item goes into the configuration first, then the node goes into the view at
				// the same index, keeping the two aligned.
				toolbarNode.Toolbar.Items.Insert (index, item);

				ITreeTableNode node = CreateTreeTableNode (toolbarNode, item);
				toolbarNode.InsertChild (index, node);
				RaiseInserted (new TreeTableModelEventArgs (toolbarNode, index, node));
				// Moving the index forward keeps the GUIDs in their given order. For example, with
				// the anchor at 3 and GUIDs A and B, A goes to 3, B to 4, and the anchor ends at
				// 5. If the caller stops enumerating early, only the commands reached so far are
				// inserted.
				++index;

				yield return node;
			}
		}

		internal IEnumerable<ITreeTableNode> AddSeparator (ITreeTableNode anchorNode)
		{
			ToolbarTreeTableNode toolbarNode = anchorNode.Parent as ToolbarTreeTableNode;
			if (toolbarNode == null)
				yield break;

			int index = toolbarNode.GetIndex (anchorNode);
			if (index < 0)
				yield break;

			// The same steps as one pass of AddCommands: the separator goes before the anchor in
			// both lists.
			ISeparatorToolbarItem item = _toolbarStructure.CreateSeparatorToolbarItem ();

			toolbarNode.Toolbar.Items.Insert (index, item);

			ITreeTableNode node = CreateTreeTableNode (toolbarNode, item);
			toolbarNode.InsertChild (index, node);
			RaiseInserted (new TreeTableModelEventArgs (toolbarNode, index, node));

			yield return node;
		}

		/// <summary>
		/// Removes toolbars for root nodes and items for toolbar children. Placeholders, nodes that
		/// can't be found and children of other parent types are skipped.
		/// </summary>
		internal void Delete (ITreeTableNode[] nodes)
		{
			if (nodes == null)
				return;

			foreach (ITreeTableNode node in nodes) {

				if (node is EmptyForAppendTreeTableNode)
					continue;

				ITreeTableNode parent = node.Parent;

				// The index is looked up when each node's turn comes, so removals made earlier in
				// the loop are already reflected.
				int index = GetNodeIndex (node);
				if (index < 0)
					continue;

				if (parent == null) {
					base.UnderlyingModel.RemoveRootNode (index);
					_toolbarStructure.Toolbars.RemoveAt (index);
				}
				else {

					if (!(parent is ToolbarTreeTableNode))
						continue;

					((ToolbarTreeTableNode)parent).RemoveChildAt (index);
					RaiseRemoved (new TreeTableModelEventArgs (parent, index, node));
					((ToolbarTreeTableNode)parent).Toolbar.Items.RemoveAt (index);
				}
			}
		}

		/// <summary>
		/// Returns a child's position within its parent, or a root's position among the roots. It
		/// returns -1 for null or for a node that isn't found.
		/// </summary>
		private int GetNodeIndex (ITreeTableNode node)
		{
			if (node == null)
				return -1;

			ITreeTableNode parent = node.Parent;
			if (parent != null)
				return parent.GetIndex (node);

			return base.UnderlyingModel.Sentinel.GetIndex (node);
		}

		/// <summary>
		/// Each node moves one place up in array order. When the array lists nodes top to bottom,
		/// adjacent selected rows keep their relative order; for example, rows 2 and 3 move to 1
		/// and 2.
		/// </summary>
		internal void MoveUp (ITreeTableNode[] nodes)
		{
			foreach (ITreeTableNode node in nodes)
				this.Move (node, -1);
		}

		internal void MoveDown (ITreeTableNode[] nodes)
		{
			// Reversing makes the lowest node move first, so selected rows 2 and 3 go to 4 and
			// then 3 instead of swapping with each other. The caller's array is reversed in place.
			Array.Reverse (nodes);
			foreach (ITreeTableNode node in nodes)
				this.Move (node, +1);
		}

		/// <summary>
		/// Moves a node by delta, removing it and inserting it in the view and then doing the same
		/// in the configuration list at the same indexes, so the two stay aligned.
		/// </summary>
		private void Move (ITreeTableNode node, int delta)
		{
			if (node == null)
				return;

			if (node is EmptyForAppendTreeTableNode)
				return;

			ITreeTableNode parent = node.Parent;
			int index = GetNodeIndex (node);
			if (index < 0)
				return;

			int newIndex = index + delta;

			if (parent != null) {

				if (!(parent is ToolbarTreeTableNode))
					return;

				((ToolbarTreeTableNode)parent).RemoveChildAt (index);
				RaiseRemoved (new TreeTableModelEventArgs (parent, index, node));

				((ToolbarTreeTableNode)parent).InsertChild (newIndex, node);
				RaiseInserted (new TreeTableModelEventArgs (parent, newIndex, node));

			}
			else {
				base.UnderlyingModel.RemoveRootNode (index);
				base.UnderlyingModel.InsertRootNode (newIndex, node);
			}

			if (parent == null) {
					
				// The toolbar is read before it is removed, so it can be reinserted at newIndex.
				IToolbar item = _toolbarStructure.Toolbars[index];

				_toolbarStructure.Toolbars.RemoveAt (index);
				_toolbarStructure.Toolbars.Insert (newIndex, item);

			}
			else {
				if (!(parent is ToolbarTreeTableNode))
					return;

				IToolbarItemBase item = ((ToolbarTreeTableNode)parent).Toolbar.Items[index];

				((ToolbarTreeTableNode)parent).Toolbar.Items.RemoveAt (index);
				((ToolbarTreeTableNode)parent).Toolbar.Items.Insert (newIndex, item);
			}
		}
		#endregion //region Methods
		#endregion //region Instance members
	}

	#endregion //region ToolbarTreeTableModel
}
