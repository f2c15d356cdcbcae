// Stand-in for the platform (declared from what its callers use).
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveWriter
    {
        void Save(object traceObject);

        void Initialize(object ms, Encoding unicode);
    }
}
