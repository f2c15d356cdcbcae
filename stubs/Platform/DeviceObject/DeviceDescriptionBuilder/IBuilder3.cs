// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder3 : IBuilder2
    {

        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName);
    }
}
