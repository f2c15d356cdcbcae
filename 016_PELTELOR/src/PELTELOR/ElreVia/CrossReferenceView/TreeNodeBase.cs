using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>A row of the view's tree tables: its children, its parent and a text per column.</summary>
	internal abstract class TreeNodeBase : ITreeTableNode
	{
		private readonly List<ITreeTableNode> _children = new List<ITreeTableNode>();

		public ITreeTableNode Parent { get; private set; }

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public virtual bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		internal void AddChildNode(TreeNodeBase node)
		{
			node.Parent = this;
			_children.Add(node);
		}

		internal void ClearChildNodes()
		{
			_children.Clear();
		}

		/// <summary>The text of the column (bForSort: the text the column is sorted by).</summary>
		public abstract string GetStringValue(int nColumnIndex, bool bForSort);

		public object GetValue(int nColumnIndex)
		{
			return GetStringValue(nColumnIndex, false);
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}

		/// <summary>The name of the object at the source position, empty when it is gone.</summary>
		protected static string ObjectName(Core.LanguageModel.ISourcePosition position)
		{
			if (position == null || !APEnvironment.ObjectMgr.ExistsObject(position.ProjectHandle, position.ObjectGuid))
				return string.Empty;
			return APEnvironment.ObjectMgr.GetMetaObjectStub(position.ProjectHandle, position.ObjectGuid).Name;
		}

		/// <summary>The place of the source position in its object, as the object tells it.</summary>
		protected static string Location(Core.LanguageModel.ISourcePosition position)
		{
			if (position == null || !APEnvironment.ObjectMgr.ExistsObject(position.ProjectHandle, position.ObjectGuid))
				return string.Empty;
			Core.Objects.IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(position.ProjectHandle, position.ObjectGuid);
			string stText = mo.Object == null ? null : mo.Object.GetPositionText(position.Position);
			return stText ?? position.Position.ToString();
		}
	}
}
