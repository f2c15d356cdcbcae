namespace Dnp3.Server.Bindings
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.DefaultAccessProviders;
    using CodeBase.Mappings;
    using ImportExport.Attributes;
    using Protocols.Verifiers;
    using Verifiers;

    /// <summary>
    /// Represents all configuration parameters that can be set for a DNP3 client.
    /// </summary>
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Pelrito.DNP3_SERVER")]
    [DeviceExportable("DnpServerClient")]
    public class ClientConnectedSettingsBinding : IDeviceBinding, IListenVerifier
    {
        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the outstation address. The outstation in this case is the device itself.
        /// </summary>
        [ParameterBind(0, 0)]
        [PositionId(0)]
        [Exportable]
        public int AddressOutstation { get; set; }

        /// <summary>
        /// Gets or sets the master's address (client).
        /// </summary>
        [ParameterBind(1, 0)]
        [PositionId(1)]
        [Exportable]
        public int AddressMaster { get; set; }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        [ParameterBind(2, 0)]
        [ClientIPVerifierAttribute(2)]
        [IPAddressAccessProvider]
        [PositionId(2)]
        [Exportable]
        public string IPAddressMaster { get; set; }

        /// <summary>
        /// Gets or sets the port to listen on.
        /// </summary>
        [ParameterBind(3, 0)]
        [PositionId(3)]
        [Exportable]
        public int ListenPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the master address has to be validated.
        /// </summary>
        [ParameterBind(4, 0)]
        [PositionId(4)]
        [Exportable]
        public bool EnableMasterAddressValidation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client is allowed to use its own address.
        /// </summary>
        [ParameterBind(5, 0)]
        [PositionId(5)]
        [Exportable]
        public bool EnableSelfAddress { get; set; }

        /// <summary>
        /// Gets or sets the context alive period.
        /// </summary>
        [ParameterBind(6, 0)]
        [PositionId(6)]
        [Exportable]
        public long KeepAlive { get; set; }

        /// <summary>
        /// Gets or sets the confirmation mode for unconfirmed transmitted user data frames.
        /// </summary>
        [ParameterBind(7, 0)]
        [PositionId(7)]
        [Exportable]
        public Dnp3ConfirmationMode SendsConfirmedUserDataFrames { get; set; }

        /// <summary>
        /// Gets or sets the link layer confirmation timeout.
        /// </summary>
        [ParameterBind(8, 0)]
        [PositionId(8)]
        [Exportable]
        public long LinkLayerConfirmationTimeout { get; set; }

        /// <summary>
        /// Gets or sets the number of confirmation retries.
        /// </summary>
        [ParameterBind(9, 0)]
        [PositionId(9)]
        [Exportable]
        public int LinkLayerConfimationRetries { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the application layer can send
        /// multiple fragmented responses, without requiring an Link Layer Confirmation
        /// after every Application Layer fragment.
        /// </summary>
        [ParameterBind(100, 1)]
        [PositionId(100)]
        [Exportable]
        public bool AllowMultiFragmentedResponses { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Application Layer can send
        /// multiple response fragments, requiring that the link layer considers each response fragment
        /// to be from a different device. This property shall be removed when this configuration is no
        /// longer supported by the master protocol.
        /// </summary>
        [ParameterBind(101, 1)]
        [PositionId(101)]
        [Exportable]
        public bool RequestConfirmationOfMultiFragmentedResponses { get; set; }

        /// <summary>
        /// Gets or sets the transmitting fragment length.
        /// </summary>
        [ParameterBind(102, 1)]
        [PositionId(102)]
        [Exportable]
        public int TXFragmentLength { get; set; }

        /// <summary>
        /// Gets or sets the confirmation time-out.
        /// </summary>
        [ParameterBind(103, 1)]
        [PositionId(103)]
        [Exportable]
        public long ConfirmationTimeOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the time synchronisation from the master is enabled.
        /// This property has to be removed, when the Manditory Group V50 Var1 for Time and Date is implemented.
        /// </summary>
        [ParameterBind(106, 1)]
        [PositionId(106)]
        [Exportable]
        public bool EnableTimeSynchronization { get; set; }

        /// <summary>
        /// Gets or sets the synchronization time-out.
        /// This property has to be removed, when the Manditory Group V50 Var1 for Time and Date is implemented.
        /// </summary>
        [ParameterBind(107, 1)]
        [PositionId(107)]
        [Exportable]
        public long SynchronizationTimeOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether time synchronization is received from the master in localtime.
        /// </summary>
        [ParameterBind(110, 1, IgnoreWhenNonExistent = true)]
        [PositionId(110)]
        [Exportable]

        public bool UseLocalTime { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether the timesync cmd from the master is received
        /// as time in local time zone.
        /// </summary>
        [ParameterBind(111, 1, IgnoreWhenNonExistent = true)]
        [PositionId(111)]
        [Exportable]
        public bool TimeSyncCmdReceivedInLocalTime { get; set; }

        /// <summary>
        /// Gets or sets the maximum time between select and operate.
        /// </summary>
        [ParameterBind(108, 1)]
        [PositionId(108)]
        [Exportable]
        public long MaximumTimeBetweenSelectAndOperate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the usage of analog transmission mode.
        /// </summary>
        [ParameterBind(109, 1, IgnoreWhenNonExistent = true)]
        [PositionId(109)]
        [Exportable]
        public Dnp3TransmissionModeAnalogInputEvents TransmissionModeAnalogInputEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether unsolicited messages are enabled.
        /// </summary>
        [ParameterBind(203, 2)]
        [PositionId(203)]
        [Exportable]
        public bool EnableUnsolicitedMessages { get; set; }

        /// <summary>
        /// Gets or sets the number of retries to send unsolicited messages.
        /// </summary>
        [ParameterBind(204, 2)]
        [PositionId(204)]
        [Exportable]
        public int UnsolRetries { get; set; }

        /// <summary>
        /// Gets or sets the time that has to elapse for waiting, until unsolicited
        /// responses are confirmed by a master.
        /// </summary>
        [ParameterBind(205, 2)]
        [PositionId(205)]
        [Exportable]
        public long UnsolTimeOut { get; set; }

        /// <summary>
        /// Gets or sets the time spans that is between unsolicited retries.
        /// </summary>
        [ParameterBind(206, 2)]
        [PositionId(206)]
        [Exportable]
        public long UnsolTryAgain { get; set; }

        /// <summary>
        /// Gets or sets the number of events in class1, which have to be queued, until events are sent
        /// as unsolicited messages.
        /// </summary>
        [ParameterBind(207, 2)]
        [PositionId(207)]
        [Exportable]
        public int UnsolTriggerClass1Event { get; set; }

        /// <summary>
        /// Gets or sets the number of events in class2, which have to be queued, until events are sent
        /// as unsolicited messages.
        /// </summary>
        [ParameterBind(208, 2)]
        [PositionId(208)]
        [Exportable]
        public int UnsolTriggerClass2Event { get; set; }

        /// <summary>
        /// Gets or sets the number of events in class3, which have to be queued, until events are sent
        /// as unsolicited messages.
        /// </summary>
        [ParameterBind(209, 2)]
        [PositionId(209)]
        [Exportable]
        public int UnsolTriggerClass3Event { get; set; }

        /// <summary>
        /// Gets or sets the hold time span for class1 events.
        /// The class1 events are queued until Class1Event events are received in class1
        /// or this hold time span has elapsed, whichever happens first.
        /// </summary>
        [ParameterBind(210, 2)]
        [PositionId(210)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass1 { get; set; }

        /// <summary>
        /// Gets or sets the hold time span for class2 events.
        /// The class12 events are queued until Class1Event events are received in class2
        /// or this hold time span has elapsed, whichever happens first.
        /// </summary>
        [ParameterBind(211, 2)]
        [PositionId(211)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass2 { get; set; }

        /// <summary>
        /// Gets or sets the hold time span for class3 events.
        /// The class13 events are queued until Class3Event events are received in class3
        /// or this hold time span has elapsed, whichever happens first.
        /// </summary>
        [ParameterBind(212, 2)]
        [PositionId(212)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass3 { get; set; }

        /// <inheritdoc/>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // GetListenPorts reads this meta object's project and parent, so it needs to be set
            // first.
            this.MetaObject = metaObject;
        }

        /// <inheritdoc/>
        public IEnumerable<ListenDescription> GetListenPorts()
        {
            // The parent server device decides whether this client's own listen port is in use, so
            // it is loaded from the parent object.
            DeviceAdapter adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            var device = adapter.LoadDevices(this.MetaObject.ProjectHandle, this.MetaObject.ParentObjectGuid, false).Cast<Dnp3ServerBinding>().FirstOrDefault();
            // Only in Port mode does each client listen on its own port; with no parent device or
            // in IP mode nothing is reported.
            if ((device != null) && (device.ConnectionMode == Dnp3ConnectionMode.Port))
            {
                // PositionId 3 matches the ListenPort parameter, so a port conflict is shown on
                // that field.
                yield return new ListenDescription
                {
                    Protocol = "TCP",
                    Port = this.ListenPort,
                    PositionId = 3,
                };
            }
        }
    }
}
