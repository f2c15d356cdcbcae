namespace CodeBase.DeviceBinding
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Connectors for bind of source-code functions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class ConnectorBindAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorBindAttribute"/> class.
        /// </summary>
        /// <param name="interfaceName">The identifier for the interface.</param>
        public ConnectorBindAttribute(string interfaceName)
        {
            // A null or empty name is rejected, so a name-bound instance always matches by
            // interface and never by module type.
            if (string.IsNullOrEmpty(interfaceName))
            {
                throw new ArgumentNullException("interfaceName");
            }

            this.InterfaceName = interfaceName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorBindAttribute"/> class.
        /// </summary>
        /// <param name="interfaceName">The identifier interface.</param>
        /// <param name="connectorRole">The connector role.</param>
        public ConnectorBindAttribute(string interfaceName, ConnectorRole connectorRole)
            : this(interfaceName)
        {
            // The role only narrows the match; without it any role is accepted.
            this.ConnectorRole = connectorRole;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorBindAttribute"/> class.
        /// </summary>
        /// <param name="moduleType">Identifier for the module type.</param>
        public ConnectorBindAttribute(int moduleType)
        {
            // InterfaceName stays null here, so matching falls through to the module type
            // comparison.
            this.ModuleType = moduleType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorBindAttribute"/> class.
        /// </summary>
        /// <param name="moduleType">Identifier for the module type.</param>
        /// <param name="connectorRole">The connector role.</param>
        public ConnectorBindAttribute(int moduleType, ConnectorRole connectorRole)
            : this(moduleType)
        {
            this.ConnectorRole = connectorRole;
        }

        /// <summary>
        /// Gets the name of the interface.
        /// </summary>
        public string InterfaceName { get; private set; }

        /// <summary>
        /// Gets the module type identifier.
        /// </summary>
        public int? ModuleType { get; private set; }

        /// <summary>
        /// Gets the connector role.
        /// </summary>
        public ConnectorRole? ConnectorRole { get; private set; }

        /// <summary>
        /// Determines whether the specified connector object is applicable.
        /// </summary>
        /// <param name="connector">The connector object.</param>
        /// <returns>True, if the specified connector is applicable; otherwise false.</returns>
        public bool IsValidConnector(IConnector connector)
        {
            IConnector retConnector = null;
            // The interface name wins over the module type; the module type is consulted only when
            // the name is absent or differs.
            if (!string.IsNullOrEmpty(this.InterfaceName) && this.InterfaceName == connector.Interface)
            {
                retConnector = connector;
            }
            else if (this.ModuleType.HasValue)
            {
                if (this.ModuleType.Value == connector.ModuleType)
                {
                    retConnector = connector;
                }
            }

            if (retConnector != null)
            {
                // A role given in the constructor must also match, otherwise a connector with the
                // right interface or module type is still rejected.
                if (this.ConnectorRole.HasValue)
                {
                    return this.ConnectorRole.Value == retConnector.ConnectorRole;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds applicable connector objects in the specified collection.
        /// </summary>
        /// <param name="connectorCollection">The collection with connectors.</param>
        /// <returns>An enumerator for the applicable connector objects.</returns>
        public IEnumerable<IConnector> FindConnectors(IConnectorCollection connectorCollection)
        {
            // The connector is used without a null check, so a null element in the collection
            // throws.
            foreach (IConnector connector in connectorCollection)
            {
                if (this.IsValidConnector(connector))
                {
                    yield return connector;
                }
            }
        }

        /// <summary>
        /// Finds an applicable connector object in the specified collection.
        /// </summary>
        /// <param name="connectorCollection">The collection with connectors.</param>
        /// <returns>An applicable connector object or null.</returns>
        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            // Returns the first match in collection order, or null when nothing matches or the
            // collection is empty.
            return System.Linq.Enumerable.FirstOrDefault(this.FindConnectors(connectorCollection));
        }
    }
}
