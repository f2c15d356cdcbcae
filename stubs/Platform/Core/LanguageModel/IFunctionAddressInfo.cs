// Stand-in for the platform's function address info: a function call monitored as an expression, with
// the addresses of its input parameters and the layout of its frame.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IFunctionAddressInfo : IAddressInfo
    {
        int SignatureSize { get; }

        IAddressInfo[] InputParameterAddressInfos { get; }

        int[] InputParameterOffsets { get; }

        int ResultOffset { get; }

        int InputParameterCount { get; }

        int ResultSize { get; }

        ushort ImplementationStyle { get; }

        int FunctionPointerOffset { get; }

        ushort FunctionPointerArea { get; }

        IType ResultCompiledType { get; }
    }
}
