// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObject : PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] EmbeddedObjects { get; }

        System.Guid Namespace { get; }

        PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator UniqueIdGenerator { get; }

        bool CheckImplementsInterface(string typePoUnit);

        string GetContentString(ref long nPosition, ref int nLength, bool arg2);

        bool CheckName(string stName);
        string GetPositionText(long nPosition);
    }
}
