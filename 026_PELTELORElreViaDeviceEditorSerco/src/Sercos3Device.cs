using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A Sercos III device as read from its device description: identification, addresses, its
    /// modules, sub-devices and logical devices.
    /// </summary>
    public class Sercos3Device : Sercos3Module
    {
        public SDDML.Device sercosdevice;
        public string strFilename;
        public string strDeviceName;
        public string strDeviceDescription;
        public string strVendorName;
        public string strVendorCode;
        public ushort ulVendorCodeSoll;
        public string strVendorDeviceIDSoll;
        public string strProductCode;
        public string strOrderNumber;
        public string strProductRevisionNo;
        public string strModulIndex;
        public uint uiMajorRevision;
        public uint uiMinorRevision;
        public ushort usRevision;
        public bool bRevisionAvailable;
        public uint usFspTypeSoll;
        // With numerical addressing a description's device starts at the first Sercos address (the
        // converter sets all three to zero with symbolic addressing); a device added next to
        // another on that address gets the first free one.
        public int usSercAddrSoll = 1;
        public int usSercAddrTop = 1;
        public int usSercAddrLog = 1;
        public ulong ulLabelCheck;
        public int iDialogSwitch;
        public bool bIsSlave;
        public bool bIsModule;
        public bool bHide;
        public bool bHasModuleDiagnosis;
        public bool bMissingLogical;

        public List<uint> liScpTypes = new List<uint>();
        public List<Sercos3SubDevice> liSubDevices = new List<Sercos3SubDevice>();
        public List<Sercos3Module> _modules = new List<Sercos3Module>();
        public List<Sercos3LogicalDevice> LogicalDevices = new List<Sercos3LogicalDevice>();
        public List<Sercos3Device> liDependentDevices = new List<Sercos3Device>();

        /// <summary>
        /// Identification of the device type: vendor code and vendor device id.
        /// </summary>
        public string GetDeviceIdString()
        {
            return string.Format("{0}_{1}", strVendorCode, strVendorDeviceIDSoll);
        }
    }
}
