// Stand-in for the platform (declared from what its callers use): updates the array information
// of an element's members (the upper borders of its arrays).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IArrayInfoUpdater
    {
        bool IsToUpdateForWrongBorders(IVisualElemMemberProvider provider, int nProjectHandle, Guid objectGuid);

        bool UpdateArrayVarInfo(IVisualElemMemberProvider provider, int nProjectHandle, Guid objectGuid);
    }
}
