/*
 * Turns one parsed EtherCAT slave (an ETCDevice) into a device description. CreateSlaveDevice
 * fills a builder obtained from APEnvironment step by step and has it write the result to the
 * given stream only at the very end. The connector layout comes first. It is chosen from the
 * letters of sdevicePhys, the described ports, sub devices and the other devices held in
 * _devdescbuilders, and it yields IConn, the child connector on which every later parameter
 * section hangs. An optional IO-Link gateway connector and one parent connector per module slot
 * follow, then the general, timing, distributed-clock, RxPDO, TxPDO, sync manager, FMMU and I/O
 * channel parameters, then SDO and IDN init commands. File references and explicit port connectors
 * close the description; if no child connector could be made, the method returns before all of
 * this and the stream is never written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using System.Collections;

using System.Text;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Ethercat.Safety;

using System.Reflection;


using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
    {
    	/// <summary>
    	/// The whole description for one slave is built in a single pass, and it reaches the stream
    	/// only through the final BuildDeviceDescription call. If the method returns early or
    	/// throws, nothing is written. Many members of dev are dereferenced without null checks,
    	/// among them sdevicePhys, sVendorName, sInstanceName, descriptionDevice.Type, liSlotInfo,
    	/// mlbx, watchdog, sm, fmmu, rxpdo and txpdo. The caller therefore has to pass a fully
    	/// populated device.
    	/// </summary>
    	public void CreateSlaveDevice(Stream stream, ETCDevice dev)
    	{
            // Create builder
            IBuilder3 devDescBuilder = APEnvironment.CreateDeviceDescriptionBuilder();

            // Add namespaces
            devDescBuilder.SetStringsNamespace(PREFIX_LOCAL);
            // The types and files namespace prefixes are set on the builder before any struct
            // type, string reference or file reference is added below. All later Add calls in this
            // method therefore run with these prefixes already in place.
            devDescBuilder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            devDescBuilder.SetFilesNamespace(PREFIX_LOCAL);
            // Only builders that also implement IBuilder5 record the import plugin version. With a
            // builder lacking that interface the call is skipped and the description is built
            // without it.
            if (devDescBuilder is IBuilder5)
            {
                (devDescBuilder as IBuilder5).SetImportPluginVersion(EthercatImportVersion);
            }
            // EthercatSyncMgrPara (structure used in modules)
            IBuilderStructType TSyncMgrStruct = devDescBuilder.AddStructType(ETCConstants.PREFIX_TSYNCMGR);
            // The sync manager struct gets seven components, each paired with its own string
            // reference for its display name and its own value type carrying a default.
            // SyncMgrStringRef is only a scratch variable: each AddStringRef returns a new
            // reference, which is handed to its component before the variable is overwritten for
            // the next one.
            IBuilderStringRef SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_PHYSADDR, ETCConstants.ETC_NAME_SYNC_PHYSADDR);
            // Every component receives a fresh value type from CreateValueType, so a default set
            // on one component never changes the default of another component with the same base
            // type.
            IBuilderValueType stdDword = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            stdDword.SetDefaultValue("8000");
            TSyncMgrStruct.AddComponent("physicalAddress", PREFIX_STD_WORD, stdDword, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_LENGTH, ETCConstants.ETC_NAME_SYNC_LENGTH);
            IBuilderValueType stdUInt = devDescBuilder.CreateValueType(PREFIX_STD_UINT);
            stdUInt.SetDefaultValue("10");
            TSyncMgrStruct.AddComponent("length", PREFIX_STD_UINT, stdUInt, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGTYPE, ETCConstants.ETC_NAME_SYNC_FLAGTYPE);
            IBuilderValueType stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            // This component and the byte-sized ones after it (flagevent, flagctrl, synctype,
            // syncvirtual) all default to "0". Only physicalAddress and length get non-zero
            // defaults in this struct type.
            TSyncMgrStruct.AddComponent("flagtypedir", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGEVENT, ETCConstants.ETC_NAME_SYNC_FLAGEVENT);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TSyncMgrStruct.AddComponent("flagevent", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGCTRL, ETCConstants.ETC_NAME_SYNC_FLAGCTRL);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TSyncMgrStruct.AddComponent("flagctrl", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_RESERVED, ETCConstants.ETC_NAME_SYNC_TYPE);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TSyncMgrStruct.AddComponent("synctype", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_VIRTUAL, ETCConstants.ETC_NAME_SYNC_VIRTUAL);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TSyncMgrStruct.AddComponent("syncvirtual", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef);     
            
            // EthercatFMMUPara (structure used in modules)
            IBuilderStructType TFMMUStruct = devDescBuilder.AddStructType(ETCConstants.PREFIX_TFMMU);
            // The FMMU struct type is registered with the same pattern and eight components. The
            // SyncMgrStringRef, stdDword, stdUInt and stdByte variables are reused, and every
            // assignment again creates a new reference or value type.
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_GLOBSTARTADR, ETCConstants.ETC_NAME_MMU_GLOBSTARTADR);
            stdDword = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            stdDword.SetDefaultValue("8000");
            TFMMUStruct.AddComponent("globstartadr", PREFIX_STD_DWORD, stdDword, SyncMgrStringRef);
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_LENGTH, ETCConstants.ETC_NAME_MMU_LENGTH);
            stdUInt = devDescBuilder.CreateValueType(PREFIX_STD_UINT);
            stdUInt.SetDefaultValue("1");
            TFMMUStruct.AddComponent("length", PREFIX_STD_UINT, stdUInt, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_STARTBIT, ETCConstants.ETC_NAME_MMU_STARTBIT);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TFMMUStruct.AddComponent("startbit", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_ENDBIT, ETCConstants.ETC_NAME_MMU_ENDBIT);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            // These defaults belong only to the struct type registered here. The FMMU parameters
            // built later use a separate struct named "FMMU" that has no defaults and gets
            // explicit element values for each entry.
            stdByte.SetDefaultValue("3");
            TFMMUStruct.AddComponent("endbit", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_PHYSSTARTADR, ETCConstants.ETC_NAME_MMU_PHYSSTARTADR);
            stdUInt = devDescBuilder.CreateValueType(PREFIX_STD_UINT);
            stdUInt.SetDefaultValue("3840");
            TFMMUStruct.AddComponent("physstartadr", PREFIX_STD_UINT, stdUInt, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_LOGICALSTARTBIT, ETCConstants.ETC_NAME_MMU_LOGICALSTARTBIT);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("0");
            TFMMUStruct.AddComponent("logstartbit", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_ACCESS, ETCConstants.ETC_NAME_MMU_ACCESS);
            stdByte = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
            stdByte.SetDefaultValue("2");
            TFMMUStruct.AddComponent("access", PREFIX_STD_BYTE, stdByte, SyncMgrStringRef); 
            SyncMgrStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_FLAGS, ETCConstants.ETC_NAME_MMU_FLAGS);
            stdDword = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            stdDword.SetDefaultValue("0");
            TFMMUStruct.AddComponent("flags", PREFIX_STD_DWORD, stdDword, SyncMgrStringRef); 
            
            //
            //-> Create device identification and string references
            //
            string productRevisionNo = "Revision=16#";
            // The revision text is the literal prefix followed by sProductRevisionNo unchanged.
            // For example, "00100000" yields "Revision=16#00100000". The same text is parsed as
            // hex further down for the revision parameter, and it is compared with eight-digit
            // padded hex when sub devices are matched.
            productRevisionNo += dev.sProductRevisionNo;
            // - Device identification
            IBuilderDeviceIdentification IDent = devDescBuilder.CreateDeviceIdentification(ETCConstants.SLAVE_TYPE,
                                                                                           dev.GetDeviceIdString(),
                                                                                           productRevisionNo);
            // - String references
            IBuilderStringRef devNameStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "devicename", dev.sName);
            // The string ids "devicename" and "instancename" are fixed, so every description built
            // here uses the same ids, each with this device's own text.
            IBuilderStringRef instanceNameStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "instancename", dev.sInstanceName);

            // The description combines the file name without its directory and the device name.
            // For sFileName "C:\xml\io.xml" and sName "Term 1" it becomes "EtherCAT Slave imported
            // from Slave XML: io.xml Device: Term 1".
            string typeDevDescription = "EtherCAT Slave imported from Slave XML: ";
            typeDevDescription += Path.GetFileName(dev.sFileName);
            typeDevDescription += " Device: ";
            typeDevDescription += dev.sName;
            IBuilderStringRef descStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "typedevicedescription", typeDevDescription);
			// - Vendor name identifier: Remove ' ' and replace non alpha-numeric characters
			string vendornameIdent = dev.sVendorName.Replace(" ", "");
			// Example: the vendor name "My Co. (2)" becomes "MyCo.(2)" once spaces are removed.
			// The regex then turns it into "MyCoaa2a", because '.', '(' and ')' are each replaced
			// by 'a'. The cleaned form serves only as the string id; the displayed text stays the
			// original vendor name.
			vendornameIdent = System.Text.RegularExpressions.Regex.Replace(vendornameIdent, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, vendornameIdent, dev.sVendorName);
			// - Icon file
            IBuilderFileRef iconFileRef = null;
            // An icon is attached only for safety devices. Any exception while loading the icon
            // resource or creating the icon file is swallowed, which leaves iconFileRef null, so
            // the device info is then built without a bitmap.
            if (dev.bIsSafety)
            {
                try
                {
                    // The icon is fetched through the engine's resource manager and passed to
                    // CreateDeviceIconFile with the name "Safety.ico". The string returned from
                    // that call is what BuildDeviceIcon registers as the file reference.
                    string icon_file = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                        "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico"), "Safety.ico");
                    iconFileRef = BuildDeviceIcon(devDescBuilder, icon_file, false, true);
                }
                catch
                {
                }
            }
            // The category passed here is the raw Type value of the parsed description. The icon
            // argument is always null, so only the bitmap argument can carry the safety icon from
            // above.
            IBuilderDeviceInfo IInfo = devDescBuilder.CreateDeviceInfo(devNameStringRef, 	// Device name
                                                                       descStringRef, 		// Description
                                                                       vendorStringRef, 	// Vendor
                                                                       dev.descriptionDevice.Type.Value,	// Category
                                                                       null,				// Icon
                                                                       iconFileRef,			// Bitmap
                                                                       instanceNameStringRef); 	// Instance name
            // AddSubCategory works on the device info just created. It runs after CreateDeviceInfo
            // and before CreateDevice2 takes IInfo, and IInfo is also used at the end to attach
            // the file references.
            AddSubCategory(devDescBuilder, IInfo, dev);
            
            // IDev, created from the identification and info above with dev.bHide as first
            // argument, is the object on which every connector, adapter and module below is
            // created.
            IBuilderDevice2 IDev = devDescBuilder.CreateDevice2(dev.bHide, IDent, IInfo);
            
            // The keys of this list are an ordering key, not the port number. Entries are iterated
            // later in key order 0, 1, 2 to build explicit port connectors, while each PortData
            // value carries the one-based port number and the label.
            SortedList<int,PortData> portEntries = new SortedList<int, PortData>();
            
            // portNo is the zero-based position in the Port array. It is advanced for every
            // element, whether labelled or not, so it always equals the element's index.
            int portNo = 0;
            // Ports are only taken from the description when it lists more than two. With two or
            // fewer, portEntries stays empty here and may still be filled from the sdevicePhys
            // letters below.
            if(dev?.descriptionDevice?.Info?.Port != null && dev.descriptionDevice.Info.Port.Length > 2)
            {
	            foreach(var portInfo in dev.descriptionDevice.Info.Port)
	            {
	            	if (portInfo.Label != null)
	            	{
	            		// Only labelled ports of type EBUS become entries. Other ports still
	            		// advance portNo, because the increment sits outside both checks.
	            		if (portInfo.Type == InfoTypePortType.EBUS)
	            		{
				            PortData portEntry = new PortData(portNo+1, portInfo.Label);
				            // Position 0 has no case and is never added. Positions 1 and 2 keep
				            // keys 1 and 2, and position 3 gets key 0, so it comes first. Example
				            // with four labelled EBUS ports A, B, C, D: key 0 = (4, D), key 1 =
				            // (2, B), key 2 = (3, C), so iteration order is D, B, C.
				            switch(portNo)
				            {
				            case 1:
				            	portEntries.Add(1,portEntry);
				            	break;
				            case 2:
				            	portEntries.Add(2,portEntry);
				            	break;
				            case 3:
				            	portEntries.Add(0,portEntry);
				            	break;
				            }
	            		}
	            	}
	            	portNo++;
	            }
            }
            // One single-slot child slot adapter, with its second argument false, is created once.
            // Whichever branch below builds the child connector (letters starting with 'Y' or
            // starting with 'K') binds to it.
            IBuilderSlotAdapter slotAdapter = IDev.CreateSlotAdapter(1, false);
            // IConn stays null unless the upper-cased sdevicePhys starts with 'Y' or 'K'. In that
            // case the method returns before any parameter section is built.
            IBuilderConnector2 IConn = null;
            // The first character of the upper-cased port letter string decides which branch
            // builds the child connector. The two branches exclude each other, since a string
            // cannot start with both letters.
            if (dev.sdevicePhys.ToUpperInvariant().StartsWith("Y"))
            {
                // Ports are derived from the letters only as a fallback: no ports were taken from
                // the description, the device has no slots, and its description has no SubDevice
                // list.
                if (portEntries.Count == 0 && dev.liSlotInfo.Count == 0 && dev.descriptionDevice.SubDevice == null)
                {
	                // The fallback requires at least three 'Y' letters anywhere in the string. The
	                // LINQ count runs over the upper-cased copy, so lower-case letters count too.
	                if (dev.sdevicePhys.ToUpperInvariant().Where(f=>f=='Y').Count() > 2)
	                {	
	                	char[] sdevicePhysArray = dev.sdevicePhys.ToUpperInvariant().ToCharArray();
		                // portNo is reused as the character position and restarts at 0 for this
		                // scan, independent of the value left by the loop over described ports.
		                portNo = 0;
	                	foreach(var c in sdevicePhysArray)
	                	{
		                	if (c=='Y')
		                	{
					            // Only positions 1 and 3 produce entries, with keys 1 and 0.
					            // Example "YYYY": position 1 adds key 1 = (2, "Port 1") and
					            // position 3 adds key 0 = (4, "Port 3"); positions 0 and 2 add
					            // nothing.
					            switch(portNo)
					            {
					            case 1:
					            	portEntries.Add(1,new PortData(portNo+1, "Port 1"));
					            	break;
					            case 3:
					            	portEntries.Add(0,new PortData(portNo+1, "Port 3"));
					            	break;
					            }
					            
		                	}
		                	// The position advances for every character, 'Y' or not, so it always
		                	// equals the index in sdevicePhysArray.
		                	portNo++;
	                	}
	                }
                }

                // The child connector uses module type EthSlave with the common interface name and
                // is bound to the shared single-slot adapter. It gets host path -1 and connector
                // id 1, and it is the IConn on which every later parameter section and the driver
                // library are placed.
                IConn = (IDev.AddConnector(ModuleTypeIds.EthSlave, INTERFACE_COMMON_ETHC, slotAdapter) as IBuilderConnector2);
                IConn.SetConnectorRole(ConnectorRole.Child);
                IConn.SetExplicit(false);
                IConn.SetHostPath(-1);
                IConn.SetConnectorId(1);
                
                // A 'K' anywhere in the letters adds a parent connector with host path 1. Its
                // adapter, interface name and connector id depend on whether the description lists
                // sub devices.
                if (dev.sdevicePhys.ToUpperInvariant().Contains("K"))
            	{
            		if (dev.descriptionDevice != null &&
            		    dev.descriptionDevice.SubDevice != null)
            		{
            			IBuilderModuleList moduleList = null;
            			foreach(var subD in dev.descriptionDevice.SubDevice)
            			{
            				// Each sub device is identified by the slave's sID, an underscore,
            				// then the product code and the revision as hex text left-padded with
            				// zeros to eight characters. If GetStringValueHex returns "1A2B" and
            				// "1", the id for sID "2" is "2_00001A2B00000001".
            				StringBuilder stID = new StringBuilder();
			                stID.Append(dev.sID);
			                stID.Append("_");
			                stID.Append(GetStringValueHex(subD.ProductCode).PadLeft(8, '0'));
			                stID.Append(GetStringValueHex(subD.RevisionNo).PadLeft(8, '0'));
            				
			                // The module revision uses the same eight-character padded hex, e.g.
			                // "Revision=16#00000001".
			                string revID = "Revision=16#";
			                revID += GetStringValueHex(subD.RevisionNo).PadLeft(8, '0');
            				IBuilderModule module = IDev.CreateModule(ETCConstants.SLAVE_TYPE, stID.ToString(), revID);
            				// The first sub device creates the module list and each later one is
            				// appended, so module order follows the order of the SubDevice array.
            				if (moduleList == null)
            				{
            					moduleList = IDev.CreateModuleList(module);
            				}
            				else 
            				{
            					moduleList.AddModule(module);
            				}
            			}
			            // A fixed adapter holds exactly the listed sub-device modules. Its
			            // interface name carries the "SubDevice" suffix, the same name used below
			            // for the child connector of a 'K'-first slave that another device lists
			            // as a sub device.
			            IBuilderFixedAdapter iFaSubCon = IDev.CreateFixedAdapter(moduleList);
			            IBuilderConnector2 IConnSC = (IDev.AddConnector(ModuleTypeIds.EthExplicit, INTERFACE_COMMON_ETHC_MODULE + "SubDevice", iFaSubCon) as IBuilderConnector2);
			            IConnSC.SetConnectorRole(ConnectorRole.Parent);
			            IConnSC.SetExplicit(false);
			            // Connector id 100 differs from id 1 of the child connector and from id 2,
			            // which the other parent connectors in this method use.
			            IConnSC.SetConnectorId(100);
			            IConnSC.SetHostPath(1);
			            // SetHideInStatusPage exists only on IBuilderConnector4. The connector is
			            // hidden only when the builder returns that interface; otherwise it keeps
			            // its default visibility.
			            if (IConnSC is IBuilderConnector4)
			            {
			            	(IConnSC as IBuilderConnector4).SetHideInStatusPage(true);
			            }
            		}else
            		{
			            // Without sub devices, a variable adapter accepting up to 255 children is
			            // used instead, with module type EthSlave, the plain module interface name
			            // and connector id 2.
			            IBuilderVarAdapter varAdapterSCon = IDev.CreateVarAdapter();
			            varAdapterSCon.SetMax(255);
			            IBuilderConnector2 IConnSC = (IDev.AddConnector(ModuleTypeIds.EthSlave, INTERFACE_COMMON_ETHC_MODULE, varAdapterSCon) as IBuilderConnector2);
			            IConnSC.SetConnectorRole(ConnectorRole.Parent);
			            IConnSC.SetExplicit(false);
			            IConnSC.SetConnectorId(2);
			            IConnSC.SetHostPath(1);
			            // portNr is the one-based position of the first 'K'; Contains above
			            // guarantees IndexOf finds one. A port number parameter is added only from
			            // position 4 on: "YYKK" gives 3 and adds nothing, while "YYYK" gives 4 and
			            // adds a WORD parameter defaulting to "4".
			            int portNr = dev.sdevicePhys.ToUpperInvariant().IndexOf("K") + 1;
			            if (portNr > 3)
			            {
				            IBuilderValueType valueType = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
				            valueType.SetDefaultValue(Convert.ToString(portNr));
				            IBuilderStringRef strRefProtname = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
				            IBuilderParameter param = IConnSC.AddParameter(ETCConstants.ETC_PORTNUMBER, PREFIX_STD_WORD, strRefProtname, valueType);
				            // The port number parameter is hidden offline and online and is not
				            // downloaded.
				            param.SetAttributeOfflineAccess(AccessRight.None);
				            param.SetAttributeOnlineAccess(AccessRight.None);
				            param.SetAttributeDownload(false);
			            }
            		}
                }
            }
            
            // A slave whose letters start with 'K' gets its child connector here. For a string
            // starting with 'Y' this block is skipped, so at most one child connector is created.
            if (dev.sdevicePhys.ToUpperInvariant().StartsWith("K"))
            {
                // This flag is set when any other device in _devdescbuilders lists this slave
                // among its sub devices.
                bool bHasConnectedSubDevice = false;
                // _devdescbuilders is shared state of the converter. Only its ETCDevice entries
                // are examined; entries of other types are ignored.
                foreach(var o in _devdescbuilders)
                {
                    if (o is ETCDevice)
                    {
                        ETCDevice s_dev = o as ETCDevice;
                        if (s_dev != null && s_dev.descriptionDevice != null && s_dev.descriptionDevice.SubDevice != null)
                    	{
                    		foreach(var subD in s_dev.descriptionDevice.SubDevice)
                    		{
                    			// Sub-device entries without a product code or a revision cannot
                    			// match and are skipped.
                    			if ((!string.IsNullOrEmpty(subD.ProductCode)) &&
                    			    (!string.IsNullOrEmpty(subD.RevisionNo)))
                    			{
                    				// The product code is compared exactly as GetStringValueHex
                    				// returns it, without padding, while the revision is padded to
                    				// eight characters. A hit therefore needs dev.sProductCode in
                    				// the unpadded form and dev.sProductRevisionNo in the
                    				// eight-character form.
                    				string sPC = GetStringValueHex(subD.ProductCode);
                    				string sRev = (GetStringValueHex(subD.RevisionNo)).PadLeft(8, '0');
                    				// The loops do not stop at the first hit; a further match only
                    				// sets the flag again.
                    				if (sPC == dev.sProductCode && sRev == dev.sProductRevisionNo)
                    				{
                    					bHasConnectedSubDevice = true;
                    				}
                    			}
                    		}
                    	}
                    }
                }
                // Because && binds tighter than ||, the "SubDevice" interface is chosen when this
                // slave is listed as a sub device elsewhere, or when its own description has a
                // SubDevice list.
                if (bHasConnectedSubDevice || dev.descriptionDevice != null && dev.descriptionDevice.SubDevice != null)
                {
                    IConn = (IDev.AddConnector(ModuleTypeIds.EthSlave, INTERFACE_COMMON_ETHC_MODULE + "SubDevice", slotAdapter) as IBuilderConnector2);
                }else
                {
                    IConn = (IDev.AddConnector(ModuleTypeIds.EthSlave, INTERFACE_COMMON_ETHC_MODULE, slotAdapter) as IBuilderConnector2);
                }
                // The child connector gets the same settings as in the 'Y' branch: role Child, not
                // explicit, host path -1 and connector id 1.
                IConn.SetConnectorRole(ConnectorRole.Child);
                IConn.SetExplicit(false);
                IConn.SetHostPath(-1);
                IConn.SetConnectorId(1);
                
                // A 'K'-first slave with a 'Y' somewhere else gets a parent connector with the
                // common interface. This happens only when no ports were collected, or when the
                // only collected entry has key 2.
                if (dev.sdevicePhys.ToUpperInvariant().Contains("Y"))
            	{
                    if (portEntries.Count == 0 || (portEntries.Count == 1 && portEntries.ContainsKey(2)))
                    {
			            IBuilderVarAdapter varAdapterSCon = IDev.CreateVarAdapter();
			            // This parent connector uses module type EthExplicit and a variable
			            // adapter with no SetMax call. It gets host path 1 and connector id 2, and
			            // it is hidden in the status page where IBuilderConnector4 is available.
			            IBuilderConnector2 IConnSC = (IDev.AddConnector(ModuleTypeIds.EthExplicit, INTERFACE_COMMON_ETHC, varAdapterSCon) as IBuilderConnector2);
			            IConnSC.SetConnectorRole(ConnectorRole.Parent);
			            IConnSC.SetHostPath(1);
			            IConnSC.SetConnectorId(2);
			            if (IConnSC is IBuilderConnector4)
			            {
			            	(IConnSC as IBuilderConnector4).SetHideInStatusPage(true);
			            }
			            // Unlike the 'K' case above, the port number parameter is always added
			            // here. It holds the one-based position of the first 'Y', e.g. "KY" gives
			            // "2", and it is hidden and not downloaded.
			            int portNr = dev.sdevicePhys.ToUpperInvariant().IndexOf("Y") + 1; 
			            IBuilderValueType valueType = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
			            valueType.SetDefaultValue(Convert.ToString(portNr));
			            IBuilderStringRef strRefProtname = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
			            IBuilderParameter param = IConnSC.AddParameter(ETCConstants.ETC_PORTNUMBER, PREFIX_STD_WORD, strRefProtname, valueType);
			            param.SetAttributeOfflineAccess(AccessRight.None);
			            param.SetAttributeOnlineAccess(AccessRight.None);
			            param.SetAttributeDownload(false);                    	
                    }
            	}
            }
                
			// Without a child connector there is nothing to attach parameter sections to. The
			// method ends here and BuildDeviceDescription is never called, so the stream stays
			// untouched.
			if (IConn == null)
			{
				return;
			}
			bool bIsIOLink = false;
			
			// IO-Link detection only looks at slaves whose sID is exactly "2" or "622"; any other
			// id leaves bIsIOLink false. The instance-name test below can still enable the
			// gateway.
			switch(dev.sID)
			{
			case "2":
			case "622":
            	// The flag is set when liProfileNumber contains 5001 and liAddInfo contains 6220.
            	// The loops keep running after a hit, which only sets the flag again.
            	foreach(int pNr in dev.liProfileNumber)
            	{
            		if (pNr == 5001)
            		{
            			foreach(int iAdd in dev.liAddInfo)
            			{
            				if (iAdd == 6220)
            				{
            					bIsIOLink = true;
            				}
            			}
            		}
            	}
				break;
			}
            
            // IO-Link Gateway
            if (bIsIOLink || dev.sInstanceName.ToUpperInvariant() == "EL6224")
            {
            	// fixed number of channels if available
            	int nChCnt = 4;
            	// The channel count is 4 unless the slave reports a positive iNbrChannels, which
            	// then replaces it.
            	if (dev.iNbrChannels > 0)
            	{
            		nChCnt = dev.iNbrChannels;
            	}
            	// The IO-Link slot adapter gets one slot per channel, so four channels give four
            	// slots. Its second argument is true, unlike the single-slot child adapter created
            	// earlier.
            	IBuilderSlotAdapter IIoLink = IDev.CreateSlotAdapter(nChCnt, true);
            	// The IO-Link parent connector uses module type 160 and the interface
            	// "Common.IoLink", with connector id 2 and host path 1. Its interface name is set
            	// from the "Io-LinkGateway" string reference.
            	IBuilderConnector2 IConnIoLink = (IDev.AddConnector(160, "Common.IoLink", IIoLink) as IBuilderConnector2);
            	IConnIoLink.SetConnectorRole(ConnectorRole.Parent);
            	IConnIoLink.SetExplicit(false);
            	IConnIoLink.SetConnectorId(2);
            	IConnIoLink.SetHostPath(1);
            	
				IBuilderStringRef stringRefIoLink = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Io-LinkGateway", "Io-Link Gateway");
				
				IConnIoLink.SetInterfaceName(stringRefIoLink);
				// SetInitialStatusFlag is only available on IBuilderConnector5; with other
				// connector implementations the flag is not set.
				if (IConnIoLink is IBuilderConnector5)
				{
					(IConnIoLink as IBuilderConnector5).SetInitialStatusFlag(0xF1);
				}				
				
				
				// The plugin GUID and modular-device parameters below are added to IConn, the
				// child connector, not to the IO-Link connector created just above.
				IBuilderStringRef parIoLinkGW 			    = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "PluginGUID", 	"Plugin GUID");				    				
			    
			    IBuilderValueType par_Io_LinkGW 		    = devDescBuilder.CreateValueType(PREFIX_STD_STRING);
			    // The GUID default is chosen by sID alone. A gateway matched only by its instance
			    // name, with some other sID, gets a string value type without any default and no
			    // gateway driver below.
			    switch (dev.sID)
			    {
				case "622":
					//AL1030
					par_Io_LinkGW.SetDefaultValue("{9A37CD76-6464-47BF-9D53-370074EF10B8}");
				    break;
				case "2":
				    //EL6224
				    par_Io_LinkGW.SetDefaultValue("{C8D66277-913C-4fb3-BF6F-C5B6516ED982}");
			    	break;
			    }

			    // Parameter ids 1000 and 1001 are fixed numbers on IConn. The GUID parameter is
			    // hidden offline and online, not downloaded and not functional, and its
			    // description is the same string reference as its name.
			    IBuilderParameter param_Io_LinkGW 			= IConn.AddParameter(1000, PREFIX_STD_STRING, parIoLinkGW, par_Io_LinkGW); 
			    param_Io_LinkGW.SetAttributeOnlineAccess(AccessRight.None);
			    param_Io_LinkGW.SetAttributeOfflineAccess(AccessRight.None);
			    param_Io_LinkGW.SetAttributeDownload(false);
			    param_Io_LinkGW.SetAttributeFunctional(false);
			    param_Io_LinkGW.SetDescription(parIoLinkGW);
			    
			    IBuilderStringRef parModularDevice 			= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "ModularDevice", "Modular Device");
			    
			    IBuilderValueType par_ModularDevice 		= devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
				par_ModularDevice.SetDefaultValue("TRUE");
				
			    // ModularDevice defaults to TRUE. Unlike the GUID, it is downloaded, while still
			    // hidden offline and online and not functional.
			    IBuilderParameter param_ModularDevice 		= IConn.AddParameter(1001, PREFIX_STD_BOOL, parModularDevice, par_ModularDevice);
				param_ModularDevice.SetAttributeDownload(true);
				param_ModularDevice.SetAttributeFunctional(false);
				param_ModularDevice.SetAttributeOnlineAccess(AccessRight.None);
				param_ModularDevice.SetAttributeOfflineAccess(AccessRight.None);
				param_ModularDevice.SetDescription(parModularDevice);
				
				// Driver details are attached to the IO-Link connector according to sID. Each case
				// adds a required library and a function block instance named after the device
				// with a "_Gateway" suffix, initialised by "Initialize" and called cyclically at
				// "BeforeReadInputs". Any other sID gets no gateway driver.
				switch (dev.sID)
				{
				case "622":
					//AL1030
			    	IBuilderFB fb = ((IBuilderExtendedDriverInfo3)IConnIoLink.SetExtendedDriverInfo(false))
			    		.AddRequiredLib("IoDrvAL1030", "PELTELOR - DorraLix GmbH", "*", "IoDrvAL1030", "IoDrvAL1030")
					.AddFBInstance("IoDrvAL1030", "$(DeviceName)_Gateway");
					fb.SetInitialize("Initialize");
					fb.AddCyclicCall("BeforeReadInputs", CallSpec.Time, TaskSpec.Current);
					break;
				case "2":
					//EL6224
					IBuilderFB fbIoLinkEL6224 = ((IBuilderExtendedDriverInfo3)IConnIoLink.SetExtendedDriverInfo(false))
			    		.AddRequiredLib("IoDrvEL6224", "PELTELOR - DorraLix GmbH", "*", "IoDrvEL6224", "IoDrvEL6224")
						.AddFBInstance("IoDrvEL6224", "$(DeviceName)_Gateway");
					fbIoLinkEL6224.SetInitialize("Initialize");
					fbIoLinkEL6224.AddCyclicCall("BeforeReadInputs", CallSpec.Time, TaskSpec.Current);
					break;
				}
			}

            //
            //-> Create slot definition
            //            
			if (dev.liSlotInfo.Count > 0)
			{
				// Slot connector ids start at 3, after ids 1 and 2 used above. They rise by one
				// only for slots that actually get a connector, so they stay consecutive.
				int connIDNr = 3;
				// One shared string reference "Module" names the interface of every slot
				// connector.
				IBuilderStringRef strRefModule = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "EtherCATModule", "Module");
				foreach(ETCSlot slot in dev.liSlotInfo)
				{
					IBuilderAdapter adapterSCon = null;
					// All interface names of one slot share this prefix built from sID, e.g. sID
					// "2" gives INTERFACE_ETHC + "_2_Module_". A module class name or a numeric
					// module ident is appended to it.
					string strInterface = INTERFACE_ETHC + "_" + dev.sID + "_Module_";
					
					List<string> strInterfacesSCon = new List<string>();
					// This flag records that the slot got a variable adapter. In that case the
					// module-list path below is skipped entirely, though interface names are still
					// collected.
					bool bVarAdapter = false;

					// Simple modules do not even use slots => in that case we can also directly use the module class as interface class
					if (slot.liModuleIdent.Count == 0 || (slot.uiMinInstances == 0 && slot.uiMaxInstances > 0))
					{
						// A variable adapter is used only when the slot has no module idents or is
						// optional (minimum 0, maximum above 0), and only when bUseSlots is false.
						// Its maximum is uiMaxInstances cast to int.
						if (!slot.bUseSlots)
						{
				            IBuilderVarAdapter varAdapterSCon = IDev.CreateVarAdapter();
				            varAdapterSCon.SetMax((int)slot.uiMaxInstances);
				            adapterSCon = varAdapterSCon;
				            bVarAdapter = true;
						}
					}
					
					if (!bVarAdapter)
					{
						IBuilderModuleList modulesSCon = null;
	            		// Without a default module no module list is created, and the adapter made
	            		// below starts empty.
	            		if (slot.defaultModule != null)
	            		{
							// The default module is identified by its own device id string and
							// gets revision "0".
							IBuilderModule module = IDev.CreateModule(ETCConstants.MODULE_TYPE, slot.defaultModule.GetDeviceIdString(), "0");
							modulesSCon = IDev.CreateModuleList(module);
							// The default module's class goes in first, so it becomes
							// strInterfacesSCon[0], the primary interface passed to AddConnector.
							if (string.IsNullOrEmpty(slot.defaultModule.Module.Type.ModuleClass) == false)
							{
								string strIfaceMC = strInterface + slot.defaultModule.Module.Type.ModuleClass;
								strInterfacesSCon.Add(strIfaceMC);
							}
							// The list holds uiMaxInstances copies of the default module; a
							// maximum of 3 gives the first module plus two more identical ones.
							if (slot.uiMaxInstances > 1)
							{
								for (int i = 1; i < slot.uiMaxInstances; i++)
								{
									modulesSCon.AddModule(IDev.CreateModule(ETCConstants.MODULE_TYPE, slot.defaultModule.GetDeviceIdString(), "0"));
								}
							}
	            		}
						// Exactly one instance, one module ident and a default module give a fixed
						// adapter holding that module. Every other combination uses a slot
						// adapter.
						if (slot.uiMinInstances == 1 && slot.uiMaxInstances == 1 && slot.liModuleIdent.Count == 1 && slot.defaultModule != null)
							adapterSCon = IDev.CreateFixedAdapter(modulesSCon);
						else 
						{
							int numInstances = (int)slot.uiMaxInstances;
							if (numInstances == 0)
								numInstances = 1; // Slot must have at least one instance
							
							IBuilderSlotAdapter slotAdapterSCon;
							// Builders with IBuilderDeviceModuleElements5 are given an extra third
							// argument of 1; otherwise the two-argument overload is used.
							if (IDev is IBuilderDeviceModuleElements5)
								slotAdapterSCon = (IDev as IBuilderDeviceModuleElements5).CreateSlotAdapter(numInstances, true, 1);
							else
								slotAdapterSCon = IDev.CreateSlotAdapter(numInstances, true);
							
							// The module list is only attached when a default module exists,
							// because modulesSCon is null otherwise.
							if (slot.defaultModule != null)
								slotAdapterSCon.SetModuleList(modulesSCon);
							adapterSCon = slotAdapterSCon;
						}
					}
					
					// Each module ident becomes an interface name. It is the class of a module in
					// slot.liModules whose ModuleIdent parses to the same value, or else the
					// ident's parsed value in decimal.
					foreach (string modIdentNr in slot.liModuleIdent)
					{
						uint iVal = 0;
						string modIdentClass = null;
						// Both idents are compared as numbers after GetHexValue, so differently
						// written forms of the same value still match.
						XMLFileHelper.GetHexValue(modIdentNr, out iVal);
						foreach (ETCModule module in slot.liModules)
						{
							// Modules without a ModuleClass are never matched here, even when
							// their ident equals the slot's ident.
							if (string.IsNullOrEmpty(module.Module.Type.ModuleClass) == false)
							{
								uint iVal2;
								XMLFileHelper.GetHexValue(module.Module.Type.ModuleIdent, out iVal2);
								if (iVal == iVal2)
								{
									modIdentClass = strInterface + module.Module.Type.ModuleClass;
									// The first matching module wins; later modules with the same
									// ident are not examined.
									break;
								}
							}
						}
						if (string.IsNullOrEmpty(modIdentClass))
							modIdentClass = strInterface + iVal.ToString();
						// Duplicates are dropped, so each interface name appears once, whether it
						// came from the default module, an ident or a class.
						if (!strInterfacesSCon.Contains(modIdentClass))
							strInterfacesSCon.Add(modIdentClass);
					}
					// Module classes listed for the slot are appended after the ident-based names,
					// again without duplicates.
					foreach (ETCModuleClass mc in slot.liClasses)
					{
						string modIdentClass = strInterface + mc.stClass;
						if (!strInterfacesSCon.Contains(modIdentClass))
							strInterfacesSCon.Add(modIdentClass);
					}
					
					
					// A slot that yields no interface names gets no connector and uses up no
					// connector id.
					if (strInterfacesSCon.Count > 0)
					{
						// create connector
						IBuilderConnector2 connectorSCon = null;
						
            			// Add device connector
           	 			connectorSCon = (IBuilderConnector2)IDev.AddConnector(ModuleTypeIds.EthExplicit, strInterfacesSCon[0], adapterSCon);

						// Additional interfaces need IBuilderConnector4. With an older connector
						// only the primary name, the first one in the list, is registered.
						if (connectorSCon is IBuilderConnector4)
						{
							for (int i = 1; i < strInterfacesSCon.Count; i++)
							{
								((connectorSCon as IBuilderConnector4)).AddAdditionalInterface(strInterfacesSCon[i]);
							}
						}
            			connectorSCon.SetConnectorRole(ConnectorRole.Parent);
            			connectorSCon.SetExplicit(false);
            			connectorSCon.SetHostPath(1);
            			// Slot connectors are parents with host path 1, are not explicit, and take
            			// the current connIDNr.
            			connectorSCon.SetConnectorId(connIDNr);
            			
            			
            			connectorSCon.SetInterfaceName(strRefModule);

						if (connectorSCon is IBuilderConnector4)
						{
							(connectorSCon as IBuilderConnector4).SetHideInStatusPage(true);
						}
						
            			connIDNr++;
					}
				}
			}
			
			// Add driver lib
			if (IConn != null)
			{
				IBuilderLib lib;
				// The main child connector gets the EtherCAT driver library as a required library.
				// Its function block instance is named by the "$(DeviceName)" placeholder.
				lib = ((IBuilderExtendedDriverInfo3)IConn.SetExtendedDriverInfo(false))
				.AddRequiredLib("IODrvEtherCAT", "PELTELOR - DorraLix GmbH", "3.1.2.0", "IODrvEtherCAT", "IODrvEtherCAT");
				IBuilderFB fb;
				
				// IBuilderLib2 offers an overload with the extra argument "ETCSlave_Diag"; other
				// library builders fall back to the two-argument AddFBInstance.
				if (lib is IBuilderLib2)
				{
					fb = (lib as IBuilderLib2).AddFBInstance("ETCSlave", "ETCSlave_Diag", "$(DeviceName)");
				}
				else
				{
					fb = lib.AddFBInstance("ETCSlave", "$(DeviceName)");
				}
				// "Initialize" is set as the initialise method on whichever instance was created.
				fb.SetInitialize("Initialize");
				
				IBuilderStringRef connStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "EtherCAT", "EtherCAT");
				// The child connector's interface is given the display text "EtherCAT".
				IConn.SetInterfaceName(connStringRef);
			}
            //
            //-> Create parameters (section general)
            //
            
            IBuilderStringRef sectionGeneral = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
            // The general section is kept in parameterSectionBase. It receives identity, checks,
            // timeouts, mailbox and watchdog parameters now, and the output and input mapping
            // counts after the I/O channels are built.
            IBuilderParameterSection parameterSectionBase = IConn.AddParameterSection(sectionGeneral);
            
            IBuilderStringRef parIdentityPara    = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_IDENTITYPARA,   ETCConstants.ETC_NAME_IDENTITYPARA);
            IBuilderValueType par_IdentityPara   = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // The identity parameter's default is the fixed value "4"; it is downloaded but not
            // functional.
            par_IdentityPara.SetDefaultValue("4");
            IBuilderParameter param_IdentityPara = parameterSectionBase.AddParameter(ETCConstants.ETC_IDENTITYPARA, PREFIX_STD_DWORD, parIdentityPara, par_IdentityPara);
            param_IdentityPara.SetAttributeDownload(true);
            param_IdentityPara.SetAttributeFunctional(false);
            param_IdentityPara.SetDescription(parIdentityPara);

            IBuilderStringRef parVendorIDSlave   = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_VENDORIDSLAVE,      ETCConstants.ETC_NAME_VENDORIDSLAVE);
            IBuilderValueType par_VendorIDSlave  = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            UInt64 uiVendorIDSlave;
            // sID is read as hex and written as decimal; for example "1A" becomes "26". A failed
            // parse leaves 0, so a non-hex id gives a default of "0".
            UInt64.TryParse(dev.sID, System.Globalization.NumberStyles.HexNumber, null, out uiVendorIDSlave);
            par_VendorIDSlave.SetDefaultValue(Convert.ToString(uiVendorIDSlave));
            IBuilderParameter param_VendorIDSlave = parameterSectionBase.AddParameter(ETCConstants.ETC_VENDORIDSLAVE, PREFIX_STD_DWORD, parVendorIDSlave, par_VendorIDSlave);
            param_VendorIDSlave.SetAttributeDownload(true);
            param_VendorIDSlave.SetAttributeFunctional(false);
            param_VendorIDSlave.SetDescription(parVendorIDSlave);
            
            IBuilderStringRef parProductCodeSlave    = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODESLAVE, ETCConstants.ETC_NAME_PRODUCTCODESLAVE);
            IBuilderValueType par_ProductCodeSlave   = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            UInt64 uiProductCodeSlave;
            // The product code is converted the same way, from hex text to a decimal default, and
            // a failed parse gives "0".
            UInt64.TryParse(dev.sProductCode, System.Globalization.NumberStyles.HexNumber, null, out uiProductCodeSlave);
            par_ProductCodeSlave.SetDefaultValue(Convert.ToString(uiProductCodeSlave));            
            // A null product code gets a fresh DWORD value type with "0" as default, replacing the
            // parsed one.
            if (dev.sProductCode==null)
            {
            	par_ProductCodeSlave = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            	par_ProductCodeSlave.SetDefaultValue("0");
            }
            IBuilderValueType par_CheckProductID = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
            IBuilderValueType par_CheckVendorID = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
            IBuilderValueType par_CheckRevisionNbr = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);

            // Product and vendor checks are both FALSE when bCheckProductCode is false. Otherwise
            // the vendor check is TRUE, and the product check is TRUE unless bNoProductCheck is
            // set.
            if (dev.bCheckProductCode == false)
            {
            	par_CheckProductID.SetDefaultValue("FALSE");
            	par_CheckVendorID.SetDefaultValue("FALSE");
            }else
            {
            	if (dev.bNoProductCheck == false)
            	{
            		par_CheckProductID.SetDefaultValue("TRUE");
            	}else
            	{
            		par_CheckProductID.SetDefaultValue("FALSE");
            	}
            	par_CheckVendorID.SetDefaultValue("TRUE");
            }
            // Each revision check mode maps to a byte code from 0 to 5. With NONE no default is
            // set, and the revision parameter is not added at all below.
            if (dev.RevisionCheck != EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.NONE)
            {
            	switch(dev.RevisionCheck)
            	{
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.EQ:
            		par_CheckRevisionNbr.SetDefaultValue("0");
            		break;
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.EQ_OR_G:
            		par_CheckRevisionNbr.SetDefaultValue("1");
            		break;
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.LW_EQ:
            		par_CheckRevisionNbr.SetDefaultValue("2");
            		break;
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G:
            		par_CheckRevisionNbr.SetDefaultValue("3");
            		break;
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.HW_EQ:
            		par_CheckRevisionNbr.SetDefaultValue("4");
            		break;
            	case EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G:
            		par_CheckRevisionNbr.SetDefaultValue("5");
            		break;
            	}
            }
            // The product-code parameter is added only after the null check, so it always carries
            // the final value type.
            IBuilderParameter param_ProductCodeSlave = parameterSectionBase.AddParameter(ETCConstants.ETC_PRODUCTCODESLAVE, PREFIX_STD_DWORD, parProductCodeSlave, par_ProductCodeSlave);
            param_ProductCodeSlave.SetAttributeDownload(true);
            param_ProductCodeSlave.SetAttributeFunctional(false);
            param_ProductCodeSlave.SetDescription(parProductCodeSlave);
            
            IBuilderStringRef parCheckProductID  = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODECHECK, ETCConstants.ETC_NAME_PRODUCTCODECHECK);
            IBuilderParameter param_CheckProductID = parameterSectionBase.AddParameter(ETCConstants.ETC_CHECKPRODUCTID, PREFIX_STD_BOOL, parCheckProductID, par_CheckProductID);
            param_CheckProductID.SetAttributeDownload(true);
            param_CheckProductID.SetAttributeFunctional(false);
            param_CheckProductID.SetDescription(parCheckProductID);

            IBuilderStringRef parCheckVendorID   = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_VENDORCODECHECK, ETCConstants.ETC_NAME_VENDORCODECHECK);
            IBuilderParameter param_CheckVendorID = parameterSectionBase.AddParameter(ETCConstants.ETC_CHECKVENDORID, PREFIX_STD_BOOL, parCheckVendorID, par_CheckVendorID);
            param_CheckVendorID.SetAttributeDownload(true);
            param_CheckVendorID.SetAttributeFunctional(false);
            // The revision check parameter only exists when a mode other than NONE is set. It is
            // downloaded, not functional, and gets no description.
            if (dev.RevisionCheck != EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo.NONE)
            {
	            IBuilderStringRef parCheckRevision   = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVISIONCODECHECK, ETCConstants.ETC_NAME_REVISIONCODECHECK);
	            IBuilderParameter param_CheckRevision = parameterSectionBase.AddParameter(ETCConstants.ETC_CHECKREVISIONNBR, PREFIX_STD_BYTE, parCheckRevision, par_CheckRevisionNbr);
	            param_CheckRevision.SetAttributeDownload(true);
	            param_CheckRevision.SetAttributeFunctional(false);
            }
            param_CheckVendorID.SetDescription(parCheckVendorID);            

            // The invisible flag is added only for invisible slaves. It defaults to TRUE and is
            // readable, not writable, offline and online.
            if (dev.bInvisible == true)
            {
	            IBuilderValueType par_Invisible        = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            par_Invisible.SetDefaultValue("TRUE");
	            
	            IBuilderStringRef parInvisible   = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_INVISIBLE, ETCConstants.ETC_NAME_INVISIBLE);
	            IBuilderParameter param_Invisible = parameterSectionBase.AddParameter(ETCConstants.ETC_INVISIBLE, PREFIX_STD_BOOL, parInvisible, par_Invisible);
	            param_Invisible.SetAttributeDownload(true);
	            param_Invisible.SetAttributeOfflineAccess(AccessRight.Read);
	            param_Invisible.SetAttributeOnlineAccess(AccessRight.Read);
            }
            
            IBuilderStringRef parRevNumberOfSlave    = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVNUMBEROFSLAVE,    ETCConstants.ETC_NAME_REVNUMBEROFSLAVE);
            IBuilderValueType par_RevNumberOfSlave   = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            UInt32 uiProductRevNumber;
            // The revision text is parsed as hex and stored as decimal; "00100000" gives
            // "1048576", and a failed parse gives "0".
            UInt32.TryParse(dev.sProductRevisionNo, System.Globalization.NumberStyles.HexNumber, null, out uiProductRevNumber);
            par_RevNumberOfSlave.SetDefaultValue(Convert.ToString(uiProductRevNumber));    
            IBuilderParameter param_RevNumberOfSlave = parameterSectionBase.AddParameter(ETCConstants.ETC_REVNUMBEROFSLAVE, PREFIX_STD_DWORD, parRevNumberOfSlave, par_RevNumberOfSlave);
            param_RevNumberOfSlave.SetAttributeDownload(true);
            param_RevNumberOfSlave.SetAttributeFunctional(false);
            param_RevNumberOfSlave.SetDescription(parRevNumberOfSlave);

            IBuilderStringRef parSerialNumberOfSlave = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SERIALOFSLAVE, ETCConstants.ETC_NAME_SERIALOFSLAVE);
            IBuilderValueType par_SerialNumberOfSlave = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            int uiSerialNo;
            // The serial number text is parsed as hex into an int and stored as its decimal
            // string. A missing or unparseable serial gives "0".
            Int32.TryParse(dev.sSerialNo, System.Globalization.NumberStyles.HexNumber, null, out uiSerialNo);
            par_SerialNumberOfSlave.SetDefaultValue(Convert.ToString(uiSerialNo));
            IBuilderParameter param_SerialNumberOfSlave = parameterSectionBase.AddParameter(ETCConstants.ETC_SERIALOFSLAVE, PREFIX_STD_DWORD, parSerialNumberOfSlave, par_SerialNumberOfSlave);
            param_SerialNumberOfSlave.SetAttributeDownload(true);
            param_SerialNumberOfSlave.SetAttributeFunctional(false);
            param_SerialNumberOfSlave.SetDescription(parSerialNumberOfSlave);
            
            IBuilderStringRef parPhysSlaveAddr       = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADRPARAADR, ETCConstants.ETC_NAME_PHYSADRPARAADR);
            IBuilderValueType par_PhysSlaveAddr      = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // The physical and auto-increment addresses both default to 0, downloaded and not
            // functional.
            par_PhysSlaveAddr.SetDefaultValue("0");
            IBuilderParameter param_PhysSlaveAddr    = parameterSectionBase.AddParameter(ETCConstants.ETC_PHYSADRPARAADR, PREFIX_STD_DWORD, parPhysSlaveAddr, par_PhysSlaveAddr);
            param_PhysSlaveAddr.SetAttributeDownload(true);
            param_PhysSlaveAddr.SetAttributeFunctional(false);
            param_PhysSlaveAddr.SetDescription(parPhysSlaveAddr);

            IBuilderStringRef parAutoIncAddr         = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_AUTOINCPARAADR, ETCConstants.ETC_NAME_AUTOINCPARAADR);
            IBuilderValueType par_AutoIncAddr        = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            par_AutoIncAddr.SetDefaultValue("0");
            IBuilderParameter param_AutoIncAddr      = parameterSectionBase.AddParameter(ETCConstants.ETC_AUTOINCPARAADR, PREFIX_STD_DWORD, parAutoIncAddr, par_AutoIncAddr);
            param_AutoIncAddr.SetAttributeDownload(true);
            param_AutoIncAddr.SetAttributeFunctional(false);
            param_AutoIncAddr.SetDescription(parAutoIncAddr);
            
            // LRD/LWR use and PDI assignment are added only when their flags are true, each with
            // default TRUE.
            if (dev.bUseLrdLwr == true)
            {
            	IBuilderStringRef parUseLRDLWR = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_USELRDLWR, ETCConstants.ETC_NAME_USELRDLWR);
	            IBuilderValueType par_UseLRDLWR = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            par_UseLRDLWR.SetDefaultValue("TRUE");
	            IBuilderParameter param_UseLRDLWR = parameterSectionBase.AddParameter(ETCConstants.ETC_USELRDLWR, PREFIX_STD_BOOL, parUseLRDLWR, par_UseLRDLWR);
	            param_UseLRDLWR.SetAttributeDownload(true);
	            param_UseLRDLWR.SetAttributeFunctional(false);
            	param_UseLRDLWR.SetDescription(parUseLRDLWR);            	
            }
	        if (dev.bAssignToPDI == true)
	        {
            	IBuilderStringRef parAssignToPDI = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ASSIGNTOPDI, ETCConstants.ETC_NAME_ASSIGNTOPDI);
	            IBuilderValueType par_AssignToPDI = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            par_AssignToPDI.SetDefaultValue("TRUE");
	            IBuilderParameter param_AssignToPDI = parameterSectionBase.AddParameter(ETCConstants.ETC_ASSIGNTOPDI, PREFIX_STD_BOOL, parAssignToPDI, par_AssignToPDI);
	            param_AssignToPDI.SetAttributeDownload(true);
	            param_AssignToPDI.SetAttributeFunctional(false);
            	param_AssignToPDI.SetDescription(parAssignToPDI);
	        }
	        
	        // The module PDO group parameter exists only when the description marks it as
	        // specified. Its default is the group number as a DINT, and it is read-write offline.
	        if (dev.descriptionDevice.Type.ModulePdoGroupSpecified == true)
            {
            	IBuilderStringRef parGroup = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEPDOGROUP, ETCConstants.ETC_NAME_MODULEPDOGROUP);
	            IBuilderValueType partGroup = devDescBuilder.CreateValueType(PREFIX_STD_DINT);
	            partGroup.SetDefaultValue(Convert.ToString(dev.descriptionDevice.Type.ModulePdoGroup));
	            IBuilderParameter paramGroup = parameterSectionBase.AddParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP, PREFIX_STD_DINT, parGroup, partGroup);
	            paramGroup.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramGroup.SetAttributeDownload(true);
	        }
	       	          
	       	// MailboxCapabilities is a struct type whose components have no default value types;
	       	// the defaults are supplied per element through iValMLBX below.
	       	IBuilderStructType structMLBX = devDescBuilder.AddStructType("MailboxCapabilities");
			IBuilderStringRef strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasCoE",		"HasCoE");
			structMLBX.AddComponent("HasCoE",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasQuameVik",		"HasQuameVik");
			structMLBX.AddComponent("HasQuameVik",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasAoE",		"HasAoE");
			structMLBX.AddComponent("HasAoE",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasEoE",		"HasEoE");
			structMLBX.AddComponent("HasEoE",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasFoE",		"HasFoE");
			structMLBX.AddComponent("HasFoE",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "HasVoE",		"HasVoE");
			structMLBX.AddComponent("HasVoE",		PREFIX_STD_BOOL, null, strRefEoE);
			strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "NbrChannels",		"NbrChannels");
			
			structMLBX.AddComponent("NbrChannels",		PREFIX_STD_USINT, null, strRefEoE);
			
			// A Profiles component is added only when profile numbers exist, as a WORD array sized
			// by their count, so the struct's shape depends on the device.
			if (dev.liProfileNumber.Count > 0)
			{
				strRefEoE		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Profiles",		"Profiles");
				structMLBX.AddComponent("Profiles", StdTypes.BuildArrayType("WORD", dev.liProfileNumber.Count), null, strRefEoE);
			}
			
			IBuilderStringRef strRefMLBX	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAILBOXCAPABILITIES, ETCConstants.ETC_NAME_MAILBOXCAPABILITIES);
			IBuilderValueType iValDINT = devDescBuilder.CreateValueType(PREFIX_STD_DINT);

			IBuilderValueType iValMLBX = devDescBuilder.CreateValueType("MailboxCapabilities");
			
			// Convert.ToString on a bool gives "True" or "False", which is what each capability
			// element receives.
			iValMLBX.AddElementValue("HasCoE", 	Convert.ToString(dev.bHasCoE));
			iValMLBX.AddElementValue("HasQuameVik", 	Convert.ToString(dev.bHasQuameVik));
			iValMLBX.AddElementValue("HasAoE", 	Convert.ToString(dev.bHasAoE));
			iValMLBX.AddElementValue("HasFoE", 	Convert.ToString(dev.bHasFoE));
			iValMLBX.AddElementValue("HasEoE", 	Convert.ToString(dev.bHasEoE));
			iValMLBX.AddElementValue("HasVoE", 	Convert.ToString(dev.bHasVoE));
			
			iValMLBX.AddElementValue("NbrChannels", 	Convert.ToString(dev.iNbrChannels));
			
			if (dev.liProfileNumber.Count > 0)
			{
				// The profile numbers are joined with commas and wrapped in brackets, e.g. {10,
				// 20} becomes "[10,20]". Its element count matches the array component sized
				// above.
				string strProfileList = string.Empty;
				for(int ip = 0; ip < dev.liProfileNumber.Count; ip++)
				{
					if (strProfileList.Length > 0)
					{
						strProfileList += ",";
					}
					strProfileList += Convert.ToString(dev.liProfileNumber[ip]);
				}
				strProfileList = "[" + strProfileList + "]";
				
				iValMLBX.AddElementValue("Profiles", 	strProfileList);
			}
			
			
			// The capabilities parameter is read-only offline and is not downloaded.
			IBuilderParameter param_MLBX = parameterSectionBase.AddParameter(ETCConstants.ETC_MAILBOXCAPABILITIES, "MailboxCapabilities", strRefMLBX, iValMLBX);
			param_MLBX.SetAttributeOfflineAccess(AccessRight.Read);
			param_MLBX.SetAttributeDownload(false);
	        
	        // This parameter is present only when the ident list flag is set. Its id is
	        // ETC_DOWNLOADSLOTCONFIG and its default is the flag's text "True".
	        if (dev.bDownloadModuleIdentList == true)
	        {
	            IBuilderStringRef strRefModIdnList = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DOWNLOADMODULEIDENTLIST, ETCConstants.ETC_NAME_DOWNLOADMODULEIDENTLIST);
	
	   			IBuilderValueType valueModIdnList = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            valueModIdnList.SetDefaultValue(Convert.ToString(dev.bDownloadModuleIdentList));
	            
	            IBuilderParameter paramModIdnList = parameterSectionBase.AddParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG, PREFIX_STD_BOOL, strRefModIdnList, valueModIdnList); 
	            paramModIdnList.SetAttributeOfflineAccess(AccessRight.Read);
	            paramModIdnList.SetAttributeDownload(false);
	        }
            
            // CoE slaves get two diagnostic parameters, a STRING(255) diagnosis string and a BOOL
            // acknowledge. Both are hidden offline, downloaded, and marked with DiagType.Idiag and
            // DiagType.IdiagStatus.
            if (dev.bHasCoE == true)
            {
	            IBuilderStringRef strRefCOE 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "DiagString", "Diag String");
	            IBuilderValueType param_COE 	= devDescBuilder.CreateValueType(PREFIX_STD_STRING255);
	            param_COE.SetDefaultValue("");
	            IBuilderParameter2 param_COE2 	= (IBuilderParameter2)parameterSectionBase.AddParameter(ETCConstants.ETC_SLAVEDIAGSTRING, PREFIX_STD_STRING255, strRefCOE, param_COE); 
	            param_COE2.SetAttributeOfflineAccess(AccessRight.None);
	            param_COE2.SetAttributeDownload(true);
	            (param_COE2 as IBuilderParameter2).SetAttributeDiag(DiagType.Idiag);
	            
	            IBuilderStringRef strRefCOEACK 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, "DiagAck", "Diag Acknowledge");
	            param_COE 						= devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            param_COE.SetDefaultValue("FALSE");
	            param_COE2  					= (IBuilderParameter2)parameterSectionBase.AddParameter(ETCConstants.ETC_SLAVEDIAGSTRINGACK, PREFIX_STD_BOOL, strRefCOEACK, param_COE); 
	            param_COE2.SetAttributeOfflineAccess(AccessRight.None);
	            param_COE2.SetAttributeDownload(true);
	            (param_COE2 as IBuilderParameter2).SetAttributeDiag(DiagType.IdiagStatus);
            }
            //
            //-> Create parameters (section timings)
            //            
            
            IBuilderStringRef SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PREOPTIMEOUT, ETCConstants.ETC_NAME_PREOPTIMEOUT);
            IBuilderValueType valuePreOpTimeout = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // Timeout values are taken from the device as decimal text and all downloaded. They go
            // into the general section, not into a separate timing section.
            valuePreOpTimeout.SetDefaultValue(Convert.ToString(dev.uiPreOpTimeout));
            IBuilderParameter paramPreOpTimeout = parameterSectionBase.AddParameter(ETCConstants.ETC_INITPREOPTIMEOUT, PREFIX_STD_DWORD, SectionTimeStringRef, valuePreOpTimeout); 
            paramPreOpTimeout.SetAttributeDownload(true);
            paramPreOpTimeout.SetDescription(SectionTimeStringRef);

            SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SAFEOPTIMEOUT, ETCConstants.ETC_NAME_SAFEOPTIMEOUT);
            IBuilderValueType valueSafeOpTimeout = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            valueSafeOpTimeout.SetDefaultValue(Convert.ToString(dev.uiSafeOpTimeout));
            IBuilderParameter paramSafeOpTimeout = parameterSectionBase.AddParameter(ETCConstants.ETC_PREOPOPTIMEOUT, PREFIX_STD_DWORD, SectionTimeStringRef, valueSafeOpTimeout); 
            paramSafeOpTimeout.SetAttributeDownload(true);
            paramSafeOpTimeout.SetDescription(SectionTimeStringRef);

            SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAILBOXTIMEOUT, ETCConstants.ETC_NAME_MAILBOXTIMEOUT);
            IBuilderValueType valueMailboxTimeout = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            valueMailboxTimeout.SetDefaultValue(Convert.ToString(dev.uiMailboxTimeout));
            IBuilderParameter paramSDOTimeout = parameterSectionBase.AddParameter(ETCConstants.ETC_SDOTIMEOUT, PREFIX_STD_DWORD, SectionTimeStringRef, valueMailboxTimeout); 
            paramSDOTimeout.SetAttributeDownload(true);            
            paramSDOTimeout.SetDescription(SectionTimeStringRef);
 
        	SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BACKTOINITTIMEOUT, ETCConstants.ETC_NAME_BACKTOINITTIMEOUT);
            IBuilderValueType valueBackToInitTimeout = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            valueBackToInitTimeout.SetDefaultValue(Convert.ToString(dev.uiBackToInitTimeout));
            IBuilderParameter paramBackToInitTimeout = parameterSectionBase.AddParameter(ETCConstants.ETC_BACKTOINITTIMEOUT, PREFIX_STD_DWORD, SectionTimeStringRef, valueBackToInitTimeout); 
            paramBackToInitTimeout.SetAttributeDownload(true);            
            paramBackToInitTimeout.SetDescription(SectionTimeStringRef);

        	SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BACKTOSAFEOPTIMEOUT, ETCConstants.ETC_NAME_BACKTOSAFEOPTIMEOUT);
            IBuilderValueType valueBackToSafeopTimeout = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            valueBackToSafeopTimeout.SetDefaultValue(Convert.ToString(dev.uiBackToSafeopTimeout));
            IBuilderParameter paramBackToSafeopTimeout = parameterSectionBase.AddParameter(ETCConstants.ETC_BACKTOSAFEOPTIMEOUT, PREFIX_STD_DWORD, SectionTimeStringRef, valueBackToSafeopTimeout); 
            paramBackToSafeopTimeout.SetAttributeDownload(true);            
            paramBackToSafeopTimeout.SetDescription(SectionTimeStringRef);

            // The bootstrap parameter is written only when the device has a bootstrap byte array.
            if (dev.uiEepromBootstrap != null)
            {
	        	SectionTimeStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BOOTSTRAP, ETCConstants.ETC_NAME_BOOTSTRAP);
	        	// The array type is sized from the byte count; three bytes give "std:ARRAY[0..2]
	        	// OF BYTE".
	        	string btpType = string.Format("std:ARRAY[0..{0}] OF BYTE", dev.uiEepromBootstrap.Length - 1);
	            IBuilderValueType valueBootStrap = devDescBuilder.CreateValueType(btpType);
	            string strBoost = string.Empty;
	            for(int iA = 0; iA < dev.uiEepromBootstrap.Length; iA++)
	            {
	            	if (strBoost.Length > 0)
	            	{
	            		strBoost += ",";
	            	}
	            	// Bytes are written as IEC hex literals without padding; for example 0x10,
	            	// 0x02 and 0xFF give "[16#10,16#2,16#FF]".
	            	strBoost += "16#" + dev.uiEepromBootstrap[iA].ToString("X");
	            }
	            strBoost = "[" + strBoost + "]";
	            
	            valueBootStrap.SetDefaultValue(strBoost);
	            IBuilderParameter paramBootStrap = parameterSectionBase.AddParameter(ETCConstants.ETC_EEPROMBOOTSTRAP, btpType, SectionTimeStringRef, valueBootStrap); 
	            paramBootStrap.SetAttributeDownload(true);            
	            paramBootStrap.SetDescription(SectionTimeStringRef);
            }

            // Mailbox-Capabilities PDO-Assing, ...
            if (dev.mlbx.Count > 0)
            {
            	// Only the first mailbox entry supplies the PDO assign, PDO config and complete
            	// access flags.
            	MLBX iMBX = ((MLBX)dev.mlbx[0]);
            	IBuilderStringRef iPDOAssign = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDOASSIGN, ETCConstants.ETC_DESCR_PDOASSIGN);
	            IBuilderValueType valuePDOAssign = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            // A null flag string gives FALSE; otherwise GetBoolValue decides between TRUE and
	            // FALSE.
	            if (iMBX.sPdoAssign != null && GetBoolValue(iMBX.sPdoAssign) == true)
	            {
	            	valuePDOAssign.SetDefaultValue("TRUE");
	            }else
	            {
	            	valuePDOAssign.SetDefaultValue("FALSE");
	            }
	            IBuilderParameter paramPDOAssign = parameterSectionBase.AddParameter(ETCConstants.ETC_PDOASSIGN, PREFIX_STD_BOOL, iPDOAssign, valuePDOAssign); 
	            paramPDOAssign.SetAttributeDownload(true);
	            paramPDOAssign.SetAttributeFunctional(false);
	            paramPDOAssign.SetDescription(iPDOAssign);
            	
            	IBuilderStringRef iPDOConfig = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDOCONFIG, ETCConstants.ETC_DESCR_PDOCONFIG);
	            IBuilderValueType valuePDOConfig = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            if (iMBX.sPdoConfig != null && GetBoolValue(iMBX.sPdoConfig) == true)
	            {
	            	valuePDOConfig.SetDefaultValue("TRUE");
	            }else
	            {
	            	valuePDOConfig.SetDefaultValue("FALSE");
	            }
	            IBuilderParameter paramPDOConfig = parameterSectionBase.AddParameter(ETCConstants.ETC_PDOCONFIG, PREFIX_STD_BOOL, iPDOConfig, valuePDOConfig); 
	            paramPDOConfig.SetAttributeDownload(true);
	            paramPDOConfig.SetAttributeFunctional(false);
	            paramPDOConfig.SetDescription(iPDOConfig);            	
            	
            	IBuilderStringRef iCompleteAccess = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_COMPLETEACCESS, ETCConstants.ETC_DESCR_COMPLETEACCESS);
	            IBuilderValueType valueCompleteAccess = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            if (iMBX.sCompleteAccess != null && GetBoolValue(iMBX.sCompleteAccess) == true)
	            {
	            	valueCompleteAccess.SetDefaultValue("TRUE");
	            }else
	            {
	            	valueCompleteAccess.SetDefaultValue("FALSE");
	            }
	            IBuilderParameter paramCompleteAccess = parameterSectionBase.AddParameter(ETCConstants.ETC_COMPLETEACCESS, PREFIX_STD_BOOL, iCompleteAccess, valueCompleteAccess); 
	            paramCompleteAccess.SetAttributeDownload(true);
	            paramCompleteAccess.SetAttributeFunctional(false);
	            paramCompleteAccess.SetDescription(iCompleteAccess);
            }

            if (dev.watchdog.Count > 0)
            {
            	// Only the first watchdog entry is read. Each register parameter is added only
            	// when its text is non-empty, and that text is used unchanged as the WORD default.
            	WATCHDOG iWD = ((WATCHDOG)dev.watchdog[0]);
            	if (iWD.stReg0400 != null && iWD.stReg0400 != string.Empty)
            	{
	            	IBuilderStringRef iWDReg0400 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0400, ETCConstants.ETC_NAME_WATCHDOG_REG0400);
		            IBuilderValueType valueWDReg0400 = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
	            	valueWDReg0400.SetDefaultValue(iWD.stReg0400);
			        IBuilderParameter paramWDReg0400 = parameterSectionBase.AddParameter(ETCConstants.ETC_WATCHDOG_REG0400, PREFIX_STD_WORD, iWDReg0400, valueWDReg0400); 
			        paramWDReg0400.SetAttributeDownload(true);
			        paramWDReg0400.SetAttributeFunctional(false);  
			        paramWDReg0400.SetDescription(iWDReg0400);
            	}
            	
            	if (iWD.stReg0410 != null && iWD.stReg0410 != string.Empty)
            	{
	            	IBuilderStringRef iWDReg0410 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0410, ETCConstants.ETC_NAME_WATCHDOG_REG0410);
		            IBuilderValueType valueWDReg0410 = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
	            	valueWDReg0410.SetDefaultValue(iWD.stReg0410);
			        IBuilderParameter paramWDReg0410 = parameterSectionBase.AddParameter(ETCConstants.ETC_WATCHDOG_REG0410, PREFIX_STD_WORD, iWDReg0410, valueWDReg0410); 
			        paramWDReg0410.SetAttributeDownload(true);
			        paramWDReg0410.SetAttributeFunctional(false);      
			        paramWDReg0410.SetDescription(iWDReg0410);
            	}
            	
            	if (iWD.stReg0420 != null && iWD.stReg0420 != string.Empty)
            	{
	            	IBuilderStringRef iWDReg0420 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0420, ETCConstants.ETC_NAME_WATCHDOG_REG0420);
		            IBuilderValueType valueWDReg0420 = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
	            	valueWDReg0420.SetDefaultValue(iWD.stReg0420);
			        IBuilderParameter paramWDReg0420 = parameterSectionBase.AddParameter(ETCConstants.ETC_WATCHDOG_REG0420, PREFIX_STD_WORD, iWDReg0420, valueWDReg0420); 
			        paramWDReg0420.SetAttributeDownload(true);
			        paramWDReg0420.SetAttributeFunctional(false);        
			        paramWDReg0420.SetDescription(iWDReg0420);
            	}
            }

            //
            //-> Create parameters (section Distributed Clock)
            //            

			IBuilderStringRef SectionDCStringRef 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_DC, ETCConstants.ETC_PARAMETERSECTION_DC);
            
            // The DC section is always created, even without DC settings. The cycle time and
            // enable parameters at its end are added in every case.
            IBuilderParameterSection parameterSectionDC = IConn.AddParameterSection(SectionDCStringRef);
            	
            	bool bHasDC = false;
            	bool bDCEnabled = false;
            	bool bHasDCSync0 = false;
            	bool bHasDCSync1 = false;
            	
            	// The factor strings stay empty and the times stay 0 unless the DC settings supply
            	// them. The emptiness and zero checks below decide which optional parameters are
            	// added.
            	string dcSync0CycleFactor = string.Empty;
            	string dcSync1CycleFactor = string.Empty;
            	
            	string dcSync0ShiftFactor = string.Empty;
            	string dcSync1ShiftFactor = string.Empty;
            	
            	UInt32 dcSync0CycleTime = 0;
            	UInt32 dcSync1CycleTime = 0;
            	
            	UInt32 dcSync0ShiftTime = 0;
            	UInt32 dcSync1ShiftTime = 0;

                byte byCyclicUnitControl = 0;
            	
            	// DC settings are only read when both the parsed device and the EtherCAT info
            	// object are present.
            	if (dev.descriptionDevice != null && dev.ethercatInfo != null)
            	{
	            	try
	            	{
		            	// XMLFileHelper is given the info object and then reads the device, after
		            	// which DistributedClockSettings holds the parsed items. Only the first
		            	// item is used.
		            	XMLFileHelper xmlHelper = new XMLFileHelper(dev.ethercatInfo);
		            	xmlHelper.ReadDescriptionDevice(dev.descriptionDevice);
		            	List<DistributedClockItem> dcSettings = xmlHelper.DistributedClockSettings;
		            	if (dcSettings.Count > 0)
		            	{
		            		// bHasDC is set before the remaining values are read, so an exception
		            		// later in this block still leaves bHasDC true with whatever values
		            		// were already assigned.
		            		bHasDC = true;
		            		DistributedClockItem dc_item = dcSettings[0];
		            		bDCEnabled = dc_item.bDCEnabled;
		            		bHasDCSync0 = dc_item.bSync0Enabled;
		            		bHasDCSync1 = dc_item.bSync1Enabled;

                            if (dc_item.bSync0FactorSpecified == true)
                            {
                                // Sync0 cycle with iSync0Factor 0: the cycle-time factor is used
                                // instead. A value n of zero or more gives "x n", and a negative
                                // one gives "/ n" with its sign dropped, e.g. -4 gives "/ 4".
                                if (dc_item.iSync0Factor == 0)
                                {
                                    int iCycleTimeSync0Factor = dc_item.iCycleTimeSync0Factor;
                                    if (iCycleTimeSync0Factor >= 0)
                                    {
                                        dcSync0CycleFactor = "x " + iCycleTimeSync0Factor.ToString();
                                    }
                                    else
                                    {
                                        dcSync0CycleFactor = "/ " + (-1 * iCycleTimeSync0Factor).ToString();
                                    }
                                }
                                else if (dc_item.iCycleTimeSync0Factor == 0)
                                {
                                    dcSync0CycleFactor = string.Empty;
                                    // When only iSync0Factor is non-zero, it becomes the cycle
                                    // time divided by 1000 and no factor text is set, e.g. 1000000
                                    // gives 1000.
                                    dcSync0CycleTime = (UInt32)dc_item.iSync0Factor / 1000;
                                }
                                else
                                {
                                    // When both values are non-zero, iSync0Factor is written as an
                                    // "x" factor and the cycle-time factor is not used.
                                    dcSync0CycleFactor = "x " + dc_item.iSync0Factor.ToString();
                                }
                            }

                            // Sync1 follows the same three cases as Sync0, using its own fields.
                            if (dc_item.bSync1FactorSpecified == true)
                            {
                                if (dc_item.iSync1Factor == 0)
                                {
                                    int iCycleTimeSync1Factor = dc_item.iCycleTimeSync1Factor;
                                    if (iCycleTimeSync1Factor >= 0)
                                    {
                                        dcSync1CycleFactor = "x " + iCycleTimeSync1Factor.ToString();
                                    }
                                    else
                                    {
                                        dcSync1CycleFactor = "/ " + (-1 * iCycleTimeSync1Factor).ToString();
                                    }
                                }
                                else if (dc_item.iCycleTimeSync1Factor == 0)
                                {
                                    dcSync1CycleFactor = string.Empty;
                                    dcSync1CycleTime = (UInt32)dc_item.iSync1Factor / 1000;
                                }
                                else
                                {
                                    dcSync1CycleFactor = "x " + dc_item.iSync1Factor.ToString();
                                }
                            }
                            // A specified Sync0 shift factor n gives "x n" when positive and "/ "
                            // with the sign dropped otherwise. Without a specified factor, the
                            // shift time is iShiftTimeSync0 divided by 1000, e.g. 250000 gives
                            // 250.
                            if (dc_item.bShiftTime0FactorSpecified == true)
                            {
                                int iShiftTimeSync0Factor = dc_item.iShiftTimeSync0Factor;
                                if (iShiftTimeSync0Factor > 0)
                                {
                                    dcSync0ShiftFactor = "x " + iShiftTimeSync0Factor.ToString();
                                }
                                else
                                {
                                    dcSync0ShiftFactor = "/ " + (-1 * iShiftTimeSync0Factor).ToString();
                                }
                            }
                            else
                            {
                                dcSync0ShiftTime = (UInt32)dc_item.iShiftTimeSync0 / 1000;
                            }
                            // The Sync1 shift is derived by the same rule from its own factor and
                            // time fields.
                            if (dc_item.bShiftTime1FactorSpecified == true)
                            {
                                int iShiftTimeSync1Factor = dc_item.iShiftTimeSync1Factor;
                                if (iShiftTimeSync1Factor > 0)
                                {
                                    dcSync1ShiftFactor = "x " + iShiftTimeSync1Factor.ToString();
                                }
                                else
                                {
                                    dcSync1ShiftFactor = "/ " + (-1 * iShiftTimeSync1Factor).ToString();
                                }
                            }
                            else
                            {
                                dcSync1ShiftTime = (UInt32)dc_item.iShiftTimeSync1 / 1000;
                            }
                            // The cyclic unit control byte is copied regardless of the sync
                            // settings.
                            byCyclicUnitControl = dc_item.byCyclicUnitControl;
                        }
					}catch{}
            	}
            	
            	// The factor, shift and cyclic-unit parameters are only created when a DC item was
            	// read.
            	if (bHasDC == true)
            	{
	            	IBuilderStringRef DCGlobalStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "DCSetting", "DCSetting");
		            IBuilderValueType valueDCGlobality = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
		            valueDCGlobality.SetDefaultValue("0");
		            // DCSetting is a hidden WORD that defaults to 0 and is not downloaded.
		            IBuilderParameter paramDCGlobal = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SETTING, PREFIX_STD_WORD, DCGlobalStringRef, valueDCGlobality); 
		            
		            paramDCGlobal.SetAttributeOfflineAccess(AccessRight.None);
		            paramDCGlobal.SetAttributeOnlineAccess(AccessRight.None);
		            paramDCGlobal.SetAttributeDownload(false);
            		
            		// The factor text is wrapped in apostrophes (\x27) to form a STRING literal,
            		// e.g. "x 1" becomes "'x 1'". With only a cycle time set, the literal is "''".
            		if (!string.IsNullOrEmpty(dcSync0CycleFactor) || dcSync0CycleTime != 0)
            		{
		            	IBuilderStringRef DCSync0CycleFactor 		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC0_FACTOR);
		            	valueDCGlobality 	 	= devDescBuilder.CreateValueType(PREFIX_STD_STRING);
		            	valueDCGlobality.SetDefaultValue("\x27" + dcSync0CycleFactor + "\x27");
				        IBuilderParameter param_DCSync0CycleFactor = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR, PREFIX_STD_STRING, DCSync0CycleFactor, valueDCGlobality); 
				        param_DCSync0CycleFactor.SetAttributeDownload(false);
            		}
            		
            		if (!string.IsNullOrEmpty(dcSync1CycleFactor) || dcSync1CycleTime != 0)
            		{
		            	IBuilderStringRef DCSync1CycleFactor 		= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC1_FACTOR);
		            	valueDCGlobality 	 	= devDescBuilder.CreateValueType(PREFIX_STD_STRING);
		            	valueDCGlobality.SetDefaultValue("\x27" + dcSync1CycleFactor + "\x27");
				        IBuilderParameter param_DCSync1CycleFactor = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR, PREFIX_STD_STRING, DCSync1CycleFactor, valueDCGlobality); 
				        param_DCSync1CycleFactor.SetAttributeDownload(false);
            		}

            		if (!string.IsNullOrEmpty(dcSync0ShiftFactor) || dcSync0CycleTime != 0)
            		{
		            	IBuilderStringRef DCSync0ShiftFactor = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT0_FACTOR);
		            	valueDCGlobality 		  	= devDescBuilder.CreateValueType(PREFIX_STD_STRING);
		            	valueDCGlobality.SetDefaultValue("\x27" + dcSync0ShiftFactor + "\x27");
				        IBuilderParameter param_DCSync0ShiftFactor = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC0SHIFTFACTOR, PREFIX_STD_STRING, DCSync0ShiftFactor, valueDCGlobality); 
				        param_DCSync0ShiftFactor.SetAttributeDownload(false);
            		}
            		
            		if (!string.IsNullOrEmpty(dcSync1ShiftFactor) || dcSync1CycleTime != 0)
            		{
		            	IBuilderStringRef DCSync1ShiftFactor = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT1_FACTOR);
		            	valueDCGlobality 		  	= devDescBuilder.CreateValueType(PREFIX_STD_STRING);
		            	valueDCGlobality.SetDefaultValue("\x27" + dcSync1ShiftFactor + "\x27");
				        IBuilderParameter param_DCSync1ShiftFactor = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC1SHIFTFACTOR, PREFIX_STD_STRING, DCSync1ShiftFactor, valueDCGlobality); 
				        param_DCSync1ShiftFactor.SetAttributeDownload(false);
            		}

            		// The shift time parameters are DWORDs, added when a shift factor text or a
            		// non-zero shift time exists.
            		if (!string.IsNullOrEmpty(dcSync0ShiftFactor) || dcSync0ShiftTime != 0)
            		{
		            	IBuilderStringRef DCSync0ShiftTime 			= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC0SHIFTTIME);
		            	valueDCGlobality 	 		= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
		            	valueDCGlobality.SetDefaultValue(Convert.ToString(dcSync0ShiftTime));
				        IBuilderParameter param_DCSync0ShiftTime = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC0SHIFTTIME, PREFIX_STD_DWORD, DCSync0ShiftTime, valueDCGlobality); 
            		}
            		
            		if (!string.IsNullOrEmpty(dcSync1ShiftFactor) || dcSync1ShiftTime != 0)
            		{
		            	IBuilderStringRef DCSync1ShiftTime 			= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC1SHIFTTIME);
		            	valueDCGlobality 	 		= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
		            	valueDCGlobality.SetDefaultValue(Convert.ToString(dcSync1ShiftTime));
				        IBuilderParameter param_DCSync1ShiftTime = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC1SHIFTTIME, PREFIX_STD_DWORD, DCSync1ShiftTime, valueDCGlobality); 
            		}
             
                    // The cyclic unit control parameter is added only for a non-zero byte, and it
                    // is not downloaded.
                    if (byCyclicUnitControl != 0)
                    {
                        IBuilderStringRef DCCyclicUnitControl = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_CYCLICUNITCONTROL, ETCConstants.ETC_NAME_DC_CYCLICUNITCONTROL);
                        valueDCGlobality = devDescBuilder.CreateValueType(PREFIX_STD_BYTE);
                        valueDCGlobality.SetDefaultValue(Convert.ToString(byCyclicUnitControl));
                        IBuilderParameter param_DCSCyclicUnitControl = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_CYCLICUNITCONTROL, PREFIX_STD_BYTE, DCCyclicUnitControl, valueDCGlobality);
                        param_DCSCyclicUnitControl.SetAttributeDownload(false);
                    }
				}            	

	        	// The Sync0 cycle time is always added; it is 0 when no DC data supplied one.
	        	IBuilderStringRef DCCycleStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME);
	            IBuilderValueType valueDCCycle     = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueDCCycle.SetDefaultValue(Convert.ToString(dcSync0CycleTime));
	            IBuilderParameter paramDCCycle     = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME, PREFIX_STD_DWORD, DCCycleStringRef, valueDCCycle); 
	            paramDCCycle.SetAttributeDownload(true);
	            paramDCCycle.SetAttributeFunctional(false);    
	            paramDCCycle.SetDescription(DCCycleStringRef);
	            
	        	IBuilderStringRef DCEnableStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE, ETCConstants.ETC_NAME_DC_ENABLE);
	            IBuilderValueType valueDCEnable     = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            // bool.ToString gives "True" or "False", upper-cased here to "TRUE" or "FALSE".
	            valueDCEnable.SetDefaultValue(bDCEnabled.ToString().ToUpperInvariant());
	            IBuilderParameter paramDCEnable     = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_ENABLE, PREFIX_STD_BOOL, DCEnableStringRef, valueDCEnable); 
	            paramDCEnable.SetAttributeDownload(true);
	            paramDCEnable.SetAttributeFunctional(false);    
	            paramDCEnable.SetDescription(DCEnableStringRef);
	            
	           
	            IBuilderStringRef DCEnableSync0StringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE_SYNC0, ETCConstants.ETC_NAME_DC_SYNC0_ENABLE);
	            IBuilderValueType valueDCEnableSync0 = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            valueDCEnableSync0.SetDefaultValue(bHasDCSync0.ToString().ToUpperInvariant());
	            IBuilderParameter paramDCEnableSync0 = parameterSectionDC.AddParameter(ETCConstants.ETC_ENABLE_SYNC0, PREFIX_STD_BOOL, DCEnableSync0StringRef, valueDCEnableSync0); 
	            paramDCEnableSync0.SetAttributeDownload(true);
	            paramDCEnableSync0.SetAttributeFunctional(false);    
	            paramDCEnableSync0.SetDescription(DCEnableSync0StringRef);
	            
	            
	        	IBuilderStringRef DCEnableSync1StringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE_SYNC1, ETCConstants.ETC_NAME_DC_SYNC1_ENABLE);
	            IBuilderValueType valueDCEnableSync1 = devDescBuilder.CreateValueType(PREFIX_STD_BOOL);
	            valueDCEnableSync1.SetDefaultValue(bHasDCSync1.ToString().ToUpperInvariant());
	            IBuilderParameter paramDCEnableSync1 = parameterSectionDC.AddParameter(ETCConstants.ETC_ENABLE_SYNC1, PREFIX_STD_BOOL, DCEnableSync1StringRef, valueDCEnableSync1); 
	            paramDCEnableSync1.SetAttributeDownload(true);
	            paramDCEnableSync1.SetAttributeFunctional(false);    
	            paramDCEnableSync1.SetDescription(DCEnableSync1StringRef);

	        	IBuilderStringRef DCSync1CycleStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME);
	            IBuilderValueType valueDCSync1Cycle     = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueDCSync1Cycle.SetDefaultValue(Convert.ToString(dcSync1CycleTime));
	            IBuilderParameter paramDCSync1Cycle     = parameterSectionDC.AddParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME, PREFIX_STD_DWORD, DCSync1CycleStringRef, valueDCSync1Cycle); 
	            paramDCSync1Cycle.SetAttributeDownload(true);
	            paramDCSync1Cycle.SetAttributeFunctional(false);    
	            paramDCSync1Cycle.SetDescription(DCSync1CycleStringRef);
	   
            // Create PDO-Structs
            CreatePdoStructs(devDescBuilder);
            
            IBuilderStringRef strRefPdoType = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
            IBuilderStringRef strRefPdoEntry = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_ENTRY, ETCConstants.ETC_PARAMETER_PDO_ENTRY);
            IBuilderStringRef strRefPdoExclude = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);

            IBuilderStringRef strRefConnNumOfExclude = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES);
            IBuilderStringRef strRefConnNumOfEntries = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES);

            // Each RxPDO owns a block of ETX_RXPDO_INCREMENT ids starting at iIdModBase. The PDO
            // record sits at the base, its exclude list at base + 1 and its entries from base + 2;
            // the info parameters use the same offsets from iIdConnBase.
            int iIdModBase = ETCConstants.ETC_RXPDO_ENTRIES;
            int iIdConnBase = ETCConstants.ETC_RXPDO_INFOENTRIES;
            
            IBuilderStringRef RXPDORecStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX, ETCConstants.ETC_PARAMETERSECTION_RX);
            IBuilderParameterSection parameterSectionRX = IConn.AddParameterSection(RXPDORecStringRef);
            
            IBuilderStringRef RXCountStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfRx", "Number of RxPDOs of the Slave");
            IBuilderValueType valueRXCount 	   = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // The number of RxPDOs comes from nNumberofRxPDOs, not from counting dev.rxpdo.
            valueRXCount.SetDefaultValue(Convert.ToString(dev.nNumberofRxPDOs));
            IBuilderParameter paramRXCount     = parameterSectionRX.AddParameter(ETCConstants.ETC_NORXPDO, PREFIX_STD_DWORD, RXCountStringRef, valueRXCount); 
            paramRXCount.SetAttributeDownload(true);
            paramRXCount.SetAttributeFunctional(false);
            paramRXCount.SetDescription(RXCountStringRef);
            // iRX numbers the per-PDO subsections from 1; it only forms their string ids and
            // names, not parameter ids.
            int iRX = 1;
            // for each RxPDO
            foreach(RXTXPDO emem in dev.rxpdo)
            {
            	// Add parameter section for each RXTXPdo
	            IBuilderStringRef RXEntryStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX + iRX.ToString(), ETCConstants.ETC_PARAMETERSECTION_RX + iRX.ToString());
	            // Each RxPDO gets its own subsection named by the section text plus its number,
	            // e.g. the second one gets ETC_PARAMETERSECTION_RX + "2".
	            IBuilderParameterSection parameterSectionRXEntry = parameterSectionRX.AddParameterSection(RXEntryStringRef);
            	iRX++;
            	
				
				// create a list of Excludes for the PDOs
				// Parameter Exclude
				string strParameter_Exclude = null;

            	int iExcludeCnt = 0;
            	iExcludeCnt = emem.iExcludeCount;
            	// An exclude array exists only for PDOs with excludes. Its type is a UINT array
            	// sized by iExcludeCount, and it is not downloaded.
            	if (iExcludeCnt > 0)
            	{
					strParameter_Exclude = StdTypes.BuildArrayType(BaseTypes.UInt, iExcludeCnt);

					IBuilderValueType valueTypeExcl 	  = devDescBuilder.CreateValueType(strParameter_Exclude); 
					StringBuilder strValExcl 			  = new StringBuilder();
            		strValExcl.Append("[");
					// The first iExcludeCount values of emem.Exclude are joined, with commas only
					// between them, e.g. {3, 4} becomes "[3,4]".
					for(int i = 0; i < iExcludeCnt; i++)
					{
						strValExcl.Append(Convert.ToString(emem.Exclude[i]));
						if (iExcludeCnt > i+1)
						{
							strValExcl.Append(",");
						}
					}
					strValExcl.Append("]");
            		valueTypeExcl.SetDefaultValue(strValExcl.ToString());
					IBuilderParameter param_Exclude 	  = parameterSectionRXEntry.AddParameter((iIdModBase+1), strParameter_Exclude, strRefPdoExclude, valueTypeExcl);
					param_Exclude.SetAttributeOfflineAccess(AccessRight.ReadWrite);
					param_Exclude.SetAttributeDownload(false);
            	}

            	int iPdoidx = 1;
            	foreach(XMLPDOENTRY ppdo in emem.Entry)
            	{
            		IBuilderStringRef RXPDOStringRef;
            		
            		// A named entry gets a string id built from the cleaned name plus "RX" and the
            		// entry counter, so two entries with the same name still get different ids.
            		// Unnamed entries use the generic PDO entry text.
            		if (string.IsNullOrEmpty(ppdo.sName) == false)
            		{
			            string strname = ppdo.sName;
			            strname = BuildStringIdentifier(strname);
			            strname += "RX" + iPdoidx.ToString();
			            
			            RXPDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strname, ppdo.sName);
            		}else
            		{
            			string strName = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
            			string strIdentifier = strName + "RX" + iPdoidx.ToString();
            			RXPDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strIdentifier,	strName);   			
            		}
            		
            		// Each entry gets a subsection holding two parameters, the downloaded entry
            		// data and its info, which is not downloaded.
            		IBuilderParameterSection parameterSectionRXEntryPdo = parameterSectionRXEntry.AddParameterSection(RXPDOStringRef);

            		// Index, subindex, size and offset are copied as text. The two slot flags go
            		// through XmlConvert, which writes "true" or "false".
            		IBuilderValueType iValuePdo = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX,				ppdo.sIndex);
            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX,			ppdo.sSubIndex);
            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE,				ppdo.sSize);
            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, 			ppdo.sOffs);
                    iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT,            XmlConvert.ToString(ppdo.bDependOnSlot));
                    iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP,       XmlConvert.ToString(ppdo.bDependOnSlotGroup));
            		
            		IBuilderParameter param_PdoentryValue = parameterSectionRXEntryPdo.AddParameter((iIdModBase + iPdoidx +1), ETCConstants.ETC_PARAMETER_PDO_ENTRY, RXPDOStringRef, iValuePdo);
            		param_PdoentryValue.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            		param_PdoentryValue.SetAttributeDownload(true);

		            IBuilderValueType valuePdoInfo = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
					// Info strings are wrapped in apostrophes as STRING literals; a null name,
					// type, default or comment becomes "''".
					valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME,			"'" + ppdo.sName + "'");
					valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE,		"'" + ppdo.sDataType + "'");
					valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT,			"'" + ppdo.sDefault + "'");
					valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT,			"'" + ppdo.sComment + "'");
		            
		            IBuilderParameter paramPdoInfoValue = parameterSectionRXEntryPdo.AddParameter((iIdConnBase + iPdoidx + 1), ETCConstants.ETC_PARAMETER_PDO_INFO, RXPDOStringRef, valuePdoInfo);
		            paramPdoInfoValue.SetAttributeOfflineAccess(AccessRight.ReadWrite);
		            paramPdoInfoValue.SetAttributeDownload(false);
					// The counter skips ahead when its low 16 bits reach 0xFE: 254 becomes
					// 0x10000, and the increment then makes 65537. Entry ids thus jump from base +
					// 255 to base + 65538, and the low part restarts at 1.
					if ((iPdoidx & 0xFFFF) == 0xFE)
					{
						iPdoidx = (iPdoidx & 0xFFFF00) + 0x10000;
					}	
		            iPdoidx++;
            	}
            	
            	
            	
            	// The PDO record is added after its entries. It stores the exclude and entry
            	// counts held in emem, not the number of entries actually written.
            	IBuilderValueType valueTypeRXPDO = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX); 
            	valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES,	Convert.ToString(emem.iExcludeCount)	);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES,	Convert.ToString(emem.iPdoEntryCount)	);

            	string toPdoIndex = "16#";
            	// The PDO index is written as an IEC hex literal in lower case, e.g. 0x1A00 gives
            	// "16#1a00".
            	toPdoIndex += String.Format("{0:x}", emem.uiIndex);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX,			toPdoIndex								);
				
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME,			"'" + emem.sName + "'"					);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED,			Convert.ToString(emem.bFixed)			);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY,		Convert.ToString(emem.bMandatory)		);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL,			Convert.ToString(emem.bVirtual)			);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM,				Convert.ToString(emem.iSm)				);
				valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU,				Convert.ToString(emem.iSu)				);
                valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT,           XmlConvert.ToString(emem.bDependOnSlot));
                valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP,      XmlConvert.ToString(emem.bDependOnSlotGroup));
                valueTypeRXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE,    XmlConvert.ToString(emem.bOverwrittenByModule));
			
            	IBuilderParameter param_RXPDO_TYPE = parameterSectionRXEntry.AddParameter(iIdModBase, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, strRefPdoType, valueTypeRXPDO);
				param_RXPDO_TYPE.SetAttributeOfflineAccess(AccessRight.ReadWrite);
				param_RXPDO_TYPE.SetAttributeDownload(true);
            	// Both id bases move by ETX_RXPDO_INCREMENT per PDO, so each PDO keeps its own id
            	// block.
            	iIdModBase = iIdModBase + ETCConstants.ETX_RXPDO_INCREMENT;
            	iIdConnBase = iIdConnBase + ETCConstants.ETX_RXPDO_INCREMENT;
            }
			
            // for each TxPDO
            int iIdModBaseTx = ETCConstants.ETC_TXPDO_ENTRIES;
            // TxPDOs start from their own id bases but advance by the same ETX_RXPDO_INCREMENT
            // step as RxPDOs.
            int iIdConnBaseTx = ETCConstants.ETC_TXPDO_INFOENTRIES;
            
            IBuilderStringRef TXEntryStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX, ETCConstants.ETC_PARAMETERSECTION_TX);
            IBuilderParameterSection parameterSectionTX = IConn.AddParameterSection(TXEntryStringRef);
            
            IBuilderStringRef TXCountStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfTx", "Number of TxPDOs of the Slave");
            IBuilderValueType valueTXCount 	   = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // The TxPDO count comes from nNumberofTxPDOs, not from counting dev.txpdo.
            valueTXCount.SetDefaultValue(Convert.ToString(dev.nNumberofTxPDOs));
            IBuilderParameter paramTXCount     = parameterSectionTX.AddParameter(ETCConstants.ETC_NOTXPDO, PREFIX_STD_DWORD, TXCountStringRef, valueTXCount); 
            paramTXCount.SetAttributeDownload(true);
            paramTXCount.SetAttributeFunctional(false);
            paramTXCount.SetDescription(TXCountStringRef);
            
            int iTX = 1;

            foreach(RXTXPDO emem in dev.txpdo)
            {
	            IBuilderStringRef TXEntryStringRef2 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX + iTX.ToString(), ETCConstants.ETC_PARAMETERSECTION_TX + iTX.ToString());
	            IBuilderParameterSection parameterSectionTXEntry = parameterSectionTX.AddParameterSection(TXEntryStringRef2);
				iTX++;
				
				string strParameter_Exclude = null;

            	int iExcludeCnt = 0;
            	iExcludeCnt = emem.iExcludeCount;
            	// Exclude arrays for TxPDOs are built exactly as for RxPDOs, at base + 1 of the
            	// TxPDO's id block.
            	if (iExcludeCnt > 0)
            	{
					strParameter_Exclude = StdTypes.BuildArrayType(BaseTypes.UInt, iExcludeCnt);
					IBuilderValueType valueTypeExcl 	  = devDescBuilder.CreateValueType(strParameter_Exclude); 
					StringBuilder strValExcl 			  = new StringBuilder();
            		strValExcl.Append("[");
					for(int i = 0; i < iExcludeCnt; i++)
					{
						strValExcl.Append(Convert.ToString(emem.Exclude[i]));
						if (iExcludeCnt > i+1)
						{
							strValExcl.Append(",");
						}
					}
					strValExcl.Append("]");
            		valueTypeExcl.SetDefaultValue(strValExcl.ToString());
					IBuilderParameter param_Exclude 	  = parameterSectionTXEntry.AddParameter((iIdModBaseTx+1), strParameter_Exclude, strRefPdoExclude, valueTypeExcl);
					param_Exclude.SetAttributeOfflineAccess(AccessRight.ReadWrite);
					param_Exclude.SetAttributeDownload(false);
            	}

				int iPdocntr = 1;
				foreach(XMLPDOENTRY ppdo in emem.Entry)
				{
            		IBuilderStringRef TXPDOStringRef;
            		
            		if (string.IsNullOrEmpty(ppdo.sName) == false)
            		{
			            string strname = ppdo.sName;
			            strname = BuildStringIdentifier(strname);
			            // TX string ids use "TX" plus the counter, which keeps them apart from RX
			            // ids for entries with the same name.
			            strname += "TX" + iPdocntr.ToString();
			            
			            TXPDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strname, ppdo.sName);
            		}else
            		{
            			string strName = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
            			string strIdentifier = strName + "TX" + iPdocntr.ToString();
            			TXPDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strIdentifier,	strName);   			
            		}
            		
					IBuilderParameterSection parameterSectionTXEntryPdo = null;
					// An exception from AddParameterSection is swallowed. That entry then gets no
					// parameters, but the counter below still advances, so later entries keep
					// their ids.
					try
					{
						parameterSectionTXEntryPdo = parameterSectionTXEntry.AddParameterSection(TXPDOStringRef);
					}catch{}

					if (parameterSectionTXEntryPdo != null)
					{
					
	            		IBuilderValueType iValuePdo = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
	            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX,				ppdo.sIndex);
	            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX,			ppdo.sSubIndex);
	            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE,				ppdo.sSize);
	            		iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, 			ppdo.sOffs);
	                    iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT,            XmlConvert.ToString(ppdo.bDependOnSlot));
	                    iValuePdo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP,       XmlConvert.ToString(ppdo.bDependOnSlotGroup));
	            		        		
	            		IBuilderParameter param_PdoentryValue = parameterSectionTXEntryPdo.AddParameter((iIdModBaseTx + iPdocntr +1), ETCConstants.ETC_PARAMETER_PDO_ENTRY, TXPDOStringRef, iValuePdo);
	            		param_PdoentryValue.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            		param_PdoentryValue.SetAttributeDownload(true);
	            		
			            IBuilderValueType valuePdoInfo = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
			            
						valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME,			"'" + ppdo.sName + "'");
						valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE,		"'" + ppdo.sDataType + "'");
						valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT,		"'" + ppdo.sDefault + "'");
						valuePdoInfo.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT,		"'" + ppdo.sComment + "'");
			            
			            IBuilderParameter paramPdoInfoValue = parameterSectionTXEntryPdo.AddParameter((iIdConnBaseTx + iPdocntr + 1), ETCConstants.ETC_PARAMETER_PDO_INFO, TXPDOStringRef, valuePdoInfo);
			            paramPdoInfoValue.SetAttributeOfflineAccess(AccessRight.ReadWrite);
			            paramPdoInfoValue.SetAttributeDownload(false);
					}
					
					// The counter skips ahead exactly as for RxPDOs whenever its low 16 bits reach
					// 0xFE.
					if ((iPdocntr & 0xFFFF) == 0xFE)
					{
						iPdocntr = (iPdocntr & 0xFFFF00) + 0x10000;
					}	
					iPdocntr++;
				}

				{
					// The surrounding braces only limit variable scope; the TxPDO record is built
					// just like the RxPDO one.
					IBuilderValueType valueTypeTXPDO = devDescBuilder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX); 
	            	valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES,		Convert.ToString(emem.iExcludeCount)	);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES,		Convert.ToString(emem.iPdoEntryCount)	);
	            	string toPdoIndex = "16#";
	            	toPdoIndex += String.Format("{0:x}", emem.uiIndex);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX,				toPdoIndex								);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME,				"'" + emem.sName + "'"					);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED,				Convert.ToString(emem.bFixed)			);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY,			Convert.ToString(emem.bMandatory)		);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL,				Convert.ToString(emem.bVirtual)			);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM,					Convert.ToString(emem.iSm)				);
					valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU,					Convert.ToString(emem.iSu)				);
		            valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT,           XmlConvert.ToString(emem.bDependOnSlot));
		            valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP,      XmlConvert.ToString(emem.bDependOnSlotGroup));
		            valueTypeTXPDO.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE,    XmlConvert.ToString(emem.bOverwrittenByModule));
					
	            	IBuilderParameter param_TXPDO_TYPE = parameterSectionTXEntry.AddParameter(iIdModBaseTx, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, strRefPdoType, valueTypeTXPDO);
					param_TXPDO_TYPE.SetAttributeOfflineAccess(AccessRight.ReadWrite);
					param_TXPDO_TYPE.SetAttributeDownload(true);
	            	iIdModBaseTx = iIdModBaseTx + ETCConstants.ETX_RXPDO_INCREMENT;
	            	iIdConnBaseTx = iIdConnBaseTx + ETCConstants.ETX_RXPDO_INCREMENT;
				}
            }            
            //
            //-> Create parameters (section sync)
            //            
            
			IBuilderStringRef SectionSyncStringRef 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SYNC, ETCConstants.ETC_PARAMETERSECTION_SYNC);
                        
            IBuilderParameterSection parameterSectionSync = IConn.AddParameterSection(SectionSyncStringRef);
            
	        IBuilderStringRef SyncStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNCMANPARAADR, ETCConstants.ETC_NAME_SYNCMANPARAADR);
            IBuilderValueType valueSync     = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            // The sync manager count parameter uses the id ETC_SYNCMANPARAADR, the same base from
            // which the sync manager entries are numbered, starting at that id + 1.
            valueSync.SetDefaultValue(Convert.ToString(dev.nNumberofSYNCMs));
            IBuilderParameter paramSync = parameterSectionSync.AddParameter((int)ETCConstants.ETC_SYNCMANPARAADR, PREFIX_STD_DWORD, SyncStringRef, valueSync); 
            paramSync.SetAttributeDownload(true);
            paramSync.SetAttributeFunctional(false);
            paramSync.SetDescription(SyncStringRef);
        
            IBuilderStringRef SMStringRef     = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Sync", "Sync ");
            
            // The "Sync" struct has seven components without default values, and each component's
            // description is the same string reference as its name.
            IBuilderStructType TSyncMgrStructRef = devDescBuilder.AddStructType("Sync");
            IBuilderStringRef SyncMgrStringRef1 = null;
            IBuilderStringRef SyncMgrStringRef2 = null;
            IBuilderStringRef SyncMgrStringRef3 = null;
            IBuilderStringRef SyncMgrStringRef4 = null;
            IBuilderStringRef SyncMgrStringRef5 = null;
            IBuilderStringRef SyncMgrStringRef6 = null;
            IBuilderStringRef SyncMgrStringRef7 = null;
            
            SyncMgrStringRef1 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, ETCConstants.ETC_NAME_SYNC_PHYSADDR);
			SyncMgrStringRef2 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_LENGTH, ETCConstants.ETC_NAME_SYNC_LENGTH);
			SyncMgrStringRef3 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, ETCConstants.ETC_NAME_SYNC_FLAGTYPE);
			SyncMgrStringRef4 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, ETCConstants.ETC_NAME_SYNC_FLAGEVENT);
			SyncMgrStringRef5 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, ETCConstants.ETC_NAME_SYNC_FLAGCTRL);
			SyncMgrStringRef6 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_TYPE, ETCConstants.ETC_NAME_SYNC_TYPE);
            SyncMgrStringRef7 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL, ETCConstants.ETC_NAME_SYNC_VIRTUAL);        
        
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR,	PREFIX_STD_WORD,	null, SyncMgrStringRef1).SetDescription(SyncMgrStringRef1);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_LENGTH,		PREFIX_STD_UINT,	null, SyncMgrStringRef2).SetDescription(SyncMgrStringRef2);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE,	PREFIX_STD_BYTE,	null, SyncMgrStringRef3).SetDescription(SyncMgrStringRef3);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT,	PREFIX_STD_BYTE,	null, SyncMgrStringRef4).SetDescription(SyncMgrStringRef4);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL,	PREFIX_STD_BYTE,	null, SyncMgrStringRef5).SetDescription(SyncMgrStringRef5);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_TYPE,		PREFIX_STD_BYTE,	null, SyncMgrStringRef6).SetDescription(SyncMgrStringRef6);
			TSyncMgrStructRef.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL,	PREFIX_STD_BYTE,	null, SyncMgrStringRef7).SetDescription(SyncMgrStringRef7);
						
			// iIdMod is incremented before every added entry, so the first sync manager entry gets
			// ETC_SYNCMANPARAADR + 1 and entries stay consecutive.
			uint iIdMod = ETCConstants.ETC_SYNCMANPARAADR;
			// iSmCnt is the zero-based position in dev.sm and counts every element. It is compared
			// with the PDO entries' sDefault text to find the entries belonging to that sync
			// manager.
			int iSmCnt = 0;
			foreach(ETCSM sm in dev.sm)
			{
				// Types other than the five standard ones get sync type 5 for "CCIN" and 4
				// otherwise. Their length is the raw sDefaultSize text.
				if (sm.sType.ToUpperInvariant() != "MBOXSTATE" &&
				    sm.sType.ToUpperInvariant() != "OUTPUTS" &&
				    sm.sType.ToUpperInvariant() != "INPUTS" &&
				    sm.sType.ToUpperInvariant() != "MBOXIN" &&
				    sm.sType.ToUpperInvariant() != "MBOXOUT"
				   )
				{
					iIdMod++;
		            IBuilderValueType stValueSyncMgr = devDescBuilder.CreateValueType("Sync");
		            int iStadr = 0;
		            
		            // The start address is hex text written as decimal, e.g. "1000" gives 4096; a
		            // failed parse gives 0.
		            int.TryParse(sm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iStadr);
		            
		            stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, Convert.ToString(iStadr));		            
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, sm.sDefaultSize);
					
					int iFlagType = 0;
					// The control byte is parsed as hex into the flag type; the event flag is
					// always 0.
					int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out iFlagType);
					
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, Convert.ToString(iFlagType));

					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, Convert.ToString(0x00));
					// sEnable is passed through as text unchanged.
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, Convert.ToString(sm.sEnable));
					if (sm.sType.ToUpperInvariant() == "CCIN")
					{
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x05));
					}else
					{
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x04));
					}
					
		            IBuilderParameter paramSyncMgr     = parameterSectionSync.AddParameter((int)iIdMod, "Sync", SMStringRef, stValueSyncMgr ); 
				}
				// Mailbox sync managers: MBOXOUT needs a start address, while MBOXIN is taken
				// without that check. MBOXOUT gets sync type 3 and MBOXIN 2.
				if ((sm.sStartAddress != null && sm.sType.ToUpperInvariant() == "MBOXOUT") || (sm.sType.ToUpperInvariant() == "MBOXIN"))
				{
	                //
	                //-> Create parameters (section SyncMgrs)
	                //
	                    
					iIdMod++;
				
		            IBuilderValueType stValueSyncMgr = devDescBuilder.CreateValueType("Sync");
		            int iStadr = 0;
		            
		            int.TryParse(sm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iStadr);
		            
		            stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, Convert.ToString(iStadr));		            
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, sm.sDefaultSize);
					
					int iFlagType = 0;
					int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out iFlagType);
					
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, Convert.ToString(iFlagType));

					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, Convert.ToString(0x00));
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, Convert.ToString(sm.sEnable));	
					if (sm.sType.ToUpperInvariant() == "MBOXOUT")
					{
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x03));
					}
					if (sm.sType.ToUpperInvariant() == "MBOXIN")
					{
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x02));
					}
					
					IBuilderParameter paramSyncMgr = parameterSectionSync.AddParameter((int)iIdMod, "Sync", SMStringRef, stValueSyncMgr);
				}
				
				// Process-data sync managers: outputs need a start address, inputs are taken
				// without it. Outputs get sync type 1 and inputs 0, and both get an enable flag of
				// 1.
				if ((sm.sStartAddress != null && sm.sType.ToUpperInvariant() == "OUTPUTS") || (sm.sType.ToUpperInvariant() == "INPUTS"))
				{
					iIdMod++;
					
		            IBuilderValueType stValueSyncMgr = devDescBuilder.CreateValueType("Sync");
		            int iStadr = 0;
		            
		            int.TryParse(sm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iStadr);
		            
		            stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, Convert.ToString(iStadr));		            
					if (sm.sType.ToUpperInvariant() == "OUTPUTS")
					{
						if (sm.sControlByte == null || sm.sControlByte == string.Empty)
						{
							// An empty control byte is replaced by "0" in the sync manager object
							// itself, so later reads of sControlByte in this method see "0".
							sm.sControlByte = "0";
						}
						int iCtrlB = 0;
						int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out iCtrlB);
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, Convert.ToString(iCtrlB));
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x01));
						int iLength = 0;

						
						// The output length sums every RxPDO entry whose sDefault equals this sync
						// manager's position, in bits, then rounds up to bytes. Sizes 1, 1 and 16
						// give 18 bits and (18 + 7) / 8 = 3 bytes.
						foreach(RXTXPDO el in dev.rxpdo)
						{
							foreach(XMLPDOENTRY ele in el.Entry)
							{
								if (ele.sDefault == iSmCnt.ToString())
								{
									int iTemp = 0;
									// Unparseable entry sizes count as 0.
									int.TryParse(ele.sSize, out iTemp);
									iLength += iTemp;
								}
							}
						}
						
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, Convert.ToString(((iLength+7)/8)));
					}else
					{
						if (sm.sControlByte == null || sm.sControlByte == string.Empty)
						{
							sm.sControlByte = "0";
						}
						int iCtrlB = 0;
						int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out iCtrlB);
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, Convert.ToString(iCtrlB));
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, Convert.ToString(0x00));
						int iLength = 0;
						// The input length is summed the same way from TxPDO entries.
						foreach(RXTXPDO el in dev.txpdo)
						{
							foreach(XMLPDOENTRY ele in el.Entry)
							{
								if (ele.sDefault == iSmCnt.ToString())
								{
									int iTemp = 0;
									int.TryParse(ele.sSize, out iTemp);
									iLength += iTemp;
								}
							}
						}
						stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, Convert.ToString(((iLength+7)/8)));
					}
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, Convert.ToString(0x00));
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, Convert.ToString(0x01));
					
					
					bool bVirtual = false;
					// bool.TryParse accepts "true" or "false" in any case. Other text such as "1"
					// gives false and a virtual flag of 0.
					bool.TryParse(sm.sVirtual, out bVirtual);
					stValueSyncMgr.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL, bVirtual ? Convert.ToString(0x01) : Convert.ToString(0x00));


		            IBuilderParameter paramSyncMgr     = parameterSectionSync.AddParameter((int)iIdMod, "Sync", SMStringRef, stValueSyncMgr ); 
				}
				// Every sync manager is counted here, including those that produced no entry, so
				// the position stays aligned with dev.sm.
				iSmCnt++;
			}
            //
            //-> Create parameters (section FMMUs)
            //            

			IBuilderStringRef SectionFmmuStringRef 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_FMMU, ETCConstants.ETC_PARAMETERSECTION_FMMU);
                        
            IBuilderParameterSection parameterSectionFmmu = IConn.AddParameterSection(SectionFmmuStringRef);
			
        
            IBuilderStringRef FmmuStringRef     = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "FMMU", "FMMU ");

            // The "FMMU" struct has eight components without defaults; every FMMU entry supplies
            // all values per element.
            IBuilderStructType fmmuStruct = devDescBuilder.AddStructType("FMMU");
            IBuilderStringRef fmmu1 = null;
            IBuilderStringRef fmmu2 = null;
            IBuilderStringRef fmmu3 = null;
            IBuilderStringRef fmmu4 = null;
            IBuilderStringRef fmmu5 = null;
            IBuilderStringRef fmmu6 = null;
            IBuilderStringRef fmmu7 = null;
            
            fmmu1 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, ETCConstants.ETC_NAME_MMU_GLOBSTARTADR);
			fmmu2 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LENGTH, ETCConstants.ETC_NAME_MMU_LENGTH);
			fmmu3 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_STARTBIT, ETCConstants.ETC_NAME_MMU_STARTBIT);
			fmmu4 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ENDBIT, ETCConstants.ETC_NAME_MMU_ENDBIT);
			fmmu5 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, ETCConstants.ETC_NAME_MMU_PHYSSTARTADR);
			fmmu6 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, ETCConstants.ETC_NAME_MMU_LOGICALSTARTBIT);
			fmmu7 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ACCESS, ETCConstants.ETC_NAME_MMU_ACCESS);
			IBuilderStringRef fmmu8 = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_FLAGS, ETCConstants.ETC_NAME_MMU_FLAGS);
        
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR,	PREFIX_STD_DWORD,	null, fmmu1).SetDescription(fmmu1);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LENGTH,			PREFIX_STD_UINT,	null, fmmu2).SetDescription(fmmu2);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_STARTBIT,		PREFIX_STD_BYTE,	null, fmmu3).SetDescription(fmmu3);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ENDBIT,			PREFIX_STD_BYTE,	null, fmmu4).SetDescription(fmmu4);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR,	PREFIX_STD_UINT,	null, fmmu5).SetDescription(fmmu5);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, PREFIX_STD_BYTE,	null, fmmu6).SetDescription(fmmu6);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			PREFIX_STD_BYTE,	null, fmmu7).SetDescription(fmmu7);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_FLAGS,			PREFIX_STD_DWORD,	null, fmmu8).SetDescription(fmmu8);
		
        	// iIdMod restarts at ETC_FMMUPARAADR, which is also the id of the FMMU count
        	// parameter. FMMU entries follow from that id + 1.
        	iIdMod = ETCConstants.ETC_FMMUPARAADR;
        	IBuilderStringRef FmmuParaStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_FMMUPARAADR, ETCConstants.ETC_NAME_FMMUPARAADR);
            IBuilderValueType valueFmmu = devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
            valueFmmu.SetDefaultValue(Convert.ToString(dev.nNumberofFMMUs));
            IBuilderParameter paramFmmu = parameterSectionFmmu.AddParameter((int)ETCConstants.ETC_FMMUPARAADR, PREFIX_STD_DWORD, FmmuParaStringRef, valueFmmu); 
            paramFmmu.SetAttributeDownload(true);
            paramFmmu.SetAttributeFunctional(false);
            paramFmmu.SetDescription(FmmuParaStringRef);
            
            // iOut and iIn count the OUTPUTS and INPUTS sync managers. A count above 1 switches
            // the FMMU matching and length rules below.
            int iOut = 0;
            int iIn = 0;
            foreach(ETCSM smm in dev.sm)
            {
            	if (smm.sType.ToUpperInvariant() == "OUTPUTS")
            	{
            		iOut++;
            	}
            	if (smm.sType.ToUpperInvariant() == "INPUTS")
            	{
            		iIn++;
            	}
            	
            }

            string strDefa = string.Empty;
            string strSu  = string.Empty;
            
            // For each FMMU, fSm is the sync manager it maps, picked from dev.sm. strDefa holds
            // the FMMU's sync manager position text and strSu its sync unit.
            foreach(ETCFMMU fmmu in dev.fmmu)
            {
            	ETCSM fSm = null;
            	strDefa 	= string.Empty;
            	strSu 		= string.Empty;
            	if (string.IsNullOrEmpty(fmmu.sSm) == false)
            	{
            		strDefa = fmmu.sSm;
            	}
            	if (string.IsNullOrEmpty(fmmu.sSu) == false)
            	{
            		strSu = fmmu.sSu;
            	}
            	int iiSMCnt = 0;
            	foreach(ETCSM sm in dev.sm)
            	{
            		bool bAccept = false;
            		if (string.IsNullOrEmpty(fmmu.sType) == false) 
            		{
	            		// A sync manager is a candidate when its type equals the FMMU type or
	            		// shares its first two letters, compared upper-cased. For example, FMMU
	            		// type "Outputs" matches a sync manager of type "OUTPUTS" and any other
	            		// whose type starts with "OU".
	            		if (sm.sType.ToUpperInvariant() == fmmu.sType.ToUpperInvariant() || sm.sType.ToUpperInvariant().Substring(0, 2) == fmmu.sType.ToUpperInvariant().Substring(0, 2))
	            		{
	            			if (string.IsNullOrEmpty(strDefa))
	            			{
	            				// With only a sync unit given, bit 0x04 of the control byte picks
	            				// RxPDOs when set and TxPDOs when clear. The sync manager is
	            				// accepted when some entry has the same sync unit and an sDefault
	            				// equal to this sync manager's position.
	            				if (string.IsNullOrEmpty(strSu) == false)
	            				{
	            					int iSmCon = 0;
	            					int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out iSmCon);
	            					if ((iSmCon & 0x04) != 0)
	            					{
		            					foreach(RXTXPDO el in dev.rxpdo)
		            					{
		            						foreach(XMLPDOENTRY ele in el.Entry)
		            						{
		            							if (ele.sSU == strSu && ele.sDefault == iiSMCnt.ToString())
		            							{
		            								bAccept = true;
		            							}
		            						}
		            					}
	            					}else
	            					{
		            					foreach(RXTXPDO el in dev.txpdo)
		            					{
		            						foreach(XMLPDOENTRY ele in el.Entry)
		            						{
		            							if (ele.sSU == strSu && ele.sDefault == iiSMCnt.ToString())
		            							{
		            								bAccept = true;
		            							}
		            						}
		            					}	            						
	            					}
	            				}else
	            				{
	            					// With neither sync manager nor sync unit given, the candidate
	            					// is always accepted. With several output sync managers and
	            					// FMMUs, or several input sync managers, the sync manager at
	            					// the FMMU's own list position is preselected when its type
	            					// matches, case-insensitively.
	            					if ((dev.fmmu.Count > 1 && iOut > 1 && ((fmmu.sType.ToUpperInvariant() == "OUTPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("OUT"))) ||
	            				        (iIn > 1 && ((fmmu.sType.ToUpperInvariant() == "INPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("IN")))
	            				         )
	            					{
		            					int iFmmuIndex = dev.fmmu.IndexOf(fmmu);
		            					if(iFmmuIndex >= 0 && iFmmuIndex < dev.sm.Count && fmmu.sType.Equals((dev.sm[iFmmuIndex] as ETCSM).sType, StringComparison.CurrentCultureIgnoreCase))
		            					{
		            						fSm = dev.sm[iFmmuIndex] as ETCSM;
		            					}
	            					}
	            					bAccept = true;
	            				}
	            			}else
	            			{
	            				// With an explicit sync manager, only the one whose position text
	            				// equals strDefa is accepted.
	            				if (strDefa == iiSMCnt.ToString())
	            				{
	            					bAccept = true;
	            				}
	            			}
	            		}
            		}
            		
            		if (bAccept == true)
            		{
	            		// Among accepted sync managers, including a preselected one, the lowest
	            		// start address wins. If fSm starts at hex 1100 and sm at 1000, sm
	            		// replaces it.
	            		if (fSm != null)
	            		{
	            			// compare addresses to see how much space is needed
		            		int iSmStartAdr = 0;
		            		int.TryParse(fSm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iSmStartAdr);
		            		int iSmStartAdr2 = 0;
		            		int.TryParse(sm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iSmStartAdr2);
		            		
		            		if (iSmStartAdr > iSmStartAdr2)
		            		{
		            			fSm = sm;
		            		}
	            		}else
	            		{
		            		fSm = sm;
	            		}
            		}
            		iiSMCnt++;
            	}
            	
            	
            	
            	// A mailbox-state FMMU on a device with mailbox state gets one entry with fixed
            	// values that do not come from any sync manager.
            	if ((dev.bhasMailboxState == true) && (fmmu.sType.ToUpperInvariant() == "MBOXSTATE"))
            	{
					iIdMod++;

		            IBuilderValueType stValueFmmu = devDescBuilder.CreateValueType("FMMU");
				
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR,		Convert.ToString(0x080000));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			Convert.ToString(0x01));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH,			Convert.ToString(0x01));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT,			Convert.ToString(0x00));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT,			Convert.ToString(0x00));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR,		Convert.ToString(0x080D));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT,	Convert.ToString(0x00));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS,				Convert.ToString(0x01));
		            
		        	IBuilderParameter paramFmmuMb = parameterSectionFmmu.AddParameter((int)iIdMod, "FMMU", FmmuStringRef, stValueFmmu);
            	}
            	
            	// A mapped sync manager of a non-standard type gets an FMMU entry with logical
            	// start 0, length sDefaultSize, bits 0 to 7 and the sync manager's start address
            	// parsed from hex.
            	if ((fSm != null) && (fSm.sType.ToUpperInvariant() != "MBOXSTATE") && (fSm.sType.ToUpperInvariant() != "OUTPUTS") && (fSm.sType.ToUpperInvariant() != "INPUTS") &&  (fSm.sType.ToUpperInvariant() != "MBOXIN") && (fSm.sType.ToUpperInvariant() != "MBOXOUT"))
            	{
					iIdMod++;
		            IBuilderValueType stValueFmmu = devDescBuilder.CreateValueType("FMMU");
				
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR,		Convert.ToString(0x00));

		        	byte byCtrlB = 0;
		        	byte.TryParse(fSm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out byCtrlB);
		        	// Both bits 2 and 3 must be clear for access 1; for example control byte 0x20
		        	// gives access 1 and 0x24 gives access 2.
		        	if ((byCtrlB & 0x0C) == 0)
		        	{
		        		stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			Convert.ToString(0x01));
		        	}else
		        	{
		        		stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			Convert.ToString(0x02));
		        	}
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH,			fSm.sDefaultSize);
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT,			Convert.ToString(0x00));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT,			Convert.ToString(0x07));
					int iPhysAdr = 0;
					int.TryParse(fSm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iPhysAdr);
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR,		Convert.ToString(iPhysAdr));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT,	Convert.ToString(0x00));
		        	stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS,				Convert.ToString(0x01));
		            IBuilderParameter paramFmmuMb = parameterSectionFmmu.AddParameter((int)iIdMod, "FMMU", FmmuStringRef, stValueFmmu);
            	}
            	if (fSm != null)
            	{
					// Output and input FMMUs: outputs require a start address and inputs do not.
					// Outputs get logical start 0x02000000 and access 2; inputs get 0x01000000 and
					// access 1.
					if ((fSm.sStartAddress != null && fSm.sType.ToUpperInvariant() == "OUTPUTS") || (fSm.sType.ToUpperInvariant() == "INPUTS"))
	            	{
						iIdMod++;
		            	IBuilderValueType stValueFmmu = devDescBuilder.CreateValueType("FMMU");
		            	
						if (fSm.sType.ToUpperInvariant() == "OUTPUTS")
						{
		        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR,		Convert.ToString(0x02000000));
		        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			Convert.ToString(0x02));
							int iLength = 0;
							// With a sync manager or sync unit given, the length sums the sizes of
							// RxPDO entries whose sDefault equals strDefa, or whose sync unit
							// equals strSu and whose sDefault is non-empty.
							if ((!string.IsNullOrEmpty(strDefa)) ||(!string.IsNullOrEmpty(strSu)))
							{
								foreach(RXTXPDO el in dev.rxpdo)
								{
									foreach(XMLPDOENTRY ele in el.Entry)
									{
										if (ele.sDefault == strDefa || (ele.sSU == strSu && !string.IsNullOrEmpty(ele.sDefault)))
										{
											int iTemp = 0;
											int.TryParse(ele.sSize, out iTemp);
											iLength += iTemp;
										}
									}
								}
							}else
							{
								// With several output sync managers, the length is sDefaultSize in
								// bytes times 8. If sDefaultSize is null, it sums entries whose
								// sDefault equals their PDO's iSm. With a single output sync
								// manager the device's default output bit size is used.
								if (iOut > 1)
								{
									if (fSm.sDefaultSize != null)
									{
										int.TryParse(fSm.sDefaultSize, out iLength);
										iLength *= 8;
									}else
									{
										foreach(RXTXPDO el in dev.rxpdo)
										{
											foreach(XMLPDOENTRY ele in el.Entry)
											{
												if (ele.sDefault == el.iSm.ToString())
												{
													int iTemp = 0;
													int.TryParse(ele.sSize, out iTemp);
													iLength += iTemp;
												}
											}
										}
									}
								}else
								{
									iLength = (int)dev.uidefaultOutputBitsize;
								}
							}
		        			// Bits are rounded up to bytes; sDefaultSize "4" gives 32 bits and (32
		        			// + 7) / 8 = 4.
		        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH,			Convert.ToString(((iLength+7)/8)));
						}else
						{
		        			// Input FMMUs compute their length by the same rules, from TxPDOs and
		        			// the device's default input bit size.
		        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR,		Convert.ToString(0x01000000));
		        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS,			Convert.ToString(0x01));
							int iLength = 0;
							if ((!string.IsNullOrEmpty(strDefa)) ||(!string.IsNullOrEmpty(strSu)))
							{
								foreach(RXTXPDO el in dev.txpdo)
								{
									foreach(XMLPDOENTRY ele in el.Entry)
									{
										if (ele.sDefault == strDefa || (ele.sSU == strSu && !string.IsNullOrEmpty(ele.sDefault)))
										{
											int iTemp = 0;
											int.TryParse(ele.sSize, out iTemp);
											iLength += iTemp;
										}
									}
								}
							}else
							{
								if (iIn > 1)
								{
									if (fSm.sDefaultSize != null)
									{
										int.TryParse(fSm.sDefaultSize, out iLength);
										iLength *= 8;
									}else
									{								
										foreach(RXTXPDO el in dev.txpdo)
										{
											foreach(XMLPDOENTRY ele in el.Entry)
											{
												if (ele.sDefault == el.iSm.ToString())
												{
													int iTemp = 0;
													int.TryParse(ele.sSize, out iTemp);
													iLength += iTemp;
												}
											}
										}
									}
								}else
								{
									iLength = (int)dev.uidefaultInputBitsize;
								}
							}
			        		stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString(((iLength+7)/8)));
						}
	        			// Both directions use bits 0 to 7, logical start bit 0, flags 1 and the
	        			// sync manager's start address parsed from hex.
	        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT,			Convert.ToString(0x00));
	        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT,			Convert.ToString(0x07));
						int iPhysAdr = 0;
						int.TryParse(fSm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iPhysAdr);
	        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR,		Convert.ToString(iPhysAdr));
	        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT,	Convert.ToString(0x00));
	        			stValueFmmu.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS,				Convert.ToString(0x01));
	        			IBuilderParameter paramFmmuEntry = parameterSectionFmmu.AddParameter((int)iIdMod, "FMMU", FmmuStringRef, stValueFmmu);
	            	}
            	}
            }
			
            // Array data types used by any PDO entry are registered on the builder before the
            // channel parameters below create values of those types.
            foreach(RXTXPDO el in dev.rxpdo)
            {
            	foreach(XMLPDOENTRY ele in el.Entry)
            	{
            		if (string.IsNullOrEmpty(ele.sDataType) == false)
            		{
            			if (InOutType.IsArrayType(ele.sDataType))
            			{
            				InOutType.CreateArrayType(ele.sDataType, devDescBuilder);
            			}
            		}
            	}
            }
            foreach(RXTXPDO el in dev.txpdo)
            {
            	foreach(XMLPDOENTRY ele in el.Entry)
            	{
            		if (string.IsNullOrEmpty(ele.sDataType) == false)
            		{
            			if (InOutType.IsArrayType(ele.sDataType))
            			{
            				InOutType.CreateArrayType(ele.sDataType, devDescBuilder);
            			}            			
            		}
            	}
            }
            
            // The channel counters run across all FMMUs, so channel parameter ids stay consecutive
            // from ETC_OUT + 1 and ETC_INP + 1 even when several FMMUs contribute.
            int iOutCnt = 0;
            int iInCnt = 0;
			
            foreach(ETCFMMU fmmu in dev.fmmu)
            {
            	strDefa = string.Empty;
            	strSu 	= string.Empty;
            	// strSu and strDefa are reset for each FMMU; strDefa is then set per PDO below.
            	if (fmmu.sSu != null)
            	{
            		strSu = fmmu.sSu;
            	}
            	if (fmmu.sType.Length > 0)
            	{
	            	// Any FMMU type starting with "OUT" is treated as outputs and maps RxPDO
	            	// entries.
	            	if (fmmu.sType.ToUpperInvariant() == "OUTPUTS" || fmmu.sType.ToUpperInvariant().StartsWith("OUT"))
	            	{
	            		iIdMod = ETCConstants.ETC_OUT;
	            		
	            		foreach(RXTXPDO el in dev.rxpdo)
	            		{
							// strDefa per PDO: the FMMU's sync manager if one is given. Otherwise,
							// with several output sync managers, a PDO sync manager and no sync
							// unit, it is the FMMU's list position when several output FMMUs
							// exist, or the PDO's iSm. In every other case it keeps the value from
							// the previous PDO of this FMMU.
							if (fmmu.sSm != null)
							{
								strDefa = fmmu.sSm;
							}else if(iOut > 1 && el.iSm >= 0 && string.IsNullOrEmpty(strSu))
							{
								int iFmmuCnt = 0;
								foreach(ETCFMMU fmmuX in dev.fmmu)
								{
									if (fmmuX.sType.ToUpperInvariant().StartsWith("OUT"))
									{
										iFmmuCnt++;
									}
								}
								if (iFmmuCnt > 1)
								{
									// The FMMU's position in dev.fmmu stands in for the sync
									// manager position; the second output FMMU, at index 1, gives
									// "1".
									int iFmmuIdx = dev.fmmu.IndexOf(fmmu);
				            		strDefa = iFmmuIdx.ToString(); 
								}else
								{
					            	strDefa = el.iSm.ToString();
								}
							}
							
							
		            		foreach(XMLPDOENTRY entry in el.Entry)
		            		{
		            			bool bAccept = false;
		            			// An entry is accepted when its sDefault equals strDefa, or when
		            			// strDefa is empty and either its sync unit matches strSu or no
		            			// sync unit is set.
		            			if (entry.sDefault == strDefa)
		            			{
		            				bAccept = true;
		            			}
		            			if (string.IsNullOrEmpty(strDefa))
		            			{
		            				if (string.IsNullOrEmpty(strSu) == false)
		            				{
		            					if (entry.sSU == strSu)
		            					{
		            						bAccept = true;
		            					}
		            				}else
		            				{
		            					// no su specified
		            					bAccept = true;
		            				}
		            			}
		            			// Entries with an empty sDefault never become channels, even when
		            			// accepted.
		            			if (string.IsNullOrEmpty(entry.sDefault) == false)
		            			{
			            			if (bAccept)
			            			{				
			            				string strDatTypeOut 		= entry.sDataType;
			            				string strPDONameOut 		= entry.sName;
			            				string strPDONameOutFinal 	= strPDONameOut;		            				
			            				int iFinalNumOfBytes		= 1;
										AccessRight ptAuthOut 		= AccessRight.ReadWrite;
										bool bMakeLogicalOut		= false;
										// For safety devices, entries of PDOs that IsSafetyChannel
										// reports get no access and are marked as logical
										// parameters further down.
										if (dev.bIsSafety)
										{
											bMakeLogicalOut = IsSafetyChannel(dev, el);
											if (bMakeLogicalOut)
											{
												ptAuthOut = AccessRight.None;
											}
										}
			            				if (strPDONameOut != null && strDatTypeOut != null)
			            				{
				    						strPDONameOut = BuildStringIdentifier(strPDONameOut);
			            					// A named BIT entry becomes one BIT parameter per bit;
			            					// size 4 gives four parameters with the same name. Any
			            					// other named type gives one parameter.
			            					if (strDatTypeOut == "BIT")
			            					{
												int.TryParse(entry.sSize, out iFinalNumOfBytes);
											}
			            				}else
			            				{
			            					// An entry without a name or type is a placeholder. It
			            					// gets no access, the id "DummyOut" plus the running
			            					// output count, and the display text "---".
			            					ptAuthOut = AccessRight.None;
			            					strPDONameOut = "DummyOut" + iOutCnt.ToString();
			            					strPDONameOutFinal = "---";
				            				int.TryParse(entry.sSize, out iFinalNumOfBytes);
			            					
			            					if (strDatTypeOut == null)
			            					{
			            						// Without a type, sizes 8, 16 and 32 become one
			            						// USINT, INT or DWORD. Any other size becomes that
			            						// many BIT parameters; size 5 gives five.
			            						switch(iFinalNumOfBytes)
			            						{
			            						case 8:
			            							strDatTypeOut = "USINT";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 8;
			            							break;
			            						case 16:
			            							strDatTypeOut = "INT";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 16;
			            							break;
			            						case 32:
			            							strDatTypeOut = "DWORD";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 32;
			            							break;
			            						default:
			            							strDatTypeOut = "BIT";
			            							break;
			            						}
			            					}else
			            					{
				            					int iTest;
				            					InOutType.ConvertTypes(strDatTypeOut, out iTest);
				            					// With a type but no name, the count is the size
				            					// divided by the bit width that
				            					// InOutType.ConvertTypes returns; width 8 and size
				            					// 24 give three parameters.
				            					iFinalNumOfBytes = iFinalNumOfBytes / iTest;
			            					}
			            				}
			            				for(int j = 0; j < iFinalNumOfBytes; j++)
			            				{
				            				IBuilderStringRef dataStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strPDONameOut, strPDONameOutFinal);
				            				IBuilderValueType dataValueType;
				            				string strTypeOut;
				            				
				            				// CreateInOutType returns both the value type and the
				            				// type name. Only type names with the PREFIX_STD
				            				// prefix get the default "0".
				            				dataValueType = InOutType.CreateInOutType(strDatTypeOut, devDescBuilder, out strTypeOut);
				            				// set default value
				            				if (strTypeOut.StartsWith(PREFIX_STD) == true)
				            				{
				            					dataValueType.SetDefaultValue("0");
				            				}
			            					// Each channel takes the id ETC_OUT + iOutCnt + 1 on
			            					// the main connector, is downloaded and marked as an
			            					// output channel; iOutCnt advances after each one.
			            					IBuilderParameter parameterData = IConn.AddParameter((int)iIdMod + iOutCnt + 1, strTypeOut, dataStringRef, dataValueType);
											parameterData.SetAttributeOfflineAccess(ptAuthOut);
											parameterData.SetAttributeOnlineAccess(ptAuthOut);
				            				parameterData.SetAttributeDownload(true);
				            				parameterData.SetAttributeChannel(ChannelType.Output);
				            				parameterData.SetDescription(dataStringRef);
				            				// SetLogicalParameter is only available on
				            				// IBuilderParameter4; with other parameter builders
				            				// the channel stays a plain parameter.
				            				if (bMakeLogicalOut && parameterData is IBuilderParameter4)
				            				{
				            					(parameterData as IBuilderParameter4).SetLogicalParameter(true);
				            				}
				            				iOutCnt++;
			            				}
			            			}
		            			}
		            		}
	            		}
	            	}
	            	// Input FMMUs, with types starting "IN", mirror the output rules on TxPDO
	            	// entries. They use ids from ETC_INP, dummy names "DummyIn" and channel type
	            	// Input.
	            	if (fmmu.sType.ToUpperInvariant() == "INPUTS" || fmmu.sType.ToUpperInvariant().StartsWith("IN"))
	            	{
	            		iIdMod = ETCConstants.ETC_INP;
	            		
	            		foreach(RXTXPDO el in dev.txpdo)
	            		{
							if (fmmu.sSm != null)
							{
								strDefa = fmmu.sSm;
							}else if(iIn > 1 && el.iSm >= 0  && string.IsNullOrEmpty(strSu))
							{
								int iFmmuCnt = 0;
								foreach(ETCFMMU fmmuX in dev.fmmu)
								{
									if (fmmuX.sType.ToUpperInvariant().StartsWith("IN"))
									{
										iFmmuCnt++;
									}
								}
								if (iFmmuCnt > 1)
								{
									int iFmmuIdx = dev.fmmu.IndexOf(fmmu);
				            		strDefa = iFmmuIdx.ToString(); 
								}else
								{
					            	strDefa = el.iSm.ToString();
								}
							}
		            		foreach(XMLPDOENTRY entry in el.Entry)
		            		{
		            			bool bAccept = false;
		            			if (entry.sDefault == strDefa)
		            			{
		            				bAccept = true;
		            			}
		            			if (string.IsNullOrEmpty(strDefa))
		            			{
		            				if (string.IsNullOrEmpty(strSu) == false)
		            				{
		            					if (entry.sSU == strSu)
		            					{
		            						bAccept = true;
		            					}
		            				}else
		            				{
		            					// no su specified
		            					bAccept = true;
		            				}
		            			}
		            			
		            			if (string.IsNullOrEmpty(entry.sDefault) == false)
		            			{
			            			if (bAccept)
			            			{
			            				string strDatTypeOut 		= entry.sDataType;
			            				string strPDONameOut 		= entry.sName;
			            				string strPDONameOutFinal 	= strPDONameOut;
			            				
			            				int iFinalNumOfBytes		= 1;
										bool bMakeLogicalOut 		= false;
										AccessRight ptAuthOut 		= AccessRight.ReadWrite;
										if (dev.bIsSafety)
										{
											bMakeLogicalOut = IsSafetyChannel(dev, el);
											if (bMakeLogicalOut)
											{
												ptAuthOut = AccessRight.None;
											}
										}
			            				if (strPDONameOut != null && strDatTypeOut != null)
			            				{
				    						strPDONameOut = BuildStringIdentifier(strPDONameOut);
			            					if (strDatTypeOut == "BIT")
			            					{
												int.TryParse(entry.sSize, out iFinalNumOfBytes);
											}			            					
			            				}else
			            				{
			            					ptAuthOut = AccessRight.None;
			            					strPDONameOut = "DummyIn" + iInCnt.ToString();
			            					strPDONameOutFinal = "---";
				            				int.TryParse(entry.sSize, out iFinalNumOfBytes);
			            					
			            					if (strDatTypeOut == null)
			            					{
			            						switch(iFinalNumOfBytes)
			            						{
			            						case 8:
			            							strDatTypeOut = "USINT";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 8;
			            							break;
			            						case 16:
			            							strDatTypeOut = "INT";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 16;
			            							break;
			            						case 32:
			            							strDatTypeOut = "DWORD";
			            							iFinalNumOfBytes = iFinalNumOfBytes / 32;
			            							break;
			            						default:
			            							strDatTypeOut = "BIT";
			            							break;
			            						}
			            					}else
			            					{
				            					int iTest;
				            					InOutType.ConvertTypes(strDatTypeOut, out iTest);
				            					iFinalNumOfBytes = iFinalNumOfBytes / iTest;
			            					}
			            				}
			            				for(int j = 0; j < iFinalNumOfBytes; j++)
			            				{
				            				IBuilderStringRef dataStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, strPDONameOut, strPDONameOutFinal);
				            				IBuilderValueType dataValueType;
				            				string strTypeOut;
				            				
				            				dataValueType = InOutType.CreateInOutType(strDatTypeOut, devDescBuilder, out strTypeOut);
				            				// set default value
				            				if (strTypeOut.StartsWith(PREFIX_STD) == true)
				            				{
				            					dataValueType.SetDefaultValue("0");
				            				}
			            					IBuilderParameter parameterData = IConn.AddParameter((int)iIdMod + iInCnt + 1, strTypeOut, dataStringRef, dataValueType);
											parameterData.SetAttributeOfflineAccess(ptAuthOut);
											parameterData.SetAttributeOnlineAccess(ptAuthOut);
				            				parameterData.SetAttributeDownload(true);
				            				parameterData.SetAttributeChannel(ChannelType.Input);
				            				parameterData.SetDescription(dataStringRef);
				            				if (bMakeLogicalOut && (parameterData is IBuilderParameter4))
				            				{
				            					(parameterData as IBuilderParameter4).SetLogicalParameter(true);
				            				}
				            				iInCnt++;
			            				}
			            			}
		            			}
		            		}
	            		}
	            	}
            	}
            }

            // Output mapping parameters in the general section exist only when at least one output
            // channel was built. Both counts equal the number of output channels.
            if (iOutCnt > 0)
            {
				IBuilderStringRef strMapNumberOfInputs = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAPNUMBEROFOUTPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS);
	            IBuilderValueType valueMapNumbers 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueMapNumbers.SetDefaultValue(Convert.ToString(iOutCnt));
	            IBuilderParameter paramSimpleOut 	= parameterSectionBase.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS, PREFIX_STD_DWORD, strMapNumberOfInputs, valueMapNumbers); 
	            paramSimpleOut.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramSimpleOut.SetAttributeDownload(true);
	            paramSimpleOut.SetAttributeFunctional(false);
	            paramSimpleOut.SetDescription(strMapNumberOfInputs);
            	
				IBuilderStringRef strMapNumberOfInputsInfos = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_OUTPUTINFO, ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO);
	            IBuilderValueType valueMapNumbersInfos 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueMapNumbersInfos.SetDefaultValue(Convert.ToString(iOutCnt));
	            IBuilderParameter paramSimpleOutInfos 		= parameterSectionBase.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS, PREFIX_STD_DWORD, strMapNumberOfInputsInfos, valueMapNumbersInfos); 
	            paramSimpleOutInfos.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramSimpleOutInfos.SetAttributeDownload(true);
	            paramSimpleOutInfos.SetDescription(strMapNumberOfInputsInfos);
	            
            	IBuilderStringRef strPhysicalAddrOfFirstInput = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADDROF1OUTPUT, ETCConstants.ETC_NAME_PHYADDOF1OUTPUT);
	            IBuilderValueType valuePhysAdrOfFirstInput 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            // The first output's physical address defaults to "3840", its length to 1 and its
	            // bits to 0 to 7. These are fixed defaults, not derived from the FMMUs.
	            valuePhysAdrOfFirstInput.SetDefaultValue("3840");
	            IBuilderParameter paramPhysAdrOfFirstInput 	= parameterSectionBase.AddParameter(ETCConstants.ETC_PHYSICALADDRESSOF1_OUTPUT, PREFIX_STD_DWORD, strPhysicalAddrOfFirstInput, valuePhysAdrOfFirstInput); 
	            paramPhysAdrOfFirstInput.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramPhysAdrOfFirstInput.SetAttributeDownload(true);
	            paramPhysAdrOfFirstInput.SetDescription(strPhysicalAddrOfFirstInput);


            	IBuilderStringRef strLengthOfInOutputItem = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_LENGTHOF1OUTPUT, ETCConstants.ETC_NAME_LENGTHOF1OUTPUT);
	            IBuilderValueType valueLengthOfInOutItem 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueLengthOfInOutItem.SetDefaultValue("1");
	            IBuilderParameter paramLengthOfInOutItem 	= parameterSectionBase.AddParameter(ETCConstants.ETC_LENGTHFIRSTOUTPUT, PREFIX_STD_DWORD, strLengthOfInOutputItem, valueLengthOfInOutItem); 
	            paramLengthOfInOutItem.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramLengthOfInOutItem.SetAttributeDownload(true);
	            paramLengthOfInOutItem.SetDescription(strLengthOfInOutputItem);

            	IBuilderStringRef strStartBitOfFirstIO = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_STARTBITOF1OUTPUT, ETCConstants.ETC_NAME_STARTBITOFFIRSTOUTPUT);
	            IBuilderValueType valueStartBitOfFirstIO 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueStartBitOfFirstIO.SetDefaultValue("0");
	            IBuilderParameter paramStartBitOfFirstIO 	= parameterSectionBase.AddParameter(ETCConstants.ETC_STARTBITFIRSTOUTPUT, PREFIX_STD_DWORD, strStartBitOfFirstIO, valueStartBitOfFirstIO); 
	            paramStartBitOfFirstIO.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramStartBitOfFirstIO.SetAttributeDownload(true);
	            paramStartBitOfFirstIO.SetDescription(strStartBitOfFirstIO);

            	IBuilderStringRef strEndBitOfFirstIO = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENDBITOF1OUTPUT, ETCConstants.ETC_NAME_ENDBITOFFIRSTOUTPUT);
	            IBuilderValueType valueEndBitOfFirstIO 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueEndBitOfFirstIO.SetDefaultValue("7");
	            IBuilderParameter paramEndBitOfFirstIO 	= parameterSectionBase.AddParameter(ETCConstants.ETC_ENDBITFIRSTOUTPUT, PREFIX_STD_DWORD, strEndBitOfFirstIO, valueEndBitOfFirstIO); 
	            paramEndBitOfFirstIO.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramEndBitOfFirstIO.SetAttributeDownload(true);
	            paramEndBitOfFirstIO.SetDescription(strEndBitOfFirstIO);
            }
            
		
            // The same five mapping parameters are added for inputs when input channels exist,
            // with the input channel count.
            if (iInCnt > 0)
            {
				IBuilderStringRef strMapNumberOfOutputs = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAPNUMBEROFINPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS);
	            IBuilderValueType valueMapNumbers 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueMapNumbers.SetDefaultValue(Convert.ToString(iInCnt));
	            IBuilderParameter paramSimpleOut 	= parameterSectionBase.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS, PREFIX_STD_DWORD, strMapNumberOfOutputs, valueMapNumbers); 
	            paramSimpleOut.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramSimpleOut.SetAttributeDownload(true);
	            paramSimpleOut.SetDescription(strMapNumberOfOutputs);
            	
				IBuilderStringRef strMapNumberOfOutputsInfos = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_INPUTINFO, ETCConstants.ETC_NAME_NUMBEROFINPUTINFO);
	            IBuilderValueType valueMapNumbersInfos 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueMapNumbersInfos.SetDefaultValue(Convert.ToString(iInCnt));
	            IBuilderParameter paramSimpleOutInfos 		= parameterSectionBase.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS, PREFIX_STD_DWORD, strMapNumberOfOutputsInfos, valueMapNumbersInfos); 
	            paramSimpleOutInfos.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramSimpleOutInfos.SetAttributeDownload(true);
	            paramSimpleOutInfos.SetDescription(strMapNumberOfOutputsInfos);
	            
            	IBuilderStringRef strPhysicalAddrOfFirstOutput = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADDROF1INPUT, ETCConstants.ETC_NAME_PHYADDOF1INPUT);
	            IBuilderValueType valuePhysAdrOfFirstOutput 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valuePhysAdrOfFirstOutput.SetDefaultValue("3840");
	            IBuilderParameter paramPhysAdrOfFirstOutput 	= parameterSectionBase.AddParameter(ETCConstants.ETC_PHYSICALADDRESSOF1_INPUT, PREFIX_STD_DWORD, strPhysicalAddrOfFirstOutput, valuePhysAdrOfFirstOutput); 
	            paramPhysAdrOfFirstOutput.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramPhysAdrOfFirstOutput.SetAttributeDownload(true);
	            paramPhysAdrOfFirstOutput.SetDescription(strPhysicalAddrOfFirstOutput);


            	IBuilderStringRef strLengthOfInOutputItem = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_LENGTHOF1INPUT, ETCConstants.ETC_NAME_LENGTHOF1INPUT);
	            IBuilderValueType valueLengthOfInOutItem 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueLengthOfInOutItem.SetDefaultValue("1");
	            IBuilderParameter paramLengthOfInOutItem 	= parameterSectionBase.AddParameter(ETCConstants.ETC_LENGTHFIRSTINPUT, PREFIX_STD_DWORD, strLengthOfInOutputItem, valueLengthOfInOutItem); 
	            paramLengthOfInOutItem.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramLengthOfInOutItem.SetAttributeDownload(true);
	            paramLengthOfInOutItem.SetDescription(strLengthOfInOutputItem);

            	IBuilderStringRef strStartBitOfFirstIO = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_STARTBITOF1INPUT, ETCConstants.ETC_NAME_STARTBITOFFIRSTINPUT);
	            IBuilderValueType valueStartBitOfFirstIO 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueStartBitOfFirstIO.SetDefaultValue("0");
	            IBuilderParameter paramStartBitOfFirstIO 	= parameterSectionBase.AddParameter(ETCConstants.ETC_STARTBITFIRSTINPUT, PREFIX_STD_DWORD, strStartBitOfFirstIO, valueStartBitOfFirstIO); 
	            paramStartBitOfFirstIO.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramStartBitOfFirstIO.SetAttributeDownload(true);
	            paramStartBitOfFirstIO.SetDescription(strStartBitOfFirstIO);

            	IBuilderStringRef strEndBitOfFirstIO = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENDBITOF1INPUT, ETCConstants.ETC_NAME_ENDBITOFFIRSTINPUT);
	            IBuilderValueType valueEndBitOfFirstIO 	= devDescBuilder.CreateValueType(PREFIX_STD_DWORD);
	            valueEndBitOfFirstIO.SetDefaultValue("7");
	            IBuilderParameter paramEndBitOfFirstIO 	= parameterSectionBase.AddParameter(ETCConstants.ETC_ENDBITFIRSTINPUT, PREFIX_STD_DWORD, strEndBitOfFirstIO, valueEndBitOfFirstIO); 
	            paramEndBitOfFirstIO.SetAttributeOfflineAccess(AccessRight.ReadWrite);
	            paramEndBitOfFirstIO.SetAttributeDownload(true);
	            paramEndBitOfFirstIO.SetDescription(strEndBitOfFirstIO);
            }


				
			// Create SDO enty structure
			CreateSdoStructs(devDescBuilder, false);

            //
            //-> Create parameters (section SDO)
            //            
            if (dev.mlbx.Count > 0)
            {
            	// Only the first mailbox entry supplies SDO and IDN init data.
            	MLBX mlbx = ((MLBX)dev.mlbx[0]);
            	// Do not generate SDO section for deactivated slaves (no CoE info present)
	            if (mlbx.bIsCoE)
	            {
	            	// A CoE slave without init commands still gets an SDO section with a count of
	            	// 0. With init commands, the section is built in the block below instead.
	            	if (mlbx.CoeInitcomand == null || mlbx.CoeInitcomand.Length == 0)
	            	{
			            IBuilderStringRef SectionSDOStringRef 	= devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
			            
			            IBuilderParameterSection parameterSectionSDO = IConn.AddParameterSection(SectionSDOStringRef);
			            
				        IBuilderStringRef SDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
			            IBuilderValueType valueSDO     = devDescBuilder.CreateValueType(PREFIX_STD_UINT); // Do not change to PREFIX_STD_DWORD
			            valueSDO.SetDefaultValue("0");
			            IBuilderParameter paramSDO     = parameterSectionSDO.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, SDOStringRef, valueSDO); 
			            paramSDO.SetAttributeDownload(true);
			            paramSDO.SetAttributeFunctional(false);
			            paramSDO.SetDescription(SDOStringRef);
	            	}
	            }
			                    
				// Init commands produce an SDO section whether or not bIsCoE is set.
				if (mlbx.CoeInitcomand != null && mlbx.CoeInitcomand.Length != 0)
				{
					//Determine the number format of the target system
					IConverterFromIEC converter_from_IEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					// One converter parses IEC literals into numbers and the other writes numbers
					// back in hexadecimal display. They are used for the index, subindex and IDN
					// fields.
					IConverterToIEC converter_to_IEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

					//- Section
		            IBuilderStringRef SectionSDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
		            IBuilderParameterSection parameterSectionSDO = IConn.AddParameterSection(SectionSDOStringRef);
		            
			        IBuilderStringRef SDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
			        // The count parameter holds the number of init commands as a UINT.
			        String SDOCount = Convert.ToString(mlbx.CoeInitcomand.Length);

			        IBuilderValueType valueSDO     = devDescBuilder.CreateValueType(PREFIX_STD_UINT); // Do not change to PREFIX_STD_DWORD
			        valueSDO.SetDefaultValue(SDOCount);
			        IBuilderParameter paramSDO     = parameterSectionSDO.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, SDOStringRef, valueSDO); 
			        paramSDO.SetAttributeDownload(true);
			        paramSDO.SetAttributeFunctional(false);
			        paramSDO.SetDescription(SDOStringRef);
				                    
					for (int idx = 0; idx < mlbx.CoeInitcomand.Length; idx++)
					{
						string strVal;
						string strValReversed = "";
						uint uiIndex = 0x0000;
						ushort uiSubIndex = 0x0000;
						uint uiData = 0x0000;
						ushort uiSize = 0x0000; 

						// Any conversion error is swallowed. Fields not yet converted keep 0, and
						// the entry is still added.
						try
						{
							// Get Index
							strVal = mlbx.CoeInitcomand[idx].sIndex;
							// An index written as "#x1234" becomes the IEC literal "16#1234"
							// before conversion.
							strVal = strVal.Replace("#x", "16#");
							ConvertHelper.ConvertToUInt32(converter_from_IEC, strVal, out uiIndex);

							// Get Subindex
							strVal = mlbx.CoeInitcomand[idx].sSubIndex;
							strVal = strVal.Replace("#x", "16#");
							ConvertHelper.ConvertToUInt16(converter_from_IEC, strVal, out uiSubIndex);

							// Get Value
							strVal = mlbx.CoeInitcomand[idx].sData;
							// The size is four bits per hex character; "0A000000" gives 32.
							uiSize = (ushort)(strVal.Length * 4);

							// For normal access the hex bytes are reversed before conversion:
							// "0A001000" splits into 0A, 00, 10, 00 and becomes 16#0010000A. An
							// odd trailing character is taken on its own. Complete-access commands
							// leave the value at 0.
							if (mlbx.CoeInitcomand[idx].bCompleteAccess == false)
							{
								//- value length in bits
								for (int cachrct = 0; cachrct < strVal.Length; cachrct+=2)
								{
									if (strVal.Length > (cachrct+1))
									{
										strValReversed = strVal.Substring(cachrct,2) + strValReversed;									
									}else
									{
										strValReversed = strVal.Substring(cachrct,1) + strValReversed;
									}
								}
								strValReversed = "16#" + strValReversed;
								ConvertHelper.ConvertToUInt32(converter_from_IEC, strValReversed, out uiData);
							}													
						}catch{}
						// add Sdo entry

			            IBuilderValueType iValueStructItem = devDescBuilder.CreateValueType(ETCConstants.CAN_STRUCT_SDO);
			            // Index and subindex are written back as IEC integers through the
			            // converter; value and size are written as decimal text.
			            iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_INDEX, 			converter_to_IEC.GetInteger(uiIndex, TypeClass.UInt));
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, 		converter_to_IEC.GetInteger(uiSubIndex, TypeClass.USInt));
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_VALUE, 			Convert.ToString(uiData));
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SIZE, 			Convert.ToString(uiSize));
						// The abort-on-error and jump flags are always FALSE, with jump target 0.
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, 	"FALSE");
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, 	"FALSE");
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_LINE, 			Convert.ToString(0));
						
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, 		Convert.ToString(mlbx.CoeInitcomand[idx].bCompleteAccess));

						byte bTranStrType = 0;
						// The transition text maps to 0 to 4. Any other text keeps 0, the same
						// code as "PS".
						switch(mlbx.CoeInitcomand[idx].sTransition)
						{
						case "PS": 
				            bTranStrType = 0x00;
				            break;
						case "SO": 
				            bTranStrType = 0x01;
				            break;
						case "SP": 
				            bTranStrType = 0x02;
				            break;
						case "OP": 
				            bTranStrType = 0x03;
				            break;
						case "OS": 
				            bTranStrType = 0x04;
				            break;
						}
						iValueStructItem.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, 			Convert.ToString(bTranStrType));

						//- Create parameter				
						string sdoComment = mlbx.CoeInitcomand[idx].sComment;
						// A missing comment becomes "Command_" plus the index, e.g. "Command_3".
						if (sdoComment == null || sdoComment == string.Empty)
						{
							sdoComment = string.Format("Command_{0}", idx);
						}
			            // The string id "Name" plus the index names each command's parameter,
			            // which sits at ETC_SDO_START_ADDRESS + index. A non-empty comment is also
			            // attached as the description.
			            IBuilderStringRef SDOParStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Name" + idx.ToString(), sdoComment);
			            IBuilderParameter paramSDOt = parameterSectionSDO.AddParameter(ETCConstants.ETC_SDO_START_ADDRESS + idx, ETCConstants.CAN_STRUCT_SDO, SDOParStringRef, iValueStructItem);
			            
			            if (mlbx.CoeInitcomand[idx].sComment != null && mlbx.CoeInitcomand[idx].sComment != "")
			            {
				            IBuilderStringRef DescriptionStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Comment" + idx.ToString(), mlbx.CoeInitcomand[idx].sComment);
				            paramSDOt.SetDescription(DescriptionStringRef);
			            }
			            paramSDOt.SetAttributeDownload(true);
			            paramSDOt.SetAttributeFunctional(false);
			            
						// Complete-access commands and data longer than 32 bits get an extra byte
						// array parameter at ETC_SDO_START_ADDRESS_EXTENDED + index, holding the
						// bytes in their written order. For example, "0A0010" gives
						// "[16#0A,16#00,16#10]" of type "std:ARRAY[0..2] OF BYTE".
						if (mlbx.CoeInitcomand[idx].bCompleteAccess || (uiSize > 32))
						{
							// create additional parameter for values
							strVal = mlbx.CoeInitcomand[idx].sData;
							string strValues = string.Empty;
							string strDatType;
							
							for(int iMk = 0; iMk < strVal.Length; iMk+=2)
							{	
								if (strValues.Length > 0)
								{
									strValues += ",";
								}
								strValues = strValues + "16#" + strVal.Substring(iMk, 2);
							}
							strValues = "[" + strValues + "]";


							strDatType = string.Format("std:ARRAY[0..{0}] OF BYTE", strVal.Length/2 - 1);
				            IBuilderValueType valueSDOValue     = devDescBuilder.CreateValueType(strDatType);
				            valueSDOValue.SetDefaultValue(strValues);
				            IBuilderParameter paramSDOValue     = parameterSectionSDO.AddParameter(ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + idx, strDatType, SDOParStringRef, valueSDOValue); 
				            paramSDOValue.SetAttributeDownload(true);
				            paramSDOValue.SetAttributeFunctional(false);
						}
					}
				}
			}
			
			// CreateIdnStructs runs before any IDN value type is created below.
			CreateIdnStructs(devDescBuilder);
			
            if (dev.mlbx.Count > 0)
            {
            	MLBX mlbx = ((MLBX)dev.mlbx[0]);
			// IDN init commands get their own section, built like the SDO section but without a
			// subindex and with a channel number per command.
			if (mlbx.QuamevikInitcomand != null && mlbx.QuamevikInitcomand.Length != 0)
			{


				IConverterFromIEC converter_from_IEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				IConverterToIEC converter_to_IEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

				//- Section
				IBuilderStringRef SectionSDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_IDN, ETCConstants.ETC_PARAMETERSECTION_IDN);
				IBuilderParameterSection parameterSectionSDO = IConn.AddParameterSection(SectionSDOStringRef);
				IBuilderStringRef SDOStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_IDN_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_IDN_CONFIGS);
				String SDOCount = Convert.ToString(mlbx.QuamevikInitcomand.Length);
				IBuilderValueType valueSDO = devDescBuilder.CreateValueType(PREFIX_STD_UINT); // Do not change to PREFIX_STD_DWORD
				valueSDO.SetDefaultValue(SDOCount);
				IBuilderParameter paramSDO = parameterSectionSDO.AddParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS, PREFIX_STD_UINT, SDOStringRef, valueSDO); 
				paramSDO.SetAttributeDownload(true);
				paramSDO.SetAttributeFunctional(false);
				paramSDO.SetDescription(SDOStringRef);
				
				for (int idx = 0; idx < mlbx.QuamevikInitcomand.Length; idx++)
				{
					string strVal;
					string strValReversed = "";
					UInt32 uiIDN = 0x0000;
					UInt32 uiData = 0x0000;
					UInt16 uiSize = 0x0000; 

					try
					{
						// Get Index
						strVal = mlbx.QuamevikInitcomand[idx].sIDN;
						strVal = strVal.Replace("#x", "16#");
						// IDN numbers are converted from "#x" notation the same way as SDO
						// indices.
						ConvertHelper.ConvertToUInt32(converter_from_IEC, strVal, out uiIDN);
						
						// Get Value
						strVal = mlbx.QuamevikInitcomand[idx].sData;
						uiSize = (ushort)(strVal.Length * 4);
						
						// The data bytes are always reversed here, with no complete-access case;
						// "0100" gives 16#0001.
						for (int cachrct = 0; cachrct < strVal.Length; cachrct+=2)
						{
							strValReversed = strVal.Substring(cachrct,2) + strValReversed;									
						}
							
						strValReversed = "16#" + strValReversed;
						ConvertHelper.ConvertToUInt32(converter_from_IEC, strValReversed, out uiData);
					}catch{}
					
					// add Sdo entry
		            IBuilderValueType iValueStructItem = devDescBuilder.CreateValueType(ETCConstants.SERCOS_STRUCT_IDN);
		            iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN, 			converter_to_IEC.GetInteger(uiIDN, TypeClass.UInt));
		            iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE, 			Convert.ToString(uiData));
		            iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE, 			Convert.ToString(uiSize));

					iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR, 	"FALSE");
					iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE, 		"FALSE");
					iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE, 			Convert.ToString(0));

					// The command's channel iChn is stored as decimal text.
					iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN, 			Convert.ToString(mlbx.QuamevikInitcomand[idx].iChn));

					byte bTranStrType = 0;
					switch(mlbx.QuamevikInitcomand[idx].sTransition)
					{
					case "PS": 
			            bTranStrType = 0x00;
			            break;
					case "SO": 
			            bTranStrType = 0x01;
			            break;
					case "SP": 
			            bTranStrType = 0x02;
			            break;
					case "OP": 
			            bTranStrType = 0x03;
			            break;
					case "OS": 
			            bTranStrType = 0x04;
			            break;
					}
					iValueStructItem.AddElementValue(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION, 			Convert.ToString(bTranStrType));

					//- Create parameter				
					string sdoComment = mlbx.QuamevikInitcomand[idx].sComment;
					if (sdoComment == null || sdoComment == string.Empty)
					{
						sdoComment = string.Format("Command_{0}", idx);
					}
		            IBuilderStringRef SDOParStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Name" + idx.ToString(), sdoComment);
		            // IDN parameters start at ETC_IDN_START_ADDRESS + index and are downloaded and
		            // not functional.
		            IBuilderParameter paramSDOt = parameterSectionSDO.AddParameter(ETCConstants.ETC_IDN_START_ADDRESS + idx, ETCConstants.SERCOS_STRUCT_IDN, SDOParStringRef, iValueStructItem);

		            if (mlbx.QuamevikInitcomand[idx].sComment != null && mlbx.QuamevikInitcomand[idx].sComment != "")
		            {
			            IBuilderStringRef DescriptionStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, "Comment" + idx.ToString(), mlbx.QuamevikInitcomand[idx].sComment);
			            paramSDOt.SetDescription(DescriptionStringRef);
		            }
		            paramSDOt.SetAttributeDownload(true);
		            paramSDOt.SetAttributeFunctional(false);
		            
				}
			}
            }

            //
            //-> Add files
            //
            
			string fileName = Path.GetFileName(dev.sFileName);
            // The source XML is referenced by its file name only, under the "XMLFile" id and the
            // common XML file key.
            IBuilderFileRef xmlFile = devDescBuilder.AddFileRef(null, "local", "XMLFile", fileName);
            IInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, xmlFile);
            
            
            
			if (!string.IsNullOrEmpty(dev.stDictionaryFile))
			{
				// The dictionary file name is used as stored, without stripping any directory
				// part.
				fileName = dev.stDictionaryFile;
				xmlFile = devDescBuilder.AddFileRef(null, "local", "XMLDictFile", fileName);
				IInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML_DICT, xmlFile);
			}

            if (dev.mlbx.Count > 0)
            {
            	string edsFile = string.Empty;
            	// Reading the EDS name from the first mailbox entry is wrapped in try, so a failed
            	// cast leaves it empty and no EDS reference is added.
            	try
            	{
            		edsFile = ((MLBX)dev.mlbx[0]).stEDSFile;
            	}catch{}
            	if (edsFile != null && edsFile != string.Empty)
	            {
	            	fileName = Path.GetFileName(edsFile);
					xmlFile = devDescBuilder.AddFileRef(null, "local", "EDSFile", fileName);
					IInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_EDS, xmlFile);
	            }
				
            }

            // Slave physical ports
            int iPortIxConn = 0;
            // A lone key-2 entry is dropped. That situation also meets the condition under which a
            // 'K'-first slave with a 'Y' received its common parent connector above.
            if (portEntries.Count == 1 && portEntries.ContainsKey(2))
            {
            	portEntries.Clear();
            }
            // With exactly four described ports, the key-2 entry is dropped when its label
            // contains "out" in any case.
            if(dev?.descriptionDevice?.Info?.Port != null && dev.descriptionDevice.Info.Port.Length == 4)
            {
            	if (portEntries.ContainsKey(2))
            	{
            		if (portEntries[2].PortLabel.ToLowerInvariant().Contains("out"))
	            	{
	            		portEntries.Remove(2);
	            	}
            	}
            }
            // Each remaining port becomes an explicit parent connector, in key order. Connector
            // ids run 10, 11, 12, and the interface string ids are ETC_PARAMETER_PORTINTERFACE1 +
            // "_0", "_1" and so on, with the port label as text.
            foreach(PortData portEntry in portEntries.Values)
            {
            	IBuilderVarAdapter slotAdapterPhys = IDev.CreateVarAdapter();
            	// IConn is reused for the port connectors; all sections of the main connector were
            	// completed before this loop.
            	IConn = (IDev.AddConnector(ModuleTypeIds.EthExplicit, INTERFACE_COMMON_ETHC, slotAdapterPhys) as IBuilderConnector2);
				IConn.SetConnectorRole(ConnectorRole.Parent);
				IConn.SetExplicit(true);				
				IConn.SetHostPath(1);
				IConn.SetConnectorId(iPortIxConn + 10);
				if (IConn is IBuilderConnector4)
				{
					(IConn as IBuilderConnector4).SetHideInStatusPage(true);
				}
				string portInterFace = ETCConstants.ETC_PARAMETER_PORTINTERFACE1 + "_" + iPortIxConn.ToString();
            	
				IBuilderStringRef interFaceStringRef = devDescBuilder.AddStringRef(ETCConstants.LANG_E, portInterFace, portEntry.PortLabel);
				IConn.SetInterfaceName(interFaceStringRef);
				
				// Set value
	            IBuilderValueType valueType = devDescBuilder.CreateValueType(PREFIX_STD_WORD);
	            // The port number is the one-based number stored in PortData, and the name
	            // parameter holds the label as a quoted STRING literal. Both are hidden; only the
	            // name is marked as not downloaded.
	            valueType.SetDefaultValue((Convert.ToString(portEntry.PortNumber)));
	            IBuilderStringRef strRefProtname = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
	            IBuilderParameter paramPortNumber = IConn.AddParameter(ETCConstants.ETC_PORTNUMBER, PREFIX_STD_WORD, strRefProtname, valueType);
	            paramPortNumber.SetAttributeOfflineAccess(AccessRight.None);
	            paramPortNumber.SetAttributeOnlineAccess(AccessRight.None);

	            valueType = devDescBuilder.CreateValueType(PREFIX_STD_STRING);
	            valueType.SetDefaultValue(("'" + portEntry.PortLabel + "'"));
	            IBuilderStringRef strRefProtnameExp = devDescBuilder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNAME, ETCConstants.ETC_NAME_PORTNAME);
	            IBuilderParameter paramPortName = IConn.AddParameter(ETCConstants.ETC_PORTNAME, PREFIX_STD_STRING, strRefProtnameExp, valueType);
	            paramPortName.SetAttributeOfflineAccess(AccessRight.None);
	            paramPortName.SetAttributeOnlineAccess(AccessRight.None);
	            paramPortName.SetAttributeDownload(false);

				
				iPortIxConn++;
            }
            
            
            // Build description
            devDescBuilder.BuildDeviceDescription(stream);
           
    	}
    }

}
