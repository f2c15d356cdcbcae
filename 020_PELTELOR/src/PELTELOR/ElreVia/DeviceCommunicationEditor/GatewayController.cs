using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The configuration of a gateway as the gateway configuration dialogs edit it: the router
    /// (its maximum of routers and settings), the router instances with their main net and subnets
    /// and the block drivers (interfaces) they use. The gateway is reached through 082's online
    /// manager. The gateways of this machine (the local gateway stand-in) keep no configuration of
    /// their own: Load starts from the router's defaults and Save keeps the edited configuration in
    /// the controller (it is what the dialogs read back).
    /// </summary>
    public class GatewayController
    {
        readonly List<ConfigInterface> _drivers = new List<ConfigInterface>();
        GatewayNetworkNode _gatewayNode;
        IOnlineDevice5 _onlineGateway;

        /// <summary>
        /// The online device through which the gateway's configuration is read: the gateway's own
        /// device at its address (the IP address and configuration port given, when the driver
        /// takes an address), from the online manager; null when the gateway has none.
        /// </summary>
        public static IOnlineDevice5 GetOnlineGateway(IGateway gateway, IPAddress ipaddress, ushort usConfigPort)
        {
            if (gateway == null || gateway.Driver == null)
                return null;
            try
            {
                IDeviceAddress address = ipaddress != null
                    ? gateway.Driver.CreateDeviceAddress(ipaddress + ":" + usConfigPort)
                    : gateway.Driver.CreateDeviceAddress();
                return APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, address) as IOnlineDevice5;
            }
            catch
            {
                return null;
            }
        }

        public GatewayController()
        {
            OnlineRouterInstances = new List<CmpRouterInstance>();
        }

        /// <summary>Whether Initialize (or Load) ran.</summary>
        public bool IsInitialized { get; set; }

        /// <summary>The router's configuration interface.</summary>
        public IGatewayConfigInterface OnlineRouter { get; set; }

        /// <summary>The router instances, in their numbers' order.</summary>
        public List<CmpRouterInstance> OnlineRouterInstances { get; set; }

        /// <summary>The number of shared memory drivers the gateway has.</summary>
        public int OnlineNumShmDrivers { get; set; }

        /// <summary>Reads the configuration of the node's gateway.</summary>
        public void Initialize(GatewayNetworkNode gatewayNetworkNode)
        {
            _gatewayNode = gatewayNetworkNode;
            IGateway gateway = gatewayNetworkNode == null ? null : gatewayNetworkNode.Gateway;
            if (!Load(GetOnlineGateway(gateway, null, 0)))
                throw new InvalidOperationException("The gateway's configuration could not be read.");
        }

        /// <summary>Reads the gateway's configuration from its online device (the router with its defaults, no instances).</summary>
        public bool Load(IOnlineDevice5 gwOnline)
        {
            if (gwOnline == null)
                return false;
            _onlineGateway = gwOnline;
            _drivers.Clear();
            OnlineRouterInstances = new List<CmpRouterInstance>();
            OnlineRouter = new ConfigInterface("Router", GatewayConfigInterfaceType.ROUTER, Guid.Empty);
            OnlineNumShmDrivers = 0;
            IsInitialized = true;
            return true;
        }

        /// <summary>Keeps the edited configuration (the renumbered instances and the drivers they use).</summary>
        public void Save()
        {
            for (int i = 0; i < OnlineRouterInstances.Count; i++)
                OnlineRouterInstances[i].InstanceNr = i;
            _drivers.RemoveAll(driver => !OnlineRouterInstances.Any(inst => Uses(inst, driver)));
        }

        /// <summary>False with a message when an instance has no main net or there are more instances than the router allows.</summary>
        public bool CheckErrors(out string message)
        {
            message = string.Empty;
            if (OnlineRouter != null && OnlineRouter.MaxRouters > -1 && OnlineRouterInstances.Count(inst => inst.MainNet != null) > OnlineRouter.MaxRouters)
            {
                message = string.Format("More router instances than the maximum of {0}.", OnlineRouter.MaxRouters);
                return false;
            }
            CmpRouterInstance missing = OnlineRouterInstances.FirstOrDefault(inst => inst.MainNet == null && inst.NumSubnets > 0);
            if (missing != null)
            {
                message = string.Format("Router instance {0} has subnets but no main net.", missing.InstanceNr);
                return false;
            }
            return true;
        }

        /// <summary>Removes the setting of the node from its interface.</summary>
        public void RemoveConfigNode(ITreeTableNode selectedNode)
        {
            ConfigNodeData data = selectedNode == null ? null : selectedNode.GetValue(Helper.COLUMN_INTERFACE) as ConfigNodeData;
            ConfigNode parent = selectedNode == null ? null : selectedNode.Parent as ConfigNode;
            if (data == null)
                return;
            IGatewayConfigInterface iface = parent == null ? OnlineRouter : FindConfigInterface(parent.InterfaceType, parent.AssociatedDriverGuid);
            ConfigInterface config = iface as ConfigInterface;
            if (config != null)
                config.RemoveSetting(data.ConfigString ?? data.ID);
        }

        /// <summary>Removes a subnet (a block driver reference) from the instance.</summary>
        public void RemoveSubnet(CmpRouterInstance inst, object subnet)
        {
            if (inst != null && inst.SubnetInterfaces != null)
                inst.SubnetInterfaces.Remove(subnet as IBlockDriverReference);
        }

        /// <summary>Deletes a block driver from the configuration.</summary>
        public void DeleteDriver(ICmpBlkDrv subNetDriver)
        {
            ConfigInterface driver = subNetDriver as ConfigInterface;
            if (driver != null)
                _drivers.Remove(driver);
        }

        /// <summary>The configuration interface of the type and driver: the router, or a block driver.</summary>
        public IGatewayConfigInterface FindConfigInterface(GatewayConfigInterfaceType interfaceType, Guid associatedDriverGuid)
        {
            if (interfaceType == GatewayConfigInterfaceType.ROUTER)
                return OnlineRouter;
            return _drivers.FirstOrDefault(d => d.InterfaceType == interfaceType && d.AssociatedDriverGuid == associatedDriverGuid);
        }

        /// <summary>Deletes the router instance's nets (the list keeps the instance, see the caller).</summary>
        public void DeleteRouterInstance(CmpRouterInstance inst)
        {
            if (inst == null)
                return;
            inst.MainNet = null;
            if (inst.SubnetInterfaces != null)
                inst.SubnetInterfaces.Clear();
        }

        /// <summary>The instance has no main net any more.</summary>
        public void RemoveMainNetDriverRef(CmpRouterInstance inst)
        {
            if (inst != null)
                inst.MainNet = null;
        }

        /// <summary>Adds a subnet to the instance.</summary>
        public void AddSubnet(CmpRouterInstance inst, IBlockDriverReference drvRef)
        {
            if (inst.SubnetInterfaces == null)
                inst.SubnetInterfaces = new List<IBlockDriverReference>();
            inst.SubnetInterfaces.Add(drvRef);
        }

        /// <summary>A reference to the driver (by its name).</summary>
        public IBlockDriverReference CreateDriverRef(ICmpBlkDrv subNetDriver)
        {
            if (subNetDriver == null)
                return null;
            return new BlockDriverReference(subNetDriver.Name) { Driver = subNetDriver };
        }

        /// <summary>A new block driver of the interface type (none for the router or NONE).</summary>
        public ICmpBlkDrv CreateDriver(GatewayConfigInterfaceType interfaceType)
        {
            if (interfaceType == GatewayConfigInterfaceType.ROUTER || interfaceType == GatewayConfigInterfaceType.NONE)
                return null;
            int number = _drivers.Count(d => d.InterfaceType == interfaceType);
            ConfigInterface driver = new ConfigInterface(interfaceType + " " + number, interfaceType, Guid.NewGuid());
            _drivers.Add(driver);
            return driver;
        }

        /// <summary>A new router instance at the end of the list.</summary>
        public CmpRouterInstance CreateRouterInstance()
        {
            CmpRouterInstance inst = new CmpRouterInstance { InstanceNr = OnlineRouterInstances.Count };
            OnlineRouterInstances.Add(inst);
            return inst;
        }

        static bool Uses(CmpRouterInstance inst, ConfigInterface driver)
        {
            return (inst.MainNet != null && inst.MainNet.Driver == driver)
                || (inst.SubnetInterfaces != null && inst.SubnetInterfaces.Any(r => r.Driver == driver));
        }

        /// <summary>A configuration interface: the router or a block driver, with its settings by configuration string.</summary>
        class ConfigInterface : IGatewayConfigInterface, ICmpBlkDrv
        {
            readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
            readonly Dictionary<string, string> _globals = new Dictionary<string, string>();

            public ConfigInterface(string name, GatewayConfigInterfaceType type, Guid driverGuid)
            {
                Name = name;
                InterfaceType = type;
                AssociatedDriverGuid = driverGuid;
                MaxRouters = -1;
            }

            public string Name { get; private set; }
            public string HumanReadableName { get { return Name; } }
            public Guid AssociatedDriverGuid { get; private set; }
            public GatewayConfigInterfaceType InterfaceType { get; private set; }
            public int MaxRouters { get; set; }
            public bool UseDefaultMaxRouters { get { return MaxRouters < 0; } }
            public int NumRouters { get { return MaxRouters; } }

            public IEnumerable<GatewayOnlineConfigSetting> InterfaceSettingsOnline
            {
                get { return _settings.Select(s => new GatewayOnlineConfigSetting { ConfigString = s.Key, Value = s.Value }).ToList(); }
            }

            public IEnumerable<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
            {
                get { return new GatewayDefaultConfigSetting[0]; }
            }

            public void UpdateGlobalValue(object configString, string stSetting)
            {
                if (configString != null)
                    _globals[configString.ToString()] = stSetting;
            }

            public string GetGlobalValue(object configString)
            {
                string value;
                return configString != null && _globals.TryGetValue(configString.ToString(), out value) ? value : null;
            }

            public void UpdateSetting(object setting)
            {
                ConfigNodeData data = setting as ConfigNodeData;
                if (data != null)
                    _settings[data.ConfigString ?? data.ID] = data.Setting;
            }

            public void RemoveSetting(string configString)
            {
                if (configString != null)
                    _settings.Remove(configString);
            }
        }
    }
}
