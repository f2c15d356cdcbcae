// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject4 : PELTELOR.ElreVia.VisualObject.IVisualObject3, PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration Hotkeys { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElemList VisualElemList { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Drawing.Size Size { get; }
    }
}
