// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IVisualizationExtensionItem2 : PELTELOR.ElreVia.Core.IVisualizationExtensionItem
    {
        string Repository { get; set; }
    }
}
