// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo2 : PELTELOR.ElreVia.Core.IVisualFrameInfo
    {
        void UpdateReferenceNames(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] arg0);
    }
}
