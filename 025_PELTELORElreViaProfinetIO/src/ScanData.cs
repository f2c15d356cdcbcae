/*
 * Holds the master-side configuration for one scan, loaded from the ConfigController for a project
 * handle and master GUID, and provides helpers used while scanning slaves. SaveData turns scan
 * parameters into a slave identification, fills subnet and gateway from master defaults, assigns
 * an unused IP when the scanned one is invalid, and writes the result to the device's connector.
 * CheckMatchIPConfig decides whether a slave sits on the master's network. ReloadPNConfig, which
 * the constructor calls, must have loaded a config before MasterConfig or PNConfig are used.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO
{
	// General Scan Data, for all slaves
	internal class ScanData
	{
		private int projectHandle;
		private Guid masterGuid;



		// Master Config
		private MasterConfig masterConfig;
		private PNIOConfig _PNConfig ;

		internal MasterConfig MasterConfig
		{
			get
			{
				return masterConfig;
			}
		}

		internal PNIOConfig PNConfig
		{
			get
			{
				return this._PNConfig;
			}
		}


		internal ScanData(int projectHandle, Guid rootGuid)
		{
			this.projectHandle = projectHandle;

			this.masterGuid = rootGuid;

			ReloadPNConfig();
		}


		/// <summary>
		/// Does nothing when the controller or its device manager is missing, so earlier config
		/// values stay. Otherwise masterConfig is always taken from the freshly loaded PNConfig.
		/// </summary>
		internal void ReloadPNConfig()
		{
			if (ConfigController.GetInstance() != null)
			{
				IDeviceManager deviceManager = ConfigController.GetInstance().DeviceManager;
				if (deviceManager != null)
				{
					ConfigManager manager = ConfigController.GetInstance().ConfigManager;
					IDeviceManagerInfo pncfg = deviceManager.CreateInfo(this.projectHandle, this.masterGuid);
					this._PNConfig = manager.LoadUpdateConfig(pncfg);
					this.masterConfig = this.PNConfig.masterConfig;
				}
			}
		}


		/// <summary>
		/// Returns the station name of the first connector whose identification loads, or null for
		/// a null description or when none loads.
		/// </summary>
		internal static string GetDefaultStationname(IDeviceDescription devdesc)
		{
			if (devdesc != null)
			{
				foreach (IConnector conn in devdesc.Connectors)
				{
					SlaveIdentification ident = SlaveData.LoadSlaveIdentification(conn);
					if (ident != null)
					{
						return ident.StationName;
					}
				}
			}

			return null;
		}



		/// <summary>
		/// False when no master config has been loaded.
		/// </summary>
		internal bool IsIdentNrEnabled
		{
			get
			{
				return (masterConfig != null) && masterConfig.ScanModuleIdentNrSupported;
			}
		}


		/// <summary>
		/// saveData
		/// </summary>
		/// <param name="paramslist">scanning result</param>
		/// <param name="device">slave on the profinet</param>
		public bool SaveData(List<DeviceScanAdditionalParameters> paramslist, IDeviceObject device, IDeviceObject rootdevice)
		{
			// Returns false for a null device or a device without connectors.
			if (device == null || device.Connectors.Count == 0)
			{
				return false;
			}

			SlaveIdentification ident = new SlaveIdentification();

			ConfigManager manager = null;
			IDeviceManagerInfo masterInfo = null;

			// Subnet mask and gateway defaults come from the root device's master config loaded
			// here. IP assignment below uses the masterConfig and slave list held from
			// ReloadPNConfig.
			if (rootdevice != null)
			{
				if (ConfigController.GetInstance() != null)
				{
					manager = ConfigController.GetInstance().ConfigManager;
					Guid masterGuid = device.MetaObject.ObjectGuid;

					masterInfo = manager.DeviceManager.CreateInfo(rootdevice);
					MasterConfig masterConfig = manager.LoadMasterConfig(masterInfo);

					if (masterConfig != null)
					{
						ident.SubnetMask = masterConfig.DefaultSlaveSubnetMask;
						ident.DefaultGateway = masterConfig.DefaultSlaveGateway;
					}
				}
			}

			// Without a root device and a controller, manager stays null and the method returns
			// false.
			if (manager != null)
			{
				IDeviceManagerInfo dmInfo = manager.DeviceManager.CreateInfo(device);
				IList<IConnector> connectors = dmInfo.FindConnectors(81, ConnectorRole.Provider);

				if (connectors.Count > 0)
				{
					// Only the first used provider connector of type 81 gets the identification,
					// and the method returns true right after writing it.
					foreach (IConnector conn in connectors)
					{
						if (ConfigManager.CheckChildConnectorUsed(conn))
						{
							DeviceInitStatus.MarkInitialized(device.MetaObject);

							InitSlaveData(ident, paramslist);

							// If no unused IP can be obtained, the scanned invalid address is kept
							// and written.
							if (!IPTool.CheckValid(ident.IPAddress))
							{
								byte[] nextipaddress = null;
								Guid inconstGuid = device.MetaObject.ObjectGuid;

								// if the ip address is not valid need to authomatically assign a new one
								if (manager != null)
								{
									// get a ip address
									if (manager.TryGetUnusedIP(this.masterConfig, this.PNConfig.slaveDevices, inconstGuid, out nextipaddress))
									{
										ident.IPAddress = nextipaddress;
									}
								}
								else
								{
									// create an empty IP address if master is not found
									ident.IPAddress = new byte[4];
								}
							}

							SlaveData.UpdateSlaveIdentification(conn, ident);

							return true;
						}
					}
				}


				// A device without a used type 81 connector still counts as handled when it has a
				// type 82 provider connector, but nothing is written to it.
				IList<IConnector> ioConnectors = dmInfo.FindConnectors(82, ConnectorRole.Provider);
				if (ioConnectors.Count > 0)
				{
					return true;
				}
			}

			return false;
		}





		/// <summary>
		/// Parameters are applied in list order, so a repeated ID overwrites the earlier value.
		/// Unknown IDs are skipped, and the default gateway is never set here. A value that fails
		/// to parse becomes a zero-filled array of the expected length.
		/// </summary>
		internal static void InitSlaveData(SlaveIdentification idConfig, List<DeviceScanAdditionalParameters> paramslist)
		{
			// from paramslist we get person parameter
			foreach (var paramter in paramslist)
			{
				switch (paramter.lParameterID)
				{
					case (long)DeviceScanBuiltInParameters.StationName:
						{
							idConfig.StationName = paramter.stValue;
							break;
						}
					case (long)DeviceScanBuiltInParameters.MACAddress:
						{
							try
							{
								idConfig.Mac = Util.FormatUtil.ConvertMACAddressToArray(paramter.stValue, 6);
							}
							catch
							{
								// created empty value if the device didn't support
								idConfig.Mac = new byte[6];
							}
							break;
						}
					case (long)DeviceScanBuiltInParameters.CurrentIP:
						{
							try
							{
								byte[] ipAddress = ConverterHelper.ConvertStringToArray( paramter.stValue, 4);
								idConfig.IPAddress = ipAddress;
							}
							catch
							{
								// created empty value if the device didn't support
								idConfig.IPAddress = new byte[4];
							}
							break;
						}
					case (long)DeviceScanBuiltInParameters.CurrentSubnetMask:
						{
							try
							{
								byte[] subAddress = ConverterHelper.ConvertStringToArray(paramter.stValue, 4);
								idConfig.SubnetMask = subAddress;
							}
							catch
							{
								// created empty value if the device didn't support
								idConfig.SubnetMask = new byte[4];
							}
							break;
						}

					default:
						{
							break;
						}
				}

			}
		}



		internal bool CheckMatchIPConfig(SlaveIdentification ipConfig)
		{
			uint master_ip = IPTool.ConvertIPBytes(this.MasterConfig.IPAddress);
			uint master_subnet = IPTool.ConvertIPBytes(this.MasterConfig.DefaultSlaveSubnetMask);
			uint master_net = master_ip & master_subnet;

			uint target_ip = IPTool.ConvertIPBytes(ipConfig.IPAddress);
			uint target_subnet = IPTool.ConvertIPBytes(ipConfig.SubnetMask);
			uint target_net = target_ip & target_subnet;

			return (target_ip != 0) && (master_net == target_net);
		}



		/// <summary>
		/// Compares the lengths, then each byte in order. Both arrays must be non-null.
		/// </summary>
		internal static bool IsEqual(byte[] bytes, byte[] otherBytes)
		{
			if (bytes.Length != otherBytes.Length)
			{
				return false;
			}

			for (int i = 0; i < bytes.Length; i++)
			{
				if (bytes[i] != otherBytes[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
