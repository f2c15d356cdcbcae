// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem11 : PELTELOR.ElreVia.VisualElem.IVisualElem10
    {
        PELTELOR.ElreVia.Core.IVisualFrameInfo FrameInformation { get; }

        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags visualUpdateResource);

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string arg0);

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree GetDescriptionTree(PELTELOR.ElreVia.VisualElem.VisualTargetType real);
    }
}
