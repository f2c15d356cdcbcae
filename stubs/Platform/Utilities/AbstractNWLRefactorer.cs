// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class AbstractNWLRefactorer
    {
        protected virtual void Process(PELTELOR.ElreVia.NWLObject.IILStatement iILStatement) { }

        protected virtual void ProcessFinal(PELTELOR.ElreVia.Core.Objects.INWLImplementationObject impl) { }

        public int _nIlHeadStatementIndex { get; set; }

        public bool _bModified { get; set; }

        public PELTELOR.ElreVia.NWLObject.IILStatement _ilHeadStatement { get; set; }

        public object _currentNetwork { get; set; }

        public object _dict { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator _idGenerator { get; set; }

        public string ST_REFACTOR { get; set; }

        public PELTELOR.ElreVia.Utilities.IAddCallParameterMode AddCallParameterMode { get; set; }

        public bool _bHasSideEffects { get; set; }

        public bool _bTextualLanguageModel { get; set; }

        public void ProcessSnippet(PELTELOR.ElreVia.Core.Objects.ISTSnippet snippet, System.Guid owningObjectGuid)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Refactoring.ICrossRefCollection GetCrossReferencesByBox(PELTELOR.ElreVia.NWLObject.IBoxTreeBox ibtb)
        {
            throw new System.NotImplementedException();
        }

        protected AbstractNWLRefactorer(System.Collections.Generic.IDictionary<long, PELTELOR.ElreVia.Refactoring.ICrossRefCollection> dict, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator idGenerator)
        {
        }

        public bool DoTextChangeIfPossible(ref string strOperand, string sT_REFACTOR, string name, short positionOffset, object length, bool arg5)
        {
            throw new System.NotImplementedException();
        }

        public bool ChangeTextPossible(string stText, string stOldName, short nPosition, object length)
        {
            throw new System.NotImplementedException();
        }
    }
}
