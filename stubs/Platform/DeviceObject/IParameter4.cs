// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter4 : IParameter3
    {
        string Value { get; set; }

        bool Download { get; }

        ISubElements SubElements { get; }

        string BaseType { get; }

        bool HasSubElements { get; }

        ISection Section { get; }

        void SetDownload(bool download);
    }
}
