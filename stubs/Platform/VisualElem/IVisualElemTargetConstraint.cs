// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemTargetConstraint
    {
        object Tag { get; }

        string Name { get; }

        bool Active { get; set; }

        string ElementList { get; }

        VisualElemTargetContraintFlags Flag { get; }
    }
}
