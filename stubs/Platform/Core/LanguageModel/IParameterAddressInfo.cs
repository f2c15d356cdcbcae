// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParameterAddressInfo : IAddressInfo
    {
        string Type { get; }

        int ModuleInstance { get; }

        int ModuleType { get; }

        int BitOffset { get; }

        long ParameterId { get; }

        int BitSize { get; }

        ICompiledType CompiledType { get; }
    }
}
