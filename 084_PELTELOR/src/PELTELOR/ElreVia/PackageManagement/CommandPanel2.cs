using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
	public partial class CommandPanel2 : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandPanel2" /> class.
		/// </summary>
		public CommandPanel2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="allowMultiSelect">if set to <c>true</c> [allow multi select].</param>
		public void Initialize(CommandFilterHandler filter, bool allowMultiSelect)
		{
			// Initialize must run before any category is selected. The category handler casts the
			// commands model to CommandPanelCommandsTreeTableModel, and the designer leaves Model
			// null.
			_categoriesTreeTableView.Model = new CommandPanelCommandCategoriesTreeTableModel();
			_commandsTreeTableView.Model = new CommandPanelCommandsTreeTableModel(filter);
			// This replaces the designer default, which allows multiple selection.
			_commandsTreeTableView.MultiSelect = allowMultiSelect;
		}

		/// <summary>
		/// This list is cleared and refilled in place on every command selection change.
		/// SelectedCommandGuids returns the list itself, not a copy.
		/// </summary>
		private LList<Guid> _selectedCommandGuids = new LList<Guid>();
		/// <summary>
		/// Gets the selected command GUIDs.
		/// </summary>
		/// <value>The selected command GUIDs.</value>
		public IEnumerable<Guid> SelectedCommandGuids
		{
			get { return _selectedCommandGuids; }
		}

		/// <summary>
		/// Occurs when [selection changed].
		/// </summary>
		public new event EventHandler SelectionChanged;

		/// <summary>
		/// Raises the <see cref="E:SelectionChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnSelectionChanged(EventArgs e)
		{
			// This is raised only after _selectedCommandGuids has been rebuilt.
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The first category is preselected so the panel opens with one chosen. If there are
			// no categories, nothing is selected.
			if (_categoriesTreeTableView.Nodes.Count > 0)
			{
				_categoriesTreeTableView.Nodes[0].Selected = true;
				_categoriesTreeTableView.Nodes[0].Focus(0);
			}
		}

		/// <summary>
		/// Called when [categories tree table view selection changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnCategoriesTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			// With no selection, or a node that is not a category node, Refill receives null.
			TreeTableViewNode selectedNode = _categoriesTreeTableView.SelectedNodes.Count > 0 ? _categoriesTreeTableView.SelectedNodes[0] : null;
			CommandPanelCommandCategoryTreeTableNode node = _categoriesTreeTableView.GetModelNode(selectedNode) as CommandPanelCommandCategoryTreeTableNode;
			((CommandPanelCommandsTreeTableModel)_commandsTreeTableView.Model).Refill(node);

			// After a refill, the first command is chosen whenever the list is not empty.
			if (_commandsTreeTableView.Nodes.Count > 0)
			{
				_commandsTreeTableView.Nodes[0].Selected = true;
				_commandsTreeTableView.Nodes[0].Focus(0);
			}
		}

		/// <summary>
		/// Handles the SelectionChanged event of the CommandTreeListView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnCommandsTreeTableViewSelectionChanged(Object sender, EventArgs e)
		{
			// The list is rebuilt from scratch. Selected nodes that are not command nodes are
			// skipped, so it can be empty while nodes are selected.
			_selectedCommandGuids.Clear();

			foreach (TreeTableViewNode node in _commandsTreeTableView.SelectedNodes)
			{
				CommandPanelCommandTreeTableNode commandNode = _commandsTreeTableView.GetModelNode(node) as CommandPanelCommandTreeTableNode;
				if (commandNode != null)
					_selectedCommandGuids.Add(commandNode.CommandGuid);
			}

			// This is raised even when no command GUID was collected.
			OnSelectionChanged(EventArgs.Empty);
		}
	}

	#region CommandPanelCommandCategoriesTreeTableModel class
	/// <summary>
	/// A flat list with one column, holding every command category sorted by display text.
	/// </summary>
	internal class CommandPanelCommandCategoriesTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandPanelCommandCategoriesTreeTableModel"/> class.
		/// </summary>
		internal CommandPanelCommandCategoriesTreeTableModel()
		{
			LList<CommandPanelCommandCategoryTreeTableNode> rootNodes = new LList<CommandPanelCommandCategoryTreeTableNode>();

			// If Categories is null, the model still gets its column but has no rows.
			if (APEnvironment.Engine.CommandManager.Categories != null)
			{
				foreach (ICommandCategory commandCategory in APEnvironment.Engine.CommandManager.Categories)
				{
					// Categories whose GUID cannot be read through TypeGuidAttribute are left out
					// silently.
					try
					{
						CommandPanelCommandCategoryTreeTableNode node = new CommandPanelCommandCategoryTreeTableNode(TypeGuidAttribute.FromObject(commandCategory).Guid, commandCategory);
						rootNodes.Add(node);
					}
					catch // could not get GUID via TypeGuidAttribute
					{
					}
				}
			}

			// The argument false makes the comparison case-sensitive. "&Edit" sorts as "Edit".
			rootNodes.Sort(delegate(CommandPanelCommandCategoryTreeTableNode node1, CommandPanelCommandCategoryTreeTableNode node2)
			{
				string text1 = node1.GetText().Replace("&", "");
				string text2 = node2.GetText().Replace("&", "");
				return string.Compare(text1, text2, false /* ignore case */);
			});

			// The column is not read-only, but every node reports IsEditable false.
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false /* not readonly */);

			foreach (CommandPanelCommandCategoryTreeTableNode rootNode in rootNodes)
				UnderlyingModel.AddRootNode(rootNode);
		}
	}
	#endregion

	#region CommandPanelCommandCategoryTreeTableNode class
	/// <summary>
	/// A read-only leaf node with no parent and no children.
	/// </summary>
	internal class CommandPanelCommandCategoryTreeTableNode : ITreeTableNode
	{
		private Guid _commandCategoryGuid;
		private ICommandCategory _commandCategory;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandPanelCommandCategoryTreeTableNode"/> class.
		/// </summary>
		/// <param name="commandCategoryGuid">The command category GUID.</param>
		/// <param name="commandCategory">The command category.</param>
		internal CommandPanelCommandCategoryTreeTableNode(Guid commandCategoryGuid, ICommandCategory commandCategory)
		{
			// Only the category is checked. The GUID is stored as given.
			if (commandCategory == null)
				throw new ArgumentNullException("commandCategory");

			_commandCategoryGuid = commandCategoryGuid;
			_commandCategory = commandCategory;
		}

		internal string GetText()
		{
			// Ampersands are dropped from the display text, so "&Tools" shows as "Tools".
			return _commandCategory.Text.Replace("&", "");
		}

		internal Guid CommandCategoryGuid { get { return _commandCategoryGuid; } }

		#region ITreeTableNode implementation
		public int ChildCount { get { return 0; } }

		/// <summary>
		/// This always throws, since ChildCount is 0.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			return GetText();
		}

		public bool HasChildren { get { return false; } }

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent { get { return null; } }

		public void SetValue(int nColumnIndex, object value)
		{
			// This always throws. IsEditable returns false, so no editor is offered.
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		#endregion
	}
	#endregion
}
