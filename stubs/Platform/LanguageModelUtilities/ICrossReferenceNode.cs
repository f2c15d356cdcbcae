// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode
    {
        short PositionOffset { get; }

        long Position { get; }

        IAccessInfo AccessInfo { get; }

        CrossRefOccurence Occurence { get; }

        CrossReferenceMatchType MatchType { get; }

        IVariable Variable { get; }

        ISignature Signature { get; }

        System.Guid ObjectGuid { get; }

        IIdentifierInfo IdentifierInfo { get; }

        string Name { get; }

        int Length { get; }
    }
}
