namespace CodeBase.DeviceBinding
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Defines a reference to parameter for an device object.
    /// </summary>
    public class ParameterReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterReference"/> class.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        public ParameterReference(ParameterReference paramRef) : 
            this(paramRef.ProjectHandle, paramRef.ObjectGuid, paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterReference" /> class.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="subElementPath">The sub element path.</param>
        public ParameterReference(IMetaObject metaObject, int connectorId, long parameterId, string subElementPath = null) : 
            this(metaObject.ProjectHandle, metaObject.ObjectGuid, connectorId, parameterId, subElementPath)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterReference" /> class.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="subElementPath">The sub element path.</param>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "The parameter name is correct.")]
        public ParameterReference(int projectHandle, Guid objectGuid, int connectorId, long parameterId, string subElementPath = null)
        {
            // No check is made; the wrapper validates handle and guid when the reference is used.
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.ConnectorId = connectorId;
            this.ParameterId = parameterId;
            // Null or whitespace addresses the whole parameter; segments are separated by '/'.
            this.SubElementPath = subElementPath;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Gets the object guid.
        /// </summary>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Gets the connector id.
        /// </summary>
        public int ConnectorId { get; private set; }

        /// <summary>
        /// Gets the parameter id.
        /// </summary>
        public long ParameterId { get; private set; }

        /// <summary>
        /// Gets the sub element path of bit-structure parameter defined with '/'.
        /// </summary>
        public string SubElementPath { get; private set; }
    }
}
