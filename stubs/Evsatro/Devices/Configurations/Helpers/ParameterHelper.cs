// Stand-in for the drive maker's Evsatro.Devices library: the parameters of a CPU device as its
// configuration pages read them, on the connector that the programming tool talks to.
namespace Evsatro.Devices.Configurations.Helpers
{
    using PELTELOR.ElreVia.DeviceObject;

    public static class ParameterHelper
    {
        /// <summary>The device's first connector with host parameters; null when it has none.</summary>
        public static IConnector GetMasterToolConnector(IDeviceObject deviceObject)
        {
            if (deviceObject?.Connectors != null)
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    if (connector.HostParameterSet != null)
                    {
                        return connector;
                    }
                }
            }

            return null;
        }

        public static IParameter8 GetConnectorParameter(long lparameterId, IConnector connector)
        {
            return CodeBase.Helper.ParameterHelper.GetConnectorParameter(lparameterId, connector);
        }
    }
}
