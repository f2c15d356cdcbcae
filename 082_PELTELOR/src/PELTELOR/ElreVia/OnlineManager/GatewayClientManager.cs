/*
 * Builds, on first use, an index of gateway drivers taken from every gateway client the
 * environment creates, and answers driver and client lookups by driver GUID. Every lookup path
 * calls Initialize first if the manager is not initialized yet, so the clients are gathered once
 * per manager. Initialize fills two driver collections: one holds every driver, and the other
 * leaves out the driver with one fixed GUID. GetGatewayDrivers picks between them with its flag.
 * Each driver collection keeps two dictionaries under the same driver GUID, one mapping to the
 * driver and one to the client that reported it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class GatewayClientManager
	{
		/// <summary>
		/// When bWithHidden is true, every driver is returned; otherwise the driver with the
		/// excluded GUID is left out. Each call copies into a new array, so callers can change the
		/// result without touching the collections.
		/// </summary>
		public IGatewayDriver[] GetGatewayDrivers(bool bWithHidden)
		{
			if (!_bInitialized)
				Initialize();

			if (bWithHidden)
			{
				IGatewayDriver[] aGwDrvs = new IGatewayDriver[_drivers.Count];
				_drivers.CopyTo(aGwDrvs, 0);
				return aGwDrvs;
			}
			else
			{
				IGatewayDriver[] aGwDrvs = new IGatewayDriver[_driversWithoutInternals.Count];
				_driversWithoutInternals.CopyTo(aGwDrvs, 0);
				return aGwDrvs;
			}
		}

		public IGatewayDriver[] GetGatewayDrivers()
		{
			return GetGatewayDrivers(false);
		}

		public IGatewayDriver GetDriver(Guid guidDriver)
		{
			if (!_bInitialized)
				Initialize();
			return _drivers.GetDriver(guidDriver);
		}

		/// <summary>
		/// Looks up only by driver.DriverGuid, so passing a null driver throws, and an unknown GUID
		/// yields null.
		/// </summary>
		public IGatewayClient GetClientForDriver(IGatewayDriver driver)
		{
			if (!_bInitialized)
				Initialize();
			return _drivers.GetClient(driver.DriverGuid);
		}

		/// <summary>
		/// Returns null when no driver has this GUID, instead of passing null to the other
		/// overload.
		/// </summary>
		public IGatewayClient GetClientForDriver(Guid guidDriver)
		{
			IGatewayDriver driver = GetDriver(guidDriver);
			if (driver != null)
				return GetClientForDriver(driver);
			else
				return null;
		}

		/// <summary>
		/// _bInitialized is set only after all clients and drivers are added, so if a client throws
		/// here, the next call starts over with fresh collections.
		/// </summary>
		private void Initialize()
		{
			_clients = new GatewayClientCollection();
			_drivers = new GatewayDriverCollection();
			_driversWithoutInternals = new GatewayDriverCollection();

			foreach (IGatewayClient gwClient in APEnvironment.CreateGatewayClients())
				_clients.Add(gwClient);

			foreach (IGatewayClient client in _clients)
			{
				foreach (IGatewayDriver driver in client.GetGatewayDrivers())
				{
					_drivers.AddDriver(driver, client);

					// Only this one GUID is left out of the reduced collection. The full
					// collection still holds it, so GetDriver and both GetClientForDriver
					// overloads can find it.
					if (driver.DriverGuid != new Guid("{758F1D36-D7EE-4450-BBC3-3E1EA3B868E1}"))
						_driversWithoutInternals.AddDriver(driver, client);
				}
			}

			_bInitialized = true;
		}

		private bool _bInitialized;
		private GatewayDriverCollection _drivers;
		private GatewayDriverCollection _driversWithoutInternals;
		private GatewayClientCollection _clients;
	}

	internal class GatewayDriverCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Both dictionaries are filled under the same key, which keeps GetClient and GetDriver
		/// answering for the same set of GUIDs.
		/// </summary>
		public void AddDriver(IGatewayDriver driver, IGatewayClient client)
		{
			_ldictDriverGuidToDriver.Add(driver.DriverGuid, driver);
			_ldictDriverGuidToClient.Add(driver.DriverGuid, client);
		}

		public IGatewayClient GetClient(Guid guidDriver)
		{
			IGatewayClient client = null;
			_ldictDriverGuidToClient.TryGetValue(guidDriver, out client);
			return client;
		}

		public IGatewayDriver GetDriver(Guid guidDriver)
		{
			IGatewayDriver driver = null;
			_ldictDriverGuidToDriver.TryGetValue(guidDriver, out driver);
			return driver;
		}

		#region ICollection Implementation
		/// <summary>
		/// Copies the drivers only, not their clients, in the order of the driver dictionary's
		/// values.
		/// </summary>
		public void CopyTo(System.Array array, int index)
		{
			((System.Collections.ICollection)_ldictDriverGuidToDriver.Values).CopyTo(array, index);
		}

		public int Count
		{
			get { return _ldictDriverGuidToDriver.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}

		#endregion

		#region IEnumerable Implementation
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _ldictDriverGuidToDriver.Values.GetEnumerator();
		}
		#endregion

		private LDictionary<Guid, IGatewayClient> _ldictDriverGuidToClient = new LDictionary<Guid,IGatewayClient>();
		private LDictionary<Guid, IGatewayDriver> _ldictDriverGuidToDriver = new LDictionary<Guid,IGatewayDriver>();
	}

	internal class GatewayClientCollection : System.Collections.ICollection
	{
		public void Add(IGatewayClient client)
		{
			_alElements.Add(client);
		}

		#region ICollection Implementation
		public void CopyTo(System.Array array, int index)
		{
			_alElements.ToArray().CopyTo(array, index);
		}

		public int Count
		{
			get { return _alElements.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}
		#endregion

		#region IEnumerable Implementation
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _alElements.GetEnumerator();
		}
		#endregion

		private LList<IGatewayClient> _alElements = new LList<IGatewayClient>(2);
	}
}
