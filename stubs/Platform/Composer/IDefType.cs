// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IDefType
    {
        bool Parse(IParserArgs a, out object val);
    }
}
