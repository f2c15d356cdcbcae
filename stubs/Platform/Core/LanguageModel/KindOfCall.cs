// Stand-in for the platform (declared from what its callers use): how the compiler calls a POU.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum KindOfCall
    {
        Unknown,
        Function,
        FunctionBlock,
        Method,
        Program,
        Interface,
        Absolute,
        Relative,
        Relative32,
        Virtual
    }
}
