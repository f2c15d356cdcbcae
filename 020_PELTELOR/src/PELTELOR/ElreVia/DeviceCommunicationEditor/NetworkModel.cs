using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorUtilities;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Implements a tree table model that represents a hierarchy 
    /// as returned from an online Gateway. 
    /// The overview this model is intended to show is "Scan Network" dialog. 
    /// </summary>
    public class NetworkModel : AbstractTreeTableModel
    {
        public event BeforeActivePathChangedHandler BeforeActivePathChanged;
        public event ActivePathChangedHandler ActivePathChanged;

        /// <summary>
        /// Invokes the BeforeActivePathChanged event.
        /// </summary>
        /// <returns>If an exception exists, false.</returns>
        protected bool RaiseBeforeActivePathChanged()
        {
            CancelEventArgsEx e = new CancelEventArgsEx();
            if (BeforeActivePathChanged != null)
            {
                BeforeActivePathChanged(this, e);
                if (e.Exception != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Invokes the ActivePathChanged event.
        /// </summary>
        protected void RaiseActivePathChanged()
        {
            if (ActivePathChanged != null)
                ActivePathChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="networkImageList">The image list to use</param>
        /// <param name="iTargetID">The target ID for the devices (that don't have a target ID yet)</param>
        /// <param name="iTargetType">The target type for the devices (that don't have a target type yet)</param>
        internal NetworkModel(ImageList networkImageList, long iTargetID, long iTargetType)
        {
            _iTargetID = iTargetID;
            _iTargetType = iTargetType;
            _networkImageList = networkImageList;
            base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, (ITreeTableViewRenderer)new NetworkNodeRenderer(_networkImageList), TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Rebuilds the complete model by asking the gateways 
        /// for devices to show.
        /// </summary>
        public void Rebuild()
        {
            base.UnderlyingModel.ClearRootNodes();
            foreach (IGateway gateway in this.GetGatewaysToUse())
            {
                //Don't add groups to the network tree
                if ((gateway.Flags & GatewayFlags.IsGroup) == 0)
                {
                    GatewayNetworkNode gatewayNode = this.AddGateway(gateway);
                    this.RebuildFromGateway(gatewayNode);
                }
            }
        }
        
        /// <summary>
        /// This function gets gateways for the network tree.
        /// Standard: You get the avaible gateways from the online manager (all gateways). 
        /// Custom: If there are custom gateway selectors, you may get a modfied 
        /// list of custom gateways.
        /// </summary>
        /// <returns></returns>
        private IGateway[] GetGatewaysToUse()
        {
            IGateway[] allGateways = APEnvironment.OnlineMgr.GetGateways();
            IGateway[] customGateways = null;
            //Special treatment for custom gateway selectors if there are any.
            ICustomGatewaySelector customGatewaySelector = APEnvironment.TryCreateFirstCustomGatewaySelector();
            if (customGatewaySelector != null)
            {
                try
                {
                    customGateways = customGatewaySelector.GetCustomGateways(allGateways, _iTargetID, _iTargetType);
                    if (customGateways != null)
                        return customGateways;
                }
                catch
                {
                    //In worst case: do nothing, the gateways will already have been set to the standard gateways.
                }
            }
            return allGateways;
        }

        /// <summary>
        /// Clears and refills every gateway node from its cached devices, keeping only devices that
        /// pass the filter. The previously active node is matched by name, address string and
        /// gateway guid. If it is no longer found, it is put back as a dummy node so the selection
        /// survives.
        /// </summary>
        internal void RebuildWithFilter(CommSettingFilterEnum filter, DeviceNetworkNode activeNode, IDeviceIdentification identToMatch)
        {
            string name = string.Empty;
            string deviceAddress = string.Empty;
            GatewayNetworkNode gatewayForActiveNode = null;
            bool selectMode = false; //determines if the dummy node is selected mode
            bool isActiveNodeExisting = false;
            // Name and address are captured before the children are cleared, because activeNode
            // may itself be one of the nodes removed below.
            if ((activeNode != null) && (activeNode.DeviceAddress != null))
            {
                name = activeNode.Name;
                deviceAddress = activeNode.DeviceAddress.ToString();

                gatewayForActiveNode = NetworkModelHelper.GetGatewayNode(activeNode);
            }

            //No filter => Show all discovered devices for all gateways in the network tree
            if (filter == CommSettingFilterEnum.NoFilter)
            {
                for (int nIndex = 0; nIndex < base.Sentinel.ChildCount; nIndex++)
                {
                    GatewayNetworkNode gwNode = base.Sentinel.GetChild(nIndex) as GatewayNetworkNode;
                    if (gwNode != null)
                    {
                        gwNode.ClearChildren();
                        this.RaiseStructureChanged(new TreeTableModelEventArgs(gwNode, 0, null));

                        foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices())
                        {
                            DeviceNetworkNode node = AddDeviceToModel(gwNode, desc);
                            if ((node != null) && (node.Name == name) && (node.DeviceAddress != null) && (node.DeviceAddress.ToString() == deviceAddress) && 
                                (gatewayForActiveNode != null) && (gwNode.Gateway.GatewayGuid == gatewayForActiveNode.Gateway.GatewayGuid))
                            {
                                this.SetActiveDevice(node, selectMode, true);
                                isActiveNodeExisting = true;
                            }
                        }
                        // The fallback runs once per gateway loop, but isActiveNodeExisting stays
                        // set after the first gateway, so the dummy is added at most once.
                        if (!isActiveNodeExisting && (gatewayForActiveNode != null) && (gwNode.Gateway.GatewayGuid == gatewayForActiveNode.Gateway.GatewayGuid))
                        {
                            this.AddDeviceNode(gatewayForActiveNode, activeNode);
                            this.SetActiveDevice(activeNode, false, true);
                            activeNode.IsDummy = true;
                            isActiveNodeExisting = true;
                        }
                    }
                }
            }
            //else Show all discovered devices with the specified type id and version in the network tree
            else
            {
                try
                {
                    // With no node to keep active, nothing has to be restored, and the final reset
                    // to no active device is skipped.
                    if (activeNode == null)
                        isActiveNodeExisting = true;

                    for (int nIndex = 0; nIndex < base.Sentinel.ChildCount; nIndex++)
                    {
                        GatewayNetworkNode gwNode = base.Sentinel.GetChild(nIndex) as GatewayNetworkNode;
                        if (gwNode != null)
                        {
                            gwNode.ClearChildren();
                            this.RaiseStructureChanged(new TreeTableModelEventArgs(gwNode, 0, null));

                            if (filter == CommSettingFilterEnum.DeviceTypeIdentAndVersionFilter)
                            {
                                foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices())
                                {
                                    bool filterPassed = false;
                                    // Placeholder parents always pass the filter, so the devices
                                    // below them keep their place in the tree.
                                    if (desc.TypeName == DummyTargetTypeName)
                                        filterPassed = true;
                                    else if (desc.Ident != null && identToMatch != null)
                                    {
                                        DeviceIdentification deviceIdent =
                                            new DeviceIdentification(
                                               desc.Ident.Type,
                                               desc.Ident.Id,
                                               desc.Ident.Version);

                                        if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                                        {
                                            string unusedErrorMessage = string.Empty;
                                            filterPassed = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(identToMatch, deviceIdent, false, out unusedErrorMessage);
                                        }
                                        else
                                        {
                                            // Without a custom filter, only type and id are
                                            // compared; the version is ignored.
                                            filterPassed = (deviceIdent.Id == identToMatch.Id) && (deviceIdent.Type == identToMatch.Type);
                                        }
                                    }

                                    if (filterPassed)
                                    {
                                        DeviceNetworkNode node = AddDeviceToModel(gwNode, desc);
                                        if ((node != null) && (node.Name == name) && (node.DeviceAddress != null) && (node.DeviceAddress.ToString() == deviceAddress) && (gatewayForActiveNode != null) && (gwNode.Gateway.GatewayGuid == gatewayForActiveNode.Gateway.GatewayGuid))
                                        {
                                            this.SetActiveDevice(node, selectMode, true);
                                            isActiveNodeExisting = true;
                                        }
                                    }
                                }
                            }

                            if (!isActiveNodeExisting && (gatewayForActiveNode != null) && (gwNode.Gateway.GatewayGuid == gatewayForActiveNode.Gateway.GatewayGuid))
                            {
                                this.AddDeviceNode(gatewayForActiveNode, activeNode);
                                this.SetActiveDevice(activeNode, false, true);
                                activeNode.IsDummy = true;
                                isActiveNodeExisting = true;
                            }
                        }
                    }

                    // The former active node is neither found nor restored, so the selection is
                    // cleared without raising the before event.
                    if (isActiveNodeExisting == false)
                        this.SetActiveDevice(null, false);
                }
                catch
                {
                    // Any failure while filtering falls back to a full unfiltered rebuild, which
                    // does not restore the active node.
                    this.Rebuild();
                    return;
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds the tree structure below a listed
        /// gateway, fetching new information from the gateway.
        /// </summary>
        /// <param name="gwNode">The gateway node to rebuild</param>
        internal void RebuildFromGateway(GatewayNetworkNode gwNode)
        {
            gwNode.ClearChildren();
            this.RaiseStructureChanged(new TreeTableModelEventArgs(gwNode, 0, null));
            foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices())
            {
                AddDeviceToModel(gwNode, desc);
            }
        }

        /// <summary>
        /// Adds a gateway to the end of the tree.
        /// </summary>
        /// <param name="stName">name of the gateway</param>
        /// <param name="guidDriver">driver guid</param>
        /// <param name="paramsDriver">communication parameters</param>
        /// <returns>The new gateway</returns>
        public GatewayNetworkNode AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
            IGateway gateway = APEnvironment.OnlineMgr.AddGateway(stName, guidDriver, paramsDriver);
            return this.AddGateway(gateway);
        }

        /// <summary>
        /// Changes the name and gateway settings of an existing gateway
        /// </summary>
        /// <param name="gwNode">the gateway to change</param>
        /// <param name="stName">name of the gateway</param>
        /// <param name="guidDriver">driver guid</param>
        /// <param name="paramsDriver">communication parameters</param>
        /// <returns>the gateway</returns>
        public GatewayNetworkNode ChangeGateway(GatewayNetworkNode gwNode, string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
            // Changing the gateway of the active device needs the listeners' consent first. If
            // they refuse, nothing is changed.
            bool bTryReconnect = false;
            if (this.ActiveDeviceNode != null)
                if (NetworkModelHelper.GetGatewayNode(this.ActiveDeviceNode) == gwNode)
                {
                    if (this.RaiseBeforeActivePathChanged() == false)
                        return gwNode;
                    bTryReconnect = true;
                }

            gwNode.Gateway.Name = stName;
            gwNode.Gateway.DriverGuid = guidDriver;
            gwNode.Gateway.DriverParameters = paramsDriver;

            // Setting the same node again re-runs activation against the new gateway settings.
            if (bTryReconnect)
                this.SetActiveDevice(ActiveDeviceNode, false);

            return gwNode;
        }

        /// <summary>
        /// Clears the gateway's cache of discovered devices and updates
        /// the network tree.
        /// </summary>
        /// <param name="gwNode">The gateway to clear the cache on</param>
        public void ClearGatewayCache(GatewayNetworkNode gwNode)
        {
            // The active device of this gateway is copied before the cache is cleared, so that it
            // can be shown again as a dummy if the rescan does not find it.
            DeviceNetworkNode TmpDummyNode = null;
            if (this.ActiveDeviceNode != null)
            {
                if (NetworkModelHelper.GetGatewayNode(this.ActiveDeviceNode) == gwNode)
                {
                    TmpDummyNode = new DeviceNetworkNode(this.ActiveDeviceNode.DeviceDescription, _iTargetID, _iTargetType, null);
                    TmpDummyNode.IsDummy = true;
                }
            }

            gwNode.Gateway.ClearDeviceCache();
            this.RebuildFromGateway(gwNode);

            if (TmpDummyNode != null)
            {
                // Found again: the real node becomes active. Not found: the copy is inserted as a
                // dummy, and it is made active without the scan flag, so this is refused while the
                // device is connected.
                DeviceNetworkNode DummyNode = gwNode.FindDevice(TmpDummyNode.DeviceAddress);
                if (DummyNode == null)
                {
                    this.AddDeviceNode(gwNode, TmpDummyNode);
                    this.SetActiveDevice(TmpDummyNode, false, false);
                }
                else
                {
                    this.SetActiveDevice(DummyNode, false, true);
                    this._activeDevice = DummyNode;
                }
            }
        }

        /// <summary>
        /// Removes a gateway.
        /// </summary>
        /// <param name="gwNode">The gateway to remove</param>
        public void RemoveGateway(GatewayNetworkNode gwNode)
        {
            // The active device is removed first so that the active selection is cleared before
            // its gateway goes away.
            if (this.ActiveDeviceNode != null)
                if (NetworkModelHelper.GetGatewayNode(this.ActiveDeviceNode) == gwNode)
                    this.RemoveDevice(ActiveDeviceNode);

            APEnvironment.OnlineMgr.RemoveGateway(gwNode.Gateway.GatewayGuid);

            gwNode.Parent = null;
            base.UnderlyingModel.RemoveRootNode(gwNode);
        }

        /// <summary>
        /// Finds a gateway by its guid.
        /// </summary>
        /// <param name="guidGateway">GatewayGuid</param>
        /// <returns>The gateway if found, null else</returns>
        public GatewayNetworkNode FindGateway(Guid guidGateway)
        {
            for (int nIndex = 0; nIndex < base.Sentinel.ChildCount; nIndex++)
            {
                // The cast assumes every root node is a gateway node; any other node type would
                // throw here.
                GatewayNetworkNode gwNode = (GatewayNetworkNode)base.Sentinel.GetChild(nIndex);
                if (gwNode.Gateway.GatewayGuid.Equals(guidGateway))
                    return gwNode;
            }
            return null;
        }

        /// <summary>
        /// Finds a Gateway by its name.
        /// </summary>
        /// <param name="stGateway">The Gateway's name.</param>
        /// <returns></returns>
        public GatewayNetworkNode FindGatewayByName(string stGateway)
        {
            for (int nIndex = 0; nIndex < base.Sentinel.ChildCount; nIndex++)
            {
                GatewayNetworkNode gwNode = (GatewayNetworkNode)base.Sentinel.GetChild(nIndex);
                if (gwNode.Name.Equals(stGateway))
                    return gwNode;
            }
            return null;
        }

        /// <summary>
        /// Adds a new device with only a name and address.
        /// </summary>
        /// <param name="gwNode">Gateway to add the device to</param>
        /// <param name="stAddress">The device's address</param>
        /// <param name="stName">The name of the device</param>
        /// <returns>The new device node</returns>
        public DeviceNetworkNode AddDevice(GatewayNetworkNode gwNode, string stAddress, string stName)
        {
            IDeviceAddress deviceAddress = gwNode.Gateway.Driver.CreateDeviceAddress(stAddress);
            IDeviceAddress parentAddress = gwNode.Gateway.Driver.CreateDeviceAddress(string.Empty);

            ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(
                    deviceAddress, parentAddress, stName);

            return this.AddDevice(gwNode, devDesc);
        }

        /// <summary>
        /// Adds a new device as described in a given device description.
        /// </summary>
        /// <param name="gwNode">The gateway node to add the device to</param>
        /// <param name="devDesc">The device description to add</param>
        /// <returns>The new device node</returns>
        public DeviceNetworkNode AddDevice(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            // The cast assumes that any description given here implements ITargetDescription2.
            DeviceNetworkNode node = this.AddDeviceToModel(gwNode, (ITargetDescription2)devDesc);

            // The cache is only updated when the node was really added, so a duplicate address
            // leaves the cache as it was.
            if (node != null)
            {
                gwNode.Gateway.AddDeviceToCache(devDesc);
            }
            return node;
        }

        internal DeviceNetworkNode AddDeviceWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc, NodeResolverInfo nodeResolverInfo)
        {
            DeviceNetworkNode node = this.AddDeviceToModelWithBlockDriverAddress(gwNode, devDesc, nodeResolverInfo);

            if (node != null)
            {
                // The block driver and its "ip:port" address are written back to the description
                // before caching, and LockToCache is set on it.
                devDesc.BlockDriver = nodeResolverInfo.BlockDriver;
                devDesc.BlockDriverAddress = nodeResolverInfo.IP.ToString() + ":" + nodeResolverInfo.Port.ToString();

                ((ITargetDescription)devDesc).LockToCache = true;

                gwNode.Gateway.AddDeviceToCache(devDesc);
            }
            return node;
        }

        internal void AddDeviceToGatewayCache(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            gwNode.Gateway.AddDeviceToCache(devDesc);
        }


        /// <summary>
        /// Adds a device to a gateway, building the hierarchy 
        /// "tree" according to the device hierarchy "tree".
        /// </summary>
        /// <param name="gwNode">Gateway node to add the device to</param>
        /// <param name="devDesc">The device to add</param>
        /// <returns>Returns the new DeviceNetworkNode</returns>
        private DeviceNetworkNode AddDeviceToModel(GatewayNetworkNode gwNode, ITargetDescription devDesc)
        {
            DeviceNetworkNode node = null;

            // Descriptions that do not implement ITargetDescription3, and calls without a gateway
            // node, add nothing and return null.
            ITargetDescription3 targetDescription3 = devDesc as ITargetDescription3;

            if ((targetDescription3 != null) && (gwNode != null))
            {
                //"direct" connection
                if (targetDescription3.BlockDriver == BlockDriverType.None)
                {
                    node = gwNode.FindDevice(((ITargetDescription)targetDescription3).Address);
                    // An existing node with a resolved address is only replaced when it is a
                    // placeholder: its description is taken over. A real node at the same address
                    // makes this return null. An unresolved address always gets a new node, marked
                    // as a dummy.
                    if ((node != null) && (!((ITargetDescription)targetDescription3).Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS)))
                    {
                        if (node.IsDummy == true)
                        {
                            node.DeviceDescription = targetDescription3;
                            node.Name = ((ITargetDescription)targetDescription3).Name;

                            if (((ITargetDescription)targetDescription3).TypeName == DummyTargetTypeName)
                                node.IsDummy = true;
                            else
                                node.IsDummy = false;

                            this.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                        }
                        else
                            return null;
                    }
                    else
                    {
                        node = new DeviceNetworkNode(targetDescription3, _iTargetID, _iTargetType, null);
                        if (((ITargetDescription)targetDescription3).Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS))
                            node.IsDummy = true;
                        this.AddDeviceNode(gwNode, node);
                    }

                    //check name of parent
                    if (node != null && node.Parent != null && node.Parent is DeviceNetworkNode)
                    {
                        DeviceNetworkNode nodeToCheck = node.Parent as DeviceNetworkNode;
                        if ((nodeToCheck.Name == string.Empty) && (nodeToCheck.DeviceAddress != null))
                        {
                            string address = ((DeviceNetworkNode)node.Parent).DeviceAddress.ToString();
                            foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices())
                            {
                                if ((desc.Name != null) && (desc.Address != null) && (desc.Address.ToString() == address))
                                {
                                    nodeToCheck.Name = desc.Name;
                                    // A parent without a parent of its own gets the name but no
                                    // change event.
                                    if (nodeToCheck.Parent == null)
                                        break;
                                    this.RaiseChanged(new TreeTableModelEventArgs(nodeToCheck.Parent, nodeToCheck.Parent.GetIndex(nodeToCheck), nodeToCheck));
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    node = AddDeviceToModelWithBlockDriverAddress(gwNode, targetDescription3);
                }
            }
            return node;
        }

        private DeviceNetworkNode AddDeviceToModelWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc)
        {
            //IP-Route
            if (devDesc.BlockDriver == BlockDriverType.IpRoute)
            {
                string ip = string.Empty;
                string port = string.Empty;

                IPAddress address = null; ;
                // Default port, used if the text after the colon is missing. An entry without a
                // colon still fails the parse below, so no node is added.
                ushort iPort = DeviceCommunicationEditor.TCP_PORT;

                if (devDesc.BlockDriverAddress.Contains(":"))
                {
                    try
                    {
                        ip = devDesc.BlockDriverAddress.Substring(0, devDesc.BlockDriverAddress.IndexOf(":"));
                        port = devDesc.BlockDriverAddress.Substring(devDesc.BlockDriverAddress.IndexOf(":") + 1);
                    }
                    catch
                    {
                    }
                }

                if (IPAddress.TryParse(ip, out address) && ushort.TryParse(port, out iPort))
                {
                    NodeResolverInfo nodeResolverInfo = new NodeResolverInfo(address, iPort, BlockDriverType.IpRoute, BlockDriverFlags.None, string.Empty, null, false);
                    return this.AddDeviceToModelWithBlockDriverAddress(gwNode, devDesc, nodeResolverInfo);
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a device to a gateway, building the hierarchy
        /// "tree" according to the device hierarchy "tree".
        /// </summary>
        /// <param name="gwNode">Gateway node to add the device to</param>
        /// <param name="devDesc">The device to add</param>
        /// <returns>Returns the new DeviceNetworkNode</returns>
        private DeviceNetworkNode AddDeviceToModelWithBlockDriverAddress(GatewayNetworkNode gwNode, ITargetDescription3 devDesc, NodeResolverInfo nodeResolverInfo)
        {
            // A device whose address is already in the tree is not added again; null tells the
            // caller nothing was added.
            DeviceNetworkNode node = gwNode.FindDevice(devDesc.Address);
            if (node != null)
                return null;            //Node already in model

            node = new DeviceNetworkNode(devDesc, _iTargetID, _iTargetType, nodeResolverInfo);

            this.AddDeviceNode(gwNode, node);

            return node;
        }

        /// <summary>
        /// Removes a device from the model.
        /// </summary>
        /// <param name="device">The device to remove</param>
        public void RemoveDevice(DeviceNetworkNode device)
        {
            // A device that no longer hangs under a gateway is not removed and stays in the cache.
            GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(device);
            NetworkNode parent = (NetworkNode)device.Parent;
            int nIndex = parent.GetIndex(device);
            if (gwNode != null)
            {
                if (System.Object.ReferenceEquals(this._activeDevice, device))
                    this.SetActiveDevice(null, false);

                parent.RemoveChild(device);
                this.RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, device));
                if (device.HasChildren)
                {
                    // The children of a removed device are inserted again below the gateway, where
                    // AddDeviceNode finds their closest remaining ancestor or a new placeholder.
                    while (device.HasChildren)
                    {
                        DeviceNetworkNode child = (DeviceNetworkNode)device.Children[0];
                        device.RemoveChild(child);
                        this.AddDeviceNode(gwNode, child);
                    }
                }
                // The cache entry is removed last, after the tree and the active selection have
                // been updated.
                gwNode.Gateway.RemoveDeviceFromCache(device.DeviceDescription);
            }
        }

        /// <summary>
        /// Finds a device in this model.
        /// </summary>
        /// <param name="guidGateway">Gateway guid</param>
        /// <param name="stAddress">device address</param>
        /// <returns></returns>
        public DeviceNetworkNode FindDevice(Guid guidGateway, string stAddress)
        {
            GatewayNetworkNode gwNode = this.FindGateway(guidGateway);
            if (gwNode != null)
                return gwNode.FindDevice(gwNode.Gateway.Driver.CreateDeviceAddress(stAddress));

            return null;
        }

        /// <summary>
        /// Finds a device in this model.
        /// </summary>
        /// <param name="guidGateway">Gateway guid</param>
        /// <param name="address">device address</param>
        /// <returns></returns>
        public DeviceNetworkNode FindDevice(Guid guidGateway, IDeviceAddress address)
        {
            GatewayNetworkNode gwNode = this.FindGateway(guidGateway);
            if (gwNode != null)
                return gwNode.FindDevice(address);

            return null;
        }


        public DeviceNetworkNode ActiveDeviceNode
        {
            get { return _activeDevice; }
            set { this.SetActiveDevice(value, true); }
        }

        #region ----------  member variables  --------------

        private const string DummyTargetTypeName = "89A6DC71-DA43-43e6-BD3C-DAEC43D49856";

        private ImageList _networkImageList = null;
        private long _iTargetID = -1;
        private long _iTargetType = -1;

        //remember to call this.SetActiveDevice instead of directly
        //assigning this variable!
        private DeviceNetworkNode _activeDevice = null;   //only DeviceNetworkNodes may be active, never a GatewayNetworkNode

        private bool _bInReload = false; //Prevents endless reloading
        private IOnlineDevice _onldev;	// [2.4.10.7]

        #endregion

        #region ID conversion methods

        /// <summary>
        /// Gateway nodes map to "name"; device nodes map to "gateway name:address". Anything else,
        /// or a device without a gateway, gives null.
        /// </summary>
        public string GetNetworkPath(NetworkNode node)
        {
            if (node is GatewayNetworkNode)
                return node.Name;
            if (node is DeviceNetworkNode)
            {
                GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);
                if (gwNode == null)
                    return null;
                string strAddress = node.GetNodeAddress();
                return gwNode.Name + ":" + strAddress;
            }

            return null;
        }

        public NetworkNode FindNode(string stNetworkPath)
        {
            // String.Split never returns an empty array, so case 0 cannot occur. More than one
            // colon, as an address with colons would give, throws.
            string[] Parts = stNetworkPath.Split(':');
            switch (Parts.Length)
            {
                case 0:
                    return null;
                case 1:
                    return FindGatewayByName(Parts[0]);
                case 2:
                    GatewayNetworkNode gwNode = FindGatewayByName(Parts[0]);
                    if (gwNode != null)
                        return FindDevice(gwNode.Gateway.GatewayGuid, Parts[1]);
                    return null;
                default:
                    throw new ArgumentException("Invalid network path");
            }
        }

        #endregion

        public void UpdateOnlineState()
        {
            for (int nIndex = 0; nIndex < base.Sentinel.ChildCount; nIndex++)
            {
                GatewayNetworkNode gwNode = (GatewayNetworkNode)base.Sentinel.GetChild(nIndex);
                // Each gateway node updates on its own. A result that finishes at once is handled
                // here, since it may not reach the callback otherwise.
                IAsyncResult ar = gwNode.BeginUpdateOnlineState(new AsyncCallback(this.UpdateOnlineStateCallback), gwNode);
                if (ar != null && ar.CompletedSynchronously)
                {
                    this.UpdateOnlineStateCallback(ar);
                }
            }
        }

        public void UpdateOnlineStateCallback(IAsyncResult asyncRes)
        {
            // The callback may come after a rebuild, so the node is checked to still be in the
            // tree before its row is updated.
            if (asyncRes.AsyncState is NetworkNode)
            {
                NetworkNode node = (NetworkNode)asyncRes.AsyncState;
                if (this.NodeIsValid(node))
                {
                    OnlineState nOldState = node.OnlineState;
                    try
                    {
                        if (nOldState != node.EndUpdateOnlineState(asyncRes))
                            this.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                    }
                    catch (Exception e)
                    {
                        // Errors are reported rather than thrown, since this may run on a callback
                        // with no caller to catch them.
                        APEnvironment.MessageService.Error("Unexpected Exception:\n" + e.StackTrace, "Error_OnlineStateCallback");
                    }
                }
            }
        }

        public Image GetNetworkImage(int nImageIndex)
        {
            // An out of range index shows the first image instead; a negative index is not caught
            // here.
            if (nImageIndex < _networkImageList.Images.Count)
            {
                return _networkImageList.Images[nImageIndex];
            }
            else
                return _networkImageList.Images[0];
        }

        /// <summary>
        /// Check if a node is still in this model. 
        /// The model is rebuilt completely every time it is displayed, 
        /// so a node may be removed while an async update state operation 
        /// is still waiting for retrieving the devices' online state. 
        /// Before setting the online state icon and text, we call IsNodeValid 
        /// to ensure that all nodes are still valid.
        ///
        /// </summary>
        /// <param name="node">The node to test</param>
        /// <returns>true if node is still in the model, false if not</returns>
        protected bool NodeIsValid(NetworkNode node)
        {
            NetworkNode mynode = node;
            // Walks up to the gateway, checking at each step that the node is still listed in its
            // parent's children.
            while (mynode is GatewayNetworkNode == false)
            {
                if (mynode.Parent == null)
                    return false;
                else if (mynode.Parent.GetIndex(mynode) < 0)
                    return false;
                mynode = mynode.Parent as NetworkNode;
            }
            //the last node is the gateway - if it isn't a child of the Sentinel,
            //we don't have a complete and valid tree, so we return false.
            if (base.Sentinel.GetIndex(mynode) < 0)
                return false;

            return true;
        }

        internal GatewayNetworkNode AddGateway(IGateway gateway)
        {
            GatewayNetworkNode node = new GatewayNetworkNode(gateway);
            node.Parent = base.Sentinel;
            base.UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <summary>
        /// Adds a node to a gateway.
        /// </summary>
        /// <param name="gatewayNode">The gateway to add the device to</param>
        /// <param name="devNode">The device to add</param>
        private void AddDeviceNode(GatewayNetworkNode gatewayNode, DeviceNetworkNode devNode)
        {
            NetworkNode parentNode;

            ITargetDescription desc = devNode.DeviceDescription;
            //If the DeviceDescription has no parent address, the device
            //is added on the root level of the tree.
            if ((desc.ParentAddress != null) && (desc.ParentAddress.Length > 0))
            {
                parentNode = gatewayNode.FindDevice(desc.ParentAddress);
                try
                {
                    if (parentNode == null)
                    {
                        //create an 'empty' node to add the device to
                        string name = string.Empty;
                        bool bUsePingOK = false;//for remote PLC queries

                        // No connection is tried while the communication page reloads, so the
                        // placeholder gets an empty name there.
                        if (!CommunicationPage.IsReloading)
                        {
                            try
                            {
                                IOnlineDevice11 tmpDummy = APEnvironment.OnlineMgr.CreateOnlineDevice(gatewayNode.Name, desc.ParentAddress) as IOnlineDevice11;
                                // SharedConnect and SharedDisconnect use the same token object, so
                                // only this query's share of the connection is released.
                                if ((tmpDummy != null) && (DeviceAddressHandler.CheckIfValidAddressForConnection(desc.ParentAddress)))
                                {
                                    object realInstance = new object();
                                    tmpDummy.SharedConnect(realInstance);
                                    if (tmpDummy.IsConnected)
                                    {
                                        string unusedType, unusedVersion;
                                        tmpDummy.GetTargetIdent(out unusedType, out unusedVersion, out name);
                                        if (name != null && name != string.Empty)
                                            bUsePingOK = true;

                                        tmpDummy.SharedDisconnect(realInstance);
                                    }
                                }
                            }
                            catch
                            {
                                //Cannot query remote PLC name, do nothing here but use dummy address and name later instead!
                            }

                            if (!bUsePingOK && desc.ParentAddress != null)
                            {
                                ITargetDescription[] targets = gatewayNode.Gateway.GetCachedDevices();
                                string strAddr = desc.ParentAddress.ToString();
                                foreach (ITargetDescription d in targets)
                                {
                                    if (d.Address != null && d.Address.ToString() == strAddr)
                                    {
                                        name = d.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        IDeviceAddress deviceAddress = gatewayNode.Gateway.Driver.CreateDeviceAddress();
                        ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(
                            desc.ParentAddress, deviceAddress, name, DummyTargetTypeName);
                        DeviceNetworkNode node = new DeviceNetworkNode(devDesc, _iTargetID, _iTargetType, null);
                        node.Name = name;
                        node.IsDummy = true;
                        // The recursive insert of the placeholder may have created the parent
                        // already, so the lookup runs again before adding it.
                        parentNode = gatewayNode.FindDevice(desc.ParentAddress);
                        if (parentNode == null)
                        {
                            this.AddDeviceNode(gatewayNode, node);

                            // Only a name read from the device itself puts the placeholder into
                            // the gateway cache.
                            if (bUsePingOK)
                                gatewayNode.Gateway.AddDeviceToCache(devDesc);

                            parentNode = node;
                        }

                    }
                }
                catch
                {
                    // On any failure the device goes under the gateway at root level.
                    parentNode = gatewayNode;
                }
            }
            else
            {
                // Without a parent address, the nearest existing ancestor by address is used, or
                // the gateway itself.
                parentNode = gatewayNode.FindClosestAncestor(desc.Address);
                if (parentNode == null)
                    parentNode = gatewayNode;
            }

            int nIndex = parentNode.AddChild(devNode);
            this.RaiseInserted(new TreeTableModelEventArgs(parentNode, nIndex, devNode));

            //Find any sub devices which should lie under this node
            //and move them from their current parent to us
            for (int nIx = parentNode.ChildCount - 1; nIx >= 0; nIx--)
            {
                // The cast assumes that below a gateway all nodes are device nodes.
                DeviceNetworkNode child = (DeviceNetworkNode)parentNode.GetChild(nIx);
                if ((child.DeviceAddress != null) && (devNode.DeviceAddress != null) && (devNode.DeviceAddress.IsAncestorOf(child.DeviceAddress)))
                {
                    parentNode.RemoveChild(child);
                    this.RaiseRemoved(new TreeTableModelEventArgs(parentNode, nIx, child));

                    int nNewIx = devNode.AddChild(child);
                    this.RaiseInserted(new TreeTableModelEventArgs(devNode, nNewIx, child));
                }
            }
        }

        internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent)
        {
            SetActiveDevice(devNode, bRaiseBeforeEvent, false);
        }


        /// <summary>
        /// Order matters: the connected-device guard and the custom filter run before the
        /// before-event, so a refusal from either leaves the active node, its flags and the
        /// listeners untouched.
        /// </summary>
        internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent, bool bIsCalledImplicitlyAfterNetworkScan)
        {
            bool fReconnect = false;    //[2.4.10.7]
            string stPreviousDevName = string.Empty; //[2.4.10.7]

            CommunicationPage comPage = CommPageHelper.GetComPage(); //[2.4.10.7]
            IDeviceObject DevObj = null; //[2.4.10.7]

            if (comPage != null)
            {
                _onldev = comPage.GetOnlineDevice();
                if (comPage.DeviceEditorFrame != null)
                {
                    DevObj = comPage.DeviceEditorFrame.GetDeviceObject(false);
                    if (DevObj != null)
                    {
                        if (DevObj.CommunicationSettings is ICommunicationSettings5)
                            stPreviousDevName = ((ICommunicationSettings5)DevObj.CommunicationSettings).Name; //[2.4.10.7]
                    }
                }
            }

            // if bIsCalledImplicitlyAfterNetworkScan == true,
            // SetActiveDevice() is called after "Scan Network" - dialog and its ok to cancel the logged in state!

            if ((bIsCalledImplicitlyAfterNetworkScan == false) && (_onldev != null))     // [2.4.10.7]
            {
                if (_onldev.IsConnected)
                    return; //Reconnect is disallowed for devices that have no dummy addresss!
            }

            //----- filter against the device id and target id, if a custom filter exists.
            if ((APEnvironment.CustomDeviceIdentificationFilterOrNull != null) && (DevObj != null) && (DevObj.DeviceIdentification != null))
            {
                if (devNode != null && devNode.DeviceDescription != null && devNode.DeviceDescription.Ident != null)
                {
                    DeviceIdentification deviceIdent =
                        new DeviceIdentification(
                            devNode.DeviceDescription.Ident.Type,
                            devNode.DeviceDescription.Ident.Id,
                            devNode.DeviceDescription.Ident.Version);

                    string errorMessage = string.Empty;
                    if (!APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(DevObj.DeviceIdentification, deviceIdent, true, out errorMessage))
                    {
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            APEnvironment.MessageService.Error(errorMessage, "ActivePathAborted_CustomDeviceFilter");
                        }
                        else
                        {
                            //default error message
                            APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "ActivePathAborted_CustomDeviceFilter");
                        }
                        return;
                    }
                }
            }
            //-----

            if (bRaiseBeforeEvent && this.RaiseBeforeActivePathChanged() == false)
                return;

            // Check if old and new active node are in the same gateway and have the same adress!
            // In this case we don't have to disconnect and connect again.
            if (this._activeDevice != null && devNode != null && devNode.DeviceAddress != null &&
                this._activeDevice.DeviceAddress != null &&
                this._activeDevice.DeviceAddress.ToString() == devNode.DeviceAddress.ToString())
            {
                GatewayNetworkNode gwActiveNode = NetworkModelHelper.GetGatewayNode(this._activeDevice);
                GatewayNetworkNode gwNewNode = NetworkModelHelper.GetGatewayNode(devNode);
                if (gwActiveNode != null && gwNewNode != null
                    && gwActiveNode.Gateway != null && gwNewNode.Gateway != null
                    && gwActiveNode.Gateway.GatewayGuid == gwNewNode.Gateway.GatewayGuid)
                    fReconnect = true;
            }

            // The old node is cleared and redrawn before the new one is set, so at most one node
            // carries Active at any time.
            if (this._activeDevice != null)
            {
                this._activeDevice.Active = false;
                if (this._activeDevice.Parent != null)
                    this.RaiseChanged(new TreeTableModelEventArgs(this._activeDevice.Parent, this._activeDevice.Parent.GetIndex(this._activeDevice), this._activeDevice));
            }
            this._activeDevice = devNode;
            if (this._activeDevice != null)
            {
                this._activeDevice.Active = true;
                // Assumes an active node always has a parent; a node that is not in the tree would
                // fail here.
                this.RaiseChanged(new TreeTableModelEventArgs(
                    this._activeDevice.Parent, this._activeDevice.Parent.GetIndex(this._activeDevice), this._activeDevice));

                // Dummy nodes and same-target switches do not raise ActivePathChanged here, so
                // listeners only hear of real targets. The child controller path is only set on
                // this branch.
                if ((_activeDevice.IsDummy == false) && (fReconnect == false))
                {
                    if (_onldev is IOnlineDevice19)
                    {
                        ((IOnlineDevice19)_onldev).ResetLoggedOnUser();
                    }
                    this.RaiseActivePathChanged();

                    AutoSetActivePathForChildPlc();
                }
                else if (stPreviousDevName != string.Empty && fReconnect == true)
                {
                    if (_activeDevice.Name != stPreviousDevName)
                    {
                        if (_onldev is IOnlineDevice19)
                        {
                            ((IOnlineDevice19)_onldev).ResetLoggedOnUser();
                        }
                        this.RaiseActivePathChanged();                    
                    }                    
                }
            }
        }
        /// <summary>
        /// Function automatically sets the active path for a child PLC, 
        /// if:
        /// - The target settings of the top level device specify a path for the child.
        /// - Exactly one child PLC that allows direct communication can be found below the top level device.
        /// 
        /// The function searches for a device which has the current device as its 
        /// topmost device in the object tree.
        /// The child's address is the address of the current device, extended by the path
        /// taken from the target settings. The gateway of the current device is used for the child, too.
        /// </summary>
        private void AutoSetActivePathForChildPlc()
        {
            CommunicationPage comPage = CommPageHelper.GetComPage(); //[2.4.10.7]

            if (comPage != null)
            {
                // _bInReload is set while the child's settings are written, so a reload that this
                // write triggers re-enters here and returns at once; without the check the write
                // could loop back into this method.
                if (this._bInReload || CommunicationPage.IsReloading)
                {
                    return;
                }

                IDeviceObject devObjAP = comPage.DeviceEditorFrame.GetDeviceObject(false);
                if (devObjAP != null)
                {
                    if ((devObjAP.MetaObject.ParentObjectGuid != Guid.Empty) || (devObjAP.CommunicationSettings.Address == null))
                        return;

                    ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObjAP.DeviceIdentification);
                    if (ts != null)
                    {
                        try
                        {
                            string strSetActivePathForChild = LocalTargetSettings.SetActivePathForChild.GetStringValue(ts);
                            if (strSetActivePathForChild != string.Empty)
                            {
                                int count = 0;

                                Guid[] projectObjects = APEnvironment.ObjectMgr.GetAllObjects(comPage.DeviceEditorFrame.Editor.ProjectHandle);
                                IDeviceObject childDevice = null;
                                foreach (Guid current in projectObjects)
                                {
                                    if (current == devObjAP.MetaObject.ObjectGuid)
                                        continue;

                                    IMetaObjectStub checkObject = APEnvironment.ObjectMgr.GetMetaObjectStub(comPage.DeviceEditorFrame.Editor.ProjectHandle, current);

                                    if (checkObject != null && typeof(IDeviceObject).IsAssignableFrom(checkObject.ObjectType))
                                    {
                                        IDeviceObject dev = null;
                                        dev = APEnvironment.ObjectMgr.GetObjectToRead(checkObject.ProjectHandle, checkObject.ObjectGuid).Object as IDeviceObject;
                                        if (dev != null && dev.AllowsDirectCommunication && checkObject.ParentObjectGuid != Guid.Empty)
                                        {
                                            IMetaObjectStub topParent = APEnvironment.ObjectMgr.GetMetaObjectStub(checkObject.ProjectHandle, checkObject.ParentObjectGuid);
                                            // Walks up the parent chain to the topmost object; the
                                            // child counts only if that object is the current
                                            // device.
                                            while (topParent.ParentObjectGuid != Guid.Empty)
                                            {
                                                topParent = APEnvironment.ObjectMgr.GetMetaObjectStub(topParent.ProjectHandle, topParent.ParentObjectGuid);
                                            }

                                            if (topParent.ObjectGuid == devObjAP.MetaObject.ObjectGuid)
                                            {
                                                childDevice = dev;
                                                count++;
                                            }
                                        }
                                    }
                                }

                                if (count == 1 && childDevice != null)
                                {
                                    string strErrorMessage = String.Format(Strings.Error_FailedToSetActivePathChild_Specific, childDevice.MetaObject.Name);
                                    IDeviceAddress newAddress = devObjAP.CommunicationSettings.Address.Clone() as IDeviceAddress;
                                    // The child address is the parent's address, a dot, then the
                                    // path from the target settings. For example, a parent
                                    // "0001.0002" with path "3" gives "0001.0002.3".
                                    newAddress.SetAddress(devObjAP.CommunicationSettings.Address.ToString() + "." + strSetActivePathForChild);

                                    //ADR and GatewayGuid already equal (e.g. second change of active path) --> do nothing!
                                    if (childDevice.CommunicationSettings.Address != null &&
                                        newAddress.ToString() == childDevice.CommunicationSettings.Address.ToString() &&
                                        childDevice.CommunicationSettings.Gateway == devObjAP.CommunicationSettings.Gateway)
                                        return;

                                    try
                                    {
                                        _bInReload = true;
                                        // The gateway is set on the read-only instance first; the
                                        // modifiable instance fetched next is the one that gets
                                        // the address and is stored.
                                        childDevice.CommunicationSettings.Gateway = devObjAP.CommunicationSettings.Gateway; //enables also gwOld == gwNew messages when changing active path of master

                                        childDevice = APEnvironment.ObjectMgr.GetObjectToModify(devObjAP.MetaObject.ProjectHandle, childDevice.MetaObject.ObjectGuid).Object as IDeviceObject;
                                        childDevice.CommunicationSettings.Address = newAddress;

                                        Cursor.Current = Cursors.WaitCursor;
                                        APEnvironment.ObjectMgr.SetObject(childDevice.MetaObject, true, comPage.DeviceEditorFrame.Editor);
                                    }
                                    catch (Exception e)
                                    {
                                        // If the write failed after the object was checked out, it
                                        // is released again without saving so it does not stay
                                        // locked for modification.
                                        if (childDevice != null && childDevice.MetaObject.IsToModify == true)
                                            APEnvironment.ObjectMgr.SetObject(childDevice.MetaObject, false, comPage.DeviceEditorFrame.Editor);

                                        APEnvironment.MessageService.Error(strErrorMessage + " " + e.Message, "Error_AutoSetActivePathForChildFailed");
                                    }
                                    finally
                                    {
                                        this._bInReload = false;
                                        Cursor.Current = Cursors.Arrow;
                                    }
                                }
                                else if (count > 1)
                                {
                                    APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + Strings.Error_MultipleDevicesFound, "Error_FailedToSetActivePathChild_Generic");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + ex.Message, "Error_FailedToSetActivePathChild_Generic");
                        }
                    }
                }
            }
        }
    }
}
