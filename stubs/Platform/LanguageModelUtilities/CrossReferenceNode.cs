// Stand-in for the platform: one cross reference, an access to a variable of a signature at a position.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class CrossReferenceNode : ICrossReferenceNode
    {
        public CrossReferenceNode(string stName, IAccessInfo access, IVariable variable, ISignature signature, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            Name = stName;
            AccessInfo = access;
            Variable = variable;
            Signature = signature;
            Occurence = occurence;
            MatchType = matchType;
        }

        public string Name { get; private set; }

        public IAccessInfo AccessInfo { get; private set; }

        public IVariable Variable { get; private set; }

        public ISignature Signature { get; private set; }

        public CrossRefOccurence Occurence { get; private set; }

        public CrossReferenceMatchType MatchType { get; private set; }

        public short PositionOffset
        {
            get { return AccessInfo.Position.PositionOffset; }
        }

        public long Position
        {
            get { return AccessInfo.Position.Position; }
        }

        public Guid ObjectGuid
        {
            get { return AccessInfo.Position.ObjectGuid; }
        }

        public int Length
        {
            get { return AccessInfo.Position.Length; }
        }

        public IIdentifierInfo IdentifierInfo
        {
            get { return null; }
        }
    }
}
