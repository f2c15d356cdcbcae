// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElementFactory
    {
        ISFCElement Create(Type type);

        ISFCStep CreateStep();

        ISFCTransition CreateTransition();

        ISFCJump CreateJump();

        ISFCMacro CreateMacro();

        ISFCBranch CreateBranch();

        ISFCSegment CreateSegment();

        ISFCElement[] ClassElements { get; }

        string GetElementClassKey(ISFCElement element);

        string GetElementClassName(ISFCElement element);

        System.Drawing.Icon GetElementClassIcon(ISFCElement element);
    }
}
