// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem5 : IVisualElem4
    {
        IVisualElem[] NestedElements { get; set; }

        IVisualElemMemberList MemberList { get; }

        string ElementName { get; }

        ITypeNodeTree DescriptionTree { get; }

        Guid Identification { get; set; }

        bool Selected { get; set; }

        IVisualElemMember GetVisualElemMember(object completePath);

        void DoAdditionalPainting(Graphics graphics);

        void StretchElement(Point arg0, double dXStretch, double dYStretch);

        void GetRect(ref Rectangle rect, bool arg1, bool arg2);

        void UpdateCenter();

        void SetRect(int left, int top, int width, int height);

        IVisualElem Duplicate();
    }
}
