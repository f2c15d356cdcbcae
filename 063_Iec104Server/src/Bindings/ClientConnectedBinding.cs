namespace Iec104.Server.Bindings
{
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings.Verifiers;

    /// <summary>
    /// Device binding holding the client connected mappings of the IEC104 server.
    /// </summary>
    [DeviceBind("160E 1041", "0")]
    [ConnectorBind("Pelrito.IEC104_SERVER")]
    [OverlapIndexVerifier(10002, 2, typeof(ClientConnectedMappingBinding))]
    public class ClientConnectedBinding : IDeviceBinding
    {
        /// <summary>
        /// Gets the meta object bound to this instance.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Sets the device binding of this object.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Keeps the meta object handed in by the host. MetaObject stays null until this is
            // called, and a later call replaces it.
            MetaObject = metaObject;
        }
    }
}
