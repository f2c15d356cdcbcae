// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.PlugIns;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisualElemListItem2 : IVisualElemListItem
    {

        bool LimitedAccessRights { get; set; }

        string Type { get; set; }

        int Index { get; set; }

        System.Drawing.Image Image { get; set; }
    }
}
