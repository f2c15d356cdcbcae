/*
 * Scans the I/O modules attached below a controller and lets the user identify or nominate one of
 * the found devices, or import a description for it. A scan first looks for a scan factory guid on
 * the root device or in the target settings; if an external scanner gateway can be created from
 * it, that gateway does the work. Otherwise the scanner climbs the object tree to the device that
 * names a gateway, connects to it online and sends a tagged device-scan service. The reply arrives
 * in ScanCallback, which may resend the same request while the target reports more data, and fills
 * the shared Devices list while GetDevices pumps UI messages until the callback or a 20-second
 * watchdog sets _bFinished. Identify and nominate reuse the cached online device _dev and the
 * module instance from GetModuleInstance, and Disconnect releases that connection and clears the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceScan
{
	/// <summary>
	/// This class scans for devices at a target
	/// 
	/// Module Scanning Service:	 
	/// 
	/// Identification Tags:
	/// 
	/// - Module type ID (uint16)
	/// - Instance number (uint32)
	/// - Number of read parameters in nominate and identify commands
	/// 
	/// Tags to read module parameter (in nominate and identify commands):
	///  
	/// - Parameter ID (0: No Parameter)
	/// - Data length in bits
	/// - IEC type
	/// - Data
	///  
	/// Tags to read scan result:
	/// 
	/// - number of modules found
	/// 
	/// for each module:
	/// 
	/// - Module type ID (uint16)
	/// - Instance number (uint32)
	/// - Number of tags in this node
	/// 
	/// Tags to read module parameter:
	///  
	/// - Parameter ID (0: No Parameter)
	/// - Data length in bits
	/// - IEC type
	/// - Data
	///  
	/// </summary>		
	public class ScanDeviceFromTarget
	{
		/// <summary>
		/// Tag ids of the device-scan service: 0x0081 is the complex list tag that wraps the
		/// request and, in replies, each found module; the data tags under it carry the service
		/// result, a connector's device type, one parameter record, or the root device request.
		/// </summary>
		public const UInt32 TAG_DEVICESCAN_LIST = 0x0081;
        public const UInt32 TAG_SERVICE_RESULT = 0x0001;
		public const UInt32 TAG_DEVICESCAN_CONNECTOR = 0x0002;
		public const UInt32 TAG_DEVICESCAN_PARAMETER = 0x0003;
		public const UInt32 TAG_DEVICESCAN_ROOTDEVICE = 0x0004;

		/// <summary>
		/// Command group and command numbers passed to CreateService; a scan sends
		/// IOMGRSCANMODULES, and identify or nominate send IOMGRIDENTIFY or IOMGRNOMINATE.
		/// </summary>
		internal enum CommandGroup : ushort
		{
		    DEVICESCAN = 11
		}
		

		internal enum IOMgrCommands :ushort
		{
			IOMGRSCANMODULES = 1,
			IOMGRIDENTIFY = 2,
			IOMGRNOMINATE = 3,
			IOMGRUPLOADDESCRIPTION = 4
		}


        /// <summary>
        /// Owner token handed to SharedConnect and SharedDisconnect, so the release in Disconnect
        /// matches the connect made by GetDevices or IdentifyNominateDevice.
        /// </summary>
        private object _ConnectObject = new Object();
		/// <summary>
		/// Result list shared by the scan paths: scans clear and refill this same instance and
		/// ScanDevices returns it, so a caller holding the reference sees the newest result.
		/// </summary>
		public LList<ScannedDevice> Devices = new LList<ScannedDevice>();
		/// <summary>
		/// Shared instance; the cached online device, the device list and the factory all live on
		/// it.
		/// </summary>
		private static ScanDeviceFromTarget s_Instance = new ScanDeviceFromTarget();
		public static ScanDeviceFromTarget Instance
		{
			get { return s_Instance; }
		}

		private LanguageModel.ByteOrder _byteorder;
		/// <summary>
		/// Optional device-specific hook: when set it supplies device types for results without
		/// one, custom parameter conversions for device types it matches, a converter for uploads,
		/// and, if it also implements IScanResultProvider, the parsing of scan replies.
		/// </summary>
		private IDeviceScannerFactory _factory = null;
		public IDeviceScannerFactory Factory
		{
			get
			{
				return _factory;
			}
			set
			{
				_factory = value;
			}
		}
		/// <summary>
		/// Identification of the gateway-owning device found by a successful GetGatewayGuid;
		/// ScanDevices and IdentifyNominateDevice prefer it over the host or root device when
		/// looking up target settings.
		/// </summary>
		IDeviceIdentification _plcidentification = null;
		/// <summary>
		/// Online device created by the first scan or identify call and reused by later ones until
		/// Disconnect sets it back to null.
		/// </summary>
		private IOnlineDevice _dev = null;
		/// <summary>
		/// Climbs from rootDevice through parent objects until it meets a device whose
		/// communication settings name a gateway, and returns that device's object guid, which
		/// callers pass to OnlineMgr.GetOnlineDevice. If the parent chain runs out, the final
		/// parent guid, Guid.Empty, is returned; if rootDevice's stub is not a device type,
		/// Guid.Empty is returned directly. As side effects it records the code generator byte
		/// order and, on success, _plcidentification.
		/// </summary>
		internal Guid GetGatewayGuid(IDeviceObject rootDevice)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project != null)
            {
                Guid appGuid = project.ActiveApplication;

                LanguageModel.ICompileContext compilecontext = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
                if (compilecontext != null && compilecontext.Codegenerator != null)
                {
                    // Motorola (big-endian) byte order of the active application's code generator
                    // is recorded before the search; without a compile context the previous value
                    // is kept.
                    _byteorder = compilecontext.Codegenerator.MotorolaByteOrder ? LanguageModel.ByteOrder.ArrangeMotorolaByteOrder : LanguageModel.ByteOrder.NoArrangeMotorolaByteOrder;
                }
            }

			// search for the gateway
			Guid DeviceGuid = rootDevice.MetaObject.ObjectGuid;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(rootDevice.MetaObject.ProjectHandle,DeviceGuid);			
			if(typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				//continue searching for the gateway
				bool bFinished = false;
				do
				{
					IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(rootDevice.MetaObject.ProjectHandle,DeviceGuid);
					IDeviceObject deviceobj = null;
					if(metaobj.Object is IDeviceObject)
					{
						deviceobj = (IDeviceObject)metaobj.Object;
					}
					// An explicit connector is not a device itself; its owning device is tested
					// instead, and DeviceGuid switches to that device so a hit returns the
					// device's guid rather than the connector's.
					if(metaobj.Object is IExplicitConnector)
					{
						deviceobj = ((IConnector)(metaobj.Object as IExplicitConnector)).GetDeviceObject();
						if(deviceobj != null)
						{
							DeviceGuid = deviceobj.MetaObject.ObjectGuid;
						}
					}
					if((deviceobj != null)&&(deviceobj.CommunicationSettings.Gateway != Guid.Empty))
					{
						_plcidentification = deviceobj.DeviceIdentification;
						bFinished = true;
					}
					else
					{
						// No gateway at this level: move one level up; an object without parent
						// ends the search with DeviceGuid equal to Guid.Empty.
						DeviceGuid = metaobj.ParentObjectGuid;
						if(DeviceGuid == Guid.Empty)
						{
							bFinished = true;
						}
					}
				} while (!bFinished);
				if(bFinished)
				{
					return DeviceGuid;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Get Devices at the target
		/// </summary>
		/// <param name="rootDevice">root Device, that will be used to get the connection to the communication system</param>
		/// <param name="iType">node type of new device scanner node:
		/// <para>0: Module Bus Node</para>
		/// <para>1: Standard Bus Node</para>
		/// <para>2: Modules Node</para>
		/// <para>3: Device Node</para>
		/// </param>
		/// <returns>LList of devices</returns>
		public LList<ScannedDevice> ScanDevices(IDeviceObject rootDevice, int iType)
		{	
			// Called first also for its side effects: it sets the _plcidentification checked just
			// below, while its result is needed only on the online path.
			Guid gwGuid = GetGatewayGuid(rootDevice);
			IDeviceIdentification plcidentification = null;
			string stFactoryguid = string.Empty;
			if(_plcidentification != null)
			{
				plcidentification = _plcidentification;
			}
			else
			{
                // A scan-factory-guid attribute on the root device takes precedence; in that
                // branch plcidentification stays null and the target settings lookup below runs
                // only if the attribute value is empty.
                if (rootDevice.Attributes != null && rootDevice.Attributes["scan-factory-guid"] != null)
                {
                    String strValue = rootDevice.Attributes["scan-factory-guid"];
                    if (strValue != null)
                        stFactoryguid = strValue;
                }
                else
                {
				    // Otherwise the target settings belong to the first host device reachable
				    // through an IConnector3 connector, falling back to the root device itself.
				    IDeviceObject hostdevice = null;
				    foreach (IConnector connector in rootDevice.Connectors)
				    {
					    IConnector3 connector3 = connector as IConnector3;
					    if (connector3 != null)
					    {
						    hostdevice = connector3.GetHost();
						    if (hostdevice != null)
							    break;
					    }
				    }
				    if (hostdevice != null)
				    {
					    plcidentification = hostdevice.DeviceIdentification;
				    }
				    else
				    {
					    plcidentification = rootDevice.DeviceIdentification;
				    }
                }
			}
			// With no attribute value, the scan factory guid comes from the target settings of the
			// identification chosen above; an empty setting means the built-in online scan.
			if(stFactoryguid == string.Empty)
			{
				ITargetSettings localsettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(plcidentification);
				stFactoryguid = LocalTargetSettings.ScanFactoryGuid.GetStringValue(localsettings);
			}
			if(stFactoryguid != string.Empty)
			{
				// use user defined scan factory
				Guid guid = new Guid(stFactoryguid);
				IScannerGateway scannergateway = null;
				try
				{
					// If no scanner gateway can be created, control falls through to the online
					// scan below.
					scannergateway = APEnvironment.TryCreateScannerGateway(guid);
					if (scannergateway != null)
					{
						List<ScannerDeviceItem> devices = scannergateway.ScanForDevices(rootDevice);
						// Clearing happens only after ScanForDevices returned; if it throws, the
						// catch returns Devices still holding the previous scan's entries.
						Devices.Clear();
						foreach (ScannerDeviceItem dev in devices)
						{
							ScannedDevice scannedDevice = new ScannedDevice();
							scannedDevice.uiVendorId = (uint)dev.iVendorId;
							scannedDevice.uiProductID = (uint)dev.iProductID;
							scannedDevice.uiRevision = (uint)dev.iRevision;
							scannedDevice.iSlotnumber = dev.iSlotnumber;
							scannedDevice.DeviceType = dev.DeviceType;
							scannedDevice.DeviceID = dev.DeviceType;
							scannedDevice.ConverterType = dev.ConverterType;
							scannedDevice.AdditionalParams = dev.AdditionalParams;
							scannedDevice.iDeviceType = dev.iDeviceType;
							// Items without a device type ask _factory using device type, vendor,
							// product, revision and additional parameters; items still without a
							// type are not added.
							if (scannedDevice.DeviceType == string.Empty && _factory != null)
							{
								scannedDevice.DeviceType = _factory.GetDeviceType(scannedDevice.iDeviceType, (int)scannedDevice.uiVendorId, (int)scannedDevice.uiProductID, (int)scannedDevice.uiRevision, scannedDevice.AdditionalParams);
								scannedDevice.DeviceID = scannedDevice.DeviceType;
							}
							if (scannedDevice.DeviceType != string.Empty)
								Devices.Add(scannedDevice);
						}
						return Devices;
					}
				}
				catch
				{
					APEnvironment.MessageService.Error(strings.ErrorScanFactory, "ErrorScanFactory");
					return Devices;
				}
			}
			try
			{
				// Wait cursor only when the main frame exists; the finally restores the default
				// cursor on every exit from this block.
				if(APEnvironment.Engine.Frame != null)
					APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
				if(gwGuid != Guid.Empty)
				{
					// The online device is created only once; later scans reuse _dev until
					// Disconnect clears it.
					if(_dev == null)
						_dev=APEnvironment.OnlineMgr.GetOnlineDevice(gwGuid);
					if(_dev != null)
						GetDevices(_dev, rootDevice, iType);
				}
				else
				{
					APEnvironment.MessageService.Error(strings.No_Gateway, "No_Gateway");
				}
			}
			catch(DeviceNotConnectedException ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "DeviceNotConnectedException");
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			finally
			{
				if(APEnvironment.Engine.Frame != null)
					APEnvironment.FrameForm.Cursor = Cursors.Default;
			}
			return Devices;
		}

		/// <summary>
		/// get the module instance of the root device
		/// </summary>
		/// <param name="rootDevice">root device, whose module instance to identify</param>
		/// <param name="iModuleType">module type id of the root device</param>
		/// <returns>module instance</returns>
		internal ulong GetModuleInstance(IDeviceObject rootDevice, int iModuleType)
		{
			// bFinished marks that a device with a gateway, or the top of the parent chain, was
			// reached; only then is the module tree searched, otherwise 0 is returned.
			bool bFinished = false;
			ulong ulInstance = 0;
			IDeviceObject3 deviceobj = null;
			Guid DeviceGuid = rootDevice.MetaObject.ObjectGuid;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(rootDevice.MetaObject.ProjectHandle,DeviceGuid);			
			if(typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				//continue searching for the gateway
				do
				{
					IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(rootDevice.MetaObject.ProjectHandle,DeviceGuid);
					IDeviceObject dev = null;
					if(metaobj.Object is IDeviceObject)
					{
						dev = (IDeviceObject)metaobj.Object;
					}
					if(metaobj.Object is IExplicitConnector)
					{
						dev = ((IConnector)(metaobj.Object as IExplicitConnector)).GetDeviceObject();
						if(dev != null)
						{
							DeviceGuid = dev.MetaObject.ObjectGuid;
						}
					}
					if((dev != null)&&(dev.CommunicationSettings.Gateway != Guid.Empty))
					{
						bFinished = true;
						deviceobj = (IDeviceObject3)dev;
					}
					else
					{
						DeviceGuid = metaobj.ParentObjectGuid;
						if(DeviceGuid == Guid.Empty)
						{
							bFinished = true;
							deviceobj = (IDeviceObject3)dev;
						}
					}
				} while (!bFinished);				
			}
			if(bFinished)
			{
				// Depth-first walk of the module tree under the device found above. ulInstance
				// counts connectors of type iModuleType that come before rootDevice and are not
				// excluded from build, so the result is rootDevice's zero-based position among
				// them: with connectors A, B and C of that type in tree order and rootDevice at C,
				// A and B are counted and 2 is returned. If rootDevice is never met, the total
				// count is returned.
				IIoModuleIterator iterator = deviceobj.CreateModuleIterator();
				// levelcounter is the depth below the starting node; the walk ends once it climbs
				// back to depth 0.
				int levelcounter = 0;
				do
				{
					if(iterator.Current.IsConnector)
					{
						IIoModuleEditorHelper helper = iterator.Current.CreateEditorHelper();
						if(helper.GetConnector(false).ModuleType == iModuleType)
						{
							if(helper.ObjectGuid == rootDevice.MetaObject.ObjectGuid)
							{
								//finished
								return ulInstance;
							}
							else if(APEnvironment.LanguageModelMgr.IsExcludedFromBuild(iterator.Current.ProjectHandle,iterator.Current.ObjectGuid) == false)
							{
								ulInstance++;
							}
						}
						helper.Dispose();
					}
					// Descend first; otherwise move to the next sibling, climbing to parents until
					// one has a next sibling or the start level is reached.
					if(iterator.MoveToFirstChild())
					{
						levelcounter++;
						continue;
					}	
		
					while(!iterator.MoveToNextSibling() && levelcounter > 0)
					{
						iterator.MoveToParent();
						levelcounter--;
					}
	  
				} while ( levelcounter > 0 ); 
			}
			return ulInstance;
		}

		/// <summary>
		/// Reads one parameter value from a scan reply and formats it as text by its IEC type. A
		/// matching _factory may convert the value itself and return bConvert false to skip the
		/// default reading. Unknown types yield an empty string without reading, and a read
		/// exception is swallowed, leaving retString as it was.
		/// </summary>
		private string GetStringFromService(IServiceTagReader str, LanguageModel.TypeClass type, long lParameterID, ScannedDevice item)
		{
			string retString = string.Empty;
			bool bConvert = true;
			if (_factory != null && item != null && _factory.GetMatch(item.iDeviceType))
			{
				retString = _factory.ConvertStringFromParameter(item.iDeviceType, lParameterID, str, ref bConvert);
			}
			if (!bConvert)
				return retString;
			try
			{
				switch (type)
				{
					case LanguageModel.TypeClass.T_STRING:
						retString = str.ReadString(Encoding.ASCII);
						break;
					case LanguageModel.TypeClass.T_WSTRING:
						retString = str.ReadString(Encoding.Unicode);
						break;
					case LanguageModel.TypeClass.T_BOOL:
						// Any non-zero byte is TRUE.
						retString = (str.ReadByte() != 0) ? "TRUE" : "FALSE";
						break;
					case LanguageModel.TypeClass.T_BYTE:
					case LanguageModel.TypeClass.T_USINT:
					case LanguageModel.TypeClass.T_BITS8:
						retString = str.ReadByte().ToString();
						break;
					case LanguageModel.TypeClass.T_CHAR:
						// One byte taken as a character code, so values above 127 map into the
						// Latin-1 range of char.
						retString = ((char)str.ReadByte()).ToString();
						break;
					case LanguageModel.TypeClass.T_WORD:
					case LanguageModel.TypeClass.T_UINT:
						retString = str.ReadUShort().ToString();
						break;
					case LanguageModel.TypeClass.T_DWORD:
					case LanguageModel.TypeClass.T_UDINT:
						retString = str.ReadUInt().ToString();
						break;
					case LanguageModel.TypeClass.T_DINT:
						retString = str.ReadInt().ToString();
						break;
					case LanguageModel.TypeClass.T_INT:
						retString = str.ReadShort().ToString();
						break;
					case LanguageModel.TypeClass.T_LINT:
						retString = str.ReadLong().ToString();
						break;
					case LanguageModel.TypeClass.T_ULINT:
					case LanguageModel.TypeClass.T_LWORD:
						retString = str.ReadULong().ToString();
						break;
					default:
						break;
				}
			}
			catch { }
			return retString;
		}

		// Send Identify or nominate service
		private void WriteParameterToService(IDataNodeWriter tagParameter, DeviceScanAdditionalParameters param, ScannerDeviceItem item)
		{
			// Writes one parameter record into a TAG_DEVICESCAN_PARAMETER data tag: uint parameter
			// id, ushort length in bits, ushort IEC type, then the value, padded by the finally. A
			// record with a null value leaves the tag empty, so callers filter those out first.
			if (param.stValue == null)
				return;
			
			try
			{
				//parameterid
				tagParameter.Write((uint)param.lParameterID);
				// A matching factory may supply raw bytes; with bConvert false the bit length is
				// recomputed from them, e.g. 4 bytes give 32, and stored back into param.
				if (_factory != null && item != null && _factory.GetMatch(item.iDeviceType))
				{
					bool bConvert = true;
					byte[] data = _factory.ConvertParameterToData(item.iDeviceType, param, ref bConvert);
					if (!bConvert && data != null)
					{
						param.wLen =(ushort)(data.Length * 8);
						//datalength
						tagParameter.Write(param.wLen);
						//data type
						tagParameter.Write(param.wType);
						//data
						tagParameter.Write(data);
						return;
					}
				}
				// Strings count one byte more than their characters, e.g. "abc" gives (3 + 1) * 8
				// = 32 bits, stored back into param.wLen; other types keep the wLen from the scan
				// result.
				if (param.wType == (ushort)LanguageModel.TypeClass.T_STRING)
				{
					param.wLen = (ushort)((param.stValue.Length +1) * 8);
				}
				//datalength
				tagParameter.Write(param.wLen);
				//data type
				tagParameter.Write(param.wType);
				//data
				switch ((LanguageModel.TypeClass)(param.wType))
				{
					case LanguageModel.TypeClass.T_STRING:
						tagParameter.Write(param.stValue, Encoding.ASCII);
						break;
					case LanguageModel.TypeClass.T_WSTRING:
						tagParameter.Write(param.stValue, Encoding.Unicode);
						break;
					case LanguageModel.TypeClass.T_BOOL:
						bool bValue;
						// Boolean.TryParse accepts "true" or "false" in any case; otherwise only
						// "1" counts as true.
						if (!Boolean.TryParse(param.stValue, out bValue))
						{
							bValue = param.stValue == "1" ? true : false;
						}
						byte bBoolValue = (bValue) ? (byte)1 : (byte)0;
						tagParameter.Write(bBoolValue);
						break;
					case LanguageModel.TypeClass.T_BYTE:
					case LanguageModel.TypeClass.T_USINT:
					case LanguageModel.TypeClass.T_BITS8:
						// Parse failures are not reported: TryParse leaves 0 and 0 is sent; the
						// same holds for every numeric case below.
						byte value;
						Byte.TryParse(param.stValue, out value);
						tagParameter.Write(value);
						break;
					case LanguageModel.TypeClass.T_CHAR:
						char chValue;
						// Char.TryParse only succeeds for a one-character string, else '\0'; the
						// character is sent truncated to its low byte.
						Char.TryParse(param.stValue, out chValue);
						tagParameter.Write((byte)chValue);
						break;
					case LanguageModel.TypeClass.T_WORD:
					case LanguageModel.TypeClass.T_UINT:
						ushort usValue;
						UInt16.TryParse(param.stValue, out usValue);
						tagParameter.Write(usValue);
						break;
					case LanguageModel.TypeClass.T_DWORD:
					case LanguageModel.TypeClass.T_UDINT:
						uint uiValue;
						UInt32.TryParse(param.stValue, out uiValue);
						tagParameter.Write(uiValue);
						break;
					case LanguageModel.TypeClass.T_DINT:
						int iValue;
						Int32.TryParse(param.stValue, out iValue);
						tagParameter.Write(iValue);
						break;
					case LanguageModel.TypeClass.T_INT:
						short sValue;
						Int16.TryParse(param.stValue, out sValue);
						tagParameter.Write(sValue);
						break;
					case LanguageModel.TypeClass.T_LINT:
						long lValue;
						Int64.TryParse(param.stValue, out lValue);
						tagParameter.Write(lValue);
						break;
					case LanguageModel.TypeClass.T_ULINT:
					case LanguageModel.TypeClass.T_LWORD:
						ulong ulValue;
						UInt64.TryParse(param.stValue, out ulValue);
						tagParameter.Write(ulValue);
						break;
					default:
						break;
				}
			}
			finally
			{
				// Padding is added even when a write throws; the exception still leaves this
				// method.
				tagParameter.AlignWithFillByte(0x00);
			}
		}

		/// <summary>
		/// Releases the connection in _dev the way it was made: SharedDisconnect with the same
		/// owner token after a shared connect, plain Disconnect otherwise. The device list and _dev
		/// are reset only while the device is still connected; otherwise both are kept.
		/// </summary>
		internal void Disconnect()
		{
			if(_dev != null && _dev.IsConnected)
			{
				if (_bSharedConnect)
				{
					(_dev as IOnlineDevice3).SharedDisconnect(_ConnectObject);
					_bSharedConnect = false;
				}
				else
				{
					_dev.Disconnect();
				}
				Devices.Clear();
				_dev = null;
			}
		}

		/// <summary>
		/// scans the devices at the target and fills the device list
		/// </summary>			
		/// <param name="dev">online device of the gateway, which is connected to the target <see cref="GetGatewayGuid"/></param>
		/// <param name="rootDevice">root device, that will be used to get the connection to the communication system</param>
		/// <param name="iType">node type of new device scanner node:
		/// <para>0: Module Bus Node</para>
		/// <para>1: Standard Bus Node</para>
		/// <para>2: Modules Node</para>
		/// <para>3: Device Node</para>
		/// </param>
		private void GetDevices(IOnlineDevice dev, IDeviceObject rootDevice, int iType)
		{
            LanguageModel.ILanguageModelManager languageModelMgr = (LanguageModel.ILanguageModelManager)APEnvironment.LanguageModelMgr;
			languageModelMgr.GetConverterToIEC(true, true, LanguageModel.DisplayMode.DisplayClassIdentifier);
			Devices.Clear();
			// iType serves here as the module type for the instance count and is also sent as the
			// first field of the request.
			ulong instance = GetModuleInstance(rootDevice, iType);
            try
            {
                // A shared connect is requested whenever IOnlineDevice3 is supported, marked in
                // _bSharedConnect for Disconnect; a plain Connect follows only if the device is
                // still not connected.
                IOnlineDevice3 dev3 = dev as IOnlineDevice3;
                if (dev3 != null)
                {
                    dev3.SharedConnect(_ConnectObject);
                    _bSharedConnect = true;
                }
                if (!dev.IsConnected)
                    dev.Connect();
            }
            catch
            {
                throw;
            }
			if(dev.IsConnected)
			{
				ITaggedServiceWriter service = dev.CreateService((ushort)CommandGroup.DEVICESCAN,(ushort)IOMgrCommands.IOMGRSCANMODULES);
				IComplexNodeWriter complexnode = service.AddComplexTag(TAG_DEVICESCAN_LIST);
				// Root device request: ushort node type, uint instance, then a uint and a ushort
				// both holding TAG_SERVICE_RESULT (1), padded with zero bytes to the tag
				// alignment.
				IDataNodeWriter rootdevice = complexnode.AddDataTag(TAG_DEVICESCAN_ROOTDEVICE, ContentAlignment.Align40);
				rootdevice.Write((ushort)iType);
				rootdevice.Write((uint)instance);
				rootdevice.Write(TAG_SERVICE_RESULT);
				rootdevice.Write((ushort)TAG_SERVICE_RESULT);
				rootdevice.AlignWithFillByte(0x00);
				// Reset the completion flag and arm the 20 s watchdog before sending; the Tick
				// handler added here is removed after the wait so repeated scans do not stack
				// handlers.
				_bFinished = false;
				_watchdogTimer.Interval = 20000;
				_watchdogTimer.Tick += new EventHandler(watchdog_Tick);
				// Connectors collected over several more-data replies on the provider path start
				// empty for each scan.
				_scanConnectors.Clear();
				SendService(service);				
				// Blocking wait: the Forms timer only ticks while messages are pumped, so the loop
				// runs DoEvents every 10 ms until ScanCallback or watchdog_Tick sets _bFinished;
				// the never-signalled event only provides the 10 ms pause.
				System.Threading.EventWaitHandle dummyevent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
				while (!_bFinished)
				{
					System.Windows.Forms.Application.DoEvents();
					dummyevent.WaitOne(10, false);
				}
				_watchdogTimer.Stop();
				_watchdogTimer.Tick -= new EventHandler(watchdog_Tick);
			}
			else
			{
				throw new DeviceNotConnectedException("Not logged in to device");
			}
		}
		/// <summary>
		/// Fires when no reply arrived within the interval after the last SendService, ending the
		/// wait in GetDevices with whatever Devices holds.
		/// </summary>
		void watchdog_Tick(object sender, EventArgs e)
		{
			_bFinished = true;
		}

		void SendService(ITaggedServiceWriter service)
		{
			// The watchdog is restarted for each request, including resends after a more-data
			// warning; ScanCallback stops it again.
			_watchdogTimer.Start();
			IAsyncResult result = _dev.BeginExecuteService(service, this.ScanCallback, service);
			if (result.CompletedSynchronously)
			{
				// A synchronously completed result is handed to ScanCallback directly.
				ScanCallback(result);
			}			
		}

		/// <summary>
		/// _bFinished is written by ScanCallback and watchdog_Tick and polled by the wait loop in
		/// GetDevices; _bSharedConnect records how _dev was connected for Disconnect.
		/// </summary>
		private bool _bFinished = false;
		private bool _bSharedConnect = false;
		private System.Windows.Forms.Timer _watchdogTimer = new System.Windows.Forms.Timer();
		private List<IScanConnector> _scanConnectors = new List<IScanConnector>();
		

		/// <summary>
		/// Handles one scan reply: it stops the watchdog, ends the service call and parses the
		/// reply either through _factory as IScanResultProvider or directly from the tags. A
		/// more-data warning resends the same request, kept in AsyncState, and returns without
		/// setting _bFinished so the wait goes on; every other outcome, including a failed
		/// EndExecuteService or a parse exception, ends with _bFinished set.
		/// </summary>
		void ScanCallback(IAsyncResult result)
		{
			_watchdogTimer.Stop();
			IServiceReader reader = null;
			ITaggedServiceWriter service = result.AsyncState as ITaggedServiceWriter;
			try
			{
				reader = _dev.EndExecuteService(result);
			}
			catch
			{
			}
			if (reader != null)
			{
				try
				{
					if (_factory is IScanResultProvider)
					{
						IScanResultProvider provider = _factory as IScanResultProvider;
						ScanResultParser _parser = new ScanResultParser(reader);
                        UInt16 usError = 0;
						List<IScanConnector> list = _parser.ReadData(out usError);
                        // More data pending: keep this part and ask again; the accumulated list
                        // goes to ReadResult only once the last part arrives.
                        if (usError == (UInt16)GatewayErrors.Warning_More_Data_available)
                        {
                            _scanConnectors.AddRange(list);
                            SendService(service);
                            return;
                        }
						// On an error the message is shown and this part's connectors are dropped,
						// but earlier parts still go to ReadResult.
						if (usError != (UInt16)GatewayErrors.Ok)
						{
							ShowErrors(usError, strings.FunctionScan);
						}
                        else
                            _scanConnectors.AddRange(list);

						// Unlike the tag path below, provider results are added without a
						// device-type check.
						IList<ScannerDeviceItem> elreviadevices = provider.ReadResult(_scanConnectors);
						foreach (ScannerDeviceItem dev in elreviadevices)
						{
							ScannedDevice scannedDevice = new ScannedDevice();
							scannedDevice.uiVendorId = (uint)dev.iVendorId;
							scannedDevice.uiProductID = (uint)dev.iProductID;
							scannedDevice.uiRevision = (uint)dev.iRevision;
							scannedDevice.iSlotnumber = dev.iSlotnumber;
							scannedDevice.DeviceType = dev.DeviceType;
							scannedDevice.DeviceID = dev.DeviceType;
							scannedDevice.ConverterType = dev.ConverterType;
							scannedDevice.AdditionalParams = dev.AdditionalParams;
							scannedDevice.iDeviceType = dev.iDeviceType;
							Devices.Add(scannedDevice);
						}
						_bFinished = true;
						return;
					}
					else
					{
						//read response
						foreach (IServiceTagReader tagModule in reader)
						{
                            // A TAG_SERVICE_RESULT data tag with the more-data warning triggers a
                            // resend at once; devices from earlier list tags of this reply stay in
                            // Devices, later tags of this reply are skipped, and the next reply
                            // appends.
                            if (tagModule.IsDataTag)
                            {
                                if (tagModule.TagId == TAG_SERVICE_RESULT)
                                {
                                    if (tagModule.ReadUShort() == (ushort)GatewayErrors.Warning_More_Data_available)
                                    {
                                        SendService(service);
                                        return;
                                    }
                                }
								else if (tagModule.TagId == 0xFF7F)
                                {
                                    // The 0xFF7F data tag carries a gateway error code, shown via
                                    // ShowErrors.
                                    ShowErrors(tagModule.ReadUShort(), strings.FunctionScan);
                                }

                            }
							// Each complex list tag describes one module; its data tags are
							// decoded into a fresh ScannedDevice.
							if (!tagModule.IsDataTag && tagModule.TagId == TAG_DEVICESCAN_LIST)
							{
								ScannedDevice newDevice = new ScannedDevice();
								foreach (IServiceTagReader tagData in tagModule)
								{
									if (tagData.IsDataTag)
									{
										switch ((uint)tagData.TagId)
										{
											case TAG_DEVICESCAN_CONNECTOR:
												// Connector tag: the first ushort is the device
												// type, the second is read and ignored; DeviceType
												// is reset so parameter 4 or the factory can fill
												// it.
												newDevice.iDeviceType = (int)tagData.ReadUShort();
												newDevice.DeviceType = string.Empty;
												tagData.ReadUShort();
												break;
											case TAG_DEVICESCAN_PARAMETER:
												string sData = string.Empty;
												// Parameter record with the same layout
												// WriteParameterToService produces: uint id, ushort
												// bit length, ushort IEC type, value.
												UInt32 ulParameterID = tagData.ReadUInt();
												UInt16 usBitLength = tagData.ReadUShort();
												UInt16 usIECType = tagData.ReadUShort();
												sData = GetStringFromService(tagData, (LanguageModel.TypeClass)usIECType, ulParameterID,  newDevice);
												try
												{
													// Empty values are dropped. Ids 1 to 6 and 8 fill
													// fixed fields, and a value that does not parse sets
													// the field to 0; every other id, including 7 which
													// identify sends for the root connector flag, goes
													// to AdditionalParams with its length and type so it
													// can be sent back on identify or nominate.
													if (sData != null && sData != string.Empty)
													{
														switch (ulParameterID)
														{
															case 1:
																uint.TryParse(sData, out newDevice.uiVendorId);
																break;
															case 2:
																uint.TryParse(sData, out newDevice.uiProductID);
																break;
															case 3:
																uint.TryParse(sData, out newDevice.uiRevision);
																break;
															case 4:
																newDevice.DeviceType = sData;
																newDevice.DeviceID = sData;
																break;
															case 5:
																int.TryParse(sData, out newDevice.iSlotnumber);
																break;
															case 6:
																newDevice.ConverterType = sData;
																break;
															case 8:
																uint.TryParse(sData, out newDevice.uiModuleType);
																break;
															default:
																DeviceScanAdditionalParameters newParam = new DeviceScanAdditionalParameters();
																newParam.lParameterID =ulParameterID;
																newParam.wLen = usBitLength;
																newParam.wType = usIECType;
																newParam.stValue = sData;
																newDevice.AdditionalParams.Add(newParam);
																break;
														}
													}
												}
												catch { }
												break;
											default:
												break;
										}
									}
								}
								// As on the factory path, a missing type is resolved via _factory
								// and modules that still have none are not listed.
								if (newDevice.DeviceType == string.Empty && _factory != null)
								{
									newDevice.DeviceType = _factory.GetDeviceType(newDevice.iDeviceType, (int)newDevice.uiVendorId, (int)newDevice.uiProductID, (int)newDevice.uiRevision, newDevice.AdditionalParams);
									newDevice.DeviceID = newDevice.DeviceType;
								}
								if (newDevice.DeviceType != string.Empty)
									Devices.Add(newDevice);
							}
						}
					}
				}
				catch
				{
				}
			}
			_bFinished = true;
			return;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// identify nominate selected device
		/// </summary>
		/// <param name="bIdentify">true indentify, false nominate</param>
		/// <param name="Device">connected device</param>
		/// <param name="scandevice">selected device in scan result list</param>
		/// <param name="bChecked">true RootConnector is checked</param>
		/// <param name="iModuletype">current module type</param>
		public void IdentifyNominateDevice(bool bIdentify, IDeviceObject Device, ScannedDevice scandevice, bool bChecked, int iModuletype)
		{
			// Copies the scan result into a ScannerDeviceItem so both overloads share one
			// implementation; vendor, product and revision are cast from uint to int.
			ScannerDeviceItem newscandevice = new ScannerDeviceItem();
			newscandevice.iVendorId = (int)scandevice.uiVendorId;
			newscandevice.iProductID = (int)scandevice.uiProductID;
			newscandevice.iRevision = (int)scandevice.uiRevision;
			newscandevice.iSlotnumber = scandevice.iSlotnumber;
			newscandevice.DeviceType = scandevice.DeviceType;
			newscandevice.ConverterType = scandevice.ConverterType;
			newscandevice.AdditionalParams = scandevice.AdditionalParams;
			newscandevice.iDeviceType = scandevice.iDeviceType;
			IdentifyNominateDevice(bIdentify, Device, newscandevice, bChecked, iModuletype);
		}


		/// <summary>
		/// identify nominate selected device
		/// </summary>
		/// <param name="bIdentify">true indentify, false nominate</param>
		/// <param name="Device">connected device</param>
		/// <param name="scandevice">selected device in scan result list</param>
		/// <param name="bChecked">true RootConnector is checked</param>
		/// <param name="iModuletype">current module type</param>
		public void IdentifyNominateDevice(bool bIdentify, IDeviceObject Device, ScannerDeviceItem scandevice, bool bChecked, int iModuletype)
		{			
			// Sends identify (bIdentify true) or nominate for one scanned device. As in
			// ScanDevices, a scan factory from the target settings takes over when a scanner
			// gateway can be created, but the device attribute is not consulted here. Otherwise
			// the request goes to the cached online device; only DeviceNotConnectedException
			// becomes a message, other exceptions reach the caller.
			Guid gwGuid = GetGatewayGuid(Device);
			IDeviceIdentification plcidentification = null;
			string stFactoryguid = string.Empty;
			ITargetSettings localsettings;
			if(_plcidentification != null)
			{
				plcidentification = _plcidentification;
			}
			else
			{
				IDeviceObject hostdevice = null;
				foreach (IConnector connector in Device.Connectors)
				{
					IConnector3 connector3 = connector as IConnector3;
					if (connector3 != null)
					{
						hostdevice = connector3.GetHost();
						if (hostdevice != null)
							break;
					}
				}
				if (hostdevice != null)
				{
					plcidentification = hostdevice.DeviceIdentification;
				}
				else
				{
					plcidentification = Device.DeviceIdentification;
				}
			}


			// Without target settings the factory lookup is skipped; an exception from the scanner
			// gateway is swallowed and the online path is tried.
			localsettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(plcidentification);
			if(localsettings != null)
			{
				stFactoryguid = LocalTargetSettings.ScanFactoryGuid.GetStringValue(localsettings);
				if(stFactoryguid != string.Empty)
				{
					// use user defined scan factory
					Guid guid = new Guid(stFactoryguid);
					IScannerGateway scannergateway = null;
					try
					{
						scannergateway = APEnvironment.TryCreateScannerGateway(guid);
						if (scannergateway != null)
						{
							if (bIdentify)
							{
								scannergateway.IdentifyDevice(Device,scandevice,bChecked);
							}
							else
							{
								scannergateway.NominateDevice(Device,scandevice);
							}
							return;
						}
					}
					catch
					{}	
				}
			}

			try
			{
				if(gwGuid != Guid.Empty)
				{
					if(_dev == null)
						_dev=APEnvironment.OnlineMgr.GetOnlineDevice(gwGuid);
					if(_dev != null)
					{
						ulong instance = GetModuleInstance(Device, iModuletype);
						// Unlike GetDevices, connecting is attempted only when the device is not
						// already connected.
						if(!_dev.IsConnected)
                        {
                            IOnlineDevice3 dev3 = _dev as IOnlineDevice3;
                            if (dev3 != null)
                            {
                                dev3.SharedConnect(_ConnectObject);
                                _bSharedConnect = true;
                            }
                            if (!_dev.IsConnected)
                                _dev.Connect();
                        }
						if(_dev.IsConnected)
						{
							ushort ucommand;
							if(bIdentify)
							{
								ucommand = (ushort)IOMgrCommands.IOMGRIDENTIFY;
							}
							else
							{
								ucommand = (ushort)IOMgrCommands.IOMGRNOMINATE;
							}
							ITaggedServiceWriter service = _dev.CreateService((ushort)CommandGroup.DEVICESCAN,ucommand);
							IComplexNodeWriter complexnode = service.AddComplexTag(TAG_DEVICESCAN_LIST);
							// The root device tag has the same layout as in the scan request: module
							// type, then the instance number.
							IDataNodeWriter rootdevice = complexnode.AddDataTag(TAG_DEVICESCAN_ROOTDEVICE, ContentAlignment.Align40);
							rootdevice.Write((ushort)iModuletype);
							rootdevice.Write((uint)instance);
							//write number of response parameters
							uint ulNumParam = (uint)scandevice.AdditionalParams.Count;
							if(bIdentify)
								ulNumParam ++;
							rootdevice.Write(ulNumParam);
							rootdevice.AlignWithFillByte(0x00);

							foreach (DeviceScanAdditionalParameters param in scandevice.AdditionalParams)
							{
								// Records without a value or with id 0 are not sent.
								if (param.stValue != null && param.lParameterID != 0)
								{
									IDataNodeWriter parameter = complexnode.AddDataTag((uint)ScanDeviceFromTarget.TAG_DEVICESCAN_PARAMETER, ContentAlignment.Align40);
									WriteParameterToService(parameter,param,scandevice);
								}
							}
							
							if(bIdentify)
							{
								// Root connector flag as parameter id 7: bit length 1, type field
								// 0, and one byte 1 or 0 from bChecked.
								IDataNodeWriter parameter = complexnode.AddDataTag((uint)ScanDeviceFromTarget.TAG_DEVICESCAN_PARAMETER, ContentAlignment.Align40);
								parameter.Write(7);
								parameter.Write((ushort)1);
								parameter.Write((ushort)0);
								byte send = bChecked ? (byte)1 : (byte)0;
								parameter.Write(send);
								parameter.AlignWithFillByte(0x00);
							}
							//execute service
							IServiceReader Response = _dev.ExecuteService(service);
							try
							{
								//read response
								foreach (IServiceTagReader Tag in Response)
								{
									if(Tag.IsDataTag)
									{
										if(Tag.TagId == 0xFF7F)
                                        {
                                            ShowErrors(Tag.ReadUShort(), bIdentify ? strings.FunctionIdentify : strings.FunctionNominate);
                                        }                                            
									}
								}
							}
							catch
							{
							}
						}
						else
						{
							throw new DeviceNotConnectedException("Not logged in to device");
						}								
					}
				}
				else
				{
					APEnvironment.MessageService.Error(strings.No_Gateway, "No_Gateway");
				}
			}
			catch(DeviceNotConnectedException ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "DeviceNotConnectedException");
			}
			return;
		}





		/////////////////////////////////////////////////////////////////
		/// <summary>
		/// upload selected device description Converter
		/// </summary>
		/// <param name="rootDevice">connected device</param>
		/// <param name="scandevice">selected device in scan result list</param>
		public void UploadDeviceDescription(IDeviceObject rootDevice, ScannedDevice scandevice)
		{
			// Writes a temporary file and imports into the device repository each device
			// description a selected converter reads from it.
			ChunkedMemoryStream ms = new ChunkedMemoryStream();

			//temporary file that is used to import the device description
			string  FileNameHelper = System.IO.Path.GetTempFileName();

			AuthFileStream ffs = AuthFile.OpenWrite(FileNameHelper);
			if (ffs != null)
			{
				ffs.Write(ms.ToArray(), 0, (int)ms.Position);
				ffs.Close();
			}
            if (ms != null)
            {
                ms.Close();
            }

            IDeviceDescriptionConverterFactory factory = null;
            bool bFacFound = false;
            // An empty ConverterType with _factory set uses the factory's converter; any other
            // non-null ConverterType picks the first converter factory whose name contains it, so
            // an empty string without _factory matches the first factory listed. A null
            // ConverterType imports nothing.
            if (_factory != null && scandevice.ConverterType != null && scandevice.ConverterType == string.Empty)
            {
                factory = _factory.GetConverter();
                bFacFound = true;
            }
            else if (scandevice.ConverterType != null)
            {
                factory = APEnvironment.CreateDeviceDescriptionConverterFactories().FirstOrDefault(f => f.Name.Contains(scandevice.ConverterType));
                bFacFound = factory != null;
            }
            if (factory != null && bFacFound)
            {
                IDeviceDescriptionConverter converter = factory.Create();
                if (converter != null)
                {
                    AuthFileStream fs = null;
                    try
                    {
                        fs = AuthFile.OpenRead(FileNameHelper);
                        converter.Import(fs, FileNameHelper);
                        // Each description is copied into a stream holding exactly its written
                        // bytes and imported with the temporary file's folder as base directory;
                        // any failure ends the loop silently, and the read stream is closed in
                        // every case.
                        for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                        {
                            ChunkedMemoryStream ms1 = new ChunkedMemoryStream();
                            converter.GetDeviceDescription(i, ms1);
                            ChunkedMemoryStream ms2 = new ChunkedMemoryStream(ms1.ToArray(), 0, (int)ms1.Position);
                            APEnvironment.DeviceRepository.ImportDevice(ms2, null, System.IO.Path.GetDirectoryName(FileNameHelper));
                            ms1.Close();
                        }

                    }
                    catch
                    {

                    }
                    finally
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                }
            }
        }

        void ShowErrors(ushort usError, string stFunction)
        {
            // Only the login error and the not-allowed or not-supported errors produce a message
            // naming the function; other codes pass silently.
            if (usError == (ushort)GatewayErrors.Error_Login_Not_Given)
            {
                APEnvironment.MessageService.Error(string.Format(strings.ErrorFunctionLogin, stFunction), "ErrorFunctionLogin");
            }
            if (usError == (ushort)GatewayErrors.Error_Command_Not_Allowed || usError == (ushort)GatewayErrors.Error_Command_Not_Supported)
            {
                APEnvironment.MessageService.Error(string.Format(strings.ErrorCommmandNotSupported, stFunction), "ErrorCommmandNotSupported");
            }
        }
	}
}
