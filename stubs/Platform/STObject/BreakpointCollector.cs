// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.STObject
{
    public class BreakpointCollector
    {
        public static void Run(ICompiledPOU pou, out long[] posArray, out int[] lenArray)
        {
            throw new NotImplementedException();
        }
    }
}
