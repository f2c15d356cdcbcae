// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompilerVersionRange
    {
        public static object MIN_VERSION { get; set; }

        public CompilerVersionRange(string stCompilerVersionRange)
        {
        }

        public CompilerVersionRange(object compilerVersion, object arg1)
        {
        }
        public Version FromVersion { get; set; }
    }
}
