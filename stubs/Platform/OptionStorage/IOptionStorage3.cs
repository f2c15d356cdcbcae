// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    public interface IOptionStorage3 : IOptionStorage2
    {
    }
}
