// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo3 : PELTELOR.ElreVia.Core.IVisualFrameInfo2
    {
        object ContainedVisualizations { get; }

        void SetContainedVisualizations(string[] references, int projectHandle, System.Guid appGuid);
    }
}
