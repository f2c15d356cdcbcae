/*
 * Counts instances per type name, ignoring case, and hands out per-type running indices.
 * AddInstance must be called for a type before any getter, because the getters throw
 * ArgumentException for unknown names. Each type also gets a fixed index equal to the number of
 * types registered before it, and AllTypesToDeclare lists the stored keys in upper case.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourceObject
{
	internal class WriteCopyCollectionHelper
	{
		/// <summary>
		/// Ignores case, so lookups in any casing find the key that is stored in upper case.
		/// </summary>
		private CaseInsensitiveHashtable _htData = new CaseInsensitiveHashtable();
        private class CountTuple
        {
            public int iTotalCount = 0;
            public int iCurrentIndex = 0;
            public int iInstanceIndex = 0;
        }

		public void AddInstance(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");

			CountTuple tup = (CountTuple)_htData[stType];

			if (tup == null)
			{
                tup = new CountTuple();
                // Registration order: the first type gets 0, the second 1, and so on.
                tup.iInstanceIndex = _htData.Count;
				_htData[stType.ToUpperInvariant()] = tup;
			}
			tup.iTotalCount++;
		}

		public int GetTypeInstancesCount(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");
			

			CountTuple tup = (CountTuple)_htData[stType];
			if (tup == null)
				throw new ArgumentException(stType);

			return tup.iTotalCount;
		}

		public int GetNextTypeInstanceIndex(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");
			

			CountTuple tup = (CountTuple)_htData[stType];
			if (tup == null)
				throw new ArgumentException(stType);

			// Post-increment: successive calls for one type return 0, 1, 2, independently of
			// iTotalCount.
			return tup.iCurrentIndex++;
		}
        public int GetTypeInstanceIndex(string stType)
        {
            if (stType == null)
                throw new ArgumentNullException("stType");


            CountTuple tup = (CountTuple)_htData[stType];
            if (tup == null)
                throw new ArgumentException(stType);

            return tup.iInstanceIndex;
        }
		public string[] AllTypesToDeclare
		{
			get
			{
				string[] arrTypeNames = new string[_htData.Count];
				// Keys come out in hashtable order, not in registration order;
				// GetTypeInstanceIndex gives the registration position.
				_htData.Keys.CopyTo(arrTypeNames,0);
				return arrTypeNames;
			}
		}
	}

	[TypeGuid("{EB12D329-A542-4c0c-BFC5-354194BDB229}")]
	[StorageVersion("3.3.0.0")]
	public class CaseInsensitiveHashtable:Hashtable
	{
		public CaseInsensitiveHashtable()
			:base(System.StringComparer.OrdinalIgnoreCase)
		{ }
	}
}
