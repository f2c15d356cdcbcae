// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// An object of a project; the object manager binds it to its meta object.
    /// </summary>
    public interface IObject : IArchivable
    {
        IMetaObject MetaObject { get; set; }

        IEmbeddedObject[] EmbeddedObjects { get; }

        Guid Namespace { get; }

        IUniqueIdGenerator UniqueIdGenerator { get; }

        bool CanRename { get; }

        bool CheckName(string stName);

        bool AcceptsParentObject(IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);

        int CheckRelationships(IObject parentObject, IObject[] childObjects);

        void HandleRenamed();

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        string GetPositionText(long nPosition);
    }
}
