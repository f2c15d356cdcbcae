// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOEMCustomizationProvider
    {
        object GetValue(string stSection, string stKey);

        bool HasValue(string stSection, string stKey);
    }
}
