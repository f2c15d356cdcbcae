// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CrossReferenceView
{
    public interface ICrossReferenceView
    {
        void PerformSearchForSymbol(string stVariable);
    }
}
