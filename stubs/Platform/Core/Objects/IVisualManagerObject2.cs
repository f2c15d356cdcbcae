// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject2 : IVisualManagerObject
    {
        ITargetProperties TargetProperties { get; }
    }
}
