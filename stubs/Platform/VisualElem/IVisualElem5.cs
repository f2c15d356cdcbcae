// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem5 : PELTELOR.ElreVia.VisualElem.IVisualElem4
    {
        PELTELOR.ElreVia.VisualElem.IVisualElem[] NestedElements { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElemMemberList MemberList { get; }

        string ElementName { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNodeTree DescriptionTree { get; }

        System.Guid Identification { get; set; }

        bool Selected { get; set; }

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(object completePath);

        void DoAdditionalPainting(System.Drawing.Graphics graphics);

        void StretchElement(System.Drawing.Point arg0, double dXStretch, double dYStretch);

        void GetRect(ref System.Drawing.Rectangle rect, bool arg1, bool arg2);

        void UpdateCenter();

        void SetRect(int left, int top, int width, int height);

        PELTELOR.ElreVia.VisualElem.IVisualElem Duplicate();
    }
}
