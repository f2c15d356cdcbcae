// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// A part of an object (its declaration, its implementation) stored inside it.
    /// </summary>
    public interface IEmbeddedObject
    {
        IObject OwnerObject { get; set; }

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        string GetPositionText(long nPosition);
    }
}
