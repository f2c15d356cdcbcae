// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project; the object manager keeps it in a meta-object.</summary>
    public interface IObject : IGenericObject
    {
        /// <summary>Set by the object manager to the meta-object that holds the object.</summary>
        IMetaObject MetaObject { get; set; }

        Guid Namespace { get; }

        IEmbeddedObject[] EmbeddedObjects { get; }

        IUniqueIdGenerator UniqueIdGenerator { get; }

        bool CanRename { get; }

        bool CheckName(string stName);

        void HandleRenamed();

        bool AcceptsParentObject(IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);

        /// <summary>0 when the object accepts that parent and these children.</summary>
        int CheckRelationships(IObject parentObject, IObject[] childObjects);

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        string GetPositionText(long nPosition);
    }
}
