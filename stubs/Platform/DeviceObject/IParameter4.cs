// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter4 : PELTELOR.ElreVia.DeviceObject.IParameter3
    {
        string Value { get; set; }

        bool Download { get; }

        PELTELOR.ElreVia.DeviceObject.ISubElements SubElements { get; }

        string BaseType { get; }

        bool HasSubElements { get; }

        PELTELOR.ElreVia.DeviceObject.ISection Section { get; }

        void SetDownload(bool download);
    }
}
