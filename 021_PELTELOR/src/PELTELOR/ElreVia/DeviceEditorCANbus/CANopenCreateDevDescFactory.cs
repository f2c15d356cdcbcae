/*
 * Connects DTM devices to the CANopen bus in the device repository and treats the CANopen node ID
 * as the bus address. Node IDs are checked, written into a device parameter set, and read or
 * replaced in the canNodeID attribute of a NetworkManagement element in the DTM parameter XML.
 * Importing a DTM either reuses a device description path found in its FDT XML or builds a
 * description in a memory stream and imports that. Most parsing and lookup failures are caught and
 * come back as false, null or an empty string.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[TypeGuid("{01326E21-54DF-454e-B68C-98F7AD1D5F1F}")]
	/// <summary>
	/// This class defines the behaviour of an FDT device creation factoy.
	/// it inherits from IFdtCreateDevDescFactory.
	/// Via QueryInterface ElreVia checks for an implemented Interface.
	/// Only the most capable interface is used.
	/// </summary>
	public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
	{
        /// <summary>
        /// The fixed answers here and below report that the address lives in the device's own node
        /// ID parameter, which the address methods of this class read and write.
        /// </summary>
        public bool UsesStandardFdtBusAddressMechanism
        {
            get { return false; }
        }

        public bool ProvidesOwnBusAddressParameter
        {
            get { return true; }
        }

        public bool IsPrimaryFactory
        {
            get { return true; }
        }

        public string BusSpecificAddressName
        {
            get { return Strings.BusAddressString_CANopen; }
        }

        public bool ValidateBusAddress(string stBusAddress)
        {
            try
            {
                // A non-numeric, negative or over-65535 string throws and falls to false.
                // Otherwise only 1 to 127 pass: "12" is accepted, while "0" and "128" are
                // rejected.
                ushort nNodeID = Convert.ToUInt16(stBusAddress);
                if (nNodeID < 128 && nNodeID > 0)
                {
                    return true;
                }
            }
            catch
            {  }
            return false;
        }

        public void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress)
        {
            // The string is stored as given, with no validation. A null set, or a set without the
            // node ID parameter, leaves everything unchanged.
            if (paramSet != null && paramSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                paramSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = stBusAddress;
            }
        }

		public Guid GetBusCategory
		{
			get
			{
				return CAN_PROTOCOL_ID;
			}
		}

		/// <summary>
		/// Returns null when info is not an IDtmInformationExchange or when any step throws. In the
		/// second case the exception message is shown through the message service.
		/// </summary>
		public IDeviceIdentification AddDtmToDeviceRepository(object info, int nIndex, string stPath)
		{
			IDeviceIdentification ident = null;
			
			if (info is IDtmInformationExchange)
			{
				IDtmInformationExchange iinfo = info as IDtmInformationExchange;
				MemoryStream stream = new MemoryStream();
				try
				{
					// first try to rescue devdescpath from fdtXml
					int start = iinfo.FdtXml.IndexOf("deviceTypeInformationPath");
					// A match at index 0 is treated the same as no match. For
					// deviceTypeInformationPath="a.xml", start moves to the opening quote plus
					// one, end finds the closing quote, and the substring is a.xml.
					if (start > 0)
					{
						start = iinfo.FdtXml.IndexOf("\"", start) + 1;
						int end = iinfo.FdtXml.IndexOf("\"", start);
						string stDevDescPath = iinfo.FdtXml.Substring(start, (end-start));
						// Imports into the first repository source. If there are no sources, this
						// throws and is reported by the catch below.
						ident = APEnvironment.DeviceRepository.ImportDevice( stDevDescPath, APEnvironment.DeviceRepository.Sources[0] );
					}
					else
					{
						string stDevDesc = CreateDtmCANopenDevice(stream, iinfo, nIndex);
					
						// The stream is rewound because writing the description leaves its
						// position at the end, and the import reads from the current position.
						stream.Position = 0;
						ident = APEnvironment.DeviceRepository.ImportDevice(stream, APEnvironment.DeviceRepository.Sources[0], stDevDesc); 
						
						if (stPath != null && Directory.Exists(stPath))
						{
							// for debugging-purposes write the devdesc as file to disk
							stream.Position = 0;
							// Slashes and backslashes in the device name become dots, so the name
							// cannot add directory levels to the file path.
							string name = iinfo.DeviceName.Replace("/",".");
							name =  name.Replace("\\",".");
							AuthFileStream fs = new AuthFileStream( stPath+"\\"+iinfo.ProgId+"_CANopen_"+name+"_"+nIndex.ToString()+".devdesc.xml", FileMode.Create );
							stream.WriteTo( fs );
							fs.Close();
							stream.Close();
						}
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error( Strings.Error_AddingDeviceToRepository+" (Exception: "+e.Message+")", MessageKeys.Error_AddingDeviceToRepository, null );
				}
			}
            
			return ident;
        }

        public string GetXmlForSettingNewBusAddress(XmlDocument dtmParameterXml, string stNewBusAddress)
        {
            if (dtmParameterXml != null && stNewBusAddress != null)
			{
				try
				{
					// Changes the document in place and returns its whole XML after the first
					// canNodeID attribute is replaced. Returns an empty string if no attribute is
					// found or if anything throws.
					XmlNodeList nodes = dtmParameterXml.GetElementsByTagName("UserDefinedBus");
					if ( nodes != null && nodes.Count > 0 )
					{
						foreach (XmlNode node in nodes)
						{
							// Only the first UserDefinedBus whose inner XML mentions canNodeID is
							// searched, because of the break after this block.
							if( node.InnerXml.Contains( "canNodeID" ) )
							{
								foreach( XmlNode childNode in node.ChildNodes )
								{
									if( childNode.Name.Contains( "DeviceList" ) )
									{
										// prefix throughout can change
										string prefix = childNode.GetPrefixOfNamespace( childNode.NamespaceURI );
										// The prefix is read from the DeviceList node because it
										// can differ between documents, and the NetworkManagement
										// element is looked up by its prefixed name, or by its
										// plain name when the prefix is empty.
										foreach( XmlNode nwMgmtNode in dtmParameterXml.GetElementsByTagName((prefix.Length > 0 ? prefix+":" : "")+"NetworkManagement") )
										{
											// The NetworkManagement lookup searches the whole
											// document, not only the DeviceList subtree.
											foreach( XmlAttribute attr in nwMgmtNode.Attributes )
											{
												if( attr.Name.Equals( "canNodeID" ) )
												{
													attr.Value = stNewBusAddress;
													return dtmParameterXml.OuterXml;
												}
											}
										}
									}
								}
								// only one subnode available/expected
								break;        
							}
						}
					}
				}
				catch
				{}
			}
            return string.Empty;
        }

        /// <summary>
        /// Uses the same search as GetXmlForSettingNewBusAddress but only reads. It returns the
        /// first canNodeID value, or an empty string.
        /// </summary>
        public string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml)
        {
            if (dtmParameterXml != null)
            {
				try
				{
					XmlNodeList nodes = dtmParameterXml.GetElementsByTagName("UserDefinedBus");
					if ( nodes != null && nodes.Count > 0 )
					{
						// only one available
						foreach( XmlNode node in nodes )
						{
							if( node.InnerXml.Contains( "canNodeID" ) )
							{
								foreach( XmlNode childNode in node.ChildNodes )
								{
									if( childNode.Name.Contains( "DeviceList" ) )
									{
										// prefix throughout can change
										string prefix = childNode.GetPrefixOfNamespace( childNode.NamespaceURI );
										foreach( XmlNode nwMgmtNode in dtmParameterXml.GetElementsByTagName((prefix.Length > 0 ? prefix+":" : "")+"NetworkManagement") )
										{
											foreach( XmlAttribute attr in nwMgmtNode.Attributes )
											{
												if( attr.Name.Equals( "canNodeID" ) )
												{
													return attr.Value;
												}
											}
										}
									}
								}
								// only one subnode available/expected
								break;        
							}
						}
					}
				}
				catch{}
            }
            return string.Empty;
        }

        public string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid)
        {
            IDeviceObject deviceObject = null;
            try
            {
                // Uses the first connector of a CAN module type that has a non-null node ID
                // parameter. Connectors without that parameter are skipped.
                deviceObject = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid));
                if( deviceObject != null )
                {
                    foreach( IConnector connector in deviceObject.Connectors )
                    {
                        if( connector.ModuleType == CANConstants.REMOTE_DEVICE || connector.ModuleType == CANConstants.LOCAL_DEVICE || connector.ModuleType == CANConstants.CAN_TYPE || connector.ModuleType == CANConstants.CAN_MODULE )
                        {
                            if( connector.HostParameterSet != null && connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID) )                              
                            {
                                IParameter param = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
                                if( param != null )
                                {
                                    // Without the saved-node-ID parameter, a free node ID from
                                    // CheckCANbusSettings is offered instead of the stored one. A
                                    // result of 0 means no free ID was given, so the stored value
                                    // is used.
                                    if( !connector.HostParameterSet.Contains( CANConstants.CAN_DEVICE_NODEIDSAVED ) )
                                    {
                                        CheckCANbusSettings cCheckCANbusSettings = new CheckCANbusSettings();
                                        byte nUnused = cCheckCANbusSettings.GetUnusedNodeId( deviceObject );
                                        if( nUnused != 0 )
                                            return nUnused.ToString();
                                    }
                                    return param.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {}
            // Reached when there is no device object, no matching connector, or an exception.
            return string.Empty;
        }
	}
}
