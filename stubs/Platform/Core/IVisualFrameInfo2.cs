// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo2 : IVisualFrameInfo
    {
        void UpdateReferenceNames(string[] stNames);
    }
}
