// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IFunctionAddressInfo
    {
        int SignatureSize { get; }

        object InputParameterAddressInfos { get; }

        object InputParameterOffsets { get; }

        int ResultOffset { get; }

        int InputParameterCount { get; }

        object ResultSize { get; }

        object ImplementationStyle { get; }

        object FunctionPointerOffset { get; }

        object FunctionPointerArea { get; }
        IType ResultCompiledType { get; }
    }
}
