// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TextDocument
{
    public interface ITextDocument2 : ITextDocument
    {
    }
}
