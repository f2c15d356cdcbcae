// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager6 : ICompilerVersionManager5
    {
        bool CompilerVersionGreaterEq(int major, int minor, int build, int revision);

        bool CompilerVersionGreaterEq(int major, int minor, int build);

        Version CompilerVersionToUse();
        System.Collections.Generic.IEnumerable<System.Version> AvailableCompilerVersionsOEMFilteredNotReplaced { get; }

        void SetCompilerVersion(System.Version highestVersion);

        /// <summary>The version as the OEM names it.</summary>
        Version MapFromInternalToOEM(Version version);

        event CompilerVersionChangingEventHandler CompilerVersionChanging;

    }
}
