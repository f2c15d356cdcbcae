using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// A list of a task in the compare tree (its program unit calls, a list of parameters). Taking
	/// over insertions and deletions rewrites the list of the object through its adapter.
	/// </summary>
	internal class DiffNodeList : IDiffGenericListNode
	{
		private readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
		private readonly string _label;
		private readonly Func<IObject, IDiffGenericListModificationAdapter> _adapterFactory;

		public DiffNodeList(string label, Func<IObject, IDiffGenericListModificationAdapter> adapterFactory)
		{
			_label = label;
			_adapterFactory = adapterFactory;
		}

		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(_adapterFactory(obj), this, insertions, deletions);
		}

		public IList<IDiffGenericNode> ChildNodes
		{
			get { return _children; }
		}

		public bool EqualsFlat(IDiffGenericNode other)
		{
			DiffNodeList right = other as DiffNodeList;
			return right != null && right._label == _label;
		}

		public Icon Icon
		{
			get { return null; }
		}

		public string GetString()
		{
			return _label;
		}

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}
	}

	/// <summary>A member of a list in the compare tree, with the object it stands for.</summary>
	internal class DiffListObjectNode : IDiffGenericNode, IDiffGenericListMemberNode
	{
		private readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
		private readonly string _label;
		private readonly object _object;

		public DiffListObjectNode(string label, object obj)
		{
			_label = label;
			_object = obj;
			VirtualIndex = -1;
		}

		public object Object
		{
			get { return _object; }
		}

		public int VirtualIndex { get; set; }

		public IList<IDiffGenericNode> ChildNodes
		{
			get { return _children; }
		}

		public virtual bool EqualsFlat(IDiffGenericNode other)
		{
			DiffListObjectNode right = other as DiffListObjectNode;
			return right != null && right._label == _label;
		}

		public Icon Icon
		{
			get { return null; }
		}

		public string GetString()
		{
			return _label;
		}

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}
	}

	/// <summary>A call of a program unit: calls are the same call when their ids are, whatever they call.</summary>
	internal class DiffListPOUNode : DiffListObjectNode
	{
		public DiffListPOUNode(string label, PELTELOR.ElreVia.TaskConfig.IPouObject pou)
			: base(label, pou)
		{
		}

		public override bool EqualsFlat(IDiffGenericNode other)
		{
			DiffListPOUNode right = other as DiffListPOUNode;
			return right != null && ((PELTELOR.ElreVia.TaskConfig.IPouObject)right.Object).Id == ((PELTELOR.ElreVia.TaskConfig.IPouObject)Object).Id;
		}
	}

	/// <summary>Writes the list the list algorithm computed into a list of the task.</summary>
	internal class GenericListAdapter<TList, TItem> : IDiffGenericListModificationAdapter where TList : IList<TItem>
	{
		private readonly TList _list;

		public GenericListAdapter(TList list)
		{
			_list = list;
		}

		public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
		{
			return ((DiffListObjectNode)listMember).Object;
		}

		public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
		{
			_list.Clear();
			foreach (IDiffGenericListModificationAssignmentBase entry in resultingList)
			{
				IDiffGenericListModificationAssignmentValue value = entry as IDiffGenericListModificationAssignmentValue;
				IDiffGenericListModificationAssignmentListMember member = entry as IDiffGenericListModificationAssignmentListMember;
				if (value != null)
					_list.Add((TItem)value.Value);
				else if (member != null)
					_list.Add((TItem)((DiffListObjectNode)member.ListMember).Object);
			}
		}
	}
}
