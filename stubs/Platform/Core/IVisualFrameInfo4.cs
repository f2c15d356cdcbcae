// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo4 : PELTELOR.ElreVia.Core.IVisualFrameInfo3
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualFrameReference> ReferencedVisualizations { get; }

        void SetReferencedVisualizations(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVisualFrameReference> references, int projectHandle, System.Guid appGuid);
    }
}
