// Stand-in for a fieldbus gateway that answers a device scan (a device, so a plain in-process
// stand-in on this machine): it reports the devices put on its bus in memory, takes the parameters
// that a nomination writes into a device on that bus, and keeps which devices signal for
// identification. A device names it by the attribute "scan-factory-guid" or the target setting
// "deviceconfiguration\scan-factory-guid". The setting ELREVIA_SCAN_BUS names a file that puts devices
// on the bus when it is empty: <Bus><Device DeviceType="NAME" iDeviceType="4096" iVendorId="1" .../></Bus>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{3226a20a-005f-4e0f-8676-7c23afb0044e}")]
    public class ScannerGateway : IScannerGateway
    {
        public static readonly Guid Guid = new Guid("{3226a20a-005f-4e0f-8676-7c23afb0044e}");

        static readonly List<ScannerDeviceItem> s_bus = new List<ScannerDeviceItem>();
        static readonly List<ScannerDeviceItem> s_identifying = new List<ScannerDeviceItem>();

        /// <summary>The devices on the bus, in the order a scan finds them.</summary>
        public static List<ScannerDeviceItem> Bus
        {
            get { return s_bus; }
        }

        /// <summary>The devices on the bus that signal for identification.</summary>
        public static List<ScannerDeviceItem> Identifying
        {
            get { return s_identifying; }
        }

        /// <summary>A copy of each device on the bus, so that editing the result leaves the bus as it is.</summary>
        public List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootDevice)
        {
            string stFile = Environment.GetEnvironmentVariable("ELREVIA_SCAN_BUS");
            if (s_bus.Count == 0 && !string.IsNullOrEmpty(stFile))
                s_bus.AddRange(XDocument.Load(stFile).Root.Elements().Select(Read));
            return s_bus.Select(Copy).ToList();
        }

        /// <summary>A device of the bus file: its attributes name the item's properties.</summary>
        static ScannerDeviceItem Read(XElement device)
        {
            var item = new ScannerDeviceItem { iSlotnumber = -1, AdditionalParams = new List<DeviceScanAdditionalParameters>() };
            foreach (XAttribute attribute in device.Attributes())
            {
                PropertyInfo property = typeof(ScannerDeviceItem).GetProperty(attribute.Name.LocalName);
                property.SetValue(item, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return item;
        }

        /// <summary>Writes the parameter values of the item into the device on the bus.</summary>
        public void NominateDevice(IDeviceObject device, ScannerDeviceItem scandevice)
        {
            ScannerDeviceItem target = Find(scandevice);
            if (target == null)
                throw new InvalidOperationException("The device is not on the bus.");
            foreach (DeviceScanAdditionalParameters param in scandevice.AdditionalParams ?? new List<DeviceScanAdditionalParameters>())
            {
                DeviceScanAdditionalParameters own = target.AdditionalParams.FirstOrDefault(p => p.lParameterID == param.lParameterID);
                if (own != null)
                    own.stValue = param.stValue;
            }
        }

        public void IdentifyDevice(IDeviceObject device, ScannerDeviceItem scandevice, bool bChecked)
        {
            ScannerDeviceItem target = Find(scandevice);
            if (target == null)
                throw new InvalidOperationException("The device is not on the bus.");
            s_identifying.Remove(target);
            if (bChecked)
                s_identifying.Add(target);
        }

        static ScannerDeviceItem Find(ScannerDeviceItem item)
        {
            return s_bus.FirstOrDefault(d => d.iVendorId == item.iVendorId && d.iProductID == item.iProductID
                && d.iSlotnumber == item.iSlotnumber && d.DeviceType == item.DeviceType);
        }

        static ScannerDeviceItem Copy(ScannerDeviceItem item)
        {
            return new ScannerDeviceItem
            {
                DeviceType = item.DeviceType,
                iDeviceType = item.iDeviceType,
                iVendorId = item.iVendorId,
                iProductID = item.iProductID,
                iRevision = item.iRevision,
                iSlotnumber = item.iSlotnumber,
                ConverterType = item.ConverterType,
                AdditionalParams = (item.AdditionalParams ?? new List<DeviceScanAdditionalParameters>()).Select(p => new DeviceScanAdditionalParameters
                {
                    stValue = p.stValue, lParameterID = p.lParameterID, bEditable = p.bEditable, wType = p.wType, nIndex = p.nIndex,
                    bHidden = p.bHidden, nColumnIndex = p.nColumnIndex, alignment = p.alignment, stColumnName = p.stColumnName,
                    editor = p.editor, factory = p.factory, wLen = p.wLen,
                }).ToList(),
            };
        }
    }
}
