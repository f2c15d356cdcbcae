// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a structured view: an object of the project or a folder of the view.</summary>
    public interface ISVNode
    {
        IStructuredView StructuredView { get; }

        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        string Name { get; }

        Type ObjectType { get; }

        bool IsFolder { get; }

        bool OrderedSubObjects { get; }

        /// <summary>The parent node, or null at the top level.</summary>
        ISVNode Parent { get; }

        ISVNode[] Children { get; }

        int ChildCount { get; }

        int Index { get; }

        IMetaObjectStub GetMetaObjectStub();

        IMetaObject GetObjectToRead();

        void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex);

        void MoveObject(ISVNode newParent, int nIndex);

        void Rename(string stNewName);

        void Remove();
    }
}
