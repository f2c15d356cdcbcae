// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject4 : ITextListObject3
    {
        void Dump(TextWriter textwriter, char cSeparator);
    }
}
