// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICFCInputElementCell : PELTELOR.ElreVia.Utilities.ICFCBasicElementCell
    {
    }
}
