// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.STObject
{
    public class BreakpointCollector
    {
        public static void Run(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU pou, out long[] posArray, out int[] lenArray)
        {
            throw new System.NotImplementedException();
        }
    }
}
