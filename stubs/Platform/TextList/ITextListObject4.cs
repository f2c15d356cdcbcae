// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject4 : PELTELOR.ElreVia.TextList.ITextListObject3
    {
        void Dump(System.IO.TextWriter textwriter, char cSeparator);
    }
}
