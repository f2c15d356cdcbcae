// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AbstractExportedUserDefTypeSignature
    {
        public System.Collections.IEnumerable ExportedExecutables { get; set; }

        public ISignature6 Signature { get; set; }

        public System.Collections.IEnumerable ExportedMembers { get; set; }

        public string InstanceBaseName { get; set; }

        public System.Collections.Generic.IList<object> ExportedProps { get; set; }

        public System.Collections.Generic.IList<object> ExportedVars { get; set; }

        public ICommentsAndAttributes CommentsAndAttributes { get; set; }

        public IBaseSignature BaseSignature { get; set; }

        public object TypeClass { get; set; }

        public int OutputSwapSize { get; set; }

        public object NativeSize { get; set; }

        public object OutputDataSize { get; set; }

        public System.Collections.IEnumerable AlphabeticallySortedTypeMembers { get; set; }

        public bool MembersAreAlphabeticallySortedByChance { get; set; }

        public int ExportedMemberCount { get; set; }

        public SymbolConfigMessageHandler Model { get; set; }

        public bool SystemNameSpaceForced { get; set; }

        public object GetFullQualifiedInstanceIdentifier()
        {
            throw new NotImplementedException();
        }
    }
}
