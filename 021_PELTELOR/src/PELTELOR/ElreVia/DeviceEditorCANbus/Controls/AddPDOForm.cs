using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	/// <summary>
	/// Dialog that implements the Add PDO dialog. It contains a view base on the TreeTable function
	/// </summary>
	public partial class AddPDOForm : Form
	{
		/// <summary>
		/// Null until SetFormData runs, so NumberOfItems must not be read before that call.
		/// </summary>
		private PDONodeModel _model;
		/// <summary>
		/// Holds the PDOs behind the currently selected PDO rows. Each selection change replaces
		/// the whole list rather than editing it.
		/// </summary>
		private List<PDO> _lPdos = new List<PDO>();

		/// <summary>
		/// Constructor of the Dialog
		/// </summary>
		public AddPDOForm() {
			InitializeComponent();
		}

		#region adding PDOs

		/// <summary>
		/// Get function to get all selected mappings of the Add PDO dialog
		/// </summary>
		/// <returns>Returns a list of PDOs that were selected</returns>
		public List<PDO> GetFormData()
		{
			// Returns clones, so the caller can change or store the result without touching the
			// PDO objects the tree nodes still reference.
			List<PDO> lTempPdos = new List<PDO>();

			foreach (PDO oTemp in this._lPdos)
			{
		    	lTempPdos.Add( oTemp.Clone() as PDO);
			}
			return lTempPdos;
		}

		/// <summary>
		/// Sets the list in the Add PDO dialog
		/// </summary>
		/// <param name="eType">Type of the PDOs that should be added</param>
		/// <param name="lEDSPDOs">List of all available PDOs</param>
		/// <param name="lConfigPDOs">List of all used PDOs from PDO configuration</param>
		public void SetFormData(PDOType eType, SortedList<uint, PDO> lEDSPDOs, SortedList<UInt32, PDO> lConfigPDOs)
		{
			// Each call builds a fresh model, so calling it again discards earlier nodes and
			// restarts the item count at zero.
			this._model = new PDONodeModel(this._PDOView);

			// SortedList enumerates in ascending key order, so root rows appear ordered by the EDS
			// list's keys.
			foreach (PDO oPDO in lEDSPDOs.Values)
			{
				if (oPDO.Type == eType)
				{
					PDO oPDOToCheck;
					// Only whether the index exists matters; the out value is ignored. lConfigPDOs
					// must be keyed by uiPDOIndex for this filter to work.
					if (!lConfigPDOs.TryGetValue(oPDO.uiPDOIndex, out oPDOToCheck))
					{
						// only add PDOs which aren't already in the configuration
						this._model.AddPDONode(oPDO);
					}
				}
			}

			// refresh view
			this._PDOView.Model = this._model;
			this._PDOView.Refresh();
		}

		/// <summary>
		/// Function to get the number of available PDO Mappings
		/// </summary>
		public UInt32 NumberOfItems
		{
			get {
				// Counts only PDOs of the requested type that are not already configured. Zero
				// means the dialog has nothing to offer.
				return this._model.NumberOfItems;
			}
		}

		/// <summary>
		/// This function is calling, when the selection is changed. Add a PDO to the list when selected
		/// </summary>
		/// <param name="sender">Object of the trigger</param>
		/// <param name="e">EventArguments</param>
		private void _PDOView_SelectionChanged(object sender, EventArgs e)
		{
			bool bSelected = false;
			// The list is rebuilt from scratch so that deselected rows drop out.
			this._lPdos = new List<PDO>();
			if (this._PDOView.SelectedNodes.Count > 0)
			{
				foreach (TreeTableViewNode oNode in this._PDOView.SelectedNodes)
				{
					// Mapping rows give null here and are skipped. Selecting only mapping rows
					// leaves OK disabled, and selecting a mapping row never adds its parent PDO.
					PDONode oTemp = this._PDOView.GetModelNode(oNode) as PDONode;
					if (oTemp != null)
					{
						// Stores a reference to the node's PDO, not a copy. GetFormData does the
						// copying.
						this._lPdos.Add(oTemp.ItemData);
						bSelected = true;
					}
				}
			}

			if (bSelected)
			{
				this._btOK.Enabled = true;
			}
			else
			{
				this._btOK.Enabled = false;
				this._lPdos = new List<PDO>();
			}
		}

		/// <summary>
		/// This function is calling, when the selection is double clicked. Close the dialog with OK result
		/// </summary>
		/// <param name="sender">Object of the trigger</param>
		/// <param name="e">EventArguments</param>
		private void _PDOView_DoubleClick(object sender, EventArgs e)
		{
			// Only a single selected PDO row accepts the dialog. Double-clicking a mapping row or
			// a multi-selection does nothing. _lPdos already holds that PDO from SelectionChanged.
			if (this._PDOView.SelectedNodes.Count == 1 && this._PDOView.GetModelNode(this._PDOView.SelectedNodes[0]) is PDONode)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		#endregion
	}

	/// <summary>
	/// Provides text as an item's cell value and renders this value in a view. One specialty is that
	/// it uses a other font style for a PDONode than for a PDOMappingNode.
	/// </summary>
	/// <seealso cref="ITreeTableViewRenderer"/>
	internal class MyPDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One instance is shared by all three columns of every PDONodeModel, so it must not hold
		/// per-node state.
		/// </summary>
		static private ITreeTableViewRenderer s_normalString = new MyPDOLabelTreeTableViewRenderer(false);

		/// <summary>
		/// Constructs a new renderer for normal strings. If ellipses are enabled, a 3-dot-string is used if
		/// the text is too long to fit in the cell.
		/// </summary>
		/// <param name="bPathEllipses">Indicates whether to use 3-dot-strings or not.</param>
		public MyPDOLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses) {}

		/// <summary>
		/// A renderer for normal strings without 3-dot-string behaviour.
		/// </summary>
		public static ITreeTableViewRenderer NormalString { get { return s_normalString; } }

		/// <summary>
		/// Overrides <see cref="LabelTreeTableViewRenderer.GetFontStyle"/> to get a FontStyle.Bold
		/// style for a PDONode
		/// </summary>
		/// <param name="node">Node to render</param>
		/// <param name="nColumnIndex">Column to render.</param>
		/// <returns>Font style</returns>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			// PDO rows are bold; mapping rows keep the base style.
			if (node.View.GetModelNode(node) is PDONode)
			{
				return FontStyle.Bold;
			}

			return base.GetFontStyle(node, nColumnIndex);
		}

		/// <summary>
		/// Overrides <see cref="LabelTreeTableViewRenderer.GetForeColorBrush"/> to get a
		/// disabled brush to indecate that a mapping cannot be changed anymore.
		/// </summary>
		/// <param name="node">Node to render.</param>
		/// <param name="nColumnIndex">Column to render.</param>
		/// <returns>Brush</returns>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			PDOMappingNode oNode = node.View.GetModelNode(node) as PDOMappingNode;
			// The cast always succeeds, because a PDOMappingNode only gets a PDONode as its
			// parent.
			if (oNode != null && (oNode.Parent as PDONode).ItemData.IsPDOMappingReadonly)
			{
				return new SolidBrush(SystemColors.GrayText);
			}

			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}

	/// <summary>
	/// This class represents an PDOMappingNode that can be displayed in a TreeTableView
	/// </summary>
	internal class PDOMappingNode : ITreeTableNode
	{
		private PDOMapping _mappingItem;
		private PDONode _parent;

		/// <summary>
		/// Constructor of the PDOMappingNode
		/// </summary>
		/// <param name="parent">Parent PDONode</param>
		/// <param name="mapping">Mapping that should be displayed</param>
		public PDOMappingNode(PDONode parent, PDOMapping mapping)
		{
			this._parent = parent;
			this._mappingItem = mapping;
		}

		/// <summary>
		/// Gets the number of children. For a PDOMappingNode there are never children
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Indicates whether this node has children. For a PDOMappingNode there are never children
		/// </summary>
		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the mapping item of this node
		/// </summary>
		public PDOMapping MappingItem
		{
			get { return this._mappingItem; }
		}

		/// <summary>
		/// Gets the parent. For a PDOMappingNode this is the PDONode
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return this._parent; }
		}

		/// <summary>
		/// Gets the child node that is located underneath this node at a given index.
		/// </summary>
		/// <param name="nIndex">Index of the node to return.</param>
		/// <returns>The requested node or null if the index does not point to a child node.</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Gets the index of the given child node.
		/// </summary>
		/// <param name="node">Node to get the index for.</param>
		/// <returns>The index of the child node or -1 if the node is not a child of this node.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Gets the value of a given cell. This is the Value that is displayed in a given cell.
		/// </summary>
		/// <param name="nColumnIndex">Column for which the value should be returned.</param>
		/// <returns>Cell value. May be null.</returns>
		public object GetValue(int nColumnIndex)
		{
			// The column constants are also used as SubItems indices. The sub-item order of
			// PDOMappingViewItem must therefore match COLUMN_NAME, COLUMN_OBJECT and
			// COLUMN_BITLENGTH.
			PDOMappingViewItem oItem = new PDOMappingViewItem(new PDOViewItem(this._parent.ItemData), this._mappingItem);

			switch (nColumnIndex)
			{
				case PDONodeModel.COLUMN_NAME:		return oItem.SubItems[PDONodeModel.COLUMN_NAME].Text;
				case PDONodeModel.COLUMN_OBJECT:	return oItem.SubItems[PDONodeModel.COLUMN_OBJECT].Text;
				case PDONodeModel.COLUMN_BITLENGTH:	return oItem.SubItems[PDONodeModel.COLUMN_BITLENGTH].Text;
				default:							return String.Empty;
			}
		}

		/// <summary>
		/// Indicates whether a given cell is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column for which to determine the edit permission.</param>
		/// <returns>true if node is editable, false otherwise.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Sets the value of a given cell. May only be called if the cell is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column for which to set the value.</param>
		/// <param name="value">New cell value. May be null.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			// IsEditable always returns false, so the view is not expected to call this.
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// Swaps the order of two child nodes. This may be used to realize move up/down functionality.
		/// </summary>
		/// <param name="nIndex1">Index of first child node.</param>
		/// <param name="nIndex2">Index of second child node.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{ /* do nothing for moving... */}
	}

	/// <summary>
	/// This class represents an PDONode that can be displayed in a TreeTableView
	/// </summary>
	internal class PDONode : ITreeTableNode
	{
		private PDONodeModel _model;
		private PDO _PDOitem;
		private List<PDOMappingNode> _children = new List<PDOMappingNode>();

		/// <summary>
		/// Constructor of the PDONode
		/// </summary>
		/// <param name="item">PDO that should be displayed</param>
		/// <param name="model">Model of this node</param>
		public PDONode(PDO item, PDONodeModel model)
		{
			this._PDOitem = item;
			this._model = model;

			// Children are created once. Later changes to item.pdomapping are not reflected in the
			// tree.
			foreach (PDOMapping oMapping in	item.pdomapping)
			{
				this._children.Add(new PDOMappingNode(this, oMapping));
			}
		}

		/// <summary>
		/// Gets the number of children.
		/// </summary>
		public int ChildCount
		{
			get { return this._children.Count; }
		}

		/// <summary>
		/// Indicates whether this node has children.
		/// </summary>
		public bool HasChildren
		{
			get { return this.ChildCount > 0; }
		}

		/// <summary>
		/// Gets item data of the PDO node.
		/// </summary>
		public PDO ItemData
		{
			get { return this._PDOitem; }
		}

		/// <summary>
		/// Gets the parent node of this node. For a PDONode there is no parent node.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the child node that is located underneath this node at a given index.
		/// </summary>
		/// <param name="nIndex">Index of the node to return.</param>
		/// <returns>The requested node or null if the index does not point to a child node.</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return this._children[nIndex];
		}

		/// <summary>
		/// Gets the index of the given child node.
		/// </summary>
		/// <param name="node">Node to get the index for.</param>
		/// <returns>The index of the child node or -1 if the node is not a child of this node.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			// A node that is not a PDOMappingNode becomes null. The list never holds null, so the
			// result is -1.
			return this._children.IndexOf(node as PDOMappingNode);
		}

		/// <summary>
		/// Gets the value of a given cell. This is the Value that is displayed in a given cell.
		/// </summary>
		/// <param name="nColumnIndex">Column for which the value should be returned.</param>
		/// <returns>Cell value. May be null.</returns>
		public object GetValue(int nColumnIndex)
		{
			// A PDO row shows only its name; the Object and BitLength cells stay empty.
			PDOViewItem oItem = new PDOViewItem(this._PDOitem);

			switch (nColumnIndex)
			{
				case PDONodeModel.COLUMN_NAME:		return oItem.Text;
				case PDONodeModel.COLUMN_OBJECT:	return string.Empty;
				case PDONodeModel.COLUMN_BITLENGTH:	return string.Empty;
				default:							return string.Empty;
			}
		}

		/// <summary>
		/// Indicates whether a given cell is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column for which to determine the edit permission.</param>
		/// <returns>true if node is editable, false otherwise.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Sets the value of a given cell. May only be called if the cell is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column for which to set the value.</param>
		/// <param name="value">New cell value. May be null.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// Swaps the order of two child nodes. This may be used to realize move up/down functionality.
		/// </summary>
		/// <param name="nIndex1">Index of first child node.</param>
		/// <param name="nIndex2">Index of second child node.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{ /* do nothing for moving... */}
	}

	/// <summary>
	/// This class implements an HierarchicalTableModel for getting a PDO as root item and the
	/// corresponding PDOMappings as child item.
	/// </summary>
	internal class PDONodeModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Index of the 'Name' column.
		/// </summary>
		public const int COLUMN_NAME = 0;

		/// <summary>
		/// Index of the 'Object' column.
		/// </summary>
		public const int COLUMN_OBJECT = 1;

		/// <summary>
		/// Index of the 'BitLength' column.
		/// </summary>
		public const int COLUMN_BITLENGTH = 2;

		/// <summary>
		/// Incremented on every AddPDONode and never decremented.
		/// </summary>
		private uint _uiNumberOfItems;
		private TreeTableView _view;

		/// <summary>
		/// Constructor of the PDONodeModel
		/// </summary>
		/// <param name="view">TreeTableView of the model</param>
		public PDONodeModel(TreeTableView view)
		{
			this._view = view;

			// The columns must be added in the order of the COLUMN_ constants (0, 1, 2). Both node
			// classes read cells by these indices.
			this.UnderlyingModel.AddColumn(Strings.PDO_ColumnName, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.PDO_ColumnObject, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.PDO_ColumnBitLength, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Get the view of the model.
		/// </summary>
		public TreeTableView View
		{
			get {
				return this._view;
			}
		}

		/// <summary>
		/// Adds a node to the TreeTableView
		/// </summary>
		/// <param name="item">PDO to add.</param>
		/// <returns>The new PDONode.</returns>
		public PDONode AddPDONode(PDO item)
		{
        	PDONode Node = new PDONode(item, this);
			this.UnderlyingModel.AddRootNode(Node);
			this._uiNumberOfItems++;
			return Node;
		}

		/// <summary>
		/// Get the number of items in the model
		/// </summary>
		public uint NumberOfItems
		{
			get { return this._uiNumberOfItems; }
		}
	}
}
