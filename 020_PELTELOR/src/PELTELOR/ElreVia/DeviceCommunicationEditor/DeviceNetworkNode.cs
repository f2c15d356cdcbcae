/*
 * Builds a device node for the network tree from a target description, the expected target ID and
 * type, and resolver info. The tree view reads TreeString, ImageIndex and GetNodeData to label,
 * draw and style the node. The flags IsDummy, PingFailed and Active are set from outside and steer
 * the font and icon. FillPropertyTable copies the description's identity, address, TLS and driver
 * data into a dictionary keyed by localized names. FindDevice and FindClosestAncestor walk the
 * child list recursively, entering only nodes whose address is an ancestor of the one searched
 * for.
 */
using PELTELOR.ElreVia.OnlineUI.GatewayTree;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceEditor;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public partial class DeviceNetworkNode : NetworkNode
    {
        #region members
        private string				_stNewName		= string.Empty;
        private string				_stName			= string.Empty;
        /// <summary>
        /// Source of the address, type name and identity that nearly every member reads; through
        /// DeviceDescription it is meant to be replaced only on dummy nodes.
        /// </summary>
        private ITargetDescription2	_deviceDescription = null;
        private	bool				_bActive		= false;
		/// <summary>
		/// Set by the constructor when the type name equals the gateway identifier, or from
		/// outside; together with _bPingFailed it selects the italic font and the error icons.
		/// </summary>
		private bool                _bIsDummy		= false;
        private bool _bPingFailed = false;
        /// <summary>
        /// Expected target ID and type given at construction; -1 for both means no expectation, and
        /// ImageIndex then treats any reported identity as matching.
        /// </summary>
        private long _lTargetID = -1;
        private long _lTargetType = -1;
        #endregion

        #region properties
        public override NodeResolverInfo ResolverInfo
        {
            get
            {
                return base.ResolverInfo;
            }
            // Resolver info is assigned only through base.ResolverInfo in the constructor; any
            // later assignment through this property throws FieldAccessException.
            set
            {
                throw new FieldAccessException("Set accessor not allowed on a DeviceNetworkNode");
            }
        } // IDeviceNetworkNode.ResolverInfo

        public override string NewName
        {
            get { return _stNewName; }
            set { _stNewName = value; }
        } // IDeviceNetworkNode.NewName

        public override string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public override string GetNodeAddress()
        {
            return _deviceDescription.Address.ToString();
        }

        public override string TreeString
        {
            get
            {
                // Holds only the optional localized " (Active)" suffix, so it stays empty while
                // the node is inactive.
                var sDummy = new StringBuilder();

                if (_bActive)
                {
                    sDummy.Append(" (");
                    sDummy.Append(APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "Active"));
                    sDummy.Append(")");
                }

                // Example: an inactive node named PLC1 yields "PLC1 [" + block driver address +
                // "]", and an active one gets " (" + localized Active + ")" appended.
                return Name + " [" + GetBlockDriverAddress() + "]" + sDummy;
            }
        }

        /// <summary>
        /// Only device nodes are accepted as children of a device node; any other node type is
        /// refused.
        /// </summary>
        public override bool CanAddChildNode(NetworkNode node)
        {
            return node is DeviceNetworkNode;
        }

        /// <summary>
        /// Keys are localized resource strings, so the key for a property depends on the UI
        /// language, and an existing entry with the same key is overwritten. For TCP resolver info
        /// the IP and the decimal port are joined as IP:port.
        /// </summary>
        public override void FillPropertyTable(System.Collections.IDictionary dictionary)
        {
            // Kind of Target
            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNodeName")] = Name;

            // Address
            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyAddress")] = _deviceDescription.Address.ToString();

            // IP Address
            if (_nodeResolverInfo.BlockDriver == BlockDriverType.Tcp)
                dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyIPAddress")] = _nodeResolverInfo.IP.ToString() + ":" + Convert.ToString(_nodeResolverInfo.Port, 10);


            // Fill info from TargetDescription.
            if (_deviceDescription.Ident != null)
            {
                // target name
                if (_deviceDescription.TypeName != null)
                {
                    // This block runs only when the description carries an Ident; without one the
                    // table holds only name, address and, for TCP, IP and port. TypeName is added
                    // only when it is not null.
                    dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTargetName")] = _deviceDescription.TypeName;
                }

                // vendor
                ITargetDescription2 td = _deviceDescription as ITargetDescription2;
                if (td != null)
                {
                    dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTargetVendor")] = td.VendorName;
                }

                // target type
                dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTargetType")] = _deviceDescription.Ident.Type.ToString("0000");

                // target id
                string stVal = _deviceDescription.Ident.Id.ToString("X08");
                // Type is formatted with 0000, so 5 becomes 0005. X08 pads the ID to at least
                // eight hex digits: 0x12AB gives 000012AB, shown as 0000 12AB. A longer string
                // gets no space.
                if (stVal.Length == 8)
                    stVal = stVal.Insert(4, " ");
                dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTargetId")] = stVal;

                // version
                dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTargetVersion")] = GetVersion(_deviceDescription.Ident.Version);

                // TargetDescription4 fields
                if (_deviceDescription is ITargetDescription4) 
                {
                    var td4 = _deviceDescription as ITargetDescription4;

                    if (!string.IsNullOrEmpty(td4.SerialNumber))
                        dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertySerialNumber")] = td4.SerialNumber;

                    // Enabled and Mandatory write the same key, so at most one TLS entry appears;
                    // any other encryption value adds no entry.
                    if (td4.Encryption == RuntimeEncryptionSupport.Enabled)
                        dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTls")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTlsSupported");

                    if (td4.Encryption == RuntimeEncryptionSupport.Mandatory)
                        dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTls")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyTlsEnforced");

                    // A driver type with no case here adds no network driver entry.
                    switch (td4.RuntimeBlockDriver)
                    {
                        case BlockDriverType.CanClient:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvCanClient");
                            break;
                        case BlockDriverType.CanServer:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvCanServer");
                            break;
                        case BlockDriverType.Com:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvCom");
                            break;
                        case BlockDriverType.DirectCall:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvDirectCall");
                            break;
                        case BlockDriverType.Shm:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvShm");
                            break;
                        case BlockDriverType.Tcp:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvTcp");
                            break;
                        case BlockDriverType.Udp:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvUdp");
                            break;
                        case BlockDriverType.Usb:
                            dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNetworkDriver")] = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "BlkDrvUsb");
                            break;
                    }
                    // The channel count is written for every ITargetDescription4 description,
                    // whatever its driver.
                    dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "PropertyNumChannels")] = td4.RtsMaxChannels.ToString();
                }
            }
        }

        /// <summary>
        /// Splits the low 32 bits into four bytes, most significant first: 0x03050A01 gives
        /// 3.5.10.1. Higher bits are dropped by the masks.
        /// </summary>
        private string GetVersion(long lVersion)
        {
            return String.Format("{0}.{1}.{2}.{3}", (lVersion >> 24) & 0xFF, (lVersion >> 16) & 0xFF, (lVersion >> 8) & 0xFF, lVersion & 0xFF);
        }

        public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
        {
            return null;
        }

        public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
        {
            throw new InvalidOperationException("EndUpdateOnlineState may be called only after a previous successful BeginUpdateOnlineState.");
        }

        public override NetworkNodeData GetNodeData()
        {
            FontStyle fontStyle;
            // Dummy or failed ping is checked first, so an active node whose ping failed is still
            // shown italic, not bold.
            if (IsDummy || PingFailed)
            {
                fontStyle = FontStyle.Italic;
            }
            else if (Active)
            {
                fontStyle = FontStyle.Bold;
            }
            else
            {
                fontStyle = FontStyle.Regular;
            }

            // TreeString serves as both text arguments; the icon comes from ImageIndex.
            return new NetworkNodeData(this.TreeString, this.TreeString, fontStyle, ImageIndex);
        }
        #endregion

        #region IDeviceNetworkNode implementation
        public IDeviceAddress DeviceAddress
        {
            get
            {
                return _deviceDescription.Address;
            }
        }
        public ITargetDescription2 DeviceDescription
        {
            get
            {
                return _deviceDescription;
            }
            set
            {
                // The assertion fires only in debug builds; the assignment happens either way.
                Debug.Assert(IsDummy);
                _deviceDescription = value;
            }
        }

        public bool IsDummy
        {
            get { return _bIsDummy; }
            set { _bIsDummy = value; }
        }
        public bool PingFailed
        {
            get { return _bPingFailed; }
            set { _bPingFailed = value; }
        }

        public bool Active
        {
            get { return _bActive; }
            set { _bActive = value; }
        }
        #endregion

        #region construction & destruction
        /// <summary>
        /// Name stays empty when the description has no name. Resolver info goes through the base
        /// setter because this class's own setter throws.
        /// </summary>
        public DeviceNetworkNode(ITargetDescription deviceDescription, long lTargetID, long lTargetType, NodeResolverInfo nodeResolverInfo)
        {
            // The cast keeps the field only when the description implements ITargetDescription2;
            // any other implementation leaves it null and the TypeName read below throws.
            _deviceDescription = deviceDescription as ITargetDescription2;
            _lTargetID = lTargetID;
            _lTargetType = lTargetType;
            if (deviceDescription.Name != null)
                _stName = deviceDescription.Name;


            // Gateway-typed descriptions become dummy nodes and so get the italic font. ImageIndex
            // still gives them the Modbus icon, because it tests the type name before the dummy
            // flag.
            if (_deviceDescription.TypeName == CommunicationPage.STRING_GATEWAY_IDENTIFIER)
                _bIsDummy = true;

            // With null resolver info the base value is left untouched.
            if (nodeResolverInfo != null)
                base.ResolverInfo = nodeResolverInfo;
        }
        #endregion construction & destruction

        #region helper functions

        // depth first search of a device with an address
        public DeviceNetworkNode FindDevice(IDeviceAddress address)
        {
            // An exact address match ends the search at this node.
            if (address.Equals(_deviceDescription.Address))
                return this;

            // Children are searched only when this address is an ancestor of the target, so
            // unrelated branches are skipped. The first child that finds the address wins, and
            // null means it is not in this subtree.
            if (_deviceDescription.Address.IsAncestorOf(address))
            {
                foreach (DeviceNetworkNode child in _children)
                {
                    DeviceNetworkNode node = child.FindDevice(address);
                    if (node != null)
                        return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when this node's address is not an ancestor of the target.
        /// </summary>
        public DeviceNetworkNode FindClosestAncestor(IDeviceAddress addrNode)
        {
            if (!_deviceDescription.Address.IsAncestorOf(addrNode))
                return null;

            // Children are tried first, so the deepest qualifying node is returned; this node is
            // returned only when no child qualifies.
            foreach (DeviceNetworkNode child in _children)
            {
                DeviceNetworkNode node = child.FindClosestAncestor(addrNode);
                if (node != null)
                    return node;
            }
            return this;
        }

        /// <summary>
        /// The icon is chosen in priority order: gateway type name, then dummy or failed ping, then
        /// identity match, then the custom identification filter.
        /// </summary>
        protected internal int ImageIndex
        {
            get
            {

                try
                {

                    if (_deviceDescription.TypeName == CommunicationPage.STRING_GATEWAY_IDENTIFIER)
                    {
                        return (int)ImageIndexes.Modbus;
                    }

                    else if (_bIsDummy || _bPingFailed)
                    {
                        // Only TCP has its own error icon; USB and every other driver share the
                        // generic error icon.
                        switch (_nodeResolverInfo.BlockDriver)
                        {
                            case BlockDriverType.Tcp:
                                return (int)ImageIndexes.TCP_IP_Error;

                            case BlockDriverType.Usb:
                            default:
                                return (int)ImageIndexes.Error;
                        }

                        
                    }
                    else if ((_lTargetID == -1 && _lTargetType == -1) || (_lTargetID == _deviceDescription.Ident.Id && _lTargetType == _deviceDescription.Ident.Type))
                    {
                        // Reached when no expected identity was given (both -1) or when the
                        // reported type and ID equal the expected ones.
                        switch (_nodeResolverInfo.BlockDriver)
                        {
                            case BlockDriverType.Tcp:
                                return (int)ImageIndexes.TCP_IP;
                            default:
                                return (int)ImageIndexes.Online;
                        }
                    }
                    else
                    {
                        // Without a custom identification filter the result stays false, so a
                        // mismatched identity always shows an error icon.
                        bool bFilterResult = false;
                        if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                        {
                            string stTooltip = string.Empty;
                            // The expected identity from construction goes first and the device's
                            // reported identity second, both with 0 as third value.
                            DeviceIdentification fccIdent = new DeviceIdentification(_lTargetType, _lTargetID, 0);
                            DeviceIdentification devIdent = new DeviceIdentification(_deviceDescription.Ident.Type, _deviceDescription.Ident.Id, 0);
                            bFilterResult = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(fccIdent, devIdent, false, out stTooltip);
                        }

                        switch (_nodeResolverInfo.BlockDriver)
                        {
                            case BlockDriverType.Tcp:
                                {
                                    if (bFilterResult)
                                        return (int)ImageIndexes.TCP_IP;
                                    else
                                        return (int)ImageIndexes.TCP_IP_Error;
                                }
                            default:
                                {
                                    if (bFilterResult)
                                        return (int)ImageIndexes.Online;
                                    else
                                        return (int)ImageIndexes.Error;
                                }

                        }
                    }

                }
                catch
                {
                    // Any exception while choosing, for example from a missing Ident or resolver
                    // info, falls back to the plain online icon.
                    return (int)ImageIndexes.Online;
                }
            } // get
        } // ImageIndex
        #endregion helper functions


    } // DeviceNetworkNode
}
