using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Extensions
{
    // ncrunch: no coverage start
    /// <summary>Extension methods for a connector collection</summary>
    public static class ConnectorCollectionExtension
    {
        /// <summary>Get connector by interface</summary>
        /// <param name="cc">Self</param>
        /// <param name="interfaceName">Interface name to find</param>
        /// <param name="connectorRole">Connector Role optional parameter (default is null)</param>
        /// <returns>The connector or null if not found</returns>
        public static IConnector GetConnector(this IConnectorCollection cc, string interfaceName, ConnectorRole? connectorRole = null)
        {
            // The first connector in collection order with the given interface is returned; with a
            // role given, the role must match as well.
            foreach (IConnector connector in cc)
            {
                if (connectorRole != null)
                {
                    if (connector.Interface == interfaceName && connector.ConnectorRole == connectorRole)
                    {
                        return connector;
                    }
                }
                else
                {
                    if (connector.Interface == interfaceName)
                    {
                        return connector;
                    }
                }
            }

            return null;
        }

		/// <summary>Get connector by interface</summary>
		/// <param name="cc">Self</param>
		/// <param name="moduleType">Module type to find</param>
		/// <param name="connectorRole">Connector Role optional parameter (default is null)</param>
		/// <returns>The connector or null if not found</returns>
		public static IConnector GetConnector(this IConnectorCollection cc, int moduleType, ConnectorRole? connectorRole = null)
		{
			// The first connector in collection order with the given module type is returned; with
			// a role given, the role must match as well.
			foreach (IConnector connector in cc)
			{
				if (connectorRole != null)
				{
					if (connector.ModuleType == moduleType && connector.ConnectorRole == connectorRole)
					{
						return connector;
					}
				}
				else
				{
					if (connector.ModuleType == moduleType)
					{
						return connector;
					}
				}
			}

			return null;
		}

		/// <summary>Get connector by connector id</summary>
		/// <param name="cc">Self</param>
		/// <param name="connectorId">Id of the connector</param>
		/// <returns>The connector or null if not found</returns>
		[SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
		public static IConnector GetById(this IConnectorCollection cc, int connectorId)
        {
	        // Lookup by id needs IConnectorCollection2; any other collection throws
	        // ArgumentException instead of returning null.
	        if (cc is IConnectorCollection2 cc2)
	        {
		        return cc2.GetById(connectorId);
	        }

	        throw new System.ArgumentException("Couldn't be able to cast cc to IConnectorCollection2.", nameof(cc));
        }
    }

    // ncrunch: no coverage end
}
