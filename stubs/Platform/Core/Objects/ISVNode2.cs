// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVNode2 : ISVNode
    {

        void AddObject(Guid textListGuid, object dut, string typeName, int arg3);

        void MoveObject(ISVNode2 driveCustomizationFolderNode, int arg1);
    }
}
