// Stand-in for the platform's compiler version manager: the compiler version in use is this
// build's newest, 3.5.19.0 (there is no compiler to choose among).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [TypeGuid("{1D7C3E52-6A0F-4B91-8E24-93C5F0A7B6D8}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Objects.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager6
    {
        public static readonly Version COMPILER_VERSION = new Version(3, 5, 19, 0);

        public Version CompilerVersionToUse()
        {
            return COMPILER_VERSION;
        }

        public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nBuild, int nRevision)
        {
            return CompilerVersionToUse() >= new Version(nMajor, nMinor, nBuild, nRevision);
        }

        public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nBuild)
        {
            return CompilerVersionGreaterEq(nMajor, nMinor, nBuild, 0);
        }
    }
}
