// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode
    {
        short PositionOffset { get; }

        long Position { get; }

        PELTELOR.ElreVia.Core.IAccessInfo AccessInfo { get; }

        PELTELOR.ElreVia.Core.LanguageModel.CrossRefOccurence Occurence { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.CrossReferenceMatchType MatchType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }

        object ObjectGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo IdentifierInfo { get; }

        string Name { get; }

        int Length { get; }
    }
}
