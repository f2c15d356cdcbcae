// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject2 : IVisualObject
    {
        long ProfileCompatibilityId { get; set; }
    }
}
