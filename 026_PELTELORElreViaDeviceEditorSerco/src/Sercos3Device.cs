using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3Device : Sercos3Module
    {
        public Sercos3Device()
        {
        }
        public bool bIsSlave { get; set; }

        public uint uiMinorRevision { get; set; }

        public uint uiMajorRevision { get; set; }

        public int iDialogSwitch { get; set; }

        public string strVendorCode { get; set; }

        public IList<object> liSubDevices { get; set; }

        public string strProductCode { get; set; }

        public string strOrderNumber { get; set; }

        public string strFilename { get; set; }

        public IList<Sercos3Module> _modules { get; set; }

        public IList<Sercos3LogicalDevice> LogicalDevices { get; set; }

        public bool bHasModuleDiagnosis { get; set; }

        public IList<object> liScpTypes { get; set; }

        public ushort usRevision { get; set; }

        public bool bRevisionAvailable { get; set; }

        public uint usFspTypeSoll { get; set; }

        public int usSercAddrTop { get; set; }

        public int usSercAddrLog { get; set; }

        public int usSercAddrSoll { get; set; }

        public string strVendorDeviceIDSoll { get; set; }

        public string strDeviceName { get; set; }

        public ushort ulVendorCodeSoll { get; set; }

        public string strVendorName { get; set; }

        public ulong ulLabelCheck { get; set; }

        public bool bIsModule { get; set; }

        public bool bHide { get; set; }

        public string strProductRevisionNo { get; set; }

        public IList<Sercos3Device> liDependentDevices { get; set; }

        public string strModulIndex { get; set; }

        public object sercosdevice { get; set; }

        public bool bMissingLogical { get; set; }

        public object _ParamsPhase2 { get; set; }

        public object _ParamsPhase4 { get; set; }

        public object _ParamsPhase3 { get; set; }

        public string strDeviceDescription { get; set; }

        public string GetDeviceIdString()
        {
            throw new NotImplementedException();
        }
    }
}
