namespace Dnp3.Server.Bindings
{
    using CodeBase.Mappings.Verifiers;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;

    /// <summary>
    /// Represents the mapping to publish informations about communication with a client.
    /// </summary>
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Pelrito.DNP3_SERVER")]
    [OverlapIndexVerifier(10002, ClientConnectedMappingBinding.DnpIndexOffSet, typeof(ClientConnectedMappingBinding))]
    [Verifiers.FrozenVerifier]
    public class ClientConnectedBinding : IDeviceBinding
    {
        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        /// <inheritdoc/>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // The binding only keeps the meta object; the class attributes carry the overlap and
            // frozen checks on the client mapping rows.
            this.MetaObject = metaObject;
        }
    }
}
