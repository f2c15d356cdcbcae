using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The files of a backup, grouped by component: column 0 a check box (while the user may
	/// select), column 1 the component or the file's path, column 2 the file's size.
	/// </summary>
	internal class BackupAndRestoreModel : AbstractTreeTableModel
	{
		private readonly bool _bUserCanSelect;

		internal BackupAndRestoreModel(bool bUserCanSelect)
		{
			_bUserCanSelect = bUserCanSelect;
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, bUserCanSelect);
			UnderlyingModel.AddColumn(Strings.FileName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Size, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal bool UserCanSelect
		{
			get { return _bUserCanSelect; }
		}

		/// <summary>One component node for each top node data, with a file node for each of its children.</summary>
		internal void Refill(LList<NodeData> modelNodes)
		{
			UnderlyingModel.ClearRootNodes();
			foreach (NodeData data in modelNodes)
				UnderlyingModel.AddRootNode(new ComponentNode(this, null, data));
		}

		internal void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}
	}

	/// <summary>What a row of the backup model shows: a component, or a file with its size and flags.</summary>
	internal class NodeData
	{
		internal NodeData(string stComponent, string stPath, string stSize, LList<NodeData> children, BackupAndRestoreFlags flags)
		{
			Component = stComponent;
			Path = stPath;
			Size = stSize;
			Children = children;
			FileFlags = flags;
		}

		internal string Component { get; private set; }

		internal string Path { get; private set; }

		internal string Size { get; private set; }

		internal LList<NodeData> Children { get; set; }

		internal BackupAndRestoreFlags FileFlags { get; set; }
	}

	/// <summary>A row of the backup model; checking a component checks its files.</summary>
	internal class ComponentNode : ITreeTableNode
	{
		private readonly BackupAndRestoreModel _model;
		private readonly ComponentNode _parent;
		private readonly List<ComponentNode> _children = new List<ComponentNode>();
		private bool _bChecked = true;

		internal ComponentNode(BackupAndRestoreModel model, ComponentNode parent, NodeData data)
		{
			_model = model;
			_parent = parent;
			Data = data;
			if (data.Children != null)
				foreach (NodeData child in data.Children)
					_children.Add(new ComponentNode(model, this, child));
		}

		internal NodeData Data { get; private set; }

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node as ComponentNode);
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _model.UserCanSelect ? _bChecked : null;
				case 1:
					return _parent == null ? Data.Component : Data.Path;
				case 2:
					return Data.Size;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex != 0 || !(value is bool))
				return;
			_bChecked = (bool)value;
			foreach (ComponentNode child in _children)
				child._bChecked = _bChecked;
			_model.RaiseChanged(new TreeTableModelEventArgs(_parent, _parent == null ? _model.Sentinel.GetIndex(this) : _parent.GetIndex(this), this));
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == 0 && _model.UserCanSelect;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ComponentNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}
	}
}
