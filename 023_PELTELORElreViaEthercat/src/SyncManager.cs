/*
 * Reads the sync manager settings stored as connector parameters into an array with one entry per
 * sync manager, converting every sub-element through the IEC converter; entry i always comes from
 * parameter ETC_SYNCMANPARAADR + i + 1.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The sync managers of a slave connector: parameter ETC_SYNCMANPARAADR holds their count, the
	/// parameters ETC_SYNCMANPARAADR + 1 .. + n hold one sync manager each as a structure.
	/// </summary>
	internal static class SyncManager
	{
		internal static int GetNumberofSyncManagers(IConnector connector)
		{
			// A null connector, a missing count parameter or a non-integer value all give 0, and
			// then an empty array is built without touching the connector.
			int iNumSync = 0;
			if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR))
			{
				int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value, out iNumSync);
			}
			return iNumSync;
		}

		/// <summary>A missing sync manager parameter gives an empty entry at its place.</summary>
		internal static ETCStructSyncChannel[] GetSyncManagersFromDevice(IConnector connector)
		{
			int iNumSync = GetNumberofSyncManagers(connector);
			ETCStructSyncChannel[] channels = new ETCStructSyncChannel[iNumSync];
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			for (int i = 0; i < iNumSync; i++)
			{
				IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + i + 1);
				if (param == null)
					continue;
				ushort usValue;
				// The physical address is read as a 16-bit value through usValue, while the
				// length, unlike the FMMU length, is read as a 32-bit value straight into the
				// entry.
				ConvertHelper.ConvertToUInt16(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value, out usValue);
				channels[i].uiPhysStartAdr = usValue;
				ConvertHelper.ConvertToUInt32(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value, out channels[i].uiLength);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE].Value, out channels[i].byFlagTypeDir);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT].Value, out channels[i].byFlagEvent);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value, out channels[i].byFlagCtrl);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value, out channels[i].byType);
				// The virtual sub-element is optional; without it, byVirtual keeps its default.
				if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL))
				{
					ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL].Value, out channels[i].byVirtual);
				}
			}
			return channels;
		}
	}
}
