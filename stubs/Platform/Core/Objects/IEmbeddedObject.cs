// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEmbeddedObject
    {
        ITextListEnumerationObject OwnerObject { get; set; }

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        string GetPositionText(long nPosition);
    }
}
