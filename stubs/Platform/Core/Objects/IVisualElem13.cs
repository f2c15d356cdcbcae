// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualElem13 : PELTELOR.ElreVia.VisualElem.IVisualElem12
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Objects.ILocalizableTextPaths> AdditionalLocalizableTexts { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElem NestedElementParent { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElem[] NestedElements { get; set; }

        void GetRect(ref System.Drawing.Rectangle rect, bool arg1, bool arg2, bool arg3);
    }
}
