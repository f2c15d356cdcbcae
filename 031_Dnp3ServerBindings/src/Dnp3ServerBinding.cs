namespace Dnp3.Server.Bindings
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using ImportExport.Attributes;
    using Protocols.Verifiers;

    /// <summary>
    /// Represents the properties, which are can be configured in the DNP3 server plug-in settings.
    /// </summary>
    [DeviceBind("1026 8001", "")]
    [ConnectorBind("Pelrito.DNP3_SERVER")]
    [DeviceExportable("DnpServer")]
    public class Dnp3ServerBinding : IDeviceBinding, IDeviceDiagnostic, IListenVerifier
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Dnp3ServerBinding"/> class.
        /// </summary>
        public Dnp3ServerBinding()
        {
            // The diagnostic variable takes no constants, literals or direct addresses.
            this.DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets the meta object for this device.
        /// </summary>
        /// <value>The meta object.</value>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the TCP port the slave should be listening on.
        /// </summary>
        /// <value>The TCP port.</value>
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int TcpPort { get; set; }

        /// <summary>
        /// Gets or sets the connection mode, that defines, wether the server listens on a IP-Port, or is connected via IP- Address
        /// </summary>
        [ParameterBind(1)]
        [PositionId(1)]
        [Exportable]
        public Dnp3ConnectionMode ConnectionMode { get; set; }

        /// <summary>
        /// Gets or sets the name of the diagnostic mapping variable.
        /// </summary>
        /// <value>The name of the diagnostic mapping variable.</value>
        public string DiagnosticVariable
        {
            get
            {
                return this.DiagnosticMappingVariable.VariableName;
            }

            set
            {
                // The name is stored in the mapping wrapper, so this property and
                // DiagnosticMappingVariable always agree.
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets the function block mapping variable wrapper. This wrapper gets filled in the editor with
        /// the <see cref="MetaObject"/> set.
        /// </summary>
        [ParameterBind(2147483670)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }

        #endregion properties
        #region methods

        /// <inheritdoc/>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;

            // The wrapper needs the meta object to resolve the variable's type and size, so it is
            // passed on here.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        /// <inheritdoc/>
        public IEnumerable<ListenDescription> GetListenPorts()
        {
            // The server-wide TcpPort is only reported in IP mode; in Port mode the clients report
            // their own ListenPort.
            if (this.ConnectionMode == Dnp3ConnectionMode.IP)
            {
                yield return new ListenDescription
                {
                    Protocol = "TCP",
                    Port = this.TcpPort,
                    PositionId = 0,
                };
            }
        }

        #endregion methods
    }
}
