namespace CodeBase.Helper
{
    using System.Globalization;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Supplies helper methods to handle deivce parameter.
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// Returns the value of the specified parameter as boolean.
        /// </summary>
        /// <param name="parameter">The parameter to get the value from.</param>
        /// <param name="defaultValue">The default value of the parameter.</param>
        /// <returns>Returns the value of the parameter as boolean.</returns>
        public static bool GetBooleanValue(IParameter parameter, bool defaultValue)
        {
            bool value;
            // A null parameter, a null value, or text other than true/false (case-insensitive)
            // gives defaultValue. "1" and "0" are not accepted.
            if (!bool.TryParse(parameter?.Value, out value))
            {
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Fixes the devDescAddress of this instance as value of an ip address parameter.
        /// </summary>
        /// <param name="devDescAddress">The devDescAddress to be fixed.</param>
        /// <returns>devDescAddress as IpAddress</returns>
        public static string ToIPAddress(string devDescAddress)
        {
            return devDescAddress.Trim(new[] { '[', ']' }).Replace(", ", ".").Replace(",", ".");
        }

        /// <summary>
        /// Fixes the devDescAddress of this instance to be used as value of an ip address parameter in the device description.
        /// </summary>
        /// <param name="address">The devDescAddress to be fixed.</param>
        /// <returns>devDescAddress in the format, which is set as value at device description ip parameters</returns>
        public static string FromIPAddress(string address)
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}]", address.Replace(".", ", "));
        }

        /// <summary>
        /// Gets the connector parameter.
        /// </summary>
        /// <param name="lparameterId">The parameter identifier.</param>
        /// <param name="connector">The connector.</param>
        /// <returns>The connector parameter can be null</returns>
        public static IParameter8 GetConnectorParameter(long lparameterId, IConnector connector)
        {
            if (connector == null || connector.HostParameterSet == null)
            {
                return null;
            }

            // The as-cast also gives null when the parameter found is not an IParameter8.
            return connector.HostParameterSet.GetParameter(lparameterId) as IParameter8;
        }

        /// <summary>
        /// Gets the parameter of the device's connector with the given connector id.
        /// </summary>
        /// <returns>The parameter; null when the device has no such connector or parameter.</returns>
        public static IParameter8 GetParameter(long lparameterId, IDeviceObject deviceObject, int connectorId)
        {
            if (deviceObject?.Connectors == null)
            {
                return null;
            }

            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (connector.ConnectorId == connectorId)
                {
                    return GetConnectorParameter(lparameterId, connector);
                }
            }

            return null;
        }
    }
}
