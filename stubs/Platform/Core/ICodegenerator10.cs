// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICodegenerator10 : ICodegenerator9
    {
        int FloatingGPRegister { get; }
    }
}
