// Stand-in for the gateway driver of the local gateway (see LocalGatewayClient): its one parameter is
// the address of the gateway's machine.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalGatewayDriver : IGatewayDriver2
    {
        public static readonly Guid DRIVER_GUID = new Guid("{3B8E0F4C-6D2A-4F1B-A5C3-7E9D1B2C4A60}");

        /// <summary>The parameter with the host name or IP address of the gateway's machine.</summary>
        public const long PARAM_ADDRESS = 1;

        public const string DEFAULT_ADDRESS = "localhost";

        public string Name
        {
            get { return "Local gateway"; }
        }

        public Guid DriverGuid
        {
            get { return DRIVER_GUID; }
        }

        public int MinPingInterval
        {
            get { return 1000; }
        }

        public int ConnectionTimeoutSeconds
        {
            get { return 40; }
        }

        /// <summary>The online manager's parameters, with the address of this machine.</summary>
        public IGatewayParams CreateParams()
        {
            IGatewayParams parameters = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().CreateGatewayParams();
            parameters[PARAM_ADDRESS] = DEFAULT_ADDRESS;
            return parameters;
        }

        public IGatewayParamDescription[] GetParameterDescriptions()
        {
            return new IGatewayParamDescription[] { new LocalGatewayParamDescription(PARAM_ADDRESS, "Address") };
        }

        public IDeviceAddress CreateDeviceAddress()
        {
            return new DeviceAddress(string.Empty);
        }

        public IDeviceAddress CreateDeviceAddress(object stSystemAddress)
        {
            return new DeviceAddress(stSystemAddress == null ? string.Empty : stSystemAddress.ToString());
        }
    }
}
