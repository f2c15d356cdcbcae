// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPersistentGVLConfigObject
    {
        int StaticAreaSize { get; }

        System.Collections.Generic.IEnumerable<System.Guid> ApplicationGuids { get; }

        bool CheckSegments(out string message);

        PELTELOR.ElreVia.Core.Objects.IPersistentGVLConfigMemorySegment GetApplicationConfiguration(System.Guid guid);

        void RemoveApplicationConfiguration(System.Guid missingApp);
    }
}
