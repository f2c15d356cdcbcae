// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Collections.Generic.IEnumerable<System.Guid> OrderedRegisteredAreas { get; }

        System.Collections.Generic.IList<object> RedundantAreas { get; }

        void RegisterRedundantArea(string startOutputAddress, long size);
    }
}
