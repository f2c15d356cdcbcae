using System;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// This class is the base for all parameter access.
    /// </summary>
    internal abstract class ParameterBindAbstract
    {
        /// <summary>
        /// Values come from a ParameterBind attribute. The findConnector delegate selects the
        /// connector within the device object.
        /// </summary>
        protected ParameterBindAbstract(
            Func<PELTELOR.ElreVia.Core.Objects.IMetaObject, PELTELOR.ElreVia.DeviceObject.IConnector> findConnector, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent)
        {
            FindConnector = findConnector;
            SubElementPath = subElementPath;
            GroupId = groupId;
            IgnoreDefaultVerifier = ignoreDefaultVerifier;
            IgnoreWhenNonExistent = ignoreWhenNonExistent;
        }

        /// <summary>
        /// Gets the method reference that allows find the ELREVIA device.
        /// </summary>
        public Func<PELTELOR.ElreVia.Core.Objects.IMetaObject, PELTELOR.ElreVia.DeviceObject.IConnector> FindConnector { get; private set; }

        /// <summary>
        /// Gets the parameter subelement path.
        /// </summary>
        public string SubElementPath { get; private set; }

        /// <summary>
        /// Gets the parameter group identifier.
        /// </summary>
        public int? GroupId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether verify the range or enumeration values.
        /// </summary>
        public bool IgnoreDefaultVerifier { get; private set; }

        /// <summary>
        /// Gets a value indicating whether ignore the binding when not exists in the ELREVIA device.
        /// </summary>
        public bool IgnoreWhenNonExistent { get; private set; }

        /// <summary>
        /// Gets a data element value from a IConnector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>The data element.</returns>
        public abstract PELTELOR.ElreVia.DeviceObject.IDataElement GetDataElement(PELTELOR.ElreVia.DeviceObject.IConnector connector);

        /// <summary>
        /// Gets the object metadata, the parameter identification and the parameter subelement path.
        /// </summary>
        /// <param name="deviceBinding">The managed object.</param>
        /// <returns>A parameter reference.</returns>
        public abstract ParameterReference GetParameterReference(IDeviceBinding deviceBinding);
    }
}
