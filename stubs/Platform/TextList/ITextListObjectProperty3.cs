// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectProperty3 : ITextListObjectProperty2
    {
        bool Internal { get; }
    }
}
