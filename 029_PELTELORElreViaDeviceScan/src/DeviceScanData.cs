using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
	#region class MultipleDevDesc
	public class MultipleDevDesc
	{
		///<summary>Gets the device identification of the currently selected device description.<p>
		///If <see cref="SelectedDevsDesc"/> is not null, DevIdent returns the DeviceIdentification property of it.
		///</summary>
		///<returns>The DeviceIdentification of SelectedDevsDesc or null.</returns>
		public IDeviceIdentification DevIdent
		{
			get
			{
				if (SelectedDevsDesc != null)
					return SelectedDevsDesc.DeviceIdentification;
				return null;
			}
		}

		///<summary>Adds the device descriptions passed to the device description list and selects a device description.
		///If the list is empty and the last selected device description is contained in the passed list, its selected; 
		///if not, the first device description is selected.
		///</summary>
		///<value>An IList implementing IDeviceDescription array.</value>
		public void AddDevdescRange(IList<IDeviceDescription> Devdescs)
		{
			bool bIsFirstSelectIndex = false;

			// The selection is only decided when the list was empty. Appending to a non-empty list
			// keeps the current index. Because the list is empty here, an index into Devdescs is
			// also the index into liDevsDesc after AddRange.
			if (liDevsDesc.Count == 0)
			{
				if (!Devdescs.Contains(_lastSelectedDevdesc))
					bIsFirstSelectIndex = true;
				else
					iSelectedListIndex = Devdescs.IndexOf(_lastSelectedDevdesc);
			}

			liDevsDesc.AddRange(Devdescs);

			// Empty input leaves the index at -1, so the getter can still fall back to the last
			// selection.
			if (bIsFirstSelectIndex && liDevsDesc.Count > 0)
				SelectedIndex = 0;
		}

		// Deletes all values from the list 
		public void ClearDevDescs()
		{
			liDevsDesc.Clear();
			// _lastSelectedDevdesc is kept on purpose so that the next AddDevdescRange can restore
			// it.
			iSelectedListIndex = -1;
		}


		/// <summary>
		/// Gets the device descriptions store as a list.
		/// </summary>
		///<returns>An IList implementing IDeviceDescription array.</returns>
		public IList<IDeviceDescription> DeviceDescriptions
		{
			get
			{
				return liDevsDesc.AsReadOnly();
			}
		}

		///<summary>Represents the index of the selected list item.
		///If To select a new index, the index has to lie within the boundaries of the list; else the value is unchanged.
		///</summary>
		public int SelectedIndex
		{
			get
			{
				return iSelectedListIndex;
			}
			set
			{
				// -1 is accepted as "no selection". Any other out-of-range value is ignored
				// without an error.
				if (value >= -1 && value < liDevsDesc.Count)
				{
					iSelectedListIndex = value;
					// The same fallback applies here. Setting -1 leaves _lastSelectedDevdesc
					// unchanged rather than nulling it.
					_lastSelectedDevdesc = SelectedDevsDesc;
				}
			}
		}


		///<summary>Gets or selects the selected device description within the device description list.
		///To select a device description, SelectedDevsDesc must be external to set_; if SelectedDevsDesc is in <see cref="DeviceDescriptions"/>, the entry
		///is marked selected. An existing selection is cancelled by setting SelectedDevsDesc to null.<p>
		///If after changing the device description list the selected device description is not in the list, SelectedDevsdesc returns <see cref="_lastSelectedDevdesc"/>.
		///</summary>
		///<returns>The selected device description or last selected device description</returns>
		public IDeviceDescription SelectedDevsDesc
		{
			get
			{
				// With no valid index this returns the last selected description. That description
				// may no longer be in the list, for example after ClearDevDescs.
				if (iSelectedListIndex >= 0 && iSelectedListIndex < liDevsDesc.Count)
					return liDevsDesc[iSelectedListIndex];
				return _lastSelectedDevdesc;
			}
			set
			{
				if (value != null)
				{
					// if value is not contained in liDevsDesc, add value
					if (!liDevsDesc.Contains(value))
						liDevsDesc.Add(value);

					iSelectedListIndex = liDevsDesc.IndexOf(value);
				}
				else // value is null
				{
					// unselect
					iSelectedListIndex = -1;
				}

				// When value is null, the index is -1 and the getter falls back to the previous
				// _lastSelectedDevdesc. Deselecting therefore keeps the last selection, and the
				// getter still returns it.
				_lastSelectedDevdesc = SelectedDevsDesc;
			}
		}

		// Variables
		private LList<IDeviceDescription> liDevsDesc = new LList<IDeviceDescription>();
		private IDeviceDescription _lastSelectedDevdesc;				// last selected/deselected device description
		private int iSelectedListIndex = -1;
	}
	#endregion
	/********************************************************************

	Class: ScannedDevice

	Purpose: A scanned device

	********************************************************************/
	#region class ScannedDevice
	public class ScannedDevice : IScannedDevice2
	{

		#region IScannedDevice implementation from the interface

		/***************************************************************************************/
		/// <summary>
		/// Gets the additional parameters from the device.
		/// </summary>
		List<DeviceScanAdditionalParameters> IScannedDevice.AdditionalParams
		{
			get
			{
				return this.AdditionalParams;
			}
		}


		/***************************************************************************************/
		/// <summary>
		/// Device ID
		/// </summary>
		string IScannedDevice.DeviceID
		{
			get
			{
				return this.DeviceID;
			}
			set
			{
				this.DeviceID = value;
			}
		}

		/***************************************************************************************/
		/// <summary>Type of the device</summary>
		int IScannedDevice.DeviceType
		{
			get
			{
				return this.iDeviceType;
			}
			set
			{
				this.iDeviceType = value;
			}
		}


		/***************************************************************************************/
		///<summary>Represents the associated vendor ID.</summary>
		int IScannedDevice.VendorId
		{
			get
			{
				return (int)this.uiVendorId;
			}
		}


		/***************************************************************************************/
		/// <summary>
		/// Product ID
		/// </summary>
		int IScannedDevice.ProductID
		{
			get
			{
				return (int)this.uiProductID;
			}
		}


		/***************************************************************************************/
		/// <summary>
		/// Revision number
		/// </summary>
		int IScannedDevice.Revision
		{
			get
			{
				return (int)this.uiRevision;
			}
		}


		/***************************************************************************************/
		/// <summary>
		/// Represents the current device description.
		///The current device description must be selected externally; only the get_ method is used here.
		/// </summary>
		IDeviceDescription IScannedDevice.DevDesc
		{
			get
			{
				return this.devsdesc;
			}
		}


		/***************************************************************************************/
		/// <summary>
		/// Device name
		/// </summary>
		string IScannedDevice.DeviceName
		{
			get
			{
				return this.DeviceName;
			}
			set
			{
				this.DeviceName = value;
			}
		}

		/***************************************************************************************/
		/// <summary>
		/// indicates if an error occurred during the device scan for this device or device not found.
		/// </summary>
		bool IScannedDevice.DeviceError
		{
			get
			{
				return this.bDeviceError;
			}
			set
			{
				this.bDeviceError = value;
			}
		}

		/***************************************************************************************/
		/// <summary>
		/// Slot number of a device on a converter etc.
		/// </summary>
		int IScannedDevice.Slotnumber
		{
			get
			{
				return this.iSlotnumber;
			}
			set
			{
				this.iSlotnumber = value;
			}
		}

		/***************************************************************************************/
		/// <summary>
		/// Device identification
		/// </summary>
		IDeviceIdentification IScannedDevice.DevIdentification
		{
			get
			{
				return this.devIdent;
			}

			set
			{
				devIdent = value;
			}
		}



		/***************************************************************************************/
		///<summary>Gets the device type name as string.</summary>
		///<value>The device type name.</value>
		string IScannedDevice.DeviceTypeName
		{
			get
			{
				return DeviceType;
			}
			set
			{
				DeviceType = value;
			}
		}

		/***************************************************************************************/
		///<summary>Gets the index of the device in the list of scanned devices.</summary>
		///<returns>The index.</returns>
		int IScannedDevice.Index
		{
			get
			{
				return this.iIndex;
			}
			set
			{
				this.iIndex = value;
			}
		}


		/***************************************************************************************/
		///<summary>Adds a subdevice.</summary>
		///<param name="subDevice">A device conforming to <see cref="IScannedDevice"/>.
		///Only devices of type <see cref="ScannedDevice"/> are added.</param>
		void IScannedDevice.AddSubDevice(IScannedDevice subDevice)
		{
			// Other IScannedDevice implementations are dropped without an error.
			if (subDevice is ScannedDevice)
				subDevices.Add(subDevice as ScannedDevice);
		}


		/***************************************************************************************/
		///<summary>Saves one or more devices descriptions.</summary>
		///<param name="liDevsDesc">A list of device descriptions.</param>
		void IScannedDevice.AddMultiDevDesc(List<IDeviceDescription> liDevsDesc)
		{
			LList<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> liList = new LList<IDeviceDescription>();

			// A null list is treated as empty, and the name-based selection still runs over the
			// existing descriptions.
			if(liDevsDesc != null)
			{
				liList.AddRange(liDevsDesc);
			}
			AddMultiDevDesc(liList);
		}


		/***************************************************************************************/
		///<summary>Creates a filtered name from a base.</summary>
		///<param name="stBase">The base of the new identifier.</param>
		string IScannedDevice.BuildIecIdentifier(string stBase)
		{
			return BuildIecIdentifier(stBase);
		}


		/***************************************************************************************/


		#endregion

		#region IScannedDevice2 additional members

		public int ExplicitConnectorID
		{
			get { return iExplicitConnectorID; }
			set { this.iExplicitConnectorID = value; }
		}

		public IList<IScannedDevice> SubDevices
		{
			get
			{
				return subDevices.ToLList<IScannedDevice>().AsReadOnly();
			}
		}
		#endregion IScannedDevice2 additional members



		#region  ElreVia 3.5 code

		public int iSlotnumber;
		// Module types for devices on special converters
		public uint uiModuleType;
		public Guid GuidDevice;
		public int iDeviceType;
		public string DeviceName;
		public string DeviceType;
		public string DeviceID;
		public uint uiVendorId;
		public uint uiProductID;
		public uint uiRevision;
		public int iIndex;
		public ScannedDevice OriginDevices;

		private bool _bIsEmptySlot = false;
		public IDeviceIdentification devIdent
		{
			get
			{
				// An empty slot gets a new EmptySlotIdentification on every read, so two reads are
				// never the same reference.
				if (_bIsEmptySlot)
					return new EmptySlotIdentification();
				// If there is no selected or last selected description, this returns null.
				return _multiDevDesc.DevIdent;
			}
			set
			{
				// The assigned value is not stored. Any assignment, including null, marks this
				// device as an empty slot, and nothing in this class clears that flag again.
				_bIsEmptySlot = true;
			}
		}

		// Selected device description
		public IDeviceDescription devsdesc
		{
			get
			{
				return _multiDevDesc.SelectedDevsDesc;
			}
			set
			{
				_multiDevDesc.SelectedDevsDesc = value;
			}
		}

		// Number of device descriptions
		public int DevDescCount
		{
			get
			{
				return _multiDevDesc.DeviceDescriptions.Count;
			}
		}

		// Flag shows, if an error occurred during the device scan for this device or device not found.
		public bool bDeviceError;
		// Flag shows, if the device supports identification by signalling
		public bool bIdentifyAvailable;
		// Flag shows, if the device supports nomination by a name
		public bool bNominateAvailable;
		// Flag shows, if the device supports uploading device descriptions
		public bool bUploadDescriptionAvailable;
		// Additional parameters for the device
		public List<DeviceScanAdditionalParameters> AdditionalParams = new List<DeviceScanAdditionalParameters>();
		// Maps Additional Parameters-GUID onto a user interface element
		public LDictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo> AdditionalInfo = new LDictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo>();
		// is device equal with device config?
		public bool bDeviceIsEqual;
		// Additional controls
		public LList<Control> AdditionalControls = new LList<Control>();
		// Active identify state
		public bool bIdentifyActive = false;

		// Type of the converter containing the device
		public string ConverterType;

		// Should the device be inserted in the project
		public bool bShouldInserted = true;
		// ID of visual connector to be assigned the device
		// if the value is explicitly set by the scanner, IDE will prefer it over comparison by name
		public int iExplicitConnectorID = -1;

		/// <summary>
		/// List of all device descriptions with a valid scan.
		/// </summary>
		private MultipleDevDesc _multiDevDesc = new MultipleDevDesc();
		internal MultipleDevDesc MultiDevDesc
		{
			get { return _multiDevDesc; }
		}

		// Subdevices of this scanned device
		public LList<ScannedDevice> subDevices = new LList<ScannedDevice>();

		// The config guid of the device, a guid defined by the vendor
		public Guid guidConfig;

		// show differences active
		public bool bShowDifferencesActive = false;

		/***************************************************************************************/
		/// <summary>
		/// Constructor
		/// </summary>
		public ScannedDevice()
		{
			bDeviceError = false;
			bIdentifyAvailable = false;
			bNominateAvailable = false;
			bUploadDescriptionAvailable = false;
			bDeviceIsEqual = false;
			iSlotnumber = -1;
			uiModuleType = 0;
		}

		/***************************************************************************************/
		/// <summary>
		/// copies all data from this instance to dest
		/// </summary>
		/// <param name="dest"></param>
		public void CopyTo(ScannedDevice dest)
		{
			// This links back to the source device, which keeps the copy's origin reachable.
			dest.OriginDevices = this;
			dest.iDeviceType = this.iDeviceType;
			dest.DeviceName = this.DeviceName;
			dest.iSlotnumber = this.iSlotnumber;
			dest.uiModuleType = this.uiModuleType;
			dest.uiVendorId = this.uiVendorId;
			dest.uiProductID = this.uiProductID;
			dest.uiRevision = this.uiRevision;
			dest.iIndex = this.iIndex;
			dest.DeviceID = this.DeviceID;
			dest.DeviceType = this.DeviceType;   // 	get device type string
			// These three collections are shared with the source by reference. Adding a parameter
			// or control through either device shows up in both.
			dest.AdditionalParams = this.AdditionalParams;
			dest.AdditionalControls = this.AdditionalControls;
			dest.AdditionalInfo = this.AdditionalInfo;
			dest.bDeviceError = this.bDeviceError;
			dest.bIdentifyAvailable = this.bIdentifyAvailable;
			dest.bNominateAvailable = this.bNominateAvailable;
			dest.bUploadDescriptionAvailable = this.bUploadDescriptionAvailable;
			dest.ConverterType = this.ConverterType;
			dest.bDeviceIsEqual = this.bDeviceIsEqual;
			// Assigned by reference, not copied, so both devices share one selection and
			// description list; selecting a description on dest also changes this instance.
			dest._multiDevDesc = this._multiDevDesc;
			dest.guidConfig = this.guidConfig;
			// GuidDevice, subDevices, the identify/insert/show-differences flags and the
			// empty-slot flag are not copied; dest keeps its own values.
			dest.iExplicitConnectorID = this.ExplicitConnectorID;
		}

		/******************************************* Scan Tools *************************************/

		/***************************************************************************************/
		/// <summary>
		/// Adds a list of devices descriptions to the multi device description
		/// </summary>
		public void AddMultiDevDesc(LList<IDeviceDescription> liDevsDesc)
		{
			MultiDevDesc.AddDevdescRange(liDevsDesc);

			// This runs over the whole list, not only the new entries. Every match overrides the
			// previous one, so the last description whose name equals DeviceType wins. If there is
			// no match, the selection from AddDevdescRange stays.
			for (int i = 0; i < _multiDevDesc.DeviceDescriptions.Count; ++i)
				if(_multiDevDesc.DeviceDescriptions[i].DeviceInfo.Name == DeviceType)
					_multiDevDesc.SelectedIndex = i;
		}

		/***************************************************************************************/
		///<summary>Creates a filtered name from a base.</summary>
		///<remarks>All characters not allowed in IEC identifiers are replaced by '_', 
		///and multiple appearances of '_' are compressed to a single '_'.<p>
		///A final '_' is removed. If the first character is a digit,
		///'_' is inserted at the start of the base.<p>
		///Is the resulting identifier a keyword, a trailing '_' is added.
		///</remarks>
		///<param name="stBase">The base of the new identifier.</param>
		///<returns>A filtered identifier.</returns>
		public static string BuildIecIdentifier(string stBase)
		{
			bool bOneUnderscoreOnly = false;
			LStringBuilder sb = new LStringBuilder();

			// stBase must be non-empty. An empty string fails at stBase[0] and a null one throws.
			if ("0123456789".IndexOf(stBase[0]) >= 0)
			{
				sb.Append('_');
				bOneUnderscoreOnly = true;
			}
			// Only ASCII letters and digits are kept. Every run of other characters, including
			// non-ASCII letters, becomes one '_'. Example: "12 Axis-A" gives "_12_Axis_A".
			for (int i = 0; i < stBase.Length; ++i)
			{
				char c = stBase[i];

				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
					sb.Append(c);
					bOneUnderscoreOnly = false;
				}
				else if (!bOneUnderscoreOnly)
				{
					sb.Append('_');
					bOneUnderscoreOnly = true;
				}
			}
			string stResult = sb.ToString();
			// Since runs are compressed, at most one trailing '_' exists. A leading '_' from a
			// leading separator is kept, so "-x" gives "_x". A base made only of separators ends
			// up empty here.
			if (stResult.EndsWith("_"))
				stResult = stResult.Substring(0, stResult.Length - 1);
				
			IScanner lsScanner = APEnvironment.LanguageModelMgr.CreateScanner(stResult, false, false, false, false);
			IToken lmToken = null;
			
			// Only the first token is inspected, and lmToken is assumed non-null after GetNext.
			// Any text that does not scan as an identifier gets a trailing '_'.
			lsScanner.GetNext(out lmToken);
			if (lmToken.Type != TokenType.Identifier)
				return stResult + "_";

			return stResult;
		}
		/***************************************************************************************/
		/// <summary>
		/// Checks that no device object with the given identifier exists in the project.
		/// </summary>
		/// <param name="nProjectHandle">The handle on the specific project.</param>
		/// <param name="stIdentifier">The identifier to check.</param>
		/// <returns>True if the identifier is not empty and not used by a device object.</returns>
		public bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier)
		{
			// Only the exact empty string is rejected. That keeps CreateUniqueIdentifier from
			// returning "".
			if (stIdentifier == "")
				return false;
			Guid[] rgObject = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier);
			foreach (Guid guid in rgObject)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				// A name used only by non-device objects counts as free.
				if( typeof ( IDeviceObject ) .IsAssignableFrom( stub.ObjectType ) )
					return false;
			}
			return true;
		}

		/***************************************************************************************/
		///<summary>Creates an identifier for the device based on a given base string.</summary>
		///<param name="stBaseName">A string on which the new identifier is based on.
		///The string given has to be an identifier.</param>
		///<param name="nProjectHandle">The handle on the specific project.</param>
		///<returns>An identifier for the device containting the string given as stBasename.</returns>
		///<remarks>The identifier created is checked if their name already exists in the object tree; is this the case, a number is written at the end.</remarks>
		///<seealso cref="CheckUniqueIdentifier"/>
		public string CreateUniqueIdentifier(int nProjectHandle, string stBaseName)
		{
			int iCount = 1;
			string stGenidentifier = stBaseName;

			// The counter is appended to the original base each time, never to the previous
			// attempt. Example: with "Dev" and "Dev_1" taken, the result is "Dev_2", and a base
			// "Dev_" yields "Dev_1". The loop has no upper bound; it ends at the first free name.
			while (!CheckUniqueIdentifier(nProjectHandle, stGenidentifier))
			{
				if (stBaseName.EndsWith("_"))
					stGenidentifier = stBaseName + iCount;
				else
					stGenidentifier = stBaseName + '_' + iCount;
				++iCount;
			}
			return stGenidentifier;
		}

		internal ScannerDeviceItem ToScannerItem()
		{
			return ToScannerItem(this);
		}

		private static ScannerDeviceItem ToScannerItem(ScannedDevice scannedDevice)
		{
			ScannerDeviceItem devIem = new ScannerDeviceItem();

			// The unsigned ids are cast to int. In an unchecked context, values above int.MaxValue
			// become negative.
			devIem.iVendorId = (int)scannedDevice.uiVendorId;
			devIem.iProductID = (int)scannedDevice.uiProductID;
			devIem.iRevision = (int)scannedDevice.uiRevision;
			devIem.iSlotnumber = scannedDevice.iSlotnumber;
			// The item's DeviceType is filled from DeviceID, not from the DeviceType string.
			devIem.DeviceType = scannedDevice.DeviceID;
			devIem.ConverterType = scannedDevice.ConverterType;
			devIem.AdditionalParams = scannedDevice.AdditionalParams;
			devIem.iDeviceType = scannedDevice.iDeviceType;

			return devIem;
		}

		#endregion
	}
	#endregion

	/********************************************************************

	Class: DeviceScanAdditionalInfo

	Purpose: Class to hold additional scan information

	********************************************************************/
	#region class DeviceScanAdditionalInfo
	public class DeviceScanAdditionalInfo
	{
		public bool bEdited;
		public bool bValueEqualToConfig;
	}
	#endregion
}
