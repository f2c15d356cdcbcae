// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParameterAddressInfo : PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo
    {
        string Type { get; }

        int ModuleInstance { get; }

        int ModuleType { get; }

        int BitOffset { get; }

        long ParameterId { get; }

        int BitSize { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; }
    }
}
