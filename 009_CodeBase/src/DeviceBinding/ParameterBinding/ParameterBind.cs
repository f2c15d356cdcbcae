using System;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// This implementation allow define access a ELREVIA device parameter.
    /// </summary>
    internal class ParameterBind : ParameterBindAbstract
    {
        public ParameterBind(
            Func<PELTELOR.ElreVia.Core.Objects.IMetaObject, PELTELOR.ElreVia.DeviceObject.IConnector> findConnector, long parameterId, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent)
            : base(findConnector, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent)
        {
            Id = parameterId;
        }

        /// <summary>
        /// Gets the parameter id to access.
        /// </summary>
        public long Id { get; private set; }

        public override PELTELOR.ElreVia.DeviceObject.IDataElement GetDataElement(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            return DeviceEditorWrapper.GetDataElement(connector, Id, SubElementPath);
        }

        /// <summary>
        /// Gets the parameter reference from this parameter binding.
        /// </summary>
        /// <param name="deviceBinding">The managed object.</param>
        /// <returns>A parameter reference.</returns>
        /// <exception cref="ArgumentException">The 'deviceBinding' parameter must not implement IDeviceIndexed.</exception>
        public override ParameterReference GetParameterReference(IDeviceBinding deviceBinding)
        {
            // An indexed binding would need an id offset that this class does not apply, so it is
            // refused.
            if (deviceBinding is IDeviceIndexed)
            {
                throw new ArgumentException("The 'deviceBinding' can not be IDeviceIndexed. In this case must be use ParameterIndexedBind.", "deviceBinding");
            }

            var obj = deviceBinding.MetaObject;
            // The connector found by the delegate must not be null.
            int connectorId = FindConnector.Invoke(obj).ConnectorId;

            return new ParameterReference(obj, connectorId, Id, SubElementPath);
        }
    }
}
