// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITypeNodeTree
    {
        PELTELOR.ElreVia.VisualElem.ITypeNode[] TypeNodes { get; }

        string Name { get; }

        void Accept(PELTELOR.ElreVia.VisualElem.ITypeNodeVisitor vemlgv);

        void MergeWithLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ISignature signCurrent);
    }
}
