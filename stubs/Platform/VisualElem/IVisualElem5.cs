// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem5 : IVisualElem4
    {
        IVisualElem[] NestedElements { get; set; }

        IVisualElemMemberList MemberList { get; }

        IVisualElemMember GetVisualElemMember(long id);

        void DoAdditionalPainting(Graphics graphics);

        void StretchElement(Point arg0, double dXStretch, double dYStretch);

        void UpdateCenter();
    }
}
