// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem11 : IVisualElem10
    {
        IVisualFrameInfo FrameInformation { get; }

        void Update(VisualUpdateFlags visualUpdateResource);

        IVisualElemMember GetVisualElemMember(string arg0);

        ITypeNodeTree GetDescriptionTree(VisualTargetType real);
    }
}
