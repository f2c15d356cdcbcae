// Stand-in for the platform's compiler version manager: the compiler version that the project uses
// (the newest one the parts know, unless set) and the comparison the code generators ask for.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager6
    {
        public static readonly Version Newest = new Version(3, 5, 12, 0);

        public CompilerVersionManager()
        {
            Version = Newest;
        }

        public Version Version { get; set; }

        /// <summary>The compiler versions there are: the newest one.</summary>
        public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersionsOEMFilteredNotReplaced
        {
            get { return new[] { Newest }; }
        }

        /// <summary>The project uses this compiler version (the newest one for null).</summary>
        public void SetCompilerVersion(Version version)
        {
            Version = version ?? Newest;
        }

        public Version CompilerVersionToUse()
        {
            return Version;
        }

        public bool CompilerVersionGreaterEq(int major, int minor, int build, int revision)
        {
            return Version >= new Version(major, minor, build, revision);
        }

        public bool CompilerVersionGreaterEq(int major, int minor, int build)
        {
            return CompilerVersionGreaterEq(major, minor, build, 0);
        }

        /// <summary>The versions installed here: the newest one the parts know.</summary>
        public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersions
        {
            get { return new[] { Newest }; }
        }
    }
}
