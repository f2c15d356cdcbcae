// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.Utilities
{
    public class AbstractNWLRefactorer
    {
        protected virtual void Process(IILStatement iILStatement) { }

        protected virtual void ProcessFinal(INWLImplementationObject impl) { }

        public int _nIlHeadStatementIndex { get; set; }

        public bool _bModified { get; set; }

        public IILStatement _ilHeadStatement { get; set; }

        public object _currentNetwork { get; set; }

        public object _dict { get; set; }

        public IUniqueIdGenerator _idGenerator { get; set; }

        public string ST_REFACTOR { get; set; }

        public IAddCallParameterMode AddCallParameterMode { get; set; }

        public bool _bHasSideEffects { get; set; }

        public bool _bTextualLanguageModel { get; set; }

        public void ProcessSnippet(ISTSnippet snippet, Guid owningObjectGuid)
        {
            throw new NotImplementedException();
        }

        public ICrossRefCollection GetCrossReferencesByBox(IBoxTreeBox ibtb)
        {
            throw new NotImplementedException();
        }

        protected AbstractNWLRefactorer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
        {
        }

        public bool DoTextChangeIfPossible(ref string strOperand, string sT_REFACTOR, string name, short positionOffset, object length, bool arg5)
        {
            throw new NotImplementedException();
        }

        public bool ChangeTextPossible(string stText, string stOldName, short nPosition, object length)
        {
            throw new NotImplementedException();
        }
    }
}
