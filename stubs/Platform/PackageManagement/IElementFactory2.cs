// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IElementFactory2 : IElementFactory
    {
        bool Enabled { get; }
    }
}
