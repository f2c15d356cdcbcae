using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Base of the editor's undoable actions on the implementation object of its host. Undo and
	/// Redo return the ids of the items they changed (the editor selects them).
	/// </summary>
	abstract class AbstractAction : IUndoableAction
	{
		protected IHost _host;

		/// <summary>
		/// True where an added element keeps the page it names instead of the selected page.
		/// </summary>
		protected bool _bUseElementPageId;

		protected AbstractAction(IHost host)
		{
			_host = host;
		}

		public abstract string Description { get; }

		public abstract object Undo();

		public abstract object Redo();

		public virtual bool Merge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>
		/// The implementation object that the host edits.
		/// </summary>
		protected ICFCImplementationObject GetModifiableImplementationObject()
		{
			return _host.ImplementationObject;
		}

		/// <summary>
		/// Puts an element on the first selected page of the host (unless it keeps its own).
		/// </summary>
		protected void AssignPageId(ICFCItem item)
		{
			ICFCElement2 element = item as ICFCElement2;
			if (element == null || _bUseElementPageId)
				return;
			long[] pageIds = _host.SelectedPageIds;
			if (pageIds == null || pageIds.Length == 0)
				return;
			ICFCPage page = _host.ImplementationObject != null ? _host.ImplementationObject.Find(pageIds[0]) as ICFCPage : null;
			if (page != null)
				element.OwningPage = page;
		}

		/// <summary>
		/// A copy of a prototype item to insert into the implementation object. The copy and the
		/// items below it get new ids if asked, or where an id is not yet above all ids in use.
		/// </summary>
		protected T CreateCloneOfPrototypeItem<T>(T item, ICFCImplementationObject implObj, bool bAlwaysAssignNewIds) where T : ICFCItem
		{
			T clone = (T)item.Clone();
			MaxIdVisitor maxIds = new MaxIdVisitor();
			implObj.Accept(maxIds);
			if (bAlwaysAssignNewIds || implObj.Find(clone.Id) != null)
			{
				NewIdVisitor newIds = new NewIdVisitor(maxIds.MaxId + 1);
				clone.Accept(newIds);
			}
			return clone;
		}

		/// <summary>
		/// The elements that have an execution order (on the page, or on all pages for a negative
		/// page id), in their order.
		/// </summary>
		protected static List<ICFCItem> GetExecutionOrderedItems(ICFCImplementationObject implObj, long nPageId)
		{
			return implObj.Items.Where(item => item is ICFCItem4 && ((ICFCItem4)item).HasExecutionOrder
				&& (nPageId < 0 || !(item is ICFCElement2) || ((ICFCElement2)item).OwningPageId == nPageId)).ToList();
		}

		/// <summary>
		/// Gives the elements of GetExecutionOrderedItems a new order.
		/// </summary>
		protected static void SetExecutionOrder(ICFCImplementationObject implObj, long nPageId, IList<ICFCItem> ordered)
		{
			HashSet<ICFCItem> set = new HashSet<ICFCItem>(ordered);
			PlaceInOrder(implObj, ordered, set.Contains);
		}

		/// <summary>
		/// Puts items into the places of the implementation object's list that the items matching
		/// the predicate hold, in the given order.
		/// </summary>
		protected static void PlaceInOrder(ICFCImplementationObject implObj, IList<ICFCItem> ordered, Func<ICFCItem, bool> predicate)
		{
			IList<ICFCItem> items = implObj.Items;
			int n = 0;
			for (int i = 0; i < items.Count && n < ordered.Count; i++)
			{
				if (predicate(items[i]))
					items[i] = ordered[n++];
			}
		}

		/// <summary>
		/// Gives the implementation object's list an order saved before.
		/// </summary>
		protected static void RestoreOrder(ICFCImplementationObject implObj, ICFCItem[] order)
		{
			if (order == null)
				return;
			IList<ICFCItem> items = implObj.Items;
			items.Clear();
			foreach (ICFCItem item in order)
				items.Add(item);
		}

		/// <summary>
		/// Finds the largest id of the items visited.
		/// </summary>
		private class MaxIdVisitor : AbstractCFCItemVisitor
		{
			public long MaxId { get; private set; }

			private void Note(ICFCItem item)
			{
				if (item != null && item.Id > MaxId)
					MaxId = item.Id;
			}

			protected override bool DoAction(ICFCPage item) { Note(item); return true; }
			protected override bool DoAction(ICFCElement item) { Note(item); return true; }
			protected override void DoAction(ICFCPin item) { Note(item); }
			protected override void DoAction(ICFCText item) { Note(item); }
			protected override void DoAction(ICFCConnection item) { Note(item); }
			protected override void DoAction(ICFCParameter item) { Note(item); }
		}

		/// <summary>
		/// Gives each item visited the next id, from a first one up.
		/// </summary>
		private class NewIdVisitor : AbstractCFCItemVisitor
		{
			private long _nNextId;

			public NewIdVisitor(long nFirstId)
			{
				_nNextId = nFirstId;
			}

			private void Assign(ICFCItem item)
			{
				if (item != null)
					item.Id = _nNextId++;
			}

			protected override bool DoAction(ICFCPage item) { Assign(item); return true; }
			protected override bool DoAction(ICFCElement item) { Assign(item); return true; }
			protected override void DoAction(ICFCPin item) { Assign(item); }
			protected override void DoAction(ICFCText item) { Assign(item); }
			protected override void DoAction(ICFCConnection item) { Assign(item); }
			protected override void DoAction(ICFCParameter item) { Assign(item); }
		}
	}
}
