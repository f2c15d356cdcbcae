// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFlags
    {
        bool Rtrig { get; }

        bool Ftrig { get; }
        bool Jump { get; }

        bool Return { get; }

        SubItemTypeFlagsPdoMapping PdoMapping { get; }

        bool PdoMappingSpecified { get; }

        IAccess Access { get; }

        bool HasFlag(object persistent);
    }
}
