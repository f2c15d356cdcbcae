// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeParallel : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        System.Collections.IEnumerable Trees { get; }

        object Id { get; }

        PELTELOR.ElreVia.NWLObject.IInput Input { get; }

        PELTELOR.ElreVia.Core.OperationMode Mode { get; }
    }
}
