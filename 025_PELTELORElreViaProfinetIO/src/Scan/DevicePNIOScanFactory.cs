/*
 * Connects PROFINET IO devices to the generic device scan dialog. It says which device types it
 * handles and supplies extra per-device columns: station name, ident number, MAC, IP, subnet mask
 * and a hidden item reference. It checks and converts those values between text and bytes, and
 * matches scanned devices against the slaves, modules and submodules configured in
 * ScanData.PNConfig. Each dialog gets its own factory from GetInstance; the IDeviceScannerFactory4
 * overload also creates a MenuController whose ScanData the factory shares. ReadResult fills the
 * shared ScanResult from the scan connectors, and ScanDevicesToTree and FindMatchingDevdescs then
 * read from that same object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	/// <summary>
	/// Factory class for ProfinetIO implementation of IDeviceScannerFactory
	/// </summary>
	[TypeGuid("{3ABF5ACD-9882-4453-8DB0-DF53866F9F8D}")]
	class DevicePNIOScanFactory : IDeviceScannerFactory4, IDeviceScannerFactory3, IDeviceScannerFactory2, IDeviceScannerFactory, IDisposable,IScannerBusPositionIndependent, IScanResultProvider, IScanDevdescProvider, IDeviceScannerTree
	{
		/// <summary>
		/// Holds the toolbar returned by GetAdditionalControls; the same list is handed out each
		/// time and is refilled only when it is empty or its first control has been disposed.
		/// </summary>
		private List<Control> _controlslist = new List<Control>();

		/// <summary>
		/// Project data for this dialog. The IDeviceScannerFactory3 GetInstance creates it
		/// directly; the IDeviceScannerFactory4 GetInstance takes the MenuController's instance, so
		/// controller and factory see the same configuration and settings.
		/// </summary>
		private ScanData scanData;
		internal ScanData ScanData
		{
			get { return scanData; }
			set { scanData = value; }
		}

		public DevicePNIOScanFactory()
		{
		}

		#region IDeviceScannerFactory Members


		/// <summary>
		/// Reports through bMatch whether the type is a PROFINET master, slave or module, but
		/// returns true only for the master type, so the two results differ for slaves and modules.
		/// </summary>
		public bool Enabled(int iType, out bool bMatch)
		{
			// The functionality of the default scanner should work for every device type 
			// Only need to check if the return value of GetMatch() is true
			// For devices other than defined I/O devices, both return values should be true
			bMatch = GetMatch(iType);

			if (iType == DeviceObject.DeviceType.PNMaster)
				return true;
			return false;
		}

		public bool GetMatch(int iType)
		{
			// return true for devicetype pnio master, slave or module
			if (iType == DeviceObject.DeviceType.PNMaster || iType == DeviceObject.DeviceType.PNSlave || iType == DeviceObject.DeviceType.PNModule )
				return true;
			return false;
		}

		public bool IdentifyButtonAvailable(int iDeviceType)
		{
			// this feature is not implemented
			// return true, if you want to display the indentify function
			return false;
		}

		public bool NominateButtonAvailable(int iDeviceType)
		{
			// this feature is not implemented
			// return true, if you want to display the nominate function
			return false;
		}
		#endregion

		#region IDeviceScannerFactory3 Members

		/// <summary>
		/// Builds a new factory for the given project and root device instead of configuring this
		/// instance; no MenuController is created here, unlike in the IDeviceScannerFactory4
		/// overload.
		/// </summary>
		public IDeviceScannerFactory3 GetInstance(int projectHandle, Guid rootGuid)
		{
			DevicePNIOScanFactory factory = new DevicePNIOScanFactory();
			factory.ScanData = new ScanData(projectHandle, rootGuid);

			return factory;		
		}

		/// <summary>
		/// Linear search that returns the first parameter with the given id, or null when none has
		/// it; enumerating a null list throws.
		/// </summary>
		internal static DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, Int64 paramID)
		{
			foreach (DeviceScanAdditionalParameters param in paramlist)
			{
				if (param.lParameterID == paramID)
					return param;
			}
			return null;
		}

		/// <summary>
		/// Returns true unless the user accepts the default name and none can be derived. Answering
		/// no leaves the name empty and still returns true, and a non-empty scanned name skips the
		/// prompt entirely.
		/// </summary>
		public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
		{
			bool retval = true;
			string newStationName = string.Empty;
			// check if stationname is empty
			DeviceScanAdditionalParameters stationExtParam = FindAdditionalParam(paramlist, ScanRes.ParamIDStationName);
			if (stationExtParam != null)
			{
				newStationName = stationExtParam.stValue;
			}
			if (string.IsNullOrEmpty(newStationName))
			{
				PromptResult result = SystemInstances.MessageService.Prompt(Strings.MessageStationNameDefault, PromptChoice.YESNO, PromptResult.YES,
					"DeviceScan.PromptUseDefaultStationname");
				if (result == PromptResult.YES)
				{
					// The default name comes from the device description through ScanData; on
					// success it is written back into the station name parameter, so later steps
					// read it from the list.
					newStationName = ScanData.GetDefaultStationname(devdesc);
					if (string.IsNullOrEmpty(newStationName))
					{
						SystemInstances.MessageService.Warning(Strings.ErrorStationNameEmpty, "DeviceScan.WarningStationNameEmpty");
						retval = false;
					}
					else
					{
						stationExtParam.stValue = newStationName;
						retval = true;
					}
				}
			}
			return retval;
		}

		public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
		{
			return false;
		}
		public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
		{
		}

		public bool UploadDeviceDescriptionAvailable(int iDeviceType)
		{
			bool supportConversion = false;
			// Device Description Upload is enabled for specific devices only
			if (iDeviceType == DeviceObject.DeviceType.PNSlave) 
			{
				supportConversion = false;
			}
			return supportConversion;
		}

		/// <summary>
		/// Fetches the converter component by its fixed type guid; the as-cast yields null if the
		/// created object does not implement IDeviceDescriptionConverterFactory.
		/// </summary>
		public IDeviceDescriptionConverterFactory GetConverter()
		{
			Guid guid = new Guid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}");
			return ComponentManager.Singleton.CreateInstance(guid) as IDeviceDescriptionConverterFactory;
		}

		/// <summary>
		/// Only slaves and modules get extra columns; other types get an empty list, not null. With
		/// ident numbers enabled, the order is station name, ident number, MAC, IP, subnet mask,
		/// item reference, which matches ParamIndex 0 to 5. Without them, the ident number is left
		/// out.
		/// </summary>
		public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iType)
		{
			if (iType == DeviceType.PNSlave || iType == DeviceType.PNModule)
			{
				DeviceScanAdditionalParameters param = CreateStationNameParam();
				DeviceScanAdditionalParameters mac = CreateMacParam();
				DeviceScanAdditionalParameters ip = CreateIPParam();
				DeviceScanAdditionalParameters subnet = CreateSubnetMaskParam();
				DeviceScanAdditionalParameters identNr = CreateIdentNumberParam();
				DeviceScanAdditionalParameters scanItemRefParam = CreateScanItemRefParam();

				List<DeviceScanAdditionalParameters> paramlist = new List<DeviceScanAdditionalParameters>();
				paramlist.Add(param);
				if (ScanData.IsIdentNrEnabled)
				{
					paramlist.Add(identNr);
				}
				paramlist.Add(mac);
				paramlist.Add(ip);
				paramlist.Add(subnet);
				paramlist.Add(scanItemRefParam);
				return paramlist;
			}
			return new List<DeviceScanAdditionalParameters>();
		}

		/// <summary>
		/// Station name is the only editable column with no cell editor, and its editable flag is
		/// what CheckIsSlave looks for.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateStationNameParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = ScanRes.ColumnStationName;
			param.bEditable = true;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.StationName;
			param.nColumnIndex = ColumnIndex.StationName;
			param.lParameterID = ScanRes.ParamIDStationName;
			param.wType = PROFINET_IO.IDENT_TYPE.STRING;
			return param;
		}

		internal DeviceScanAdditionalParameters CreateMacParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = ScanRes.ColumnMAC;
			param.bEditable = false;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.Mac;
			param.nColumnIndex = ColumnIndex.Mac;
			param.lParameterID = ScanRes.ParamIDMAC;
			param.wType = PROFINET_IO.IDENT_TYPE.IP_ADR;
			return param;
		}
		/// <summary>
		/// IP and subnet mask are edited through IPAddressCellEditor, and ConvertParameterToData
		/// turns their text into 4 bytes; CheckInput checks only the IP text.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateIPParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = ScanRes.ColumnIP;
			param.bEditable = true;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.IP;
			param.nColumnIndex = ColumnIndex.IP;
			param.lParameterID = ScanRes.ParamIDIpAddress;
			param.editor = new IPAddressCellEditor();
			param.wType = PROFINET_IO.IDENT_TYPE.IP_ADR;
			return param;
		}
		internal DeviceScanAdditionalParameters CreateSubnetMaskParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = ScanRes.ColumnSubnetMask;
			param.bEditable = true;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.SubnetMask;
			param.nColumnIndex = ColumnIndex.SubnetMask;
			param.lParameterID = ScanRes.ParamIDSubnetMask;
			param.editor = new IPAddressCellEditor();
			param.wType = PROFINET_IO.IDENT_TYPE.IP_ADR;
			return param;
		}
		/// <summary>
		/// Read-only. Its text comes from ConvertStringFromParameter, and FilterData may replace it
		/// with an error text.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateIdentNumberParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = ScanRes.ColumnIdentNr;
			param.bEditable = false;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.IdentNr;
			param.nColumnIndex = ColumnIndex.IdentNr;
			param.lParameterID = ScanRes.ParamIDIdentNr;
			param.wType = PROFINET_IO.IDENT_TYPE.DIR_IDENT_NR;
			return param;
		}
		/// <summary>
		/// Hidden column that carries the reference ScanDevicesToTree passes to
		/// ScanResult.FindMatchingDevdescs when looking up module and submodule descriptions.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateScanItemRefParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = "ModuleRef";
			param.bEditable = false;
			param.alignment = System.Windows.Forms.HorizontalAlignment.Left;
			param.nIndex = ParamIndex.ItemRef;
			param.nColumnIndex = ColumnIndex.ItemRef;
			param.lParameterID = ScanRes.ParamIDScanItemRef;
			param.wType = PROFINET_IO.IDENT_TYPE.STRING;
			param.bHidden = true;
			return param;
		}

		/// <summary>
		/// Values stored in nIndex, which CheckInput switches on; they follow the order in which
		/// GetAdditionalParameters adds the parameters when ident numbers are enabled.
		/// </summary>
		internal static class ParamIndex
		{
			internal const int StationName = 0;
			internal const int IdentNr = 1;
			internal const int Mac = 2;
			internal const int IP = 3;
			internal const int SubnetMask = 4;
			internal const int ItemRef = 5;
		}
		/// <summary>
		/// Grid column of each parameter; every value here is its ParamIndex value plus two.
		/// </summary>
		internal static class ColumnIndex
		{
			internal const int StationName = 2;
			internal const int IdentNr = 3;
			internal const int Mac = 4;
			internal const int IP = 5;
			internal const int SubnetMask = 6;
			internal const int ItemRef = 7;
		}

		/// <summary>
		/// Set only by the IDeviceScannerFactory4 GetInstance; GetAdditionalControls, FilterData
		/// and Dispose use it.
		/// </summary>
		private MenuController menuController;

		/// <summary>
		/// Only slaves get the toolbar; other types get null rather than an empty list.
		/// </summary>
		public List<Control> GetAdditionalControls(int iDeviceType)
		{
			if (iDeviceType == DeviceType.PNSlave)
			{
				if (_controlslist.Count == 0 || _controlslist[0].IsDisposed)
				{
					_controlslist.Clear();
					_controlslist.Add(menuController.ToolBar);
				}
				return _controlslist;
			}
			return null; 
		}

		/// <summary>
		/// Runs two independent steps. First, with ident numbers enabled, an empty ident number is
		/// replaced by an error text when the slave IP is zero or lies in a different network from
		/// the master. Second, when the menu asks for unnamed devices only, the result is true just
		/// for items whose station name parameter is present and null or empty. Otherwise the
		/// result is true.
		/// </summary>
		public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
		{
			if (ScanData.IsIdentNrEnabled)
			{
				try
				{
					// Keyed by parameter id, so a later duplicate id overwrites an earlier one. A
					// missing IP or subnet key throws KeyNotFoundException; the catch below
					// absorbs it and leaves the values unchanged.
					Dictionary<int, DeviceScanAdditionalParameters> parameterMap = new Dictionary<int, DeviceScanAdditionalParameters>();
					foreach(DeviceScanAdditionalParameters param in paramlist)
					{
						parameterMap[(int)param.lParameterID] = param;
					}
					if (parameterMap.ContainsKey(ScanRes.ParamIDIdentNr) && string.IsNullOrEmpty(parameterMap[ScanRes.ParamIDIdentNr].stValue))
					{
						byte[] ip = ConverterHelper.ConvertStringToArray(parameterMap[ScanRes.ParamIDIpAddress].stValue, 4);
						byte[] subnet = ConverterHelper.ConvertStringToArray(parameterMap[ScanRes.ParamIDSubnetMask].stValue, 4);
						uint mip = IPTool.ConvertIPBytes(ScanData.MasterConfig.IPAddress);
						uint msm = IPTool.ConvertIPBytes(ScanData.MasterConfig.DefaultSlaveSubnetMask);
						uint mnw = mip & msm;
						uint slip = IPTool.ConvertIPBytes(ip);
						uint slsm = IPTool.ConvertIPBytes(subnet);
						uint snw = slip & slsm;
						if (slip == 0 || mnw != snw)
						{
							parameterMap[ScanRes.ParamIDIdentNr].stValue = Strings.ErrorScanIdentNr;
						}
					}
				}
				catch(Exception)
				{
				}
			}
			
			// Only the first station name parameter decides the result; a null list, or a list
			// without such a parameter, yields false.
			if (menuController.ShowUnnnamedOnly)
			{
				if (paramlist != null)
				{
					foreach (DeviceScanAdditionalParameters param in paramlist)
					{
						if (param.lParameterID == ScanRes.ParamIDStationName)
						{
							if (param.stValue == null || param.stValue == string.Empty)
								return true;

							return false;
						}
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the input of a cell editor 
		/// </summary>
		public bool CheckInput(DeviceScanAdditionalParameters param, string stData)
		{
			// Returns true when the text fails its check and false when it passes. Station name
			// text must pass CheckStationName, after which wType is reset to string. IP text must
			// be four dot-separated bytes. The ident number always returns true, and subnet mask
			// and item reference are not checked here, so they return false.
			switch (param.nIndex)
			{
				case ParamIndex.StationName:
					if (!CheckStationName(stData))
						return true;
					param.wType = PROFINET_IO.IDENT_TYPE.STRING;
					break;
				case ParamIndex.IdentNr:
					// cannot check IdentNr (cannot have no cell editor)
					return true;
				case ParamIndex.Mac:
				case ParamIndex.IP:
					if (!CheckIPAddress(stData))
						return true;
					break;
			}
			return false;
		}

		
		/// <summary>
		/// Initializes Slave data, if the user aborted the dialog with ok
		/// </summary>
		public bool SaveData(List<DeviceScanAdditionalParameters> paramslist, IDeviceObject device, IDeviceObject rootdevice)
		{
			// A null device, or one without connectors, is refused before ScanData.SaveData is
			// reached.
			if ((device == null) || device.Connectors.Count == 0)
			{
				return false;
			}
			return ScanData.SaveData(paramslist, device, rootdevice);
		}

		/// <summary>
		/// Decodes a raw scan value for slaves: 6 bytes become a MAC, 4 bytes an IP address or
		/// subnet mask, and an unsigned int an ident number. Other ids ask the caller to use its
		/// default converter. Non-slave types return an empty string with bUseDefaultConverter
		/// false.
		/// </summary>
		public string ConvertStringFromParameter(int iDeviceType, Int64 lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
		{
			string stParam = string.Empty;
			bUseDefaultConverter = false;
			if (iDeviceType == DeviceObject.DeviceType.PNSlave)
			{
				switch (lParameterID)
				{
					case ScanRes.ParamIDMAC:
						{
							byte[] maccode = str.ReadBytes(6);
							stParam = FormatUtil.CreateMac(maccode);
							break;
						}
					case ScanRes.ParamIDIpAddress:
					case ScanRes.ParamIDSubnetMask:
						{
							byte[] adr = str.ReadBytes(4);
							stParam = FormatUtil.CreateIP(adr);
							break;
						}
					case ScanRes.ParamIDIdentNr:
						{
							uint uIdentNr = str.ReadUInt();
							// Zero gets a fixed text; GetDeviceType, FindMatchingDevice and
							// GetParameterEquality parse these strings back with
							// ConvertIEC.TryParseNumeric.
							if (uIdentNr != 0)
							{
								stParam = FormatUtil.CreateIdentNr(uIdentNr);
							}
							else
							{
								stParam = "0x0";
							}
							break;
						}
					default:
						bUseDefaultConverter = true;
						break;
				}
			}
			return stParam;
		}

		/// <summary>
		/// Reverses ConvertStringFromParameter for the address values: MAC text becomes 6 bytes,
		/// and IP or mask text becomes 4 bytes. Station name, ident number and other ids fall to
		/// the default converter. Non-slave types return null with bUseDefaultConverter false.
		/// </summary>
		public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
		{
			byte[] data = null;
			bUseDefaultConverter = false;
			if (iDeviceType == DeviceObject.DeviceType.PNSlave)
			{
				switch (param.lParameterID)
				{
					case ScanRes.ParamIDMAC:
						data = FormatUtil.ConvertMACAddressToArray(param.stValue, 6);
						break;
					case ScanRes.ParamIDIpAddress:
					case ScanRes.ParamIDSubnetMask:
						data = ConverterHelper.ConvertStringToArray(param.stValue, 4);
						break;
					default:
						bUseDefaultConverter = true;
						break;
				}
			}
			return data;
		}

		/// <summary>
		/// With ident numbers enabled, the id comes from CreateDeviceID2 using the scanned ident
		/// number. An ident parameter that is present but empty still counts as supplied, with
		/// ident number 0. Otherwise the id is built from vendor and product only.
		/// </summary>
		public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
		{
			if (ScanData.IsIdentNrEnabled)
			{
				uint identNr = 0;
				DeviceScanAdditionalParameters identNrParam = paramlist.Find(match => match.lParameterID == ScanRes.ParamIDIdentNr);
				if (identNrParam != null && !string.IsNullOrEmpty(identNrParam.stValue))
				{
					identNr = 0;
					ConvertIEC.TryParseNumeric<uint>(identNrParam.stValue, out identNr);
				}
				return CreateDeviceID2(iVendorID, iProductID, identNr, identNrParam != null);
			}
			return CreateDeviceID(iVendorID, iProductID);
		}
		/// <summary>
		/// Example: vendor 0x2A and product 0x103 give "0x002A_0x0103"; values above 0xFFFF simply
		/// get more digits.
		/// </summary>
		internal static string CreateDeviceID(int iVendorID, int iProductID)
		{
			string stDeviceID = string.Empty;
			stDeviceID = String.Format("0x{0:X4}_0x{1:X4}", iVendorID, iProductID);
			return stDeviceID;
		}
		/// <summary>
		/// Falls back to the vendor/product id when the repository is missing or has no description
		/// for that pair. Otherwise, among descriptions whose ident number equals identNr, the one
		/// with the greatest version string by string.Compare wins, and its id is returned. When
		/// none matches, or no ident number was supplied, an error text is returned instead of an
		/// id.
		/// </summary>
		internal static string CreateDeviceID2(int iVendorID, int iProductID, uint identNr, bool hasIdentNr)
		{
			string stDeviceID = CreateDeviceID(iVendorID, iProductID);
			List<IDeviceDescription> matchingDevices = new List<IDeviceDescription>();
			IDeviceRepository repository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName) as IDeviceRepository;
			if (repository != null)
			{
				matchingDevices = ScanDialogController.GetMatchingDevdescs(repository, iVendorID, iProductID);
			}
			if (matchingDevices.Count == 0)
			{
				return stDeviceID;
			}
			if (hasIdentNr)
			{
				IDeviceDescription matchedDevDesc = null;
				foreach (IDeviceDescription d in matchingDevices)
				{
					uint curIdentNr = ScanDialogController.GetIdentNr(d);
					if (curIdentNr == identNr)
					{
						if (matchedDevDesc == null || string.Compare(matchedDevDesc.DeviceIdentification.Version, d.DeviceIdentification.Version) < 0)
						{
							matchedDevDesc = d;
						}
					}
				}
				if (matchedDevDesc != null)
				{
					return matchedDevDesc.DeviceIdentification.Id;
				}
				return "{Error: No matching IdentNr}";
			}
			return "{Error: No IdentNr. supplied}";
		}
		public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
		{
		}

		/// <summary>
		/// Helper function to check, if string holds a valid ip address
		/// </summary>
		private static bool CheckIPAddress(string adr)
		{
			try
			{
				string[] subadr = adr.Split(new char[] { '.' });
				if (subadr.Length != 4)
					return false;
				foreach (String bytestring in subadr)
				{
					byte.Parse(bytestring);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Helper function to check, if string holds a valid stationname
		/// </summary>
		private static bool CheckStationName(string name)
		{
			// An empty name counts as valid, so a station can stay unnamed; any other name must
			// pass IdentificationModel.CheckStationName.
			if (name.Length == 0)
				return true;
			return IdentificationModel.CheckStationName(name);
		}

		#endregion



		public string GetImportName(ScannerDeviceItem scannerDeviceItem)
		{
			return string.Empty;
		}

		#region IDeviceScannerFactory4 Members

		/// <summary>
		/// Links the factory and a new MenuController both ways: the controller owns the ScanData
		/// the factory uses, and it receives back a reference to this factory and to the dialog
		/// service.
		/// </summary>
		public IDeviceScannerFactory4 GetInstance(int projectHandle, Guid rootGuid, IScanDialogService dialogService)
		{
			DevicePNIOScanFactory factory = new DevicePNIOScanFactory();

			factory.menuController = new MenuController(projectHandle, rootGuid);
			factory.ScanData = factory.menuController.ScanData;
			factory.menuController.ScanFactory = factory;
			factory.menuController.DialogService = dialogService;
			return factory;
		}

		#endregion
		#region IDisposable Members


		/// <summary>
		/// Releases the MenuController, which exists only when the factory came from the
		/// IDeviceScannerFactory4 GetInstance.
		/// </summary>
		public void Dispose()
		{
			if (menuController != null)
				menuController.Dispose();
		}

		#endregion

		/// <summary>
		/// An item counts as a station when it carries a station name parameter that is editable;
		/// FindMatchingDevice branches on this.
		/// </summary>
		internal static bool CheckIsSlave(ScannerDeviceItem item)
		{
			DeviceScanAdditionalParameters param = FindAdditionalParam(item.AdditionalParams, ScanRes.ParamIDStationName);
			return param != null && param.bEditable;
		}

		#region IScannerBusPositionIndependent Members

		public bool BusPositionIndependent
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Stations, meaning items with an editable station name, match a configured slave by
		/// station name and device id. Anything else matches a configured module whose guid is
		/// among MatchingDeviceGuids, whose position in its slave is iSlotnumber - 1, and whose
		/// ident number, if one was scanned, is equal. Returns Guid.Empty when nothing matches.
		/// </summary>
		public Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingDeviceGuids)
		{
			Guid retguid = Guid.Empty;
			if (CheckIsSlave(scannerDeviceItem))
			{
				SlaveIdentification ident = new SlaveIdentification();
				// Builds a SlaveIdentification from the scanned parameters so its station name can
				// be compared with each configured slave; the first slave with an equal name and
				// device id wins.
				ScanData.InitSlaveData(ident, scannerDeviceItem.AdditionalParams);
				foreach (SlaveConfig slave in ScanData.PNConfig.slaveDevices)
				{
					if(string.Equals(slave.slaveCom.StationName, ident.StationName) && scannerDeviceItem.DeviceType == slave.deviceID.Id)
					{
						retguid = slave.Guid;
						break;
					}
				}
			}
			else
			{
				// modnr restarts at 0 for every configured slave, and the search returns at the
				// first module that matches across all slaves.
				List<Guid> matchingGuids = new List<Guid>(MatchingDeviceGuids);
				foreach (SlaveConfig slave in ScanData.PNConfig.slaveDevices)
				{
					int modnr = 0;
					foreach (ModuleConfig module in slave.moduleDevices)
					{
						int mod_index = matchingGuids.IndexOf(module.Guid);
						if ( mod_index >=0 && modnr == scannerDeviceItem.iSlotnumber - 1)
						{
							DeviceScanAdditionalParameters identParam = FindAdditionalParam(scannerDeviceItem.AdditionalParams, ScanRes.ParamIDIdentNr);
							uint identNr = 0;
							if (identParam != null)
								ConvertIEC.TryParseNumeric<uint>(identParam.stValue, out identNr);
							if (identParam == null || identNr == module.module.identNr)
							{
								return module.guid;
							}
						}
						modnr++;
					}
				}
			}
			return retguid;
		}
		/// <summary>
		/// Looks up the configured object by guid. Slaves compare station name, MAC, IP, subnet
		/// mask or ident number, while modules and submodules compare only the ident number.
		/// Unknown guids, other parameter ids and other object kinds give false.
		/// </summary>
		public bool GetParameterEquality(DeviceScanAdditionalParameters parameter, int nProjectHandle, Guid ConfigObjectGuid)
		{
			PNIODevice device = null;
			if (ScanData.PNConfig.index.TryGetValue(ConfigObjectGuid, out device))
			{
				if (device is SlaveConfig)
				{
					SlaveConfig slaveConfig = device as SlaveConfig;
					switch (parameter.lParameterID)
					{
						case ScanRes.ParamIDStationName:
							return string.Equals(slaveConfig.slaveCom.StationName, parameter.stValue);
						case ScanRes.ParamIDMAC:
							byte[] mac = FormatUtil.ConvertMACAddressToArray(parameter.stValue, 6);
							return ScanData.IsEqual(mac, slaveConfig.slaveCom.Mac);
						case ScanRes.ParamIDIpAddress:
							byte[] ip = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
							return ScanData.IsEqual(ip, slaveConfig.slaveCom.IPAddress);
						case ScanRes.ParamIDSubnetMask:
							byte[] ownSubnet = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
							return ScanData.IsEqual(ownSubnet, slaveConfig.slaveCom.SubnetMask);
						case ScanRes.ParamIDIdentNr:
							uint slaveIdentNr = 0;
							ConvertIEC.TryParseNumeric<uint>(parameter.stValue, out slaveIdentNr);
							return slaveIdentNr == slaveConfig.module.identNr;
					}
				}
				else if (device is ModuleConfig)
				{
					ModuleConfig moduleConfig = device as ModuleConfig;
					switch (parameter.lParameterID)
					{
						case ScanRes.ParamIDIdentNr:
							uint identNr = 0;
							ConvertIEC.TryParseNumeric<uint>(parameter.stValue, out identNr);
							return identNr == moduleConfig.module.identNr;
					}
				}
				else if (device is SubmoduleConfig)
				{
					SubmoduleConfig submoduleConfig = device as SubmoduleConfig;
					switch (parameter.lParameterID)
					{
						case ScanRes.ParamIDIdentNr:
							uint identNr = 0;
							ConvertIEC.TryParseNumeric<uint>(parameter.stValue, out identNr);
							return identNr == submoduleConfig.submodule.identNr;
					}
				}
			}
			return false;
		}

		#endregion

		#region IScanResultProvider Members

		/// <summary>
		/// Shared by ReadResult, ScanDevicesToTree and both devdesc lookups; it starts as an empty
		/// ScanResult.
		/// </summary>
		private ScanResult scanResult = new ScanResult();

		internal ScanResult ScanResult
		{
			get { return scanResult; }
			set { scanResult = value; }
		}

		/// <summary>
		/// Initializes the shared result from the connectors, then turns it into the scanner items
		/// the dialog shows.
		/// </summary>
		public List<ScannerDeviceItem> ReadResult(List<IScanConnector> connectors)
		{
			ScanResult.Init(this, connectors);
			return ScanResult.CreateScannerItems();
		}

		#endregion
		#region IDeviceScannerTree Members

		/// <summary>
		/// Rebuilds the flat scan list as a tree: each PNSlave starts a top entry, each PNModule
		/// goes under the latest slave, and each PNSubmodule goes under the latest module. Items of
		/// other types, modules before any slave and submodules before any module stay out of the
		/// tree. Only slave entries are returned; modules and submodules are reached through them.
		/// </summary>
		public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
		{
			List<IScannedDevice> masterList = new List<IScannedDevice>();

			IScannedDevice master = null;
			IScannedDevice slave = null;
			int slaveIndex = 0;
			int newSlaveIndex = 0;
			int moduleIndex = 0;
			int submoduleIndex = 0;
			PNScanInfo info = null;
			foreach(IScannedDevice item in scannedDevices)
			{
				if (item.DeviceType == DeviceType.PNSlave)
				{
					master = item;
					// The n-th slave item is paired with the n-th entry of
					// ScanResult.ScannedSlaves, so both lists must hold the slaves in the same
					// order.
					info = ScanResult.ScannedSlaves[slaveIndex];
					if (info.Devdesc != null)
					{
						List<IDeviceDescription> devdescs = new List<IDeviceDescription>();
						devdescs.Add(info.Devdesc);
						master.AddMultiDevDesc(devdescs);
						master.DeviceID = info.Devdesc.DeviceIdentification.Id;
						master.DeviceTypeName = info.Devdesc.DeviceInfo.Name;
						if (!string.IsNullOrEmpty(info.StationName))
						{
							master.DeviceName = item.BuildIecIdentifier(info.StationName);
						}
						else
						{
							master.DeviceName = item.BuildIecIdentifier(info.StationType);
						}
					}
					else
					{
						// Without a description, the slave gets an empty list, a vendor/product
						// type text and an error name that tells whether identification data was
						// missing or only the description.
						master.AddMultiDevDesc(new List<IDeviceDescription>());
						master.DeviceTypeName = string.Format("Vendor-ID: 0x{0:X8}, Product-ID: 0x{1:X8}", master.VendorId, master.ProductID);
						if (info.IdentData == null)
						{
							master.DeviceName = Strings.ScanNoDevdescNoIdent;
						}
						else
						{
							master.DeviceName = Strings.ErrorDevdescNotFound;
						}
						master.DeviceError = true;
					}

					// A station name found in the configuration reuses that slave's index, and any
					// other slave is numbered after the configured ones. Example: with 3
					// configured slaves, two unknown stations get indexes 3 and 4.
					int existingIndex = GetSlaveIndex(info.StationName);
					if (existingIndex >= 0 && !string.IsNullOrEmpty(info.StationName))
					{
						master.Index = existingIndex;
					}
					else
					{
						master.Index = this.ScanData.PNConfig.slaveDevices.Count + newSlaveIndex;
						newSlaveIndex++;
					}
					masterList.Add(master);

					slaveIndex++;
					moduleIndex = 0;
				}
				else if (item.DeviceType == DeviceType.PNModule)
				{
					slave = item;
					submoduleIndex = 0;
					if (master != null)
					{
						master.AddSubDevice(item);
						if (!string.IsNullOrEmpty(info.StationName))
						{
							// Module names combine the station name, or the station type when the
							// station is unnamed, with the module's position under its slave.
							item.DeviceName = item.BuildIecIdentifier(info.StationName + "_" + moduleIndex);
						}
						else
						{
							item.DeviceName = item.BuildIecIdentifier(info.StationType + "_"+ moduleIndex);
						}
						// Module descriptions are looked up only when the parent slave has one;
						// the item reference parameter selects the candidates, and the first
						// candidate sets the id and type name.
						if (info.Devdesc != null)
						{
							DeviceScanAdditionalParameters identParam = FindAdditionalParam(item.AdditionalParams, ScanRes.ParamIDScanItemRef);
							List<IDeviceDescription> matchingDevices = ScanResult.FindMatchingDevdescs(identParam);
							item.AddMultiDevDesc(matchingDevices);
							if (matchingDevices.Count > 0)
							{
								int matchIndex = 0;
								item.DeviceID = matchingDevices[matchIndex].DeviceIdentification.Id;
								item.DeviceTypeName = matchingDevices[matchIndex].DeviceInfo.Name;
							}
							else
							{
								item.DeviceName = Strings.ErrorDevdescNotFound;
								item.DeviceError = true;
								item.DeviceTypeName = " - ";
							}
						}
						
						
						item.Index = moduleIndex;
						moduleIndex++;
					}
				}
				else if (item.DeviceType == DeviceType.PNSubmodule)
				{
					if (slave != null)
					{
						slave.AddSubDevice(item);
						if (info.Devdesc != null)
						{
							DeviceScanAdditionalParameters identParam = FindAdditionalParam(item.AdditionalParams, ScanRes.ParamIDScanItemRef);
							List<IDeviceDescription> matchingDevices = ScanResult.FindMatchingDevdescs(identParam);
							item.AddMultiDevDesc(matchingDevices);
							if (matchingDevices.Count > 0)
							{
								int matchIndex = 0;
								item.DeviceID = matchingDevices[matchIndex].DeviceIdentification.Id;
								item.DeviceTypeName = matchingDevices[matchIndex].DeviceInfo.Name;
								item.DeviceType = DeviceType.PNSubmodule;
							}
							else
							{
								item.DeviceName = Strings.ErrorDevdescNotFound;
								item.DeviceError = true;
							}
						}
						if (!string.IsNullOrEmpty(info.StationName))
						{
							item.DeviceName = item.BuildIecIdentifier(info.StationName + "_" + moduleIndex + "_" + submoduleIndex);
						}
						else
						{
							item.DeviceName = item.BuildIecIdentifier(info.StationType + "_" + moduleIndex + "_" + submoduleIndex);
						}
						// Submodule indexes restart at 0 under each module, because submoduleIndex
						// is reset whenever a module item is reached.
						item.Index = submoduleIndex;
						submoduleIndex++;
					}
				}
			}
			return masterList;
		}

		/// <summary>
		/// Finds the index of the configured slave with the given station name
		/// </summary>
		/// <param name="stationName"></param>
		private int GetSlaveIndex(string stationName)
		{
			// Returns -1 when no configured slave has that name; the caller ignores a match on an
			// empty name.
			return ScanData.PNConfig.slaveDevices.FindIndex(match => match.slaveCom.StationName == stationName);
		}
		#endregion
		#region IScanDevdescProvider Members


		/// <summary>
		/// Delegates to the shared ScanResult filled by ReadResult.
		/// </summary>
		public List<IDeviceDescription> FindMatchingDevdescs(int scanIndex, ScannerDeviceItem scannerItem)
		{
			return ScanResult.FindMatchingDevdescs(scanIndex, scannerItem);
		}

		#endregion
	}
}
