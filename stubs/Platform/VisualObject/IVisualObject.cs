// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.VisualElem.IVisualElemList VisualElemList { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Drawing.Size Size { get; }

        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.TextDocument.ITextDocument Interface { get; }

        string UniqueIdentifier { get; }

        object Clone();
    }
}
