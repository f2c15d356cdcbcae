/*
 * Holds gateway instances in two indexes, one keyed by name and one by Guid, and keeps them in
 * step: each indexer setter and Remove updates both and then raises GatewaysChanged. Gateways
 * stored through a setter are subscribed so that their own GatewayChanged event is forwarded as
 * GatewaysChanged, and Remove unsubscribes them. Count and enumeration read the Guid index, first
 * calling CompatibilityCheck to rebuild whichever index is empty from the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region ConnectionsList
	[TypeGuidAttribute("{61C43022-6463-41be-B9E0-7EF0D6EA1721}")]
	[StorageVersion("3.3.0.0")]
	class GatewayInstanceList : GenericObject2, IEnumerable
	{
		[DefaultSerializationAttribute("List")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[StorageIgnorable]
		private Utilities.LDictionary<string, GatewayInstance> _ldictGateways =
			new Utilities.LDictionary<string, GatewayInstance>();

		/// <summary>
		/// The Guid index has a later storage version than the name index, so data saved before it
		/// can load with only the name index filled; CompatibilityCheck fills it in.
		/// </summary>
		[DefaultSerializationAttribute("ListByGuid")]
		[StorageVersion("3.3.0.10")]
		[StorageSaveAsNonGenericCollection("3.3.0.10-3.5.0.255")]
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[StorageIgnorable]
		private Utilities.LDictionary<Guid, GatewayInstance> _ldictGatewaysByGuid =
			new Utilities.LDictionary<System.Guid, GatewayInstance>();

		public GatewayInstance this[Guid guid]
		{
			get 
			{
				GatewayInstance gwi = null;
				_ldictGatewaysByGuid.TryGetValue(guid, out gwi);
				return gwi;
			}
			set 
			{
				// An old entry under this Guid is dropped. Its name entry is removed only if that
				// name still maps to the same instance, so a different gateway that took over the
				// name keeps it.
				GatewayInstance gwiOld = null;
				if (_ldictGatewaysByGuid.TryGetValue(guid, out gwiOld))
				{
					_ldictGatewaysByGuid.Remove(guid);
					GatewayInstance gwiByName = null;
					if (gwiOld != null && _ldictGateways.TryGetValue(gwiOld.Name, out gwiByName) && gwiByName == gwiOld)
					{
						_ldictGateways.Remove(gwiOld.Name);
					}
				}
				_ldictGatewaysByGuid.Add(guid, value);

				GatewayInstance gwi = value;
				if (gwi != null)
				{
					// Removing first makes Add replace any gateway already stored under the new
					// value's name.
					if (_ldictGateways.ContainsKey(gwi.Name))
					{
						_ldictGateways.Remove(gwi.Name);
					}
					_ldictGateways.Add(gwi.Name, gwi);
				}

				RaiseGatewaysChanged();
                // Each non-null assignment subscribes to the gateway, so changes inside a gateway
                // also surface as GatewaysChanged.
                if (value != null)
                    value.GatewayChanged += new EventHandler(OnGatewayChanged);
			}
		}

		public GatewayInstance this[string stName]
		{
			get 
			{
				GatewayInstance gwi = null;
				_ldictGateways.TryGetValue(stName, out gwi);
				return gwi;
			}
			set 
			{
				if (_ldictGateways.ContainsKey(stName))
				{
					_ldictGateways.Remove(stName);
				}
				_ldictGateways.Add(stName, value);

				GatewayInstance gwi = value;
				if (gwi != null)
				{
					// The Guid key comes from the value's own GatewayGuid. For example,
					// list["GW1"] = g stores g under "GW1" and under g.GatewayGuid.
					if (_ldictGatewaysByGuid.ContainsKey(gwi.GatewayGuid))
					{
						_ldictGatewaysByGuid.Remove(gwi.GatewayGuid);
					}
					_ldictGatewaysByGuid.Add(gwi.GatewayGuid, value);
				}

				RaiseGatewaysChanged();
                if (value != null)
                    value.GatewayChanged += new EventHandler(OnGatewayChanged);
			}
		}

		public void Remove(string stName)
		{
			GatewayInstance gwi = null;
			// An unknown name changes nothing and raises no event.
			if (_ldictGateways.TryGetValue(stName, out gwi))
			{
				_ldictGateways.Remove(stName);
				
				if (_ldictGatewaysByGuid.ContainsKey(gwi.GatewayGuid))
				{
					_ldictGatewaysByGuid.Remove(gwi.GatewayGuid);
				}

                // Unsubscribing with a new delegate instance works because delegate removal
                // matches on target and method.
                gwi.GatewayChanged -= new EventHandler(OnGatewayChanged);
				RaiseGatewaysChanged();
			}
		}

		public void Remove(Guid guid)
		{
			GatewayInstance gwi = null;
			if (_ldictGatewaysByGuid.TryGetValue(guid, out gwi))
			{
				_ldictGatewaysByGuid.Remove(guid);

				if (_ldictGateways.ContainsKey(gwi.Name))
				{
					_ldictGateways.Remove(gwi.Name);
				}

                gwi.GatewayChanged -= new EventHandler(OnGatewayChanged);
				RaiseGatewaysChanged();
			}
		}

		public int Count
		{
			get 
			{  
				// Repairs an index loaded empty before counting, so old data still reports its
				// gateways.
				CompatibilityCheck();
				return _ldictGatewaysByGuid.Count; 
			}
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			CompatibilityCheck();
			return _ldictGatewaysByGuid.Values.GetEnumerator();
		}

		#endregion

		#region events
		
		public event EventHandler GatewaysChanged;

		private void RaiseGatewaysChanged()
		{
			if (GatewaysChanged != null)
			{
				GatewaysChanged(this, new EventArgs());
			}
		}

		private void OnGatewayChanged(object sender, EventArgs e)
		{
            RaiseGatewaysChanged();
		}

		#endregion
		
		#region compatibility for old projects
		
		/// <summary>
		/// Rebuilds an index only when it is empty and the other holds entries. For example, two
		/// gateways present only by name are added to the Guid index under their GatewayGuid. When
		/// both indexes hold entries, they are not reconciled.
		/// </summary>
		private void CompatibilityCheck()
		{
			// check compatibility
			if (_ldictGatewaysByGuid.Count == 0 &&
				_ldictGateways.Count > 0)
			{
				foreach (GatewayInstance gwi in _ldictGateways.Values)
				{
					_ldictGatewaysByGuid.Add(gwi.GatewayGuid, gwi);
				}
			}
			else if (_ldictGateways.Count == 0 &&
				_ldictGatewaysByGuid.Count > 0)
			{
				foreach (GatewayInstance gwi in _ldictGatewaysByGuid.Values)
				{
					if (_ldictGateways.ContainsKey(gwi.Name))
					{
						_ldictGateways.Remove(gwi.Name);
					}
					_ldictGateways.Add(gwi.Name, gwi);
				}
			}
		}

		#endregion
	}
	#endregion
}
