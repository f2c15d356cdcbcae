/*
 * Manages the connection set of an EtherNet/IP device node in the connector's host parameter set,
 * and the I/O channel mapping that follows from it. Connections are taken from the EDS connection
 * manager (the first exclusive-owner entry, or one picked by name), given RPIs from the assigned
 * scanner's bus task cycle time, and written through SaveAllConnectionsToConfig. That method keeps
 * one subsection per connection, holding parameters whose IDs are a base constant plus the
 * connection's list index. ReadAllConnectionsFromConfig reverses that layout, rebuilding
 * connection objects and matching them back to EDS entries or turning them into generic ones.
 * CreateConnectionMapping and the single-channel edit methods all obtain their mapping strategy
 * from GetChannelMappingCreator.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	using System;
	using System.Collections;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditorCIP;
	using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;

	using PELTELOR.ElreVia.Core.LanguageModel;
    
	/// <summary>
	/// This class represents an EthernetIP device node endpoint.
	/// </summary>
	public class EthernetIPDevice : CIPDeviceBase
	{
		#region Constructors
		/// <summary>
		/// Initialize member and notify base class of device type.
		/// </summary>
		/// <param name="con">Connector interface.</param>
		public EthernetIPDevice(IConnector con) : base(con)
		{
			// Tells the base class that this node is of the EtherNet/IP device type.
			_deviceType = CIPDeviceType.ETHERNETIP;
		}
		#endregion

		#region Connection Functions

		/// <summary>
		/// Find the first ExclusiveOwner Connection and add it to the connections of this device.
		/// </summary> 
		public void AddFirstEOConnection()
		{
			// Without a connector, an EDS file or its connection manager, nothing is added and the
			// call returns silently.
			if (_con != null)
			{
				if (EDSFile != null && EDSFile.ConnectionManager != null)
				{
					// Connections are scanned in the connection manager's order, so the first
					// exclusive-owner entry is used even if later ones exist.
					foreach (EthernetIPConnection connection in EDSFile.ConnectionManager.GetAllConnections)
					{
						if (connection.EDSConnectionApplicationType == ApplicationType.EXCLUSIVEOWNER)
						{
							// The assigned scanner's bus task cycle time is divided by 1000 and
							// used for all three RPI fields; a cycle time of 10000 gives 10, and
							// integer division truncates, so 1500 gives 1.
							long rateMs = CIPHelper.GetBusTaskCycleTime(EtherNetIPHelper.GetAssignedScanner(_con.GetDeviceObject()).GetDeviceObject() as IDeviceObject2) / 1000;
							connection.uiOTRPI = (uint)rateMs;
							connection.uiTORPI = (uint)rateMs;
							connection.uiRPI = (uint)rateMs;
							// Both directions are forced to point-to-point, and the real-time
							// formats are overwritten with the EDS defaults.
							connection.OTConnectionType = ConnectionType.POINT2POINT;
							connection.TOConnectionType = ConnectionType.POINT2POINT;
							connection.TORealTimeFormat = connection.TORealTimeFormatEDS;
							connection.OTRealTimeFormat = connection.OTRealTimeFormatEDS;

							// Saving a one-element list makes this connection the whole stored
							// set: when the count parameter exists it is set to 1 and the
							// parameters of higher indices are removed. No channel mapping is
							// created here, unlike in AddConnection.
							ArrayList list = new ArrayList(1);
							list.Add(connection);
							SaveAllConnectionsToConfig(_con, list);
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Add connection by name
		/// </summary>
		/// <param name="stConnectionName"></param>
		public void AddConnection(string stConnectionName)
		{
			if (_con != null)
			{
				if (EDSFile != null && EDSFile.ConnectionManager != null)
				{
					foreach (EthernetIPConnection connection in EDSFile.ConnectionManager.GetAllConnections)
					{
						// Matching is by exact, case-sensitive name, and EDS connections with an
						// empty name are never matched.
						if (!string.IsNullOrEmpty(connection.stConnectionName) && connection.stConnectionName.Equals(stConnectionName))
						{
							// RPI, connection type and real-time format are set exactly as in
							// AddFirstEOConnection.
							long rateMs = CIPHelper.GetBusTaskCycleTime(EtherNetIPHelper.GetAssignedScanner(_con.GetDeviceObject()).GetDeviceObject() as IDeviceObject2) / 1000;
							connection.uiOTRPI = (uint)rateMs;
							connection.uiTORPI = (uint)rateMs;
							connection.uiRPI = (uint)rateMs;
							connection.OTConnectionType = ConnectionType.POINT2POINT;
							connection.TOConnectionType = ConnectionType.POINT2POINT;
							connection.TORealTimeFormat = connection.TORealTimeFormatEDS;
							connection.OTRealTimeFormat = connection.OTRealTimeFormatEDS;

							// As in AddFirstEOConnection, the single-element list replaces the
							// stored connections.
							ArrayList list = new ArrayList(1);
							list.Add(connection);
							SaveAllConnectionsToConfig(_con, list);

							// The mapping is rebuilt after the save, when the connection already
							// carries the number assigned there. The trailing channel parameters
							// beyond the new mapping are removed by CreateConnectionMapping.
							CreateConnectionMapping(_con, list);
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Read connections from params for this device from configuration
		/// </summary>
		/// <param name="con">Device's connector.</param>
		/// <returns>Deserialized connections as list.</returns>
		public ArrayList ReadAllConnectionsFromConfig(IConnector con)
		{			
			// An empty list is returned for a null connector and for a missing or unparsable count
			// parameter.
			ArrayList list = new ArrayList();
			if (con != null)
			{
				//Get connection count
				uint ucount = 0;
				// TryParse leaves ucount at 0 on failure, so a bad count loads no connections.
				if (con.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
					uint.TryParse(con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value, out ucount);
				// Connection t is spread over several parameters whose IDs are a base constant
				// plus t, for example the settings struct at ETHERNETIP_FIRSTCONNECTION + t and
				// the path at ETHERNETIP_FIRSTCONNECTIONPATH + t.
				for (int t = 0; t < ucount; t++)
				{
					EthernetIPConnection connection = new EthernetIPConnection();
                    IParameter param = null;

					// On a generic device every connection starts as generic; otherwise only the
					// stored name can make it generic below.
					if (IsGenericDevice)
						connection.GenericConnection();

                    long lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTION + t;
					// A missing settings parameter ends the load, so connections after a gap are
					// dropped even if the count says more exist.
					if (con.HostParameterSet.Contains(lParam))
                        param = con.HostParameterSet.GetParameter(lParam);
					else
						break;
					
					// Name and help text come from the subsection that holds the parameter,
					// because SaveAllConnectionsToConfig creates one subsection per connection,
					// named after it.
					connection.stConnectionName = param.Section.Name;
					connection.stHelpString = param.Section.Description;

					if (connection.stConnectionName == Strings.GenericConnection)
						connection.GenericConnection();

                    if (param != null && param.HasSubElements)
                    {
                        if (param.SubElements.Contains("ConnectionNumber"))
                            ushort.TryParse(param.SubElements["ConnectionNumber"].Value, out connection.usConnectionNumber);
                        // RPI is stored multiplied by 1000, so a stored 20000 is read back as 20.
                        if (param.SubElements.Contains("RPI"))
                        {
                            uint.TryParse(param.SubElements["RPI"].Value, out connection.uiRPI);
                            connection.uiRPI /= 1000;
                        }
                        if (param.SubElements.Contains("TimeoutMultiplier"))
                            byte.TryParse(param.SubElements["TimeoutMultiplier"].Value, out connection.byTimeoutMultiplier);
                        if (param.SubElements.Contains("OTConnectionParams"))
                            ushort.TryParse(param.SubElements["OTConnectionParams"].Value, out connection.usOTConnectionParams);
                        if (param.SubElements.Contains("TOConnectionParams"))
                            ushort.TryParse(param.SubElements["TOConnectionParams"].Value, out connection.usTOConnectionParams);
                        if (param.SubElements.Contains("TransportType"))
                            byte.TryParse(param.SubElements["TransportType"].Value, out connection.byTransportClass_Trigger);
                        if (param.SubElements.Contains("TransmissionInhibitTimeScanner"))
                            uint.TryParse(param.SubElements["TransmissionInhibitTimeScanner"].Value, out connection.uiTransmissionInhibitScanner);
                        if (param.SubElements.Contains("TransmissionInhibitTimeTarget"))
                            byte.TryParse(param.SubElements["TransmissionInhibitTimeTarget"].Value, out connection.byTransmissionInhibitTarget);
                        if (param.SubElements.Contains("ConnectionFlags"))
                            ushort.TryParse(param.SubElements["ConnectionFlags"].Value, out connection.usConnectionFlags);
                        // Configuration sizes that are absent are forced to 0, so a non-generic
                        // connection without them reads no configuration data later.
                        if (param.SubElements.Contains("Config1Size"))
                            uint.TryParse(param.SubElements["Config1Size"].Value, out connection.uiConfigSize1);
                        else
                            connection.uiConfigSize1 = 0;
                        if (param.SubElements.Contains("Config2Size"))
                            uint.TryParse(param.SubElements["Config2Size"].Value, out connection.uiConfigSize2);
                        else
                            connection.uiConfigSize2 = 0;
                    }

					//load ConnectionPath
                    lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + t;
					// A missing path parameter also ends the load, and the connection built so far
					// for this index is discarded.
					if (con.HostParameterSet.Contains(lParam))
                        param = con.HostParameterSet.GetParameter(lParam);
					else
						break;

					// The stored byte-array text is parsed into a padded EPath.
					connection.ConnectionPath = new EPath(EPath.EPathType.PADDED);
                    connection.ConnectionPath.SetEPath(param.Value, false);
					
					//check if connection exsits in EDS file
					if (!IsGenericDevice)
					{
						// An EDS entry matches when Equals holds and the names are identical; the
						// first match has its EDS data copied in through CloneOnlyEDSData.
						bool found = false;
						foreach (EthernetIPConnection EDSconnection in EDSFile.ConnectionManager.GetAllConnections)
						{
							if (EDSconnection.Equals(connection) && EDSconnection.stConnectionName == connection.stConnectionName)
							{
								connection.CloneOnlyEDSData(EDSconnection);
								found = true;
								break;
							}
						}
						// A stored connection with no EDS counterpart is kept: its values are
						// cloned onto a fresh generic connection, which takes its place in the
						// list.
						if (!found)
						{
							//append as generic connection
							EthernetIPConnection genericConnection = new EthernetIPConnection();
							genericConnection.GenericConnection();
							genericConnection.Clone(connection);
							connection = genericConnection;
						}
					}

					//assembly data
					connection.inputAssembly.Size = connection.uiTOSize;
					lParam = CIPConstants.ETHERNETIP_FIRSTINPUTCIPPARAMN + t;
					if (con.HostParameterSet.Contains(lParam))
                        connection.inputAssembly.LoadParamNEntries(con, lParam, connection.usConnectionNumber);
					
					connection.outputAssembly.Size = connection.uiOTSize;
                    lParam = CIPConstants.ETHERNETIP_FIRSTOUTPUTCIPPARAMN + t;
					if (con.HostParameterSet.Contains(lParam))
                        connection.outputAssembly.LoadParamNEntries(con, lParam, connection.usConnectionNumber);

					// Read Configuration Size
					if ((connection.uiConfigSize1 + connection.uiConfigSize2) > 0 || connection.IsGenericConnection)
					{
                        lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + t;
                        if (con.HostParameterSet.Contains(lParam))
                        {
                            param = con.HostParameterSet.GetParameter(lParam);

                            //convert array to byte array
                            ILanguageModelManager lmMgr = (PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager)APEnvironment.LanguageModelMgr;
                            IConverterFromIEC convIec = lmMgr.GetConverterFromIEC();

                            // For a generic connection, a base type whose bracket part splits into
                            // at least three pieces on ',' or '.' gets a zeroed default buffer of
                            // the combined size. For example, 'ARRAY[0..7] OF BYTE' gives '0..7',
                            // which splits into "0", "" and "7".
                            if (connection.IsGenericConnection)
                            {
                                string stBaseType = param.BaseType;
                                int iIndexBegin = stBaseType.IndexOf('[');
                                int iIndexEnd = stBaseType.IndexOf(']');
                                if (iIndexBegin > -1 && iIndexEnd > -1)
                                {
                                    char[] delimiters = { ',', '.' };
                                    if (stBaseType.Substring(iIndexBegin + 1, iIndexEnd - iIndexBegin - 1).Split(delimiters).Length >= 3)
                                        connection.byDefData = new byte[connection.uiConfigSize1 + connection.uiConfigSize2];
                                }
                            }

                            // The buffer size comes from the stored sizes, not from the number of
                            // values held in the parameter.
                            byte[] aConfigData = new byte[connection.uiConfigSize1+connection.uiConfigSize2];
                            // The value is a bracketed comma list such as [16#1,16#ff], the form
                            // SaveAllConnectionsToConfig writes, and each element is converted by
                            // the IEC converter's GetInteger.
                            string value = param.Value.Replace("[", "").Replace("]", "");
                            int iByteCount = 0;
                            foreach (string stValue in value.Split(','))
                            {
                                // An element that fails to convert, or that falls past the end of
                                // the buffer, is swallowed. Its byte stays 0 and the index still
                                // advances, so later values keep their positions.
                                try
                                {
                                    Object obj;
                                    TypeClass tc;
                                    convIec.GetInteger(stValue, out obj, out tc);
                                    aConfigData[iByteCount] = Convert.ToByte(obj);
                                }
                                catch
                                {
                                }
                                iByteCount++;
                            }
                            connection.byConfigData = aConfigData;
                        }
					}
					// Connections are appended in index order, so list position matches the stored
					// index of each loaded entry.
					list.Add(connection);
				}			
			}
			return list;
		}

		/// <summary>
		/// Save connection list as parameters.
		/// </summary>
		/// <param name="con">Device's connector.</param>
		/// <param name="connectionconfiglist">List of connections (IEthernetIPConnection).</param>
		public void SaveAllConnectionsToConfig(IConnector con, ArrayList connectionconfiglist)
		{
			// A null connector leaves the stored configuration untouched.
			if (con != null)
			{
				// Parameter set and string table
				IParameterSet2 ps = null;
				IStringTable st = null;
				// Failures while getting the extended parameter set or its string table are
				// ignored and leave ps or st null.
				try
				{
					ps = con.HostParameterSet as IParameterSet2;
					st = ps.StringTable;
				}
				catch { }

				//create a section for ethernet connections inside our ParamSet
                IParameterSection2 sectionConnections = null;
                IParameterSection sectionConnection = null;
				if (ps != null)
				{
					// All connection subsections sit under a single 'Device connections' section,
					// which is fetched or created at the top level of the parameter set.
					sectionConnections = SectionHelper.GetOrCreateSection(ps, null, "Device connections", string.Empty);
					if (sectionConnections == null)
						return;
				}

                IStringRef srName;
                IStringRef srHelp;
				//get current count
				int iNumberParams = 0;
                // The old count is read before it is overwritten with the new list length. If the
                // count parameter does not exist, iNumberParams stays 0 and the trailing cleanup
                // below does not run.
                if (con.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
				{
                    int.TryParse(con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value, out iNumberParams);

                    IParameter param = con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS);
					int connectionCount = (int)connectionconfiglist.Count;
					param.Value = connectionCount.ToString();
				}

				//recount our paramset, only few elements are supported..
				if (iNumberParams > connectionconfiglist.Count)
				{
					for (int t = connectionconfiglist.Count; t < iNumberParams; t++)
					{
                        long lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTION + t;
						IParameterSection sectionCon = null;
                        // The section is fetched before the parameter is removed, because it is
                        // reached only through that parameter.
                        IParameter paramCon = con.HostParameterSet.GetParameter(lParam);
						if (paramCon != null)
                            sectionCon = paramCon.Section;
						//remove
                        con.HostParameterSet.RemoveParameter(lParam);
                        lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + t;
						con.HostParameterSet.RemoveParameter(lParam);
                        lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + t;
						con.HostParameterSet.RemoveParameter(lParam);
                        if (sectionCon != null)
						    sectionConnections.RemoveSubSection(sectionCon);
					}
				}

				for (int c = 0; c < connectionconfiglist.Count; c++)
				{
					EthernetIPConnection connectionConfig = (EthernetIPConnection)connectionconfiglist[c];
					uint piPathSize = 0;
					// GetIECArray returns both the path text that is written to the path parameter
					// and its byte size, which sets that parameter's array type.
					string configPath = connectionConfig.ConnectionPath.GetIECArray(out piPathSize);

					//get or create section
                    long lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTION + c;
					IParameter paramSection = null;
					if (con.HostParameterSet.Contains(lParam))
					{
                        paramSection = con.HostParameterSet.GetParameter(lParam);
						// An index whose existing subsection has a different name belonged to
						// another connection. Its three parameters and its subsection are removed
						// and rebuilt below, while same-named entries are updated in place.
						if (paramSection.Section.Name != connectionConfig.stConnectionName)
						{
							sectionConnection = paramSection.Section;
							con.HostParameterSet.RemoveParameter(lParam);
                            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + c);
                            con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + c);
							if (sectionConnection != null)
								sectionConnections.RemoveSubSection(sectionConnection);
							sectionConnection = null;
							paramSection = null;
						}
					}
					
					// A new entry gets a subsection named and described after the connection, plus
					// a settings parameter of the struct type. Any failure here leaves
					// paramSection null, so the sub-element writes are skipped.
					if (paramSection == null)
					{
						//could not found section, so create a new one
						try
						{
							srName = st.CreateStringRef(String.Empty, String.Empty, connectionConfig.stConnectionName);
							srHelp = st.CreateStringRef(String.Empty, String.Empty, connectionConfig.stHelpString);
							sectionConnection = sectionConnections.AddSubSection(srName, srHelp, -1);

                            srName = st.CreateStringRef(String.Empty, String.Empty, "Connection Settings");
                            srHelp = st.CreateStringRef(String.Empty, String.Empty, String.Empty);
                            paramSection = ps.AddParameter(lParam, srName, srHelp, AccessRight.AccessRW, AccessRight.AccessRW, ChannelType.None, "localTypes:StructEthernetIPConnection", sectionConnection);
						}
						catch
						{
						}
					}
					else
					{
						sectionConnection = (IParameterSection2)paramSection.Section;
					}

					//connection data
					if (paramSection != null && paramSection.HasSubElements)
					{
						// The connection number written is the list index c, and the connection
						// object that was passed in is updated to match.
						if (paramSection.SubElements.Contains("ConnectionNumber"))
						{
							paramSection.SubElements["ConnectionNumber"].Value = c.ToString();
							connectionConfig.usConnectionNumber = (ushort)c;
						}
						// RPI is saved multiplied by 1000, so an RPI of 20 is stored as 20000, and
						// ReadAllConnectionsFromConfig divides it back.
						if (paramSection.SubElements.Contains("RPI"))
							paramSection.SubElements["RPI"].Value = (connectionConfig.uiRPI * 1000).ToString();
						if (paramSection.SubElements.Contains("TimeoutMultiplier"))
							paramSection.SubElements["TimeoutMultiplier"].Value = connectionConfig.byTimeoutMultiplier.ToString();
						if (paramSection.SubElements.Contains("OTConnectionParams"))
							paramSection.SubElements["OTConnectionParams"].Value = connectionConfig.usOTConnectionParams.ToString();
						if (paramSection.SubElements.Contains("TOConnectionParams"))
							paramSection.SubElements["TOConnectionParams"].Value = connectionConfig.usTOConnectionParams.ToString();
						if (paramSection.SubElements.Contains("TransportType"))
							paramSection.SubElements["TransportType"].Value = connectionConfig.byTransportClass_Trigger.ToString();
						if (paramSection.SubElements.Contains("TransmissionInhibitTimeScanner"))
							paramSection.SubElements["TransmissionInhibitTimeScanner"].Value = connectionConfig.uiTransmissionInhibitScanner.ToString();
						if (paramSection.SubElements.Contains("TransmissionInhibitTimeTarget"))
							paramSection.SubElements["TransmissionInhibitTimeTarget"].Value = connectionConfig.byTransmissionInhibitTarget.ToString();
						if (paramSection.SubElements.Contains("ConnectionFlags"))
							paramSection.SubElements["ConnectionFlags"].Value = connectionConfig.usConnectionFlags.ToString();
						if (paramSection.SubElements.Contains("ConnectionPathSize"))
							paramSection.SubElements["ConnectionPathSize"].Value = piPathSize.ToString();
						if (paramSection.SubElements.Contains("Config1Size"))
							paramSection.SubElements["Config1Size"].Value = connectionConfig.uiConfigSize1.ToString();
						if (paramSection.SubElements.Contains("Config2Size"))
							paramSection.SubElements["Config2Size"].Value = connectionConfig.uiConfigSize2.ToString();
					}

					//connection path
					IParameter param = null;
					// A path parameter is kept only if its type still fits the path size; a 6-byte
					// path needs 'ARRAY[0..5] OF BYTE'. Otherwise it is removed and recreated with
					// the 'std:'-prefixed type under the connection's subsection.
					lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONPATH + c;
					if (con.HostParameterSet.Contains(lParam))
					{
                        param = con.HostParameterSet.GetParameter(lParam);
                        string stBaseType = "ARRAY[0.." + (piPathSize - 1).ToString() + "] OF BYTE";
						if (param.BaseType != stBaseType)
						{
                            con.HostParameterSet.RemoveParameter(lParam);
							param = null;
						}
					}
					if (param == null)
					{
						//could not found parameter, so create a new one
						try
						{
							string stBaseType = "std:ARRAY[0.." + (piPathSize - 1).ToString() + "] OF BYTE";
                            srName = st.CreateStringRef(String.Empty, String.Empty, "Connection Path");
                            srHelp = st.CreateStringRef(String.Empty, String.Empty, String.Empty);
                            param = ps.AddParameter(lParam, srName, srHelp, AccessRight.AccessRW, AccessRight.AccessRW, ChannelType.None, stBaseType, sectionConnection);
						}
						catch
						{
						}
					}
					// The path value is rewritten on every save, whether the parameter was reused
					// or newly created.
					if (param != null)
						param.Value = configPath;

					//configuration data (get), only our device needs this memory
					if ((connectionConfig.uiConfigSize1 > 0 || connectionConfig.uiConfigSize2 > 0))
					{
						lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + c;
						
						IParameter paramconfig = null;
                        string stBaseType = "ARRAY[0.."+(connectionConfig.uiConfigSize1+connectionConfig.uiConfigSize2 -1).ToString()+"] OF BYTE";
						if (con.HostParameterSet.Contains(lParam))
						{
                            paramconfig = con.HostParameterSet.GetParameter(lParam);
							if (paramconfig.BaseType != stBaseType)
							{
                                con.HostParameterSet.RemoveParameter(lParam);
								paramconfig = null;
							}
						}
						if (paramconfig == null)
						{
							//could not found parameter, so create a new one
							try
							{
								stBaseType = "std:" + stBaseType;
                                srName = st.CreateStringRef(String.Empty, String.Empty, "Configuration Data");
                                srHelp = st.CreateStringRef(String.Empty, String.Empty, String.Empty);
                                paramconfig = ps.AddParameter(lParam, srName, srHelp, AccessRight.AccessRW, AccessRight.AccessRW, ChannelType.None, stBaseType, sectionConnection);
							}
							catch
							{
							}
						}
						//save config data to params
						if (paramconfig != null && connectionConfig.byConfigData != null)
						{
							string value = "[";
							foreach (byte configByte in connectionConfig.byConfigData)
								value += "16#"+configByte.ToString("x")+",";
							value = value.Substring(0, value.Length - 1);
							value += "]";
							paramconfig.Value = value;
						}
					}
					else //configuration data (remove)
					{
						lParam = CIPConstants.ETHERNETIP_FIRSTCONNECTIONCONFIGDATA + c;
						con.HostParameterSet.RemoveParameter(lParam);
					}
				}
			}
		}
		
		/// <summary>
		/// Create a mapping for devices channels.
		/// </summary>
		/// <param name="con">Device's connector.</param>
		/// <param name="connectionconfiglist">Connections as list.</param>
		public void CreateConnectionMapping(IConnector con, ArrayList connectionconfiglist)
		{
			// Input and output channel IDs start at their first constants, and each mapping
			// creator advances them through ref, so each connection's channels follow those of the
			// previous connection.
			long lLastInputParameter = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL;
			long lLastOutputParameter = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL;

			BaseMappingCreator mc = null;

			for (int i = 0; i < connectionconfiglist.Count; i++)
			{
				EthernetIPConnection connconfig = (EthernetIPConnection)connectionconfiglist[i];
				// A failure while mapping one connection is swallowed, and the loop goes on with
				// the IDs wherever the failed call left them.
				try
				{
					// The creator is chosen again for each connection using the current IDs, so
					// the single-type branch inspects the parameter where this connection's
					// channels would begin.
					mc = GetChannelMappingCreator(con, lLastInputParameter, lLastOutputParameter);
					if (mc != null)
					{
						mc.CreateMapping(con, connconfig, ref lLastInputParameter, ref lLastOutputParameter);
					}
				}
				catch
				{ }
			}

			//cleanup params after latest one
			while (con.HostParameterSet.Contains(lLastInputParameter))
				con.HostParameterSet.RemoveParameter(lLastInputParameter++);
			// Together with the input loop above, this removes leftover channel parameters from
			// earlier mappings, starting at the first unused ID and stopping at the first gap. For
			// example, if mapping ends at FIRSTINPUTCHANNEL + 4 and old parameters reach + 7, IDs
			// + 4 to + 7 are removed.
			while (con.HostParameterSet.Contains(lLastOutputParameter))
				con.HostParameterSet.RemoveParameter(lLastOutputParameter++);
		}

		/// <summary>
		/// Insert a single parameter as mapping entry.
		/// </summary>
		/// <param name="connector">Device's Connector</param>
		/// <param name="connection">Connection to handle (EDS)</param>
		/// <param name="ParameterID"></param>
		public void InsertChannel(IConnector connector, EthernetIPConnection connection, long ParameterID)
		{
			// Single-channel edits work only with parameter-based mapping; when another creator is
			// chosen, the cast gives null and the call does nothing. The first channel IDs passed
			// here matter only to the single-type branch.
			CIPParameterMappingCreator ppm = GetChannelMappingCreator(connector, CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL, CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL) as CIPParameterMappingCreator;
			if (ppm != null)
			{
				ppm.InsertChannel(connector, connection, ParameterID);
			}
		}

		/// <summary>
		/// Remove a single parameter as mapping entry.
		/// </summary>
		/// <param name="connector">Device's Connector</param>
		/// <param name="ParameterID"></param>
		public void RemoveChannel(IConnector connector, long ParameterID)
		{
            // As in InsertChannel, nothing is removed unless parameter-based mapping is in use.
            CIPParameterMappingCreator ppm = GetChannelMappingCreator(connector, CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL, CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL) as CIPParameterMappingCreator;
			if (ppm != null)
			{
				ppm.RemoveChannel(connector, ParameterID);
			}
		}

		/// <summary>
		/// Swap two parameters.
		/// </summary>
		/// <param name="connector">Device's Connector</param>
		/// <param name="ParameterID1">1st paramter</param>
		/// <param name="ParameterID2">2nd paramter</param>
		public void SwapChannels(IConnector connector, long ParameterID1, long ParameterID2)
		{
			// As in InsertChannel, nothing is swapped unless parameter-based mapping is in use.
			CIPParameterMappingCreator ppm = GetChannelMappingCreator(connector, CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL, CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL) as CIPParameterMappingCreator;
			if (ppm != null)
			{
				ppm.SwapChannels(connector, ParameterID1, ParameterID2);
			}
		}
		
		/// <summary>
		/// Edit a single parameter.
		/// </summary>
		/// <param name="connector">Device's Connector</param>
		/// <param name="cipParam">Parameter</param>
		/// <param name="ParameterID"></param>
		public void EditChannel(IConnector connector, PELTELOR.ElreVia.DeviceEditorCIP.CIPParameter cipParam, long ParameterID)
		{
			// As in InsertChannel, nothing is edited unless parameter-based mapping is in use.
			CIPParameterMappingCreator ppm = GetChannelMappingCreator(connector, CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL, CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL) as CIPParameterMappingCreator;
			if (ppm != null)
			{
				ppm.EditChannel(connector, cipParam, ParameterID);
			}
		}

		/// <summary>
		/// The order of checks decides the creator. The parameter-based mapping is used when the
		/// config version parameter and both CIPParamN types exist. Otherwise array mapping is used
		/// under a ELREVIA scanner, and single-type mapping in all other cases.
		/// </summary>
		private BaseMappingCreator GetChannelMappingCreator(IConnector con, long lLastInputParameter, long lLastOutputParameter)
		{
			BaseMappingCreator mappingCreator = null;
			// The parent connector is used only for the scanner check, and the type list comes
			// from the device object's type definitions.
			IConnector10 parentConn = EtherNetIPHelper.GetParentConnector(con) as IConnector10;
			ITypeList tl = (con.GetDeviceObject() as IDeviceObject14).TypeDefinitions;
			if (ENIPConfigVersionManager.HasConfigVersionParam(con) && tl.Types.ContainsKey("localTypes:CIPParamN") && tl.Types.ContainsKey("localTypes:CIPBaseParamN"))
			{
				mappingCreator = new CIPParameterMappingCreator();
			}
			else if (EtherNetIPHelper.IsELREVIAScanner(parentConn))
			{
				mappingCreator = new ArrayMappingCreator();
				(mappingCreator as ArrayMappingCreator).ArrayBaseType = "BYTE";
			}
			else
			{
				// Single-type mapping defaults to BYTE. It switches to WORD if the existing
				// channel parameter at the input ID, or failing that at the output ID, has base
				// type WORD, so a rebuild keeps the width already in use.
				ChannelMappingType ChannelType = ChannelMappingType.BYTE;
				mappingCreator = new SingleTypeMappingCreator();
				(mappingCreator as SingleTypeMappingCreator).MappingType = ChannelMappingType.BYTE;

				if (con.HostParameterSet.Contains(lLastInputParameter)
				 && (con.HostParameterSet.GetParameter(lLastInputParameter)).BaseType.Equals("WORD"))
				{
					(mappingCreator as SingleTypeMappingCreator).MappingType = ChannelMappingType.WORD;
					ChannelType = ChannelMappingType.WORD;
				}
				// The output check runs only while the type is still BYTE; ChannelType records
				// whether the input check has already switched it.
				if (ChannelType == ChannelMappingType.BYTE
				 && con.HostParameterSet.Contains(lLastOutputParameter)
				 && (con.HostParameterSet.GetParameter(lLastOutputParameter)).BaseType.Equals("WORD"))
				{
					(mappingCreator as SingleTypeMappingCreator).MappingType = ChannelMappingType.WORD;
					ChannelType = ChannelMappingType.WORD;
				}
			}
			return mappingCreator;
		}
		#endregion
	}
}
