// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGlobalContext2 : PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        void AddExtensionInstance(string arg0, object arg1);
    }
}
