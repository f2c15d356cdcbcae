// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager2 : ICompilerVersionManager
    {
        System.Collections.Generic.IEnumerable<System.Version> AvailableCompilerVersions { get; }

        void SetCompilerVersion(System.Version maxVersion);

        event CompilerVersionChangedEventHandler CompilerVersionChanged;
    }
}
