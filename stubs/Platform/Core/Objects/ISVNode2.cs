// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVNode2 : ISVNode
    {
        string Name { get; }

        IEnumerable<ISVNode2> Children { get; }

        PELTELOR.ElreVia.Core.Objects.IParent Parent { get; }

        Guid ObjectGuid { get; }

        int ChildCount { get; }

        bool IsFolder { get; }

        void AddObject(Guid textListGuid, object dut, string typeName, int arg3);

        void Remove();

        void MoveObject(ISVNode2 driveCustomizationFolderNode, int arg1);
    }
}
