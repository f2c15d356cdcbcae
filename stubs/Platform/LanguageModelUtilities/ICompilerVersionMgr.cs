// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompilerVersionMgr
    {
        bool CompilerVersionGreaterEq(int arg0, int arg1, int arg2, int arg3);

        bool CompilerVersionGreaterEq(int arg0, int arg1, int arg2);

        Version CompilerVersionToUse();
    }
}
