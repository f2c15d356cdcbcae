/*
 * Keeps a persisted map from names to Guids, creating a new random Guid the first time a name is
 * seen. Names are upper-cased with the invariant culture before every lookup, so "abc" and "ABC"
 * share one entry. The map can be seeded from a provider's entry names, read through the indexer
 * (which creates entries on demand), checked with Contains and pruned with Remove.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{2B5F43C6-49CA-488d-9959-1C2671BED219}")]
	[StorageVersion("3.3.0.0")]
	public class LanguageModelGuidHelper : GenericObject2
	{
		/// <summary>
		/// Keys are invariant-upper-cased names and values are boxed Guids; the map is stored under
		/// NamesAndGuids and is marked for default duplication.
		/// </summary>
		[DefaultSerialization("NamesAndGuids"), StorageVersion("3.3.0.0"), DefaultDuplication]
		private Hashtable _htGuids = new Hashtable();

		public LanguageModelGuidHelper()
			: base()
		{ }

		public LanguageModelGuidHelper(ILanguageModelGuidEntryProvider prov)
		{
			if (prov == null)
				throw new ArgumentNullException("prov");
			string[] stsNames = prov.EntryNames;

			// A provider whose name list is null is rejected; names differing only in case
			// collapse into one entry, the last one getting the stored Guid.
			if (stsNames == null)
				throw new ArgumentException("prov");

			foreach (string stCur in stsNames)
			{
				_htGuids[stCur.ToUpperInvariant()] = Guid.NewGuid();
			}
		}

		/// <summary>
		/// Reading an unknown name does not fail: it creates and stores a fresh Guid, so repeated
		/// reads of the same name return the same value.
		/// </summary>
		public Guid this[string stName]
		{
			get
			{
				string stNameTemp = stName.ToUpperInvariant();
				if (!_htGuids.Contains(stNameTemp))
				{
					_htGuids[stNameTemp] = Guid.NewGuid();
				}
				return (Guid)_htGuids[stNameTemp];
			}
		}

		public bool Contains(string stName)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");

			return _htGuids.Contains(stName.ToUpperInvariant());
		}

		public void Remove(string stName)
		{
			if(stName==null)
				throw new ArgumentNullException("stName");

			_htGuids.Remove(stName.ToUpperInvariant());
		}

		/// <summary>
		/// Same create-if-missing step as the indexer, without returning the Guid.
		/// </summary>
		public void AssureCreated(string stName)
		{
			string stNameTemp = stName.ToUpperInvariant();
			if (false == _htGuids.Contains(stNameTemp))
				_htGuids[stNameTemp] = Guid.NewGuid();
		}
	}
}
