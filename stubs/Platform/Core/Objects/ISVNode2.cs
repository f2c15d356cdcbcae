// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVNode2 : PELTELOR.ElreVia.Core.Objects.ISVNode
    {
        string Name { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ISVNode2> Children { get; }

        PELTELOR.ElreVia.Core.Objects.IParent Parent { get; }

        System.Guid ObjectGuid { get; }

        int ChildCount { get; }

        bool IsFolder { get; }

        void AddObject(System.Guid textListGuid, object dut, string typeName, int arg3);

        void Remove();

        void MoveObject(PELTELOR.ElreVia.Core.Objects.ISVNode2 driveCustomizationFolderNode, int arg1);
    }
}
