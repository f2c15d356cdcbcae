/*
 * Keeps SymbolTypeItem entries in two collections. A case-insensitive dictionary serves lookup by
 * name, and a parallel list fixes their order for index access and, depending on a
 * compiler-version flag, for enumeration. Adds go to both collections, while MoveToEnd reorders
 * only the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourceObject
{
	#region class GeneratedTypeList

	public class GeneratedTypeList : IEnumerable<SymbolTypeItem>
	{
		public GeneratedTypeList()
		{
		}

		public void AddType(string stType, SymbolTypeItem item)
		{
			if(stType == null) throw new ArgumentNullException("stType");
			if(item == null) throw new ArgumentNullException("item");
			// A duplicate key makes Dictionary.Add throw before the list is touched, so the two
			// collections stay in step.
			_dictItems.Add(stType, item);
			_lstItems.Add(item);
		}

		public void AddTypeIfNew(string stType, SymbolTypeItem item)
		{
			if(!Contains(stType))
				AddType(stType, item);
		}

		/// <summary>
		/// Adds the given items to the list, if they are not already contained.
		/// </summary>
		/// <param name="items">Items added to the list.</param>
		public void AddRangeIfNew(ICollection items)
		{
			foreach(SymbolTypeItem item in items)
			{
				// Items are keyed by VariableName; each element is cast, so any non-SymbolTypeItem
				// element throws.
				AddTypeIfNew(item.VariableName, item);
			}
		}

		public bool Contains(string stType)
		{
			if(stType == null) throw new ArgumentNullException("stType");
			return _dictItems.ContainsKey(stType);
		}

		public ArrayList GetAsTypeArrayList()
		{
			ArrayList lst = new ArrayList(_lstItems.Count);
			lst.AddRange(_lstItems);
			return lst;
		}

		public SymbolTypeItem this[string stType]
		{
			get 
			{
				if(stType == null) throw new ArgumentNullException("stType");
				SymbolTypeItem item;
				// Returns null for an unknown name.
				_dictItems.TryGetValue(stType, out item);
				return item;
			}
		}

		public SymbolTypeItem this[int iIndex]
		{
			get 
			{
				return _lstItems[iIndex];
			}
		}

		public int Count
		{
			get { return _lstItems.Count; }
		}

		public int IndexOf(SymbolTypeItem sti)
		{
			return _lstItems.IndexOf(sti);
		}

		/// <summary>
		/// Only the list changes; for example, with A,B,C, MoveToEnd(0) gives B,C,A.
		/// </summary>
		public void MoveToEnd(int iIndex)
		{
			SymbolTypeItem item = this[iIndex];
			_lstItems.RemoveAt(iIndex);
			_lstItems.Add(item);
		}

		public IEnumerator<SymbolTypeItem> GetEnumerator()
		{
			// When the flag is set, enumeration follows list order, including MoveToEnd; otherwise
			// it follows the dictionary's values.
			if(CompilerVersions.GE_V34_1)
				return _lstItems.GetEnumerator();
			else
				return _dictItems.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// OrdinalIgnoreCase makes names that differ only in case, such as Foo and FOO, a single
		/// key.
		/// </summary>
		private Dictionary<string, SymbolTypeItem> _dictItems = new Dictionary<string, SymbolTypeItem>(StringComparer.OrdinalIgnoreCase);
		private List<SymbolTypeItem> _lstItems = new List<SymbolTypeItem>();
	}

	#endregion
}
