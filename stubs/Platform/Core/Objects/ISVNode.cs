// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVNode
    {
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode Parent { get; }

        bool IsFolder { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode[] Children { get; }

        int Index { get; }

        PELTELOR.ElreVia.Core.Objects.IStructuredView StructuredView { get; }

        System.Type ObjectType { get; }

        int ChildCount { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub();

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead();

        void AddObject(System.Guid objectGuid, PELTELOR.ElreVia.Core.Objects.IObject obj, string stName, int nIndex);

        void MoveObject(PELTELOR.ElreVia.Core.Objects.ISVNode svnParent, int index);

        void Remove();

        void Rename(string newName);
        bool OrderedSubObjects { get; }
    }
}
