// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject4 : IVisualObject3, IObject
    {
        IHotkeysConfiguration Hotkeys { get; }

        IVisualElemList VisualElemList { get; }

        IMetaObject MetaObject { get; }

        Size Size { get; }
    }
}
