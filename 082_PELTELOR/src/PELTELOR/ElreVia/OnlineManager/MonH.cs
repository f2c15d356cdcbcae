using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Monitoring helpers: the properties of a target that the monitoring services depend on, and
	/// the service writers and readers made for them.
	/// </summary>
	internal static class MonH
	{
		private const int DEFAULT_POINTER_SIZE = 4;

		/// <summary>
		/// What the monitoring byte code of a target depends on.
		/// </summary>
		internal class TargetProps
		{
			internal bool bByteSupport;
			internal TargetByteOrder targetByteOrder;
			internal int nPointerSize;
			internal Version runtimeVersion;
			internal bool bNewVFTable;
		}

		/// <summary>
		/// The properties of the device's target: from its target settings where the device object
		/// has some, else those of a little-endian target with byte access and 4-byte pointers.
		/// </summary>
		internal static TargetProps DetermineTargetProps(IOnlineDevice onlineDevice)
		{
			TargetProps props = new TargetProps();
			props.bByteSupport = true;
			props.targetByteOrder = TargetByteOrder.LittleEndian;
			props.nPointerSize = DEFAULT_POINTER_SIZE;
			props.runtimeVersion = onlineDevice is IOnlineDevice17 ? ((IOnlineDevice17)onlineDevice).RuntimeSystemVersion : null;
			if (props.runtimeVersion == null)
				props.runtimeVersion = new Version(0, 0, 0, 0);
			ITargetSettings settings = GetTargetSettings(onlineDevice);
			if (settings != null)
			{
				props.bByteSupport = LocalTargetSettings.ByteSupport.GetBoolValue(settings);
				props.targetByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(settings) ? TargetByteOrder.BigEndian : TargetByteOrder.LittleEndian;
			}
			return props;
		}

		/// <summary>
		/// The device supports the monitoring service of the second generation.
		/// </summary>
		internal static bool UseCmpMonitor2(IOnlineDevice device)
		{
			IOnlineDevice2 device2 = device as IOnlineDevice2;
			return device2 != null && device2.HasProperty(TargetProperties.SUPPORTED_MONITORING_V2);
		}

		internal static IMonitoringServiceWriter CreateMonitoringServiceWriter(IOnlineDevice onlineDevice)
		{
			TargetProps props = DetermineTargetProps(onlineDevice);
			return new MonitoringServiceWriterNew(onlineDevice, props.bByteSupport, props.nPointerSize, props.runtimeVersion, props.targetByteOrder, props.bNewVFTable);
		}

		/// <summary>
		/// A reader for the replies of the services that CreateMonitoringServiceWriter writes; the
		/// ids of the replies are the positions of the expressions counted from 1.
		/// </summary>
		internal static IMonitoringServiceReader CreateMonitoringServiceReader(IOnlineDevice onlineDevice, IList<IMonitoringExpression> expressions)
		{
			TargetProps props = DetermineTargetProps(onlineDevice);
			Func<ushort, IAddressInfo> getAddressInfo = usId =>
				usId >= 1 && usId <= expressions.Count && expressions[usId - 1].VarRef != null ? expressions[usId - 1].VarRef.AddressInfo : null;
			return new MonitoringServiceReaderNew(getAddressInfo, props.runtimeVersion, props.bByteSupport);
		}

		internal static IList<byte> CreateMonitoring2ReadByteCode(IOnlineDevice onlineDevice, IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
		{
			TargetProps props = DetermineTargetProps(onlineDevice);
			uiByteSize = (uint)MonitoringServiceWriterNew.GetAddressInfoByteSize(ai, props.bByteSupport);
			return MonitoringServiceWriterNew.CreateReadByteCode(ai, props.bByteSupport, props.nPointerSize, props.runtimeVersion, props.targetByteOrder, props.bNewVFTable, out stErrorMsg);
		}

		internal static ByteOrder TargetByteOrderToByteOrder(TargetByteOrder byteOrderTarget)
		{
			return byteOrderTarget == TargetByteOrder.BigEndian ? ByteOrder.BigEndian : ByteOrder.LittleEndian;
		}

		/// <summary>
		/// The bytes of the value at the address. Without byte support the smallest access is a
		/// word, so one byte is read as two.
		/// </summary>
		internal static int GetByteSize(IAddressInfo ai, bool bByteSupport)
		{
			int nSize = ai.Size;
			if (!bByteSupport && nSize == 1)
				return 2;
			return nSize;
		}

		internal static VarRefState TranslateMonitoringError(MonitoringErrorCode code)
		{
			switch (code)
			{
				case MonitoringErrorCode.OK:
					return VarRefState.Good;
				case MonitoringErrorCode.ConsistencyError:
					return VarRefState.ConsistencyError;
				case MonitoringErrorCode.BufferSizeExceeded:
					return VarRefState.BufferSizeExceeded;
				default:
					return VarRefState.Bad;
			}
		}

		private static ITargetSettings GetTargetSettings(IOnlineDevice onlineDevice)
		{
			try
			{
				IOnlineDevice7 device7 = onlineDevice as IOnlineDevice7;
				if (device7 == null || device7.DeviceObjectGuid == Guid.Empty || APEnvironment.TargetSettingsMgr == null)
					return null;
				IDeviceObject device = OnlineDevice.GetDeviceObjectFromGuid(device7.DeviceObjectGuid);
				return device == null ? null : APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
