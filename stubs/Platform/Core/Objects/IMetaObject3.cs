// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObject3 : PELTELOR.ElreVia.Core.Objects.IMetaObject2
    {
        long TimeStamp { get; }
    }
}
