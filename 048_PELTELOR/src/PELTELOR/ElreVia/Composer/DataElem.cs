/*
 * Defines the module data element tree: a single value item, an ordered list and a case
 * insensitive name-to-element dictionary, plus a singleton factory handing them out. Lists and
 * dictionaries hold further elements, so values can nest to any depth. Lists and dictionaries
 * persist through private properties that expose an ArrayList or Hashtable copy to storage and
 * rebuild the typed collection when storage sets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The parameterless constructor leaves the value null; the other one rejects null, so a
	/// constructed item normally carries a real value.
	/// </summary>
	[TypeGuid("{EA9596F9-CE07-4673-B975-D60BA2564B58}")]
	[Core.StorageVersion("3.5.0.0")]
	class DataItem: GenericObject2, IModuleDataItem
	{
		#region public
		
		public DataItem()
		{}
		
		public DataItem(object value)
		{
			if (value == null) throw new ArgumentNullException("value");
			m_value = value;
		}
		
		public object Value {
			get {
				return m_value;
			}
		}
		
		#endregion
		
		#region internal

		[DefaultSerializationAttribute("Value")]
		[Core.StorageVersion("3.5.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseDuplicate)]
		object m_value;		// loc, string, int, etc
		
		#endregion internal
		
		public override string ToString()
		{
			// An item holding 42 prints as "Data item 42".
			return string.Format ("Data item {0}", Value);
		}
	}
	
	[TypeGuid("{84B49003-FD38-4b23-AE45-EB834CB4DBA0}")]
	[Core.StorageVersion("3.5.0.0")]
	[System.Diagnostics.DebuggerDisplay("Data list {ListH.ToStr(m_elems)}")]
	class DataList: GenericObject2, IModuleDataListW
	{
		#region Auto gen serialization and duplication
#pragma warning disable
		
		[DefaultSerializationAttribute("Elems")]
		[Core.StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.UseDuplicate)]
		private ArrayList _Elems {
			get {
				// Storage gets a fresh copy, so changes to the returned ArrayList never reach
				// m_elems.
				return new ArrayList(m_elems);
			}
			set {
				// The loaded entries are cast to IModuleDataElem and replace the whole list.
				m_elems = ListH.Create(Fun.Cast<IModuleDataElem>(value));
			}
		}
#pragma warning restore
		#endregion Auto gen serialization and duplication
		
		#region public

		public DataList()
		{
			m_elems = new List<IModuleDataElem>();
		}
		
		public int NumElems {
			get {
				return m_elems.Count;
			}
		}
		
		/// <summary>
		/// Indexes must lie in 0..NumElems-1; List&lt;T&gt; throws ArgumentOutOfRangeException
		/// otherwise.
		/// </summary>
		public IModuleDataElem Get(int idx)
		{
			return m_elems[idx];
		}
		
		public IList<IModuleDataElem> Elems {
			get {
				// A read-only wrapper over the live list: callers see later changes but cannot
				// modify through it.
				return m_elems.AsReadOnly();
			}
		}
		
		#region IModuleDataList write members
		
		/// <summary>
		/// Set only replaces an existing position; to grow the list use Insert, where idx equal to
		/// NumElems appends.
		/// </summary>
		public void Set(int idx, IModuleDataElem elem)
		{
			if (elem == null) throw new ArgumentNullException("elem");
			m_elems[idx] = elem;
		}
		
		public void Insert(int idx, IModuleDataElem elem)
		{
			if (elem == null) throw new ArgumentNullException("elem");
			m_elems.Insert(idx, elem);
		}
		
		public void Remove(int idx)
		{
			// Later elements shift down by one, so indexes held by callers move.
			m_elems.RemoveAt(idx);
		}
		
		public void Clear()
		{
			m_elems.Clear();
		}
		
		#endregion
		
		#endregion public

		#region internal
		
		List<IModuleDataElem> m_elems;
		
		#endregion internal
	}
	
	/// <summary>
	/// Keys compare with InvariantCultureIgnoreCase, so "Target" and "target" address the same
	/// entry.
	/// </summary>
	[TypeGuid("{D7191A44-1D05-4a97-8978-FEEA85FBE6BE}")]
	[Core.StorageVersion("3.5.0.0")]
	[System.Diagnostics.DebuggerDisplay("Data dict {ListH.ToStr(m_dict)}")]
	class DataDict: GenericObject2, IModuleDataDictW
	{
		#region Auto gen serialization and duplication
#pragma warning disable
		
		/// <summary>
		/// Storage sees a Hashtable copy; setting it copies the loaded table into the same case
		/// insensitive dictionary the constructor creates.
		/// </summary>
		[DefaultSerializationAttribute("Dict")]
		[Core.StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.UseDuplicate)]
		private Hashtable _Dict {
			get {
				return HashtableFromDict(m_dict);
			}
			set {
				// Rebuilt with the same comparer as the constructor; loaded keys differing only in
				// case collapse into one entry, the last one read winning.
				var dict = new Dictionary<string, IModuleDataElem>(System.StringComparer.InvariantCultureIgnoreCase);
				foreach (DictionaryEntry de in value) {
					dict[(string)de.Key] = (IModuleDataElem)de.Value;
				}
				m_dict = dict;
			}
		}
#pragma warning restore
		
		/// <summary>
		/// Hashtable.Add cannot hit a duplicate here, since keys distinct under the ignore-case
		/// comparer are also distinct under default equality.
		/// </summary>
		private static Hashtable HashtableFromDict<K, V>(IDictionary<K, V> dict)
		{
			var dictLegacy = new Hashtable();
			foreach (var kv in dict) {
				dictLegacy.Add(kv.Key, kv.Value);
			}
			return dictLegacy;
		}

		#endregion Auto gen serialization and duplication
		
		#region public

		public DataDict()
		{
			m_dict = new Dictionary<string, IModuleDataElem>(System.StringComparer.InvariantCultureIgnoreCase);
		}
		
		public int NumElems {
			get {
				return m_dict.Count;
			}
		}
		
		public IModuleDataElem Get(string stName)
		{
			IModuleDataElem elem;
			// Missing names yield null instead of an exception.
			if (m_dict.TryGetValue(stName, out elem)) return elem;
			return null;
		}
		
		public ICollection<KeyValuePair<string, IModuleDataElem>> Elems {
			get {
				// Returns the dictionary itself, not a copy or read-only view.
				return m_dict;
			}
		}
		
		public void Set(string stName, IModuleDataElem elem)
		{
			if (elem == null) throw new ArgumentNullException("elem");
			// Set adds or overwrites, whereas Insert uses Add and throws ArgumentException if the
			// name already exists in any casing.
			m_dict[stName] = elem;
		}
		
		public void Insert(string stName, IModuleDataElem elem)
		{
			if (elem == null) throw new ArgumentNullException("elem");
			m_dict.Add(stName, elem);
		}
		
		public bool Remove(string stName)
		{
			// Returns false when no entry matched.
			return m_dict.Remove(stName);
		}
		
		public void Clear()
		{
			m_dict.Clear();
		}
		
		#endregion public
		
		#region intern

		IDictionary<string, IModuleDataElem> m_dict;
		
		#endregion intern
	}
	
	/// <summary>
	/// Stateless factory shared through one static instance; CreateItem passes null on to DataItem,
	/// which throws.
	/// </summary>
	class DataElemFactory: IModuleDataElemFactory {
		public static DataElemFactory Instance {
			get {
				return s_inst;
			}
		}

		#region IModuleDataElemFactory
		public IModuleDataItem CreateItem(object value)
		{
			return new DataItem(value);
		}
		public IModuleDataListW CreateList()
		{
			return new DataList();
		}
		public IModuleDataDictW CreateDict()
		{
			return new DataDict();
		}
		#endregion

		static DataElemFactory s_inst = new DataElemFactory();
	}
}
