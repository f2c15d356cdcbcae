// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedExecutableSignature : AbstractExportedUserDefTypeSignature
    {
        public ExportedExecutableSignature(SymbolConfigMessageHandler model, ISignature6 arg1, object arg2, string name)
        {
        }
        public System.Collections.IEnumerable ExportedMembers { get; set; }

        public object CommentsAndAttributes { get; set; }

        public IBaseSignature BaseSignature { get; set; }

        public IContainingSignature ContainingSignature { get; set; }

        public ISignature Signature { get; set; }

        public object TypeClass { get; set; }

        public int OutputDataSize { get; set; }

        public string InstanceBaseName { get; set; }

        public string ExecutableIndex { get; set; }

        public object NativeSize { get; set; }

        public System.Collections.Generic.IList<object> ExportedExecutables { get; set; }

        public System.Collections.Generic.IList<object> ExportedProps { get; set; }

        public bool MembersAreAlphabeticallySortedByChance { get; set; }

        public object ExportedMemberCount { get; set; }

        public System.Collections.Generic.IList<object> ParameterSet { get; set; }

        public string Name { get; set; }

        public bool ParameterSetAllowsCallViaIecVarAccess { get; set; }

        public int OutputSwapSize { get; set; }

        public byte OutputAlignment { get; set; }

        public System.Collections.IEnumerable ExportedVars { get; set; }

        public void SetCallableIndex(object count)
        {
            throw new NotImplementedException();
        }

        public void EnsureMembersAndSubTypes()
        {
            throw new NotImplementedException();
        }

        public string GetFullQualifiedInstanceIdentifier()
        {
            throw new NotImplementedException();
        }
    }
}
