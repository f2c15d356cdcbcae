/*
 * Stores gateway driver parameters as a map from a 64-bit id to any value, as a storable object.
 * Reads through the indexer return null for unknown ids, and writes replace any existing entry.
 * Equals compares both the id sets and the values. AfterDeserialize rewrites keys that come back
 * as UInt32 into Int64, so that later Int64 lookups can find them.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{4FA544BC-3BAC-4b42-8909-F7ECAD0BF1CE}")]
	public class GatewayParams : GenericObject2, IGatewayParams
	{
		#region Properties
		/// <summary>
		/// Ids are boxed as Int64 keys of the object-keyed dictionary, so the indexer only matches
		/// entries whose keys are Int64.
		/// </summary>
		public object this[Int64 lParamId]
		{
			get
			{
				object _object = null;
				_params.TryGetValue(lParamId, out _object);
				return _object;
			}
			set 
			{
				// first: remove existing object
				if (_params.ContainsKey(lParamId))
					_params.Remove(lParamId);
				// second: add new object
				_params.Add(lParamId, value);
			}
		}

		public Int64 [] Ids
		{
			get
			{
				int iIndex = 0;
				Int64 [] _aIds = new Int64[_params.Count];
				foreach (Int64 lId in _params.Keys)
				{
					_aIds[iIndex] = lId;
					++iIndex;
				}
				return _aIds;
			}
		}

		#endregion

		/// <summary>
		/// For example, ids {2,1} and {1,2} both sort to {1,2} and match. The values are then
		/// compared pairwise with Equals, and a null value only equals null. value must not be
		/// null, because its Ids are read first.
		/// </summary>
		public bool Equals(IGatewayParams value)
		{
			Int64[] ids1 = value.Ids;
			Int64[] ids2 = this.Ids;

			if (ids1.Length != ids2.Length)
				return false;

			Array.Sort(ids1);
			Array.Sort(ids2);

			for (int i=0;i<ids2.Length;++i)
			{
				if (ids2[i] != ids1[i])
					return false;
				object obj1 = this[ids2[i]];
				object obj2 = value[ids2[i]];
				if (obj1 == null)
				{
					if (obj2 != null)
						return false;
				}
				else if (!obj1.Equals(obj2))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The keys are copied into an array first because the loop removes and adds entries, which
		/// would otherwise change the key collection while it is being walked. For example, a
		/// stored key of UInt32 5 becomes Int64 5 with the same value.
		/// </summary>
		public override void AfterDeserialize()
		{
			// Convert all parameter ids which have been serialized as UInt32 to Int64
			object[] arrObject = new object[_params.Count];
			_params.Keys.CopyTo(arrObject, 0);
			foreach (object objId in arrObject)
			{
				if (objId is UInt32)
				{
					object objParam = null;
					_params.TryGetValue(objId, out objParam);  // get existing entry
					_params.Remove(objId);  // remove old entry
					Int64 lId = (UInt32)objId;
					_params[lId] = objParam; // add new entry
				}
			}
		}

		[DefaultSerialization("Params")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LDictionary<object, object> _params = new LDictionary<object, object>();
	}
}
