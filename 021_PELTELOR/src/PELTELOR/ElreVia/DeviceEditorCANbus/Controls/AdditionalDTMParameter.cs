/*
 * Shows and edits the CANopen settings of one slave connector inside the device editor: general
 * option flags, node guarding, the emergency COB-ID, heartbeat producing and consuming, startup
 * identity checks, the sync producer bit, the reset-node subindex and extra SDO channels. The
 * constructor calls ReloadCustomParameter, which raises _bReloadActive and has LoadParameter copy
 * the connector's host parameters into the widgets, so the change handlers do nothing while
 * loading. Most handlers afterwards write straight to a modifiable connector fetched from the
 * editor frame and call SetProjectChange, which sets _bChanged and raises IsModified.
 * SaveCustomParameter acts only while _bChanged is set: it writes the remaining fields to the
 * connector it is given, patches the DTM parameter XML and clears the flag.
 * UpdateHeartbeatNodeguarding and ShowExpertSettings recompute which groups are enabled and
 * visible after each relevant change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
using PELTELOR.ElreVia.DeviceObject;
using System.Globalization;


namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public partial class AdditionalDtmParameter : UserControl,
		IFdtAdditionalControl3
	{
		/// <summary>
		/// While true, the change handlers skip their side effects, so filling widgets during
		/// LoadParameter neither writes back to the connector nor marks the project as changed.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// Set by SetProjectChange and by the sync handler; SaveCustomParameter does nothing unless
		/// it is true and resets it in its finally block on every path.
		/// </summary>
		private bool _bChanged = false;
		/// <summary>
		/// These support flags are read from the supported-functions parameter in LoadParameter and
		/// stay false when a value is missing; they decide both which controls may be enabled and
		/// which parts of the DTM XML SaveCustomParameter patches.
		/// </summary>
		private bool _bNodeguardingSupported = false;
		private bool _bEmcySupported = false;
		private bool _bHeartBeatProducingSupported = false;
		private bool _bHeartBeatConsumingSupported = false;
		/// <summary>
		/// Cleared when the node guarding parameter is read-only; UpdateHeartbeatNodeguarding then
		/// keeps the node guard group disabled whatever the heartbeat state is.
		/// </summary>
		private bool _bNodeguardingReadWrite = true;
		/// <summary>
		/// Cleared when the emergency COB-ID parameter is read-only, so checking the emergency box
		/// no longer enables the text box.
		/// </summary>
		private bool _bEmcyReadWrite = true;
		/// <summary>
		/// Taken from the default value of the reset-node flag; UpdateControlStates re-enables the
		/// reset controls only while this is true.
		/// </summary>
		private bool _bResetNodeSupported = false;
		/// <summary>
		/// One checker kept for the control's lifetime; CheckData is rerun after edits that touch
		/// bus-wide settings, and it also supplies the free and duplicate node IDs for the SDO
		/// channel dialog.
		/// </summary>
		private CheckCANbusSettings _check = new CheckCANbusSettings();
		private IConnector _conn = null;
		private IConnectorEditorFrame _connEditorFrame = null;
		/// <summary>
		/// Holds one HeartbeatProperties entry per consumer parameter found at IDs 16 apart from
		/// the first consumer ID; the heartbeat dialog replaces the whole list on OK.
		/// </summary>
		private ArrayList _heartbeatConsumer = new ArrayList();
		/// <summary>
		/// Starts at 1 and is overwritten from the node ID parameter in LoadParameter and
		/// SaveCustomParameter, or by SetCustomParameter with a value from 1 to 127.
		/// </summary>
		private uint _uiNodeID = 1;
		/// <summary>
		/// Null when the associated device has no EDS file; then the SDO channel button and auto
		/// config stay hidden and the default lookups in the enable handlers fall back to fixed
		/// values.
		/// </summary>
		private EDSFileHelper _edsHelper = null;

		/// <summary>
		/// The editor frame must be non-null, because its associated device object is read before
		/// any control exists.
		/// </summary>
		public AdditionalDtmParameter(IConnector conn, IConnectorEditorFrame connEditorFrame)
		{
			_conn = conn;
			_connEditorFrame = connEditorFrame;
			_edsHelper = new EDSFileHelper(connEditorFrame.GetAssociatedDeviceObject(false).MetaObject);
			// A helper without a file is dropped, so a later null test on _edsHelper also covers a
			// missing EDS file.
			if (_edsHelper.EDSFile == null)
				_edsHelper = null;

			// Controls must exist before ReloadCustomParameter, which sets their ranges and
			// values.
			InitializeComponent();
			ReloadCustomParameter();
		}

		#region IFdtAdditionalControl Members

		/// <summary>
		/// Enables or disables all editing controls together; enabling ends with
		/// ShowExpertSettings, which reapplies expert visibility and the heartbeat and node
		/// guarding exclusivity, while disabling leaves visibility as it is.
		/// </summary>
		public void UpdateControlStates(bool bEnable)
		{
			if(bEnable)
			{
				_ckbExpert.Enabled				= true;
				_grEmergency.Enabled			= true;
				_grHeartBeat.Enabled			= true;
				_grNodeGuard.Enabled			= true;
				_grCheckStartup.Enabled			= true;
				_ckbCreateAllSDO.Enabled		= true;
				_ckbOptionalDevice.Enabled		= true;
				// Reset node controls come back only when LoadParameter found the flag supported,
				// so a device without it keeps them greyed out after a disable and enable cycle.
				if (_bResetNodeSupported)
				{
					_ckbResetNode.Enabled		= true;
					_cbResetSubIndex.Enabled	= true;
					_cbResetSubIndex.Enabled	= true;
				}
				_ckbWriteDXF.Enabled			= true;
				_ckkNoInit.Enabled				= true;
				_btSDOChannelProperties.Enabled	= true;
				_cbAutoConfig.Enabled			= true;
				ShowExpertSettings();
			}
			else
			{
				_ckbExpert.Enabled				= false;
				_grEmergency.Enabled			= false;
				_grHeartBeat.Enabled			= false;
				_grNodeGuard.Enabled			= false;
				_grCheckStartup.Enabled			= false;
				_ckbCreateAllSDO.Enabled		= false;
				_ckbOptionalDevice.Enabled		= false;
				_ckbResetNode.Enabled			= false;
				_cbResetSubIndex.Enabled		= false;
				_cbResetSubIndex.Enabled		= false;
				_ckbWriteDXF.Enabled			= false;
				_ckkNoInit.Enabled				= false;
				_btSDOChannelProperties.Enabled	= false;
				_cbAutoConfig.Enabled			= false;
			}
			// The create-all-SDO checkbox is hidden on both paths, so its enabled state here has
			// no visible effect.
			_ckbCreateAllSDO.Visible = false;
		}

		/// <summary>
		/// Returns null when nothing changed, when con is null or when an exception occurs;
		/// otherwise it patches dtmParameterXml in place and returns that same instance. Connector
		/// parameters are written first, then the COB IDs are checked against the current node ID,
		/// and only then is the UserDefinedBus device list in the XML updated for the features the
		/// device supports.
		/// </summary>
		public XmlDocument SaveCustomParameter(IConnector con, XmlDocument dtmParameterXml)
		{
			if (_bChanged)
			{
				try
				{
					APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.AlwaysIEC);
					if (con == null)
						return null;
					Version configVersion = CANConfigVersionManager.GetConfigVersion(
							CANHelper.GetCanOpenManagerDevice(con.GetDeviceObject()));
					// The passed connector replaces the stored one, so later handlers that use
					// _conn.ConnectorId refer to it.
					_conn = con;
					try
					{
						//general options
						IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
						if (param != null)
						{
							// Booleans are stored as upper-case text, e.g. checked becomes "TRUE",
							// which matches the case-insensitive comparison LoadParameter uses
							// when reading them back.
							param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value =
								_ckbCreateAllSDO.Checked.ToString().ToUpperInvariant();
							param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value =
								_ckbOptionalDevice.Checked.ToString().ToUpperInvariant();
							param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value =
								_ckkNoInit.Checked.ToString().ToUpperInvariant();
						}

						//node guarding
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
						{
							param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
							if (param != null)
							{
								// Guard time and lifetime factor are written whatever the checkbox
								// says; the checkbox only decides whether the parameter is
								// downloaded.
								param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value =
									_numGuardTime.Value.ToString();
								param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value =
									_numLifeTimeFactor.Value.ToString();

								//set downloadflag
								if (configVersion >= new Version(3, 5, 1, 0)
									&& param is IParameter4)
								{
									(param as IParameter4).SetDownload(_ckbEnableNodeguard.Checked);
								}
							}
						}

						//producer heartbeat
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
						{
							param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
							//set downloadflag
							if (configVersion >= new Version(3, 5, 1, 0)
								&& param != null && param is IParameter4)
							{
								(param as IParameter4).SetDownload(_ckbEnableHeartbeatGeneration.Checked);
							}
						}

						//emergency
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
						{
							param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
							if (param != null)
							{
								param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value =
								_ckbEnableEmergency.Checked.ToString().ToUpperInvariant();
							}
							// The emergency text is stored only while the text box carries no
							// validation error, wrapped in single quotes that LoadParameter strips
							// again.
							if (errorProvider1.GetError(_tbEmergency) == ""
								&& _conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
							{
								_conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID).Value = "'" + _tbEmergency.Text + "'";
							}
						}

						//get the NodeID
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
						{
							param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
							if (param != null)
							{
								// The node ID is read again from the connector so the COB-ID check
								// and the XML offsets below use its current value.
								_uiNodeID = Convert.ToUInt32(param.Value);
							}
						}

						// Here the helper is called with false and the connector passed in;
						// ReloadCustomParameter first calls it with true on a read-only connector
						// and with false only when that call returns true.
						CobIDHelper.CheckAndChangeCobIds(_uiNodeID, false, _ckbEnableEmergency.Checked, _conn);

						APEnvironment.LanguageModelMgr.GetConverterFromIEC();

						// Takes the first UserDefinedBus element whose inner XML mentions
						// canNodeID and, inside it, the first child whose name contains
						// DeviceList. That child's namespace prefix, with a colon appended when
						// not empty, is put before every element name searched below; if nothing
						// matches, deviceListNode stays null.
						XmlNodeList xmlNodeList = dtmParameterXml.GetElementsByTagName("UserDefinedBus");
						XmlNode deviceListNode = null;
						String prefix = String.Empty;
						if (xmlNodeList != null && xmlNodeList.Count >= 1)
						{
							foreach (XmlNode userBusNode in xmlNodeList)
							{
								if (userBusNode.InnerXml.Contains("canNodeID"))
								{
									foreach (XmlNode xmlNode in userBusNode.ChildNodes)
									{
										if (xmlNode.Name.Contains("DeviceList"))
										{
											prefix = xmlNode.GetPrefixOfNamespace(xmlNode.NamespaceURI);
											if (prefix != String.Empty) prefix += ":";
											deviceListNode = xmlNode;
											break;
										}
									}
									break;
								}
							}
						}

						// Node guarding attributes are only updated when both the element and the
						// attribute already exist; nothing is created for them.
						if (_bNodeguardingSupported)
						{
							//node guarding
							XmlNode guardTime = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, prefix + "GuardTime");
							if (guardTime != null)
							{
								XmlAttribute attribute = guardTime.Attributes["guardTime"];
								if (attribute != null)
									attribute.Value = _numGuardTime.Value.ToString();
							}
							XmlNode lifeTimeFactor = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, prefix + "LifeTimeFactor");
							if (lifeTimeFactor != null)
							{
								XmlAttribute attribute = lifeTimeFactor.Attributes["lifeTimeFactor"];
								if (attribute != null)
									attribute.Value = _numLifeTimeFactor.Value.ToString();
							}
						}
						if (_bEmcySupported)
						{
							//emergency
							XmlNode node = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, prefix + "CobIdEMCY");
							if (node != null)
							{
								foreach (XmlNode child in node)
								{
									if (child.Name == prefix + "COBId")
									{
										// Text containing NODE in any case marks a node-dependent
										// COB-ID: dependsOnNodeId is set to 1, offset holds the
										// value computed from the text, and the stored COB-ID is
										// that offset plus the node ID. If CalcCobID yields 128
										// for node 5, offset becomes "128" and the data value
										// "133".
										if (_tbEmergency.Text.ToUpperInvariant().Contains("NODE"))
										{
											XmlAttribute depOnNodeIdAttribute = child.Attributes["dependsOnNodeId"];
											if (depOnNodeIdAttribute != null)
												depOnNodeIdAttribute.Value = "1";
											else
											{
												XmlAttribute attribute = dtmParameterXml.CreateAttribute("dependsOnNodeId");
												attribute.Value = "1";
												child.Attributes.Append(attribute);
											}
											uint cobID = CobIDHelper.CalcCobID(_tbEmergency.Text);
											depOnNodeIdAttribute = child.Attributes["offset"];
											if (depOnNodeIdAttribute != null)
												depOnNodeIdAttribute.Value = cobID.ToString();
											else
											{
												XmlAttribute attribute = dtmParameterXml.CreateAttribute("offset");
												attribute.Value = cobID.ToString();
												child.Attributes.Append(attribute);
											}
											cobID += _uiNodeID;
											CANopenCreateDevDescFactory.SetDataObjectValue(child, prefix, cobID.ToString());
										}
										else
										{
											// A fixed COB-ID drops both node-dependency
											// attributes, so only the absolute value computed from
											// the text remains.
											XmlAttribute depOnNodeIdAttribute = child.Attributes["dependsOnNodeId"];
											if (depOnNodeIdAttribute != null)
												child.Attributes.Remove(depOnNodeIdAttribute);
											depOnNodeIdAttribute = child.Attributes["offset"];
											if (depOnNodeIdAttribute != null)
												child.Attributes.Remove(depOnNodeIdAttribute);
											uint cobID = CobIDHelper.CalcCobID(_tbEmergency.Text);
											CANopenCreateDevDescFactory.SetDataObjectValue(child, prefix, cobID.ToString());
										}
									}
								}
							}
						}
						if (_bHeartBeatProducingSupported)
						{
							//heartbeat
							XmlNode node = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, prefix + "ProducerHeartbeatTime");
							if (node != null)
							{
								// Like node guarding, the producer time is only written into an
								// attribute that already exists.
								XmlAttribute attribute = node.Attributes["producerHeartbeatTime"];
								if (attribute != null)
									attribute.Value = _numHeartbeatProducerTime.Value.ToString();
							}
						}

						// The caller gets the modified input document, not a copy.
						return dtmParameterXml;
					}
					catch
					{
						// Any failure while writing parameters or XML is reported once and yields
						// null; connector values written before the failure stay written.
						APEnvironment.Engine.MessageService.Error(Strings.ErrorSavingParams);
						return null;
					}
				}
				finally
				{
					// Runs on every path inside the changed branch, including the early return and
					// errors, so a failed save is not repeated until the next edit sets the flag
					// again.
					_bChanged = false;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies connector parameters into the widgets in an order that matters: support flags are
		/// read first, because the node guarding, emergency and heartbeat enable states below
		/// combine stored values with them. Returns at once when no connector is set. Read errors
		/// are reported through the message service and leave the affected widget as it was.
		/// </summary>
		private void LoadParameter()
		{
			if (_conn == null)
				return;

			AccessRight access = AccessRight.ReadWrite;
			TypeClass tc;
			// One converter parses all integer literals below, so IEC literals such as 16#64 are
			// accepted as well as plain decimals.
			IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			object value;
			String str;

			//load node id
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
			{
				str = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
				if (str != null && str != "")
				{
					try
					{
						conv.GetInteger(str, out value, out tc);
						_uiNodeID = Convert.ToUInt32(value);
					}
					catch
					{
						// A node ID that cannot be parsed falls back to 1 and is reported.
						_uiNodeID = 1;
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}

			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
				if (param != null)
				{
					str = param.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
					if (str != null && str != "")
					{
						// A flag is true only when the text equals "TRUE" ignoring case; an empty
						// or missing value leaves both the flag and the controls in their previous
						// state.
						_bNodeguardingSupported = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						if (_bNodeguardingSupported)
						{
							_ckbEnableNodeguard.Enabled = true;
							_numLifeTimeFactor.Enabled = true;
							_numGuardTime.Enabled = true;
						}
						else
						{
							_ckbEnableNodeguard.Enabled = false;
							_numLifeTimeFactor.Enabled = false;
							_numGuardTime.Enabled = false;
						}
					}

					str = param.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
					if (str != null && str != "")
					{
						_bEmcySupported = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						if (_bEmcySupported)
						{
							_ckbEnableEmergency.Enabled = true;
							_tbEmergency.Enabled = true;
						}
						else
						{
							_ckbEnableEmergency.Enabled = false;
							_tbEmergency.Enabled = false;
						}
					}

					str = param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
					if (str != null && str != "")
					{
						_bHeartBeatProducingSupported = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						if (_bHeartBeatProducingSupported)
						{
							_ckbEnableHeartbeatGeneration.Enabled = true;
							_numHeartbeatProducerTime.Enabled = true;
						}
						else
						{
							_ckbEnableHeartbeatGeneration.Enabled = false;
							_numHeartbeatProducerTime.Enabled = false;
						}
					}
					str = param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value;
					if (str != null && str != "")
					{
						_bHeartBeatConsumingSupported = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						if (_bHeartBeatConsumingSupported)
						{
							_btHeartbeatProperties.Enabled = true;
						}
						else
						{
							_btHeartbeatProperties.Enabled = false;
						}
					}
				}
			}

			//general options
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
				if (param != null)
				{
					try
					{
						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value;
						if (str != null && str != "")
						{
							// The general option flags map one to one onto checkboxes; the
							// reset-node flag also enables the subindex combo box only while it is
							// checked.
							_ckbWriteDXF.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						}

						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value;
						if (str != null && str != "")
						{
							_ckbCreateAllSDO.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						}

						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
						if (str != null && str != "")
						{
							_ckbOptionalDevice.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						}

						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
						if (str != null && str != "")
						{
							_ckkNoInit.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						}

						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
						if (str != null && str != "")
						{
							_ckbResetNode.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
							if (_ckbResetNode.Checked)
								_cbResetSubIndex.Enabled = true;
							else
								_cbResetSubIndex.Enabled = false;
						}

						// The default value, not the current one, decides whether reset node is
						// offered at all, and that result is kept in _bResetNodeSupported.
						str = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].DefaultValue;
						if (str != null && str != "")
						{
							_ckbResetNode.Enabled = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
							_bResetNodeSupported = _ckbResetNode.Enabled;
						}
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}

			// Access is reset so that a missing node guarding parameter counts as read-write
			// below.
			access = AccessRight.ReadWrite;
			//load node guarding
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
				if (param != null)
				{
					// A read-only parameter only disables the node guard group after its values
					// have been loaded into the boxes.
					access = param.GetAccessRight(false);
					try
					{
						str = param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
						if (str != null && str != "")
						{
							conv.GetInteger(str, out value, out tc);
							// A value outside the box range makes the Value setter throw, which
							// the catch reports; e.g. a lifetime factor of 300 exceeds the maximum
							// of 255 set by ReloadCustomParameter.
							_numGuardTime.Value = (decimal)(Convert.ToUInt32(value));
						}

						str = param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
						if (str != null && str != "")
						{
							conv.GetInteger(str, out value, out tc);
							_numLifeTimeFactor.Value = (decimal)(Convert.ToUInt16(value));
						}
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}

			// Node guarding counts as enabled when either value is non-zero and the device
			// supports it; e.g. guard time 100 with lifetime factor 0 still checks the box. During
			// a reload the CheckedChanged handler is suppressed, so these values are not replaced
			// by defaults.
			if ((_numLifeTimeFactor.Value != 0 || _numGuardTime.Value != 0) && _bNodeguardingSupported)
			{
				_ckbEnableNodeguard.Checked = true;
				_numLifeTimeFactor.Enabled = true;
				_numGuardTime.Enabled = true;
			}
			else
			{
				_ckbEnableNodeguard.Checked = false;
				_numLifeTimeFactor.Enabled = false;
				_numGuardTime.Enabled = false;
			}

			if (access == AccessRight.Read)
			{
				_bNodeguardingReadWrite = false;
				_grNodeGuard.Enabled = false;
			}

			//load emergency
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
				if (param != null)
				{
					try
					{
						str = param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
						if (str != null && str != "")
						{
							_ckbEnableEmergency.Checked = str.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
						}
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			// The emergency text box is enabled only when emergency is both checked and supported;
			// a read-only COB-ID parameter below can still disable it.
			if (_ckbEnableEmergency.Checked && _bEmcySupported)
			{
				_tbEmergency.Enabled = true;
			}
			else
			{
				_tbEmergency.Enabled = false;
			}

			//load emc id
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
				if (param.GetAccessRight(false) == AccessRight.Read)
				{
					_bEmcyReadWrite = false;
					_tbEmergency.Enabled = false;
				}

				str = param.Value;
				if (str != null && str != "")
				{
					// Quotes are removed and a 0x prefix is rewritten to the IEC 16# form, e.g.
					// '0x80+NODEID' is shown as 16#80+NODEID.
					str = str.Replace("'", "");
					str = str.ToUpperInvariant();
					if (str.Contains("0X"))
					{
						str = str.Replace("0X", "16#");
					}
					_tbEmergency.Text = str;
				}
			}

			//load producer heartbeat
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
			{
				str = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value;
				if (str != null && str != "")
				{
					try
					{
						conv.GetInteger(str, out value, out tc);
						_numHeartbeatProducerTime.Value = (decimal)(Convert.ToUInt32(value));
					}
					catch
					{
						// An unreadable producer time becomes 0, which leaves heartbeat generation
						// unchecked below.
						_numHeartbeatProducerTime.Value = 0;
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			if (_numHeartbeatProducerTime.Value != 0 && _bHeartBeatProducingSupported)
			{
				_ckbEnableHeartbeatGeneration.Checked = true;
				_numHeartbeatProducerTime.Enabled = true;
			}
			else
			{
				_ckbEnableHeartbeatGeneration.Checked = false;
				_numHeartbeatProducerTime.Enabled = false;
			}

			// load consumer heartbeat
			_heartbeatConsumer.Clear();
			// Consumer parameters are probed at IDs 16 apart, starting at the first consumer ID,
			// until one is missing, so a gap ends the scan. A consumer counts as enabled when its
			// heartbeat time is non-zero.
			for (int i = 0; _conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16); i++)
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
				if (param != null)
				{
					try
					{
						HeartbeatProperties properties = new HeartbeatProperties();
						str = param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
						if (str != null && str != "")
						{
							conv.GetInteger(str, out value, out tc);
							properties.usNodeID = Convert.ToUInt16(value);
						}
						str = param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
						if (str != null && str != "")
						{
							conv.GetInteger(str, out value, out tc);
							properties.usHeartbeatTime = Convert.ToUInt16(value);
						}
						if (properties.usHeartbeatTime != 0)
							properties.bEnabled = true;

						_heartbeatConsumer.Add(properties);
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}

			// Auto config is offered only for EDS files with modules; when no parameter is stored
			// yet it defaults to checked.
			if (_edsHelper != null && _edsHelper.HasModules())
			{
				_cbAutoConfig.Visible = true;
				_cbAutoConfig.Enabled = true;
				if (_conn.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
				{
					str = _conn.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value;
					if (str != null && str != "")
					{
						_cbAutoConfig.Checked = conv.GetBoolean(str);
					}
				}
				else
				{
					_cbAutoConfig.Checked = true;
				}
			}
			else
			{
				_cbAutoConfig.Visible = false;
			}

			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
			{
				IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
				if (param != null)
				{
					access = param.GetAccessRight(false);
					if (access == AccessRight.ReadWrite)
					{
						_ckbSyncProducer.Enabled = true;
					}
					else
					{
						_ckbSyncProducer.Enabled = false;
					}

					// A missing or unparsable sync COB-ID leaves syncID at 0, which shows the
					// producer box unchecked.
					uint syncID = 0;
					try
					{
						conv.GetInteger(param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out value, out tc);
						syncID = Convert.ToUInt32(value);
					}
					catch { }
					// Bit 30 of the sync COB-ID carries the producer state: 16#40000080 checks the
					// box, 16#80 leaves it clear.
					if ((syncID & 0x40000000u) != 0)
						_ckbSyncProducer.Checked = true;
					else
						_ckbSyncProducer.Checked = false;
				}
			}
			else
			{
				_ckbSyncProducer.Enabled = false;
				_ckbSyncProducer.Visible = false;
			}
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKVENDORDID))
			{
				// The identity check boxes mirror each parameter's Download flag, not its value,
				// matching the handlers that call SetDownload.
				_ckbVendor.Checked = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKVENDORDID).Download;
			}
			else
			{
				_ckbVendor.Enabled = false;
			}
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER))
			{
				_ckbProductNumber.Checked = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER).Download;
			}
			else
			{
				_ckbProductNumber.Enabled = false;
			}
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER))
			{
				_ckbRevisionNumber.Checked = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER).Download;
			}
			else
			{
				_ckbRevisionNumber.Enabled = false;
			}

			// Lists every subindex from 1 to 254 that the EDS file defines for object 0x1011,
			// labelled with the resource prefix and a three-digit number, so the sorted combo box
			// keeps numeric order (002 before 010). The stored subindex is selected when listed,
			// otherwise the first entry; when no subindex exists both reset controls are disabled,
			// overriding the flag state read above.
			if (_edsHelper != null && _edsHelper.EDSFile != null)
			{
				bool hasResetNode = false;
				_cbResetSubIndex.Items.Clear();
				int selectedItem = -1;
				bool itemSet = false;

				if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
				{
					int.TryParse(_conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX).Value, out selectedItem);
				}
				for (int i = 1; i < 255; ++i)
				{
					if (_edsHelper.EDSFile.HasObject(0x1011, i))
					{
						hasResetNode = true;
						int index = _cbResetSubIndex.Items.Add(Strings.CheckboxResetSubIndex + i.ToString("000"));
						if (selectedItem == i)
						{
							_cbResetSubIndex.SelectedIndex = index;
							itemSet = true;
						}
					}
				}
				if (!itemSet && hasResetNode)
					_cbResetSubIndex.SelectedIndex = 0;

				_ckbResetNode.Enabled = hasResetNode;
				_cbResetSubIndex.Enabled = hasResetNode;
			}

			//settings
			UpdateHeartbeatNodeguarding();

			// The expert flag is applied last; an unparsable value yields false.
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
			{
				string stExpert = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS).Value;
				if (!string.IsNullOrEmpty(stExpert))
				{
					bool expert;
					bool.TryParse(stExpert, out expert);
					_ckbExpert.Checked = expert;
				}
			}
		}

		/// <summary>
		/// Ranges are set before LoadParameter, since assigning a NumericUpDown Value outside its
		/// range throws. COB IDs are then checked on a read-only connector, and only if that
		/// returns true is the check repeated on a modifiable connector and the change reported.
		/// </summary>
		public void ReloadCustomParameter()
		{
			_bChanged = false;

			_numGuardTime.Minimum = 0;
			_numGuardTime.Maximum = UInt16.MaxValue;
			_numGuardTime.Increment = 10;
			_numLifeTimeFactor.Minimum = 0;
			_numLifeTimeFactor.Maximum = Byte.MaxValue;
			_numLifeTimeFactor.Increment = 1;
			_numHeartbeatProducerTime.Minimum = 0;
			_numHeartbeatProducerTime.Maximum = UInt16.MaxValue;
			_numHeartbeatProducerTime.Increment = 10;
			// Suppresses handler side effects while widgets are filled; cleared again at the end
			// of this method.
			_bReloadActive = true;

			LoadParameter();

			// Tell the device to check the COB Ids to separate them
			IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, false);
			if (CobIDHelper.CheckAndChangeCobIds(_uiNodeID, true, _ckbEnableEmergency.Checked, conn))
			{
				conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					CobIDHelper.CheckAndChangeCobIds(_uiNodeID, false, _ckbEnableEmergency.Checked, conn);
					// Marks the project changed because the COB-ID adjustment altered the
					// connector, even though the user edited nothing.
					SetProjectChange(this, new EventArgs());
				}
			}
			// Visibility is recomputed after loading, since the expert flag may have changed.
			ShowExpertSettings();
			_bReloadActive = false;
		}

		public UserControl GetControl()
		{
			return this;
		}

		public event FdtAdditionalControlIsModifed IsModified;

		#endregion

		/// <summary>
		/// Central change hook, also wired directly in the designer to controls that need no
		/// further action; it sets _bChanged so the next SaveCustomParameter writes, and notifies
		/// any IsModified subscriber.
		/// </summary>
		private void SetProjectChange(object sender, EventArgs e)
		{
			_bChanged = true;
			if (IsModified != null)
			{
				IsModified(this, new EventArgs());
			}
		}

		/// <summary>
		/// Keeps node guarding and heartbeat exclusive in the UI: enabled node guarding disables
		/// the heartbeat group, while an enabled producer or any enabled consumer disables the node
		/// guard group. With neither active both groups are enabled, except that a read-only node
		/// guarding parameter keeps its group disabled.
		/// </summary>
		private void UpdateHeartbeatNodeguarding()
		{
			bool bHeartbeat = true;
			bool bNodeguarding = true;

			if (_ckbEnableNodeguard.Checked)		//if node guarding is enabled, heartbeat can't be configured
			{
				bNodeguarding = false;
			}
			else
			{
				if (_ckbEnableHeartbeatGeneration.Checked)	//if heartbeat generation is enabled, node guarding could be disabled
				{
					bHeartbeat = false;
				}

				foreach (HeartbeatProperties props in _heartbeatConsumer)
				{
					if (props.bEnabled)		//if a consumer is enabled, node guarding could be disabled
					{
						bHeartbeat = false;
						break;
					}
				}
			}
			_grHeartBeat.Enabled = bNodeguarding;
			if (_bNodeguardingReadWrite)
			{
				_grNodeGuard.Enabled = bHeartbeat;
			}
			else
			{
				_grNodeGuard.Enabled = false;
			}
		}

		/// <summary>
		/// Validates the emergency text by computing a COB-ID for node 1; success marks a change,
		/// while failure or an exception shows the error icon. During a reload nothing is validated
		/// and any error is cleared, and SaveCustomParameter reads this error state to decide
		/// whether to store the text.
		/// </summary>
		private void TextBoxes_TextChanged(object sender, EventArgs e)
		{
			bool bErrorFound = false;
			if (!_bReloadActive)
			{
				try
				{
					uint iCobID;
					if (COBIDFormulaParser.CalculateCOBID(1, _tbEmergency.Text, out iCobID))
					{
						SetProjectChange(sender, e);
					}
					else
					{
						bErrorFound = true;
					}
				}
				catch
				{
					bErrorFound = true;
				}
			}
			if (bErrorFound)
				errorProvider1.SetError(_tbEmergency, Strings.Error_Value);
			else
				errorProvider1.SetError(_tbEmergency, null);
		}

		/// <summary>
		/// The text box follows the checkbox only while the COB-ID parameter is writable.
		/// </summary>
		private void _ckbEnableEmergency_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				if (_ckbEnableEmergency.Checked && _bEmcyReadWrite)
				{
					_tbEmergency.Enabled = true;
				}
				else
				{
					_tbEmergency.Enabled = false;
				}
				SetProjectChange(sender, e);
			}
		}

		/// <summary>
		/// Enabling with zero values fills defaults, taken from the EDS defaults of objects 0x100D
		/// and 0x100C when available, otherwise from the constants; a parse result of 0 also falls
		/// back. Disabling zeroes both values, which LoadParameter later reads as disabled.
		/// </summary>
		private void _ckbEnableNodeguard_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				int lifeTimeFactor = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;
				int guardTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;
				if (_ckbEnableNodeguard.Checked)
				{
					_numLifeTimeFactor.Enabled = true;
					_numGuardTime.Enabled = true;
					if (_numLifeTimeFactor.Value == 0)
					{
						int value = lifeTimeFactor;
						// take default from eds file
						if (_edsHelper != null && _edsHelper.EDSFile != null)
						{
							// A default containing 0x is parsed as hex, so "0x64" gives 100, while
							// "64" gives 64.
							string defValue = _edsHelper.EDSFile.GetDefaultValue(0x100D, -1).ToLowerInvariant();
							if (defValue.Contains("0x"))
							{
								Int32.TryParse(defValue.Replace("0x", ""), 
									NumberStyles.AllowHexSpecifier, null, out value);
							}
							else
							{
								Int32.TryParse(defValue, out value);
							}
							// if eds value not avaliable use default of configuration
							if (value == 0) value = lifeTimeFactor;
						}
						_numLifeTimeFactor.Value = value;
					}
					if (_numGuardTime.Value == 0)
					{
						int value = guardTime;
						// take default from eds file
						if (_edsHelper != null && _edsHelper.EDSFile != null)
						{
							string defValue = _edsHelper.EDSFile.GetDefaultValue(0x100C, -1).ToLowerInvariant();
							if (defValue.Contains("0x"))
							{
								Int32.TryParse(defValue.Replace("0x", ""),
									NumberStyles.AllowHexSpecifier, null, out value);
							}
							else
							{
								Int32.TryParse(defValue, out value);
							}
							// if eds value not avaliable use default of configuration
							if (value == 0)
								value = guardTime;
						}
						// Setting Value fires ValueChanged, which for guard time also writes the
						// modifiable connector; the lifetime factor box only marks a change.
						_numGuardTime.Value = value;
					}
				}
				else
				{
					_numLifeTimeFactor.Value = 0;
					_numGuardTime.Value = 0;
					_numLifeTimeFactor.Enabled = false;
					_numGuardTime.Enabled = false;
				}
				// Exclusivity with heartbeat is updated before the change is reported.
				UpdateHeartbeatNodeguarding();
				SetProjectChange(sender, e);
			}
		}

		/// <summary>
		/// Enabling with a zero producer time picks a default: 10, or the EDS default of object
		/// 0x1017, then the manager's heartbeat time parameter when present, then rounded to a
		/// multiple of the bus task step and clamped to the box range. Disabling sets 0.
		/// </summary>
		private void _ckbEnableHeartbeatGeneration_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				if (_ckbEnableHeartbeatGeneration.Checked)
				{
					_numHeartbeatProducerTime.Enabled = true;
					if (_numHeartbeatProducerTime.Value == 0)
					{
						int value = 10;
						// take default from eds file
						if (_edsHelper != null && _edsHelper.EDSFile != null)
						{
							string defValue = _edsHelper.EDSFile.GetDefaultValue(0x1017, -1).ToLowerInvariant();
							if (defValue.Contains("0x"))
							{
								Int32.TryParse(defValue.Replace("0x", ""),
									NumberStyles.AllowHexSpecifier, null, out value);
							}
							else
							{
								Int32.TryParse(defValue, out value);
							}
							// if eds value not avaliable use default of configuration
							if (value == 0)
								value = 10;
						}
						IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(
							_connEditorFrame.GetAssociatedDeviceObject(false));
						if (manager != null)
						{
							IConnector mngrConn = CANHelper.GetCANManagerConnector(manager);
							if (mngrConn != null && mngrConn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
							{
								IParameter param = mngrConn.HostParameterSet.
									GetParameter(CANConstants.CAN_HEARRTBEATTIME);
								if (!String.IsNullOrEmpty(param.Value))
									Int32.TryParse(param.Value, out value);
							}
							// The bus task cycle time divided by 1000 is the rounding step, with
							// half rounding up: with step 10, 25 becomes (25+5)/10*10 = 30 and 24
							// becomes 20.
							long cycleTime = CANHelper.GetBusTaskCycleTime(
								manager) / 1000;
							if (cycleTime != 0 && value % cycleTime != 0)
								value = (int)(((value + cycleTime / 2) / cycleTime) * cycleTime);
						}
						try
						{
							// Clamping keeps the Value setter from throwing; e.g. 70000 becomes
							// 65535.
							if (value < _numHeartbeatProducerTime.Minimum)
							{
								_numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Minimum;
							}
							else if (value > _numHeartbeatProducerTime.Maximum)
							{
								_numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Maximum;
							}
							else
							{
								_numHeartbeatProducerTime.Value = value;
							}
						}
						catch { }
					}
				}
				else
				{
					// Setting 0 fires ValueChanged, which writes 0 into the connector.
					_numHeartbeatProducerTime.Value = 0;
					_numHeartbeatProducerTime.Enabled = false;
				}
				SetProjectChange(sender, e);
				UpdateHeartbeatNodeguarding();
			}
		}

		/// <summary>
		/// Writes the producer time into the modifiable connector at once instead of waiting for
		/// SaveCustomParameter, then reruns the bus check. The change is flagged only when a
		/// modifiable connector could be obtained.
		/// </summary>
		private void _numHeartbeatProducerTime_ValueChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
					{
						conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value =
							_numHeartbeatProducerTime.Value.ToString();
					}
					SetProjectChange(sender, e);
				}
				_check.CheckData();
			}
		}

		/// <summary>
		/// Same pattern for guard time; the lifetime factor reaches the connector only in
		/// SaveCustomParameter.
		/// </summary>
		private void _numGuardTime_ValueChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
					{
						conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING)
							.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value =
							_numGuardTime.Value.ToString();
					}
					SetProjectChange(sender, e);
				}
				_check.CheckData();
			}
		}

		/// <summary>
		/// Stores the auto config flag as upper-case text, creating a BOOL parameter with no access
		/// rights when it is missing; visibility is refreshed even during a reload.
		/// </summary>
		private void _cbAutoConfig_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn == null)
					return;

				if (conn.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
				{
					conn.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value
						= _cbAutoConfig.Checked.ToString().ToUpperInvariant();
				}
				else
				{
					IParameter param = conn.HostParameterSet.AddParameter(CANConstants.CAN_PDO_AUTOCONFIG,
						"PDO_Autoconfig", AccessRight.None, AccessRight.None,
						ChannelType.None, "std:BOOL");
					if (param != null)
						param.Value = _cbAutoConfig.Checked.ToString().ToUpperInvariant();
				}
				SetProjectChange(sender, e);
			}
			ShowExpertSettings();
		}

		/// <summary>
		/// Gathers the manager's heartbeat settings for display, shows the consumer dialog, and
		/// then writes the consumer list back as parameters whether or not OK was pressed.
		/// </summary>
		private void _btHeartbeatProperties_Click(object sender, EventArgs e)
		{
			bool bHeartbeatProduce = false;
			ushort nodeID = 0;
			ushort producerFactor = 0;
			ushort freq = 0;
			int producerTimeMs = 0;

			IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(
				_connEditorFrame.GetAssociatedDeviceObject(false));
			if (manager != null)
			{
				IConnector conn = CANHelper.GetCANManagerConnector(manager);
				if (conn != null)
				{
					if (conn.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
					{
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
						if (!String.IsNullOrEmpty(param.Value))
							Boolean.TryParse(param.Value, out bHeartbeatProduce);
					}
					if (conn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
					{
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
						if (!String.IsNullOrEmpty(param.Value))
							UInt16.TryParse(param.Value, out nodeID);
					}
					if (conn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
					{
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
						if (!String.IsNullOrEmpty(param.Value))
							UInt16.TryParse(param.Value, out freq);
					}
					if (conn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
					{
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
						if (!String.IsNullOrEmpty(param.Value))
							UInt16.TryParse(param.Value, out producerFactor);
					}
				}
				long cycleTime = CANHelper.GetBusTaskCycleTime(manager as IDeviceObject2) / 1000;
				// Producer time is the manager's heartbeat time scaled by the ratio in percent,
				// then rounded to the step: time 100 with ratio 150 gives 150, and with a step of
				// 20 that becomes (150+10)/20*20 = 160.
				producerTimeMs = freq * producerFactor / 100;
				if (cycleTime != 0 && producerTimeMs % cycleTime != 0)
					producerTimeMs = (int)(((producerTimeMs + cycleTime / 2) / cycleTime) * cycleTime);
			}

			using (HeartbeatPropertiesForm form = new HeartbeatPropertiesForm())
			{
				// When the manager does not produce heartbeats, node ID 0 and time 0 are passed
				// instead.
				form.SetFormData(_heartbeatConsumer, (bHeartbeatProduce ? nodeID : 0), (bHeartbeatProduce ? producerTimeMs : 0));
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					_heartbeatConsumer = form.GetFormData();
					SetProjectChange(sender, e);
				}
			}
			UpdateHeartbeatNodeguarding();

			//save consumer parameters
			IConnector connToModify = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
			if (connToModify != null)
			{
				IParameterSet2 set = null;
				IStringTable table = null;
				
				try
				{
					set = (IParameterSet2)connToModify.HostParameterSet;
					table = set.StringTable;
				}
				catch {}
				
				IParameterSection2 sectionCan = null;
				IParameterSection2 sectionHeart = null;
				IParameterSection2 sectionHeartCons = null;

				// Makes sure the section path CAN-Parameter, Heartbeating, Heartbeat-Consuming
				// exists so missing consumer parameters can be created under it.
				sectionCan = GetOrCreateSection(set, null, "CAN-Parameter");
				if (sectionCan != null)
				{
					sectionHeart = GetOrCreateSection(set, sectionCan, "Heartbeating");
					if (sectionHeart != null)
					{
						sectionHeartCons = GetOrCreateSection(set, sectionHeart, "Heartbeat-Consuming");
					}
				}

				// Consumer i maps to the first consumer ID plus 16*i, matching the scan in
				// LoadParameter; existing parameters are updated and missing ones are created only
				// when the section exists.
				for (int i = 0; i < _heartbeatConsumer.Count; i++)
				{
					HeartbeatProperties props = (HeartbeatProperties)_heartbeatConsumer[i];
					IParameter param = null;
					if (connToModify.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16))
					{
						param = connToModify.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
					}
					else if (sectionHeartCons != null)
					{
						IStringRef unitName = table.CreateStringRef("", "", "");
						IStringRef name = table.CreateStringRef("", "", "Heartbeat-Consuming" + i.ToString());
						param = set.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16, name, unitName,
							AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT,
							sectionHeartCons);
					}
					if (param != null)
					{
						UInt32 nodeId = props.usNodeID;
						// A disabled consumer is stored with node ID 0 but keeps its heartbeat
						// time.
						if (!props.bEnabled)
							nodeId = 0;
						param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = nodeId.ToString();
						param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = props.usHeartbeatTime.ToString();
					}
				}
			}
			_check.CheckData();
			_bReloadActive = false;
		}

		/// <summary>
		/// Expert mode shows the configuration groups and, when an EDS file exists, the SDO channel
		/// button plus auto config for modular devices; non-expert mode hides everything except the
		/// optional device box. Write DXF and create-all-SDO stay hidden in both modes. The method
		/// ends by reapplying heartbeat and node guarding exclusivity, because the group enabled
		/// states are not set here.
		/// </summary>
		private void ShowExpertSettings()
		{
			if (_ckbExpert.Checked)
			{
				_grEmergency.Visible			        = true;
				_grHeartBeat.Visible			        = true;
				_grNodeGuard.Visible			        = true;
				_grCheckStartup.Visible                 = true;
				if (_edsHelper != null)
				{
					_ckbCreateAllSDO.Visible            = false;
					_btSDOChannelProperties.Visible     = true;
					if (_edsHelper.HasModules())
					{
						_cbAutoConfig.Visible = true;
					}
				}
				else
				{
					_ckbCreateAllSDO.Visible            = false;
					_btSDOChannelProperties.Visible     = false;
					_cbAutoConfig.Visible               = false;
				}
				_ckbOptionalDevice.Visible              = true;
				_ckbResetNode.Visible                   = true;
				_cbResetSubIndex.Visible                = true;
				// The subindex combo box follows the reset checkbox whenever it becomes visible.
				_cbResetSubIndex.Enabled                = _ckbResetNode.Checked;
				_ckbWriteDXF.Visible                    = false;
				_ckkNoInit.Visible                      = true;
			}
			else
			{
				_grEmergency.Visible					= false;
				_grHeartBeat.Visible					= false;
				_grNodeGuard.Visible					= false;
				_grCheckStartup.Visible                 = false;
				_ckbCreateAllSDO.Visible                = false;
				_ckbOptionalDevice.Visible              = true;
				_ckbResetNode.Visible                   = false;
				_cbResetSubIndex.Visible                = false;
				_ckbWriteDXF.Visible                    = false;
				_ckkNoInit.Visible                      = false;
				_btSDOChannelProperties.Visible         = false;
				_cbAutoConfig.Visible                   = false;
			}
			UpdateHeartbeatNodeguarding();
		}

		/// <summary>
		/// Stores the expert flag as bool.ToString text such as "True", which LoadParameter reads
		/// back with bool.TryParse; a newly created parameter is excluded from download.
		/// </summary>
		private void _ckbExpert_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter param = null;
					if (conn.HostParameterSet.
							Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
					{
						param = conn.HostParameterSet.
								GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
					}
					else
					{
						param = conn.HostParameterSet.
							AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS,
							CANConstants.CAN_PARAMETER_EXPERTSETTINGS,
							AccessRight.None, AccessRight.None, ChannelType.None,
							"std:BOOL")
							as IParameter4;
						if (param != null && param is IParameter4)
						{
							(param as IParameter4).SetDownload(false);
						}
					}
					if (param != null)
						param.Value = _ckbExpert.Checked.ToString();
					SetProjectChange(sender, e);
				}
			}
			ShowExpertSettings();
		}

		/// <summary>
		/// Sets or clears bit 30 of the sync COB-ID and writes it back as an IEC UDINT literal.
		/// When the producer is turned on and the manager's sync enable value is FALSE, the
		/// manager's sync consumer flag is set, either through an open manager editor, which is
		/// then reloaded, or by checking out the manager object and handing it back.
		/// </summary>
		private void _ckbSyncProducer_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				// The flag is set before the connector lookup, so a change is recorded even when
				// no modifiable connector exists and the method returns early.
				_bChanged = true;
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn == null)
					return;
				if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
				{
					IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
					if (param != null)
					{
						IConverterToIEC toIECConv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.AlwaysIEC);
						IConverterFromIEC fromIECConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
						object value;
						TypeClass typeClass;
						uint syncID = 0;
						try
						{
							fromIECConv.GetInteger(param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out value, out typeClass);
							syncID = Convert.ToUInt32(value);
						}
						catch { }
						// Other bits are kept: 16#80 becomes 16#40000080 when checked and returns
						// to 16#80 when cleared.
						if (_ckbSyncProducer.Checked)
							syncID |= 0x40000000u;
						else
							syncID &= ~0x40000000u;
						param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = toIECConv.GetInteger(syncID, TypeClass.UDInt);
					}
				}

				_check.CheckData();
				SetProjectChange(sender, e);

				IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(conn.GetDeviceObject());
				if (manager != null)
				{
					IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
					bool bSlavesOpen = false;
					IDeviceEditorFrame editorSlaves = null;
					IDeviceObject slavesManager = null;
					// Finds an open editor for the manager object by GUID; an editor that is not a
					// device editor frame counts as no editor.
					foreach (IEditor ed in editors)
					{
						if (ed.ObjectGuid == manager.MetaObject.ObjectGuid)
						{
							editorSlaves = ed as IDeviceEditorFrame;
							if (editorSlaves == null)
								break;
							bSlavesOpen = true;
							break;
						}
					}
					string mgrConsEnable = String.Empty;
					bool mgrConsumer = false;
					if (!bSlavesOpen)
					{
						if (_ckbSyncProducer.Checked == true)
						{
							IMetaObject obj = null;
							IObjectManager objMgr = APEnvironment.ObjectMgr;
							try
							{
								obj = objMgr.GetObjectToModify(manager.MetaObject);
								slavesManager = CANHelper.GetDeviceObject(obj);
								if (slavesManager != null)
								{
									IConnector mngrConn = CANHelper.GetCANManagerConnector(slavesManager);
									if (mngrConn != null)
									{
										if (mngrConn.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
										{
											mgrConsEnable = mngrConn.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value;
											if (!String.IsNullOrEmpty(mgrConsEnable))
											{
												// mgrConsumer becomes true only when the value
												// equals FALSE ignoring case; any other non-empty
												// text leaves it false.
												mgrConsumer = (string.Compare(mgrConsEnable, "FALSE",
													StringComparison.OrdinalIgnoreCase) != 0) ? false : true;
											}
										}
										if (mgrConsumer && mngrConn.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
										{
											mngrConn.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value = Boolean.TrueString;
										}
									}
								}
							}
							catch { }
							finally
							{
								// The checked-out object is handed back to the object manager in
								// finally, even when the update above threw.
								if (obj != null && obj.IsToModify)
									objMgr.SetObject(obj, true, null);
							}
						}
					}
					else
					{
						slavesManager = editorSlaves.GetDeviceObject(true);
						IConnector mngrConn = CANHelper.GetCANManagerConnector(slavesManager);
						if (mngrConn != null)
						{
							if (mngrConn.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
							{
								mgrConsEnable = mngrConn.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value;
								if (!String.IsNullOrEmpty(mgrConsEnable))
								{
									mgrConsumer = (string.Compare(mgrConsEnable, "FALSE",
										StringComparison.OrdinalIgnoreCase) != 0) ? false : true;
								}
							}
							if (mgrConsumer && mngrConn.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
							{
								if (_ckbSyncProducer.Checked == true)
								{
									mngrConn.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value = Boolean.TrueString;
								}
								// The open manager editor is reloaded so it shows the connector's
								// current state.
								editorSlaves.Editor.Reload();
							}
							mgrConsumer = false;
						}
					}
				}
			}
		}

		private void _ckbCreateAllSDO_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (!_bReloadActive)
				{
					Cursor.Current = Cursors.WaitCursor;
					ObjectDictionary objects = null;
					IDeviceObject manager = _connEditorFrame.GetAssociatedDeviceObject(true);
					if (manager == null)
						return;
					SDOHelper sdoHelper = new SDOHelper(manager, true, true, false, _edsHelper);
					object value;
					TypeClass type;
					object defValue;
					TypeClass defType;
					IConverterFromIEC fromIECConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

					//do all
					if (_ckbCreateAllSDO.Checked)
					{
						HashSet<UInt32> allIndices = new HashSet<uint>();
						HashSet<string> checkNeedles = new HashSet<string>();
						if (_edsHelper != null)
						{
							objects = _edsHelper.CreateObjectDirectory();
						}
						if (objects == null)
						{
							return;
						}
						foreach (ODObject odObj in sdoHelper.SDOList)
						{
							if (odObj.uiIndex >= 0x2000u)
							{
								// Keys join index and subindex as text, e.g. index 8192 with
								// subindex 3 gives "8192_3".
								checkNeedles.Add(odObj.uiIndex + "_" + odObj.usSubIndex);
								allIndices.Add(odObj.uiIndex);
							}
						}
						foreach (System.Collections.ArrayList list in objects.ObjectList)
						{
							bool bFirst = false;
							bool bIndexUsed = false;
							foreach (ODObject odObj in list)
							{
								// Each EDS list is left at its first entry below 0x2000.
								if (odObj.uiIndex < 0x2000u)
									break;
								if (!bFirst)
								{
									// Whether an index is already in use is taken once per list
									// from its first entry; only then are single subindex keys
									// compared.
									bIndexUsed = allIndices.Contains(odObj.uiIndex);
									bFirst = true;
								}
								if (odObj.bIsWritable && odObj.uiBitSize > 0 && odObj.uiBitSize <= 32
									&& !String.IsNullOrEmpty(odObj.sValue))
								{
									bool bFound = false;
									if (bIndexUsed)
									{
										bFound = checkNeedles.Contains(odObj.uiIndex + "_" + odObj.usSubIndex);
									}
									if (!bFound)
									{
										// Bit size is rounded up to whole bytes: 12 bits become
										// 16, 1 bit becomes 8.
										odObj.uiBitSize = ((odObj.uiBitSize + 7) / 8) * 8;
										odObj.eSDOType = SDOType.SDO_DOWNLOAD;
										sdoHelper.SDOList.Add(odObj);
									}
								}
							}
						}
					}
					//save only changed
					else
					{
						bool bWriteAllObjects = false;
						Version configVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(manager));
						List<ODObject> newList = new List<ODObject>();
						if (configVersion == new Version(3, 5, 0, 0))
						{
							foreach (ODObject odObj in sdoHelper.SDOList)
							{
								if (odObj.eSDOType == SDOType.SDO_DOWNLOAD)
								{
									bWriteAllObjects = true;
									break;
								}
							}
						}
						else
							bWriteAllObjects = true;
						int shiftLine = 0;
						// Removing download entries shifts the later entries up, so each SIGNAL
						// jump line is reduced by the number removed so far; e.g. after two
						// removals a jump line of 7 becomes 5.
						if (bWriteAllObjects)
						{
							foreach (ODObject odObj in sdoHelper.SDOList)
							{
								if (odObj.eSDOType == SDOType.SDO_DOWNLOAD)
								{
									shiftLine--;
								}
								else
								{
									if (odObj.eSDOType == SDOType.SIGNAL && odObj.uiJumpLine != 0)
										odObj.uiJumpLine = (uint)(odObj.uiJumpLine + shiftLine);
									newList.Add(odObj);
								}
							}
						}
						else // All Objects, which has been manual added
						{
							if (objects == null)
							{
								if (_edsHelper != null)
								{
									objects = _edsHelper.CreateObjectDirectory();
								}
							}
							if (objects == null)
							{
								return;
							}
							foreach (ODObject odObj in sdoHelper.SDOList)
							{
								if (odObj.eSDOType != SDOType.SIGNAL)
								{
									newList.Add(odObj);
									continue;
								}
								System.Collections.ArrayList list = objects.GetObject((int)odObj.uiIndex);
								if (list != null)
								{
									// check for subindex
									foreach (ODObject subOdObj in list)
									{
										if (subOdObj.usSubIndex == odObj.usSubIndex)
										{
											// Equal default and value text drops the entry without
											// parsing; otherwise both are parsed as IEC literals
											// and compared as Int32, float or UInt32 according to
											// the EDS type, and a parse failure keeps the entry.
											// Entries without a matching EDS index or subindex are
											// not kept.
											if (subOdObj.sDefault == odObj.sValue)
											{
												// same value, skip object
												break;
											}
											try
											{
												fromIECConv.GetLiteralValue(subOdObj.sDefault, out defValue, out defType);
												fromIECConv.GetLiteralValue(odObj.sValue, out value, out type);
												if (subOdObj.IsSignedType)
												{
													Int32 v1 = Convert.ToInt32(defValue);
													Int32 v2 = Convert.ToInt32(value);
													if (v1 != v2)
														newList.Add(odObj);
												}
												else if (subOdObj.eDataType == TypeClass.Real)
												{
													float v1 = Convert.ToSingle(defValue);
													float v2 = Convert.ToSingle(value);
													if (v1 != v2)
														newList.Add(odObj);
												}
												else
												{
													UInt32 v1 = Convert.ToUInt32(defValue);
													UInt32 v2 = Convert.ToUInt32(value);
													if (v1 != v2)
														newList.Add(odObj);
												}
												break;
											}
											catch
											{
												newList.Add(odObj);
												break;
											}
										}
									}
								}
							}
						}
						sdoHelper.SDOList = newList;
					}
					// Runs for both branches, so the configuration is always rewritten from the
					// resulting list.
					sdoHelper.SaveSDOToConfig();
					SetProjectChange(sender, e);
				}
			}
			catch { }
			finally
			{
				if (!_bReloadActive)
				{
					Cursor.Current = Cursors.Arrow;
				}
			}
		}

		/// <summary>
		/// The three identity check handlers only switch the Download flag of their parameter and
		/// leave its value untouched.
		/// </summary>
		private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter4 param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKVENDORDID) as IParameter4;
					if (param != null)
					{
						param.SetDownload(_ckbVendor.Checked);
					}
					SetProjectChange(sender, e);
				}
			}
		}

		private void _ckbProductNumber_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter4 param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER)	as IParameter4;
					if (param != null)
					{
						param.SetDownload(_ckbProductNumber.Checked);
					}
					SetProjectChange(sender, e);
				}
			}
		}

		private void _ckbRevisionNumber_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter4 param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER)	as IParameter4;
					if (param != null)
					{
						param.SetDownload(_ckbRevisionNumber.Checked);
					}
					SetProjectChange(sender, e);
				}
			}
		}

		/// <summary>
		/// Stores the selected subindex, creating a USINT parameter under CAN-Parameter when none
		/// exists. The number is read from the item text after the resource prefix, so prefix plus
		/// 002 stores "2", and an unparsable remainder stores 0.
		/// </summary>
		private void _cbResetIndex_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter param = null;
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
					{
						param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
					}
					else
					{
						IParameterSet2 set = null;
						IStringTable table = null;
						try
						{
							set = (IParameterSet2)conn.HostParameterSet;
							table = set.StringTable;
						}
						catch { }

						IParameterSection2 sectionCan = null;
						sectionCan = GetOrCreateSection(set, null, "CAN-Parameter");
						if (sectionCan != null)
						{
							IStringRef unitName = table.CreateStringRef("", "", "SubIndex for reset node");
							IStringRef name = table.CreateStringRef("", "", "ResetSubIndex");
							try
							{
								param = set.AddParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX, name, unitName,
									AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:USINT",
									sectionCan);
							}
							catch { }
						}
					}
					if (param != null)
					{
						string subIndex = _cbResetSubIndex.SelectedItem as string;
						if (subIndex != null)
						{
							int value;
							int.TryParse(subIndex.Substring(Strings.CheckboxResetSubIndex.Length), out value);
							param.Value = value.ToString();
						}
					}
					SetProjectChange(sender, e);
				}
			}
		}

		private void _ckbResetNode_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				SetProjectChange(sender, e);
			}

			// The combo box follows the checkbox even during reload, while the change flag is
			// raised only outside it.
			_cbResetSubIndex.Enabled = _ckbResetNode.Checked;
		}

		#region SectionCreation

		/// <summary>
		/// Returns the first section whose name matches exactly, or null when none does.
		/// </summary>
		private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
		{
			foreach (IParameterSection2 section in sections)
			{
				if (section.Name == stName)
					return section;
			}
			return null;
		}

		/// <summary>
		/// Searches top-level sections when subsection is null and the subsections of subsection
		/// otherwise, creating the section at that level when missing. Creating needs a string
		/// table; without one a missing section yields null.
		/// </summary>
		private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
		{
			//look through all top level sections
			IParameterSection2 ret;
			IParameterSection2 [] allSections;
			if (subsection == null)
				allSections = param.GetTopLevelSections();
			else
				allSections = subsection.SubSections;
			// look in the sections for the wanted name
			ret = FindSection(allSections, stName);

			//not found, create new one
			if ((ret == null) && (param.StringTable != null))
			{
				IStringTable table = param.StringTable;
				if (subsection == null)
				{
					ret = param.AddParameterSection(table.CreateStringRef("", "", stName),
						table.CreateStringRef("", "", ""), -1);
				}
				else
				{
					ret = subsection.AddSubSection(table.CreateStringRef("", "", stName),
						table.CreateStringRef("", "", ""), -1);
				}
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// Builds the dialog list with entry 0 as the fixed read-only channel 1 for this node, then
		/// channel i+1 for each EDS access right entry from index 1 whose right is not 0 or 5,
		/// filled from the saved byte array. After the dialog the list is trimmed and written back
		/// as a byte array of node IDs, with its length in a separate parameter, or both parameters
		/// are removed when no extra channel remains.
		/// </summary>
		private void _btSDOChannelProperties_Click(object sender, EventArgs e)
		{
			if (_edsHelper == null)
				return;
			using (SDOChannelForm form = new SDOChannelForm())
			{
				List<SDOChannelProperties> listSDOChannel = new List<SDOChannelProperties>();
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, false);

				ICanEdsFile3 eds = (_edsHelper.EDSFile as ICanEdsFile3);
				IConverterFromIEC fromIECConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				int length = 0;
				bool paramFound = false;
				bool setValues = false;
				IParameterSection2 section = null;

				// add SDO Server element to list
				SDOChannelProperties properties = new SDOChannelProperties();
				properties.bEnabled = true;
				properties.bReadOnly = true;
				properties.byChannel = 1;
				properties.usNodeID = (UInt16)_uiNodeID;
				listSDOChannel.Add(properties);

				if (eds != null && conn != null)
				{
					// get allowed channels
					List<int> allowed = eds.GetSDOServerChannelAccessRights();
					byte[] saved = null;
					// get channel config
					if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) &&
						conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
					{
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
						if (param != null)
						{
							// The length parameter gives the byte count, and byte i-1 holds the
							// node ID of channel i+1; with saved bytes {0, 12}, channel 3 gets
							// node 12 and is enabled while channel 2 stays disabled.
							fromIECConv.GetInteger(param.Value, out object value, out TypeClass typeClass);
							length = Convert.ToInt32(value);
							paramFound = true;
						}
						if (paramFound)
						{
							param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							if (param != null)
							{
								saved = ConvertHelper.ConvertStringToArray(param.Value, length);
							}
						}
					}

					// build list which should be shown in dialog
					// show channels which are read/write
					// set second dialog list
					if (paramFound && saved != null)
					{
						for (int i = 1; i < allowed.Count; i++)
						{
							// not readable channel
							// show if enabled
							if (allowed[i] == 0 || allowed[i] == 5)
							{
								// A hidden channel with a saved non-zero node ID sets setValues,
								// which forces the config to be rewritten even if the dialog is
								// cancelled.
								if (i <= saved.Length && saved[i - 1] != 0)
								{
									setValues = true;
								}
								continue;
							}

							properties = new SDOChannelProperties();
							properties.byChannel = (byte)(i + 1);
							properties.bReadOnly = false;
							if (i <= saved.Length)
							{
								properties.usNodeID = saved[i - 1];
							}
							else
							{
								properties.usNodeID = 0;
							}
							properties.bEnabled = (properties.usNodeID == 0) ? false : true;
							listSDOChannel.Add(properties);
						}
						// setValues is also raised when the saved array is at least as long as the
						// access right list.
						if (allowed.Count <= saved.Length)
						{
							setValues = true;
						}
					}
					else
					{
						// set second dialog list
						for (int i = 1; i < allowed.Count; i++)
						{
							if (allowed[i] == 0 || allowed[i] == 5)
								continue;
							properties = new SDOChannelProperties();
							properties.byChannel = (byte)(i + 1);
							properties.bReadOnly = false;
							properties.usNodeID = 0;
							properties.bEnabled = false;
							listSDOChannel.Add(properties);
						}
					}

				}
				IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(_connEditorFrame.GetAssociatedDeviceObject(false));
				List<byte> freeNodeIDs = _check.GetFreeNodeIDs(manager);
				SortedList doubleNodeIds = _check.DoubleNodeIdbyName;
				form.SetFormData(listSDOChannel, freeNodeIDs, doubleNodeIds);

				bool bDummy = false;
				// bDummy is only filled on OK; on cancel it stays false and the list built above
				// is written only when setValues forces it.
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					listSDOChannel = form.GetFormData(out bDummy);
				}
				if (bDummy || setValues)
				{
					// remove the disabled channel on the end of list
					int channelCount = 0;
					// Disabled entries at the end are dropped, then the server entry at position
					// 0, and the highest remaining channel number minus one becomes the array
					// length: channels 2 and 4 left give length 3. When no extra channel remains
					// the length becomes -1 and both parameters are removed.
					for (int i = listSDOChannel.Count - 1; i >= 0; i--)
					{
						if (listSDOChannel[i].bEnabled)
							break;
						else
							listSDOChannel.RemoveAt(i);
					}

					// remove SDO Server element from list
					listSDOChannel.RemoveAt(0);

					// determine count of channels
					foreach (SDOChannelProperties prop in listSDOChannel)
					{
						if (prop.byChannel > channelCount)
							channelCount = prop.byChannel;
					}
					// need position in array
					channelCount -= 1;

					conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
					if (conn != null)
					{
						if (channelCount > 0)
						{
							IParameter param = null;
							IParameterSet2 set = (conn.HostParameterSet as IParameterSet2);
							// parameter changed, remove old config
							if (channelCount != length)
							{
								if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
								{
									conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
								}
							}
							if (!conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
							{
								if (set != null && set.StringTable != null)
								{
									// New parameters go under the top-level CAN-Parameter section
									// when it exists, otherwise straight into the parameter set.
									foreach (IParameterSection sec in set.GetTopLevelSections())
									{
										if (string.Equals(sec.Name, "CAN-Parameter"))
										{
											section = sec as IParameterSection2;
											break;
										}
									}
									IStringRef unitName = set.StringTable.CreateStringRef("", "", "");
									IStringRef name = set.StringTable.CreateStringRef("", "", "SDOChannelConfigLength");
									if (section != null)
									{
										param = set.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, name, unitName,
										AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT",
										section);
									}
								}
								if (section == null)
								{
									param = conn.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, "SDOChannelConfigLength",
										AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT");
								}
							}
							else
							{
								param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
							}
							if (param != null)
							{
								param.Value = channelCount.ToString();
							}
							if (!conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
							{
								// E.g. a length of 3 gives the type std:ARRAY[0..2] OF USINT.
								string type = "std:ARRAY[0.." + (channelCount - 1).ToString()
									+ "] OF USINT";
								if (set != null && set.StringTable != null)
								{
									if (section == null)
									{
										foreach (IParameterSection sec in set.GetTopLevelSections())
										{
											if (string.Equals(sec.Name, "CAN-Parameter"))
											{
												section = sec as IParameterSection2;
												break;
											}
										}
									}
									IStringRef unitName = set.StringTable.CreateStringRef("", "", "");
									IStringRef name = set.StringTable.CreateStringRef("", "", "SDOChannelConfig");
									if (section != null)
									{
										param = set.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, name, unitName,
											AccessRight.Read, AccessRight.Read, ChannelType.None,
											type, section);
									}
								}
								if (section == null)
								{
									param = conn.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, "SDOChannelConfig",
										AccessRight.Read, AccessRight.Read, ChannelType.None, type);
								}
							}
							else
							{
								param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							}
							if (param != null)
							{
								byte[] configSettings = new byte[channelCount];
								int configPos = 0;
								// Position i holds channel i+2; configPos advances only when the
								// next list entry has that channel, so entries must be in
								// ascending channel order, and missing or disabled channels are
								// stored as 0.
								for (int i = 0; i < channelCount; i++)
								{
									if (configPos < listSDOChannel.Count && listSDOChannel[configPos].byChannel == i + 2)
									{
										configSettings[i] = listSDOChannel[configPos].bEnabled ?
											(byte)(listSDOChannel[configPos].usNodeID) : (byte)(0);
										configPos++;
									}
									else
									{
										configSettings[i] = 0;
									}
								}
								string str = ConvertHelper.ConvertArrayToString(configSettings);
								param.Value = str;
							}
						}
						else
						{
							if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
							{
								conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
							}
							if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
							{
								conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							}
						}
						SetProjectChange(sender, e);
						_check.CheckData();
					}
				}
			}
		}

		#region IFdtAdditionalControl3 Members

		/// <summary>
		/// Accepts a value from 1 to 127 as the node ID; anything else, including text that fails
		/// to convert, adds a warning to the message storage and leaves the node ID unchanged.
		/// </summary>
		public void SetCustomParameter(CustomParameterType paramType, string value)
		{
			bool trapped = false;
			try
			{
				UInt32 maxIDs = Convert.ToUInt32(value);
				if (maxIDs > 0 && maxIDs < 128)
				{
					_uiNodeID = maxIDs;
					trapped = true;
				}
			}
			catch {}
			if (!trapped)
			{
				CANbusMessage msg = new CANbusMessage(Strings.Error_Value, Severity.Warning);
				APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, msg);
			}
		}

		#endregion
	}
}
