// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectId
    {
        System.Guid VisualObject { get; }

        int ProjectHandle { get; }
    }
}
