// Stand-in for the platform (declared from what its callers and its implementer use).
using System;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceRepository2 : IDeviceRepository
    {
        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId);

        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source);

        XmlReader GetXmlDeviceDescription(IDeviceIdentification device);

        XmlNode GetXmlDeviceNode(IDeviceIdentification device);

        XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName);

        IDeviceCategory GetDeviceCategory(Guid typeGuid);

        IDeviceCategory GetDeviceCategory(int nDeviceCategory);
    }
}
