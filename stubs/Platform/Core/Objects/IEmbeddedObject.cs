// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEmbeddedObject
    {
        PELTELOR.ElreVia.TextList.ITextListEnumerationObject OwnerObject { get; set; }

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        string GetPositionText(long nPosition);
    }
}
