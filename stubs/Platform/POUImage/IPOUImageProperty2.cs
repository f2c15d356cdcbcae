// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.POUImage
{
    public interface IPOUImageProperty2 : IPOUImageProperty
    {
    }
}
