// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core
{
    public interface IGlobalContext2 : IGlobalContext
    {
        void AddExtensionInstance(string arg0, object arg1);
    }
}
