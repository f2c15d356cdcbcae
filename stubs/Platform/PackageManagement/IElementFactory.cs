// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IElementFactory
    {
        string Name { get; }

        string Description { get; }

        Icon Icon { get; }

        object Create(object tag);
    }
}
