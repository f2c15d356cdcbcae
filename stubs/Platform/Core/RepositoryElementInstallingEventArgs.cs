// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementInstallingEventArgs : EventArgs
    {
        public RepositoryElementInstallingEventArgs(IRepositorySource repository, string stElementName, ISignature signElement)
        {
        }
        public Exception CancelException { get; set; }
    }
}
