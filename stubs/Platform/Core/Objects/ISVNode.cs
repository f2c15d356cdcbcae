// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVNode
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        ISVNode Parent { get; }

        bool IsFolder { get; }

        string Name { get; }

        ISVNode[] Children { get; }

        int Index { get; }

        IStructuredView StructuredView { get; }

        Type ObjectType { get; }

        int ChildCount { get; }

        IMetaObjectStub GetMetaObjectStub();

        IMetaObject GetObjectToRead();

        void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex);

        void MoveObject(ISVNode svnParent, int index);

        void Remove();

        void Rename(string newName);
        bool OrderedSubObjects { get; }
    }
}
