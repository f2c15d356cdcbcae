// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// Which relations between signatures the cross reference service follows.
    /// </summary>
    [System.Flags]
    public enum SignatureRelationFlags
    {
        DerivedFunctionBlock = 1,
        RelatedInterface = 2
    }
}
