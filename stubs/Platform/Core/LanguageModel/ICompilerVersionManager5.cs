// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager5 : ICompilerVersionManager4
    {
        /// <summary>The text shown for an internal compiler version, or null where none is mapped.</summary>
        string MapFromInternalToOEMText(System.Version version);
    }
}
