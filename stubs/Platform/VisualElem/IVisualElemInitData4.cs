// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemInitData4 : IVisualElemInitData3
    {
        object HotkeysConfiguration { get; }

        object AvailableHotkeysProvider { get; }
    }
}
