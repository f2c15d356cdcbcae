// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject3 : IVisualObject2
    {
        int UniqueId { get; }
    }
}
