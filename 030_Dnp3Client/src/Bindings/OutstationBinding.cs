/*
 * Device binding for one DNP3 outstation under the client connector. Each property is bound to a
 * numbered device parameter, and the properties bound to parameter 105 are single bits of one
 * shared flag value. SetDeviceBinding must attach the meta object before AllowVerify runs, because
 * AllowVerify may load the parent device. AllowVerify decides for each property whether it is
 * verified: the IP address and TCP port checks are skipped when the parent is a terminal, and the
 * retry and confirmation timeout checks are skipped when confirmed frames are never sent.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.DefaultAccessProviders;
using CodeBase.Grid;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using Dnp3.Client.Bindings.Verifiers;
using ImportExport.Attributes;
using System.Linq;

namespace Dnp3.Client.Bindings
{
	public enum Dnp3ConfirmationMode
	{
		Never,
		Sometimes,
		Always
	}

	[DeviceBind("1026 8002", "0")]
	[ConnectorBind("Pelrito.DNP3_CLIENT", ConnectorRole.Child)]
	[DeviceExportable("DnpClientOutstation")]
	[OverlapIndexVerifier(10002, 3, typeof(OutstationMappingBinding))]
	public class OutstationBinding : IDeviceBinding, IAllowVerifier
	{
		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Parameter ids 8 (MaximumRetries) and 7 (ConfirmationTimeout). AllowVerify verifies them
		/// only when SendsConfirmedUserDataFrames is not Never.
		/// </summary>
		private readonly long[] _parametersDependentsOfConfirmationMode = new long[] {
			8,
			7
		};


		/// <summary>
		/// Parameter ids 2 (IPAddress) and 3 (TcpPort). AllowVerify verifies them only when the
		/// parent device is not a terminal.
		/// </summary>
		private readonly long[] _parametersDependentsOfParent = new long[] {
			2,
			3,
		};

		[ParameterBind(1)]
		[PositionId(1)]
		[Exportable]
		public int AddressOutstation { get; set; }

		[ParameterBind(2)]
		[PositionId(2)]
		[IPAddressVerifier(2)]
		[IPAddressAccessProvider]
		[Exportable]
		public string IPAddress { get; set; }

		[ParameterBind(3)]
		[PositionId(3)]
		[Exportable]
		public int TcpPort { get; set; }

		[ParameterBind(5)]
		[PositionId(5)]
		[Exportable]
		public long KeepAlive { get; set; }

		[ParameterBind(6)]
		[PositionId(6)]
		[Exportable]
		public Dnp3ConfirmationMode SendsConfirmedUserDataFrames { get; set; }

		[ParameterBind(7)]
		[PositionId(7)]
		[Exportable]
		public long ConfirmationTimeout { get; set; }

		[ParameterBind(9)]
		[PositionId(9)]
		[Exportable]
		public long ConnenctionTimeout { get; set; }

		[ParameterBind(8)]
		[PositionId(8)]
		[Exportable]
		public int MaximumRetries { get; set; }

		[ParameterBind(100, 1)]
		[PositionId(100)]
		[Exportable]
		public long TimeOutToWaitingForCompleteApplicationLayerResponse { get; set; }

		[ParameterBind(106, 1)]
		[PositionId(106)]
		[Exportable]
		public long SelectCommandTimeOut { get; set; }

		[ParameterBind(107, 1)]
		[PositionId(107)]
		[Exportable]
		public bool EnableEventDetectionWhenLostCommunication { get; set; }

		[ParameterBind(101, 1)]
		[PositionId(101)]
		[Exportable]
		public long IntegrityPolling { get; set; }

		[ParameterBind(102, 1)]
		[PositionId(102)]
		[Exportable]
		public long Class1 { get; set; }

		[ParameterBind(103, 1)]
		[PositionId(103)]
		[Exportable]
		public long Class2 { get; set; }

		[ParameterBind(104, 1)]
		[PositionId(104)]
		[Exportable]
		public long Class3 { get; set; }

		/// <summary>
		/// This flag and the ones after it all bind to parameter 105, each through its own bit
		/// mask, so each one reads and writes a separate bit of one value. For example, setting
		/// only this flag and ExecuteSynchronizationWhenRequestByDevice gives 2 + 2048 = 2050. A
		/// new flag needs a mask that is not already used here, or two properties would share one
		/// bit.
		/// </summary>
		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(2)]
		[Exportable]

		public bool ExecuteIntegrityPollingWhenDeviceRestart { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(4)]
		[Exportable]

		public bool ExecuteIntegrityPollingWhenLocalIINBitGoesToZero { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(8)]
		[Exportable]

		public bool ExecuteIntegrityPollingWhenDeviceTimeout { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(16)]
		[Exportable]

		public bool ExecuteIntegrityPollingOnEventBufferOverflow { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(128)]
		[Exportable]

		public bool ExecuteClassOneTwoOrThreePollingWhenRequestedByDevice { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(256)]
		[Exportable]

		public bool EnableUnsolicitedMessagesWhenDeviceStarting { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(512)]
		[Exportable]

		public bool DisableUnsolicitedMessagesWhenOnConnectionWithDevice { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(2048)]
		[Exportable]

		public bool ExecuteSynchronizationWhenRequestByDevice { get; set; }

		[ParameterBind(105, 1)]
		[PositionId(105)]
		[MaskedAccessProvider(8192)]
		[Exportable]

		public bool ExecuteIntegrityPollingWhenDeviceBecomesOnline { get; set; }


		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}

		/// <summary>
		/// Properties with no parameter id, and properties in neither list, are always verified.
		/// The parent list is checked first. For example, parameter 7 with
		/// SendsConfirmedUserDataFrames set to Never returns false, so its timeout is not verified.
		/// </summary>
		public bool AllowVerify(PropertyDescription propertyDescription)
		{
			bool returnValue = true;
			if (propertyDescription.ParameterId != null)
			{
				if (_parametersDependentsOfParent.Contains((long)propertyDescription.ParameterId))
				{
					returnValue = !VerifyParentIsTerminal();
				}
				else
					if (_parametersDependentsOfConfirmationMode.Contains((long)propertyDescription.ParameterId))
				{
					returnValue = SendsConfirmedUserDataFrames != Dnp3ConfirmationMode.Never;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Loads the parent of this outstation, recognising only terminal and DNP3 client bindings,
		/// and reports whether it is a terminal. MetaObject must be set by SetDeviceBinding first.
		/// First throws if the adapter returns no device for the parent guid.
		/// </summary>
		internal bool VerifyParentIsTerminal()
		{
			var deviceAdapter = new DeviceAdapter();
			deviceAdapter.AddDeviceBindType(typeof(TerminalBinding));
			deviceAdapter.AddDeviceBindType(typeof(Dnp3ClientBinding));
			IDeviceBinding parentBinding = deviceAdapter.LoadDevices(this.MetaObject.ProjectHandle, this.MetaObject.ParentObjectGuid, false).First();
			if (parentBinding is TerminalBinding)
				return true;
			return false;
		}
	}
}
