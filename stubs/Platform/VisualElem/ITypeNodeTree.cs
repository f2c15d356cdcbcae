// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITypeNodeTree
    {
        ITypeNode[] TypeNodes { get; }

        string Name { get; }

        void Accept(ITypeNodeVisitor vemlgv);

        void MergeWithLanguageModel(ISignature signCurrent);
    }
}
