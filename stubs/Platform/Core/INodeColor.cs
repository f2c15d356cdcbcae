// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public interface INodeColor
    {
        Color Invalid { get; }
    }
}
