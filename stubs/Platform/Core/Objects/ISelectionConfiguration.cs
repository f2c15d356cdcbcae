// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISelectionConfiguration
    {
        SelectionCardinality SelectionCardinality { get; }

        bool AllowEmptySelection { get; }

        uint Count { get; }
    }
}
