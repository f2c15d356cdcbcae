// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The implementation of a POU as a list of networks (FBD, LD, IL).</summary>
    public interface INWLImplementationObject : IImplementationObject, ILanguageModelSnippetProvider, IStructuredLanguageModelSnippetProvider, IFindReplace2, ISupportLocalization, ISupportRefactoring
    {
        INetwork[] NetworkList { get; }

        INetwork GetNetwork(int i);
    }
}
