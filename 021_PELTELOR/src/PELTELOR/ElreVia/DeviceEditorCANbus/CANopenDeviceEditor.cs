/*
 * Shows CANopen PDO mapping entries in a read-only tree table. Each PDOITEM is wrapped in a
 * PDOMappingNode, and PDOMappingNodeModel creates these nodes, links children to their parents and
 * raises the insert, change, remove and structure events the TreeTableView reacts to. The node
 * formats each cell by column, and MyPDOLabelTreeTableViewRenderer lightens the text of items
 * flagged read-only. Nodes keep their own child lists, so a child must be created through the
 * model with its parent before the parent can find it by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Plain data for one mapped entry: index, subindex, name and bit length, plus read-only flags;
	/// a length of 0 is shown as an empty cell.
	/// </summary>
	public class PDOITEM
	{
		public uint		uiTag;
		public uint		uiIndex;
		public ushort	usSubIndex;
		public string	stName;
		public uint		uiLength;
		public bool		bReadOnly;
		public bool		bMappingReadOnly;
	}

internal class MyPDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance without path ellipses, used by all four columns of the model.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new MyPDOLabelTreeTableViewRenderer(false);

		public MyPDOLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
		}

		/// <summary>
		/// Items with bReadOnly set get a lightened copy of the view's fore color; any other node,
		/// including one that is not a PDOMappingNode, falls back to the base brush.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			PDOMappingNode ptn = (node.View.GetModelNode(node) as PDOMappingNode);
			if (ptn != null && ptn.ItemData.bReadOnly)
				return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			else
				return base.GetForeColorBrush(node, nColumnIndex);			
		}


		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}
	}

	#region PDO Mapping tree ctrl

	internal class PDOMappingNodeModel : AbstractTreeTableModel
	{
		private TreeTableView _view;

		public PDOMappingNodeModel(TreeTableView view)
		{
			_view = view;
			// Column order must match the COLUMN_ constants in PDOMappingNode, because GetValue
			// picks the cell text by that position.
			UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnSubIndex, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		    UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public PDOMappingNode AddPDORootNode(PDOITEM item)
		{
			PDOMappingNode ptn = null;
			try
			{
				// The finally block re-enables view updates even if adding the node throws.
				_view.BeginUpdate();
				ptn = new PDOMappingNode(item, this, null);
				UnderlyingModel.AddRootNode(ptn);
			}
			finally
			{
				_view.EndUpdate();
			}

			return ptn;
		}


		public void AddPDOChild(PDOITEM item, PDOMappingNode parent)
		{
			try
			{
				_view.BeginUpdate();
				// The constructor appends the node to the parent's children, so GetIndex already
				// finds it when the insert event is raised.
				PDOMappingNode ptn = new PDOMappingNode(item, this, parent);
				RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(ptn), ptn));
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		public void RaiseChanged(PDOMappingNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			int idx;
			// Root nodes have no parent, so their position is looked up in the model's sentinel.
			if (node.Parent != null)
				idx = node.Parent.GetIndex(node);
			else
				idx = UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node, idx, node));
		}

		public void RemoveNode(PDOMappingNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			// The position is taken before removal, because afterwards GetIndex would return -1.
			int idx;
			if (node.Parent != null)
				idx = node.Parent.GetIndex(node);
			else
				idx = UnderlyingModel.Sentinel.GetIndex(node);

			if (node.Parent != null)
			{
				PDOMappingNode parent = (PDOMappingNode)node.Parent;
				parent.RemoveChild(node);
				RaiseRemoved(new TreeTableModelEventArgs(parent, idx, node));
			}
			else
				UnderlyingModel.RemoveRootNode(idx);

		}

		public void Invalidate()
		{
			// Does nothing when there are no root nodes; otherwise reports a structure change
			// anchored at the first root.
			if (UnderlyingModel.Sentinel.ChildCount > 0)
			{
				ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(0);
				int idx;
				if (node.Parent != null)
					idx = node.Parent.GetIndex(node);
				else
					idx = UnderlyingModel.Sentinel.GetIndex(node);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, idx, node));
			}
		}

		public TreeTableView View
		{
			get { return _view; }
		}
	}


	internal class PDOMappingNode : ITreeTableNode
	{
		private const int COLUMN_NAME = 0;
		private const int COLUMN_INDEX = 1;
		private const int COLUMN_SUBINDEX = 2;
		private const int COLUMN_LENGTH = 3;

		private PDOITEM _node;
        public PDOITEM ItemData
        {
            get { return _node; }
            set { }
        }

		private PDOMappingNodeModel _model;
		private ArrayList _children = new ArrayList();
		private PDOMappingNode _root;
		private PDOMappingNode _parent;

		public PDOMappingNode(PDOITEM item,
			PDOMappingNodeModel model,
			PDOMappingNode parent)
		{
			// A node without a parent marks itself as root; otherwise it adds itself to the
			// parent's list, which is how children become visible to GetIndex and GetChild.
			if (parent == null)
				_root = this;
			else
				parent._children.Add(this);
			_node = item;
			_model = model;
			_parent = parent;
		}

		public object GetValue(int nColumnIndex)
		{			
			// Index and subindex are formatted through this converter in hexadecimal display mode.
			IConverterToIEC cv = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

			switch (nColumnIndex)
			{
				case COLUMN_NAME:		{	if (_node.stName == null)
										return " ";
									else
									{
										return _node.stName;
									}
								}

				case COLUMN_INDEX:		{
											string stIndex = cv.GetInteger(_node.uiIndex, TypeClass.Int);
											return stIndex;
										}

				case COLUMN_SUBINDEX:	{
											string stSubIndex = cv.GetInteger(_node.usSubIndex, TypeClass.SInt);
											return stSubIndex;
										}

				case COLUMN_LENGTH:		{
											// A zero length gives an empty cell; other lengths are
											// returned as the raw number rather than a string.
											if (_node.uiLength == 0)
												return "";
											else
												return _node.uiLength;
										}
			}
			// Column indices outside 0 to 3 fall back to a single space.
			return " ";
		}

		public virtual void RemoveChild(PDOMappingNode node)
		{
			_children.Remove(node);
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// Every cell is read-only, which matches IsEditable returning false.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 when the node is not a direct child.
			return _children.IndexOf(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return (ITreeTableNode) _children[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}
	}

	#endregion

}
