// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualisationIECFrameAccess
    {
        IFrameElementBase FindFrameInstance(Guid guidFrameElement);
    }
}
