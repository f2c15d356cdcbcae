/*
 * Builds and sends PROFINET record-data read requests for a scanned device. ReadRecordData checks
 * the slave's IP against the master network through the shared ScanData. It then puts slot,
 * subslot and identifiers into a RecordDataReadCommand, points the shared ProfinetServices at the
 * slave and passes the command to a RecordDataReadService built on that same service. An IP
 * mismatch is reported to the callback as a failed result.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	internal class RecordDataService
	{
		private ProfinetServices _service;
		private ScanData scanData;

		private RecordDataReadService recordDataReadService = null;




		internal RecordDataService(ProfinetServices service, ScanData scanData)
		{
			_service = service;

			this.scanData = scanData;

			recordDataReadService = new RecordDataReadService(service);
		}




		/// <summary>
		/// If scanDevice or its scan info is null, nothing is read and the callback is never
		/// invoked.
		/// </summary>
		internal void ReadRecordData(IPNScanDevice scanDevice, UInt16 index, RecordDataReadCallback callback)
		{
			if (scanDevice != null)
			{
				PNScanSlave slave = scanDevice.GetSlave();
				PNScanModule module = scanDevice.GetModule();
				PNScanSubmodule submodule = scanDevice.GetSubmodule();

				ProfinetIO.Online.PNScanInfo targetInfo = slave.scanInfo;		

				if (targetInfo != null)
				{
					if (scanData.CheckMatchIPConfig(targetInfo) && slave.slotIdent != null)
					{
						uint ipAddress = IPTool.ConvertIPBytes(targetInfo.IPAddress);

						RecordDataReadCommand data = new RecordDataReadCommand();

						UInt16 slot = 0;
						UInt16 subslot = 0;
						// The most specific level sets the address: a submodule gives the module's
						// slot and its own subslot, a module alone gives its slot and first
						// subslot, otherwise the slave's slot and first subslot are used. A level
						// with no subslots leaves subslot at 0.
						if (submodule != null)
						{
							slot = module.slotIdent.slot;
							subslot = submodule.subslotIdent.subslot;
						}
						else if (module != null)
						{
							slot = module.slotIdent.slot;
							if (module.slotIdent.subslots.Count > 0)
							{
								subslot = module.slotIdent.subslots[0].subslot;		// Assumption: 1st subslot
							}
						}
						else
						{
							slot = slave.slotIdent.slot;
							if (slave.slotIdent.subslots.Count > 0)
							{
								subslot = slave.slotIdent.subslots[0].subslot;		// Assumption: 1st subslot
							}
						}
						data.API = 0;
						data.Slot = slot;
						data.Subslot = subslot;
						data.Index = index;
						data.DeviceID = (UInt16)targetInfo.iProductID;
						data.VendorID = (UInt16)targetInfo.iVendorId;
						data.InstanceID = 1;
						 
						// InstanceID stays 1 only when there is no device description, and then
						// retry is set. With a description it becomes GetUUIDInstance's result,
						// which may be 0.
						if (targetInfo.Devdesc != null){
							data.InstanceID = GetUUIDInstance(targetInfo.Devdesc);
						}
						else
						{
							data.retry=true;
						}

						// The address is set on the shared service just before the read, because
						// recordDataReadService was built on this same ProfinetServices instance.
						_service.SlaveAddress = ipAddress;
						recordDataReadService.ReadRecordData(data, callback);
						return;
					}
					else
					{
						string resultDetail = "Unable to read data";

						// The generic detail stays when the IP matches but the slave has no slot
						// identity.
						if (!scanData.CheckMatchIPConfig(slave.scanInfo))
						{
							resultDetail = Strings.ScanValidIPRequired;
						}
						RecordDataReadResult result = RecordDataReadResult.CreateFailed(resultDetail);
						callback.Invoke(result);
						return;
					}

				}
			}
		}

		/// <summary>
		/// Returns the UUID instance of the first provider connector with module type 81, or 0 when
		/// none matches.
		/// </summary>
		internal static  UInt16  GetUUIDInstance(IDeviceDescription dev){
			foreach (IConnector conn in dev.Connectors)
			{
				if ((conn.ModuleType == 81) && (conn.ConnectorRole == ConnectorRole.Provider))
					{
					return SlaveData.GetUUIDInstance(conn);
				}
			}
			return 0;
		}
	}
}
