// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveWriter
    {
        void Save(object traceObject);

        void Initialize(object ms, System.Text.Encoding unicode);
    }
}
