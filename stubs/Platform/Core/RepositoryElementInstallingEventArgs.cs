// Stand-in for the platform (declared from what its callers use): an element about to be
// installed; a handler may cancel by setting CancelException.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementInstallingEventArgs : EventArgs
    {
        public RepositoryElementInstallingEventArgs(IRepositorySource repository, string stElementName, ISignature signElement)
        {
            Repository = repository;
            ElementName = stElementName;
            Signature = signElement;
        }

        public IRepositorySource Repository { get; private set; }

        public string ElementName { get; private set; }

        public ISignature Signature { get; private set; }

        public Exception CancelException { get; set; }
    }
}
