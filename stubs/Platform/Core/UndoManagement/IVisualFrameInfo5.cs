// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.UndoManagement
{
    public interface IVisualFrameInfo5 : IVisualFrameInfo4
    {
        void OnlySetContainedVisualizations(string[] containedVisualizations);
    }
}
