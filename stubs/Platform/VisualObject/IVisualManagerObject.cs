// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualManagerObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        IVisualManagerViewSettings ViewSettings { get; }
    }
}
