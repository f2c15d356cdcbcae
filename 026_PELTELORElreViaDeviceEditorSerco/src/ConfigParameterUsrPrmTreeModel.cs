/*
 * Builds and maintains a four-column tree table of Sercos user parameters, taking the parameter
 * sets from the editor's Conditions and wrapping them in UsrPrmNode and UsrPrmSection model nodes.
 * The constructor defines the columns and calls Refill. Refill runs the conditions, records which
 * nodes are expanded and which node is at the top, clears the model and rebuilds it recursively
 * through RefillModel. It then re-expands sections by name and scrolls back to the same parameter
 * or section. RaiseChanged and Invalidate raise change events for the model nodes behind the
 * view's nodes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	//==========================================================================================
	// ConfigParameterUsrPrmTreeModel class
	internal class ConfigParameterUsrPrmTreeModel : AbstractTreeTableModel
	{
		#region public constants
		/// <summary>
		/// These indices follow the order in which the constructor adds the columns; only the value
		/// column (index 1) passes true as the last AddColumn argument.
		/// </summary>
		public const int COLIDX_PARAMETER = 0;
		public const int COLIDX_VALUE = 1;
		public const int COLIDX_DATATYPE = 2;
		public const int COLIDX_DEFAULTVALUE = 3;
		#endregion

		#region private fields
		/// <summary>
		/// Only stored and exposed through the Symbolic property; nothing else in this class reads
		/// it.
		/// </summary>
		private bool _symbolic = false;
		private Sercos3BaseEditor _editor;
		private TreeTableView _view;
		#endregion

		#region The constructors.
		//-------------------------------------------------------------------------------------------
		public ConfigParameterUsrPrmTreeModel(Sercos3BaseEditor editor, TreeTableView view, bool symbolic) : 
			base()
		{
			_editor = editor;
			_symbolic = symbolic;
			_view = view;

			// add the collumns to the Tree view
			this.UnderlyingModel.AddColumn(strings.TreetableColumnName, HorizontalAlignment.Left, 
				MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// The value column uses the Sercos generic renderer, which shows
			// GenericCellTreeTableViewCellData through its ToString and shows plain strings as
			// they are.
			this.UnderlyingModel.AddColumn(strings.TreetableColumnValue, HorizontalAlignment.Left, 
				SercosGenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Editor, true);
			this.UnderlyingModel.AddColumn(strings.TreetableColumnType, HorizontalAlignment.Left, 
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(strings.TreetableColumnDefault, HorizontalAlignment.Left, 
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// set the contents of the TreeTableView
			this.Refill();
		}
		#endregion

		#region Methods

		//---------------------------------------------------------------------------------------------
		public void Refill()
		{
			// DoConditions runs before Parameters is read, so the rebuild sees whatever state it
			// updates.
			_editor.Conditions.DoConditions();
			// This list holds the model nodes of expanded view nodes, because ClearRootNodes drops
			// the view nodes that carry the expansion state. The rebuilt nodes are new objects, so
			// RestoreExpanded matches them by section name.
			ArrayList arExpanded = new ArrayList();
			// The top node is kept as its model node so that a matching node can be found again
			// after the view's nodes are recreated.
			TreeTableViewNode firstNode = _view.TopNode;
			ITreeTableNode firstModelNode = null;
			if (firstNode != null) {
				firstModelNode = this._view.GetModelNode(firstNode);
			}

			// store expanded nodes
			this.StoreExpanded(arExpanded, _view.Nodes);

			// remove all nodes
			this.UnderlyingModel.ClearRootNodes();			
			
			// create nodes for root level
			for (int iParamIndex = 0; iParamIndex < _editor.Conditions.Parameters.Count; iParamIndex++)
			{
				// The as-cast yields null for an entry of any other type. The exception this
				// causes in the foreach, like any exception from RefillModel, is caught and that
				// set is skipped; nodes already added from it stay in the tree.
				SercosPropritaryParameterSet sercosPropritaryParameterSetParameters = 
					_editor.Conditions.Parameters[iParamIndex] as SercosPropritaryParameterSet;
				try
				{
					foreach ( SercosParameter sercosParam in sercosPropritaryParameterSetParameters.Parameters)
					{
						// Each node receives iParamIndex, the position of its parameter set in
						// Conditions.Parameters.
						this.RefillModel(sercosParam, null, iParamIndex);
					}
				}
				catch
				{
					continue;
				}
			}
			
			// restore expanded nodes and set top
			this.RestoreExpanded(arExpanded, _view.Nodes);
			if(firstModelNode != null)
			{
				// Walks the visible nodes from the new top. A UsrPrmNode matches when it holds the
				// same SercosParam reference, and a UsrPrmSection when it holds the same Section
				// reference. The first match becomes the top; if nothing matches, the top is left
				// as it is.
				for(TreeTableViewNode n = _view.TopNode; n != null; n = n.NextVisibleNode)
				{
					ITreeTableNode node = _view.GetModelNode(n);
					if (node == null) continue;
					if(node is UsrPrmNode && firstModelNode is UsrPrmNode
						&& (node as UsrPrmNode).SercosParam == (firstModelNode as UsrPrmNode).SercosParam)
					{
						_view.TopNode = n;
						break;
					}
					else if(node is UsrPrmSection && firstModelNode is UsrPrmSection
						&& (node as UsrPrmSection).Section == (firstModelNode as UsrPrmSection).Section)
					{
						_view.TopNode = n;
						break;
					}
				}
			}
		}

		//---------------------------------------------------------------------------------------------
		internal void StoreExpanded(ArrayList arExpanded, TreeTableViewNodeCollection treeNodes)
		{
			// Recursion only goes into expanded nodes, so expanded children of a collapsed node
			// are not recorded.
			foreach (TreeTableViewNode node in treeNodes)
			{
				if (node.Expanded)
				{
					ITreeTableNode modelNode = _view.GetModelNode(node);
					arExpanded.Add(modelNode);
					this.StoreExpanded(arExpanded, node.Nodes);
				}
			}
		}

		//---------------------------------------------------------------------------------------------
		internal void RestoreExpanded(ArrayList arExpanded, TreeTableViewNodeCollection treeNodes)
		{
			foreach (TreeTableViewNode node in treeNodes)
			{
				ITreeTableNode modelNode = _view.GetModelNode(node);
				foreach (ITreeTableNode oldNode in arExpanded)
				{
					// Only sections are re-expanded, and they are compared by stSectionName. If a
					// section with a given name was expanded, every section with that name is
					// expanded. The recursion below visits all children, whether or not the node
					// is expanded.
					if (oldNode is UsrPrmSection && modelNode is UsrPrmSection
						&& (oldNode as UsrPrmSection).Section.stSectionName == (modelNode as UsrPrmSection).Section.stSectionName)
					{
						node.Expand();
					}
				}
				this.RestoreExpanded(arExpanded, node.Nodes);
			}
		}

		//---------------------------------------------------------------------------------------------
		internal void RefillModel(SercosParameter sercosParam, UsrPrmSection parent, int iParamIndex)
		{
			// A plain parameter becomes a node only if IsVisible is set. A section always becomes
			// a node, even when it is empty, and its children are added under it recursively.
			if (!sercosParam.IsSection)
			{
				SercosPropritaryParameter sercosPropritaryParameter = sercosParam as SercosPropritaryParameter;
				if (sercosPropritaryParameter.IsVisible)
				{// the parameter is registered as visible
					if (parent == null)
					{ // this is at the top level
						UsrPrmNode newRootNode = 
							new UsrPrmNode(this, sercosPropritaryParameter, iParamIndex);
						this.UnderlyingModel.AddRootNode(newRootNode);
					}
					else
					{ // if thise is inside a section node, the parent node must be refreshed
						// The child is not added to the parent here. The insert event reports
						// whatever index parent.GetIndex returns for the new node.
						UsrPrmNode newNode = new UsrPrmNode(this, sercosPropritaryParameter, iParamIndex, parent);
						RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(newNode), newNode));
					}
				}
			}
			else
			{
				UsrPrmSection section;
				if (parent == null)
				{
					section = new UsrPrmSection(this, 
						sercosParam as SercosPropritarySection, null);
					this.UnderlyingModel.AddRootNode(section);
				}
				else
				{
					section = new UsrPrmSection(this, 
						sercosParam as SercosPropritarySection, parent);
					RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(section), section));
				}
				
				// Iterates the section wrapped by the new node, so its children get this section
				// as their parent.
				foreach (SercosParameter child in section.Section.Parameters)
				{
					this.RefillModel(child, section, iParamIndex);
				}
			}
		}

		//---------------------------------------------------------------------------------------------
		public IUsrPrmContainer UsrPrm
		{
			get { return _editor.Conditions.UsrPrm; }
		}

		//---------------------------------------------------------------------------------------------
		public bool Symbolic
		{
			get { return _symbolic; }
			set { _symbolic = value; }
		}

		//---------------------------------------------------------------------------------------------
		public void RaiseChanged(ITreeTableNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			// A root node's index comes from the model's Sentinel and any other node's from its
			// parent; the event passes the node in both node positions.
			int iIndex = (node.Parent != null) ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
			base.RaiseChanged(new TreeTableModelEventArgs(node, iIndex, node));
		}

		//---------------------------------------------------------------------------------------------
		internal void Invalidate(TreeTableViewNodeCollection treeNodes)
		{
			// Visits every view node, including the children of collapsed nodes, and raises a
			// change for each one that maps to a model node.
			foreach (TreeTableViewNode node in treeNodes)
			{
				ITreeTableNode modelNode = _view.GetModelNode(node);
				if (modelNode != null) {
					this.RaiseChanged(modelNode);
				}
				
				this.Invalidate(node.Nodes);
			}
		}

		//---------------------------------------------------------------------------------------------
		public void Invalidate()
		{
			this.Invalidate(_view.Nodes);
		}
		#endregion

	}
}
