// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SignatureChangedEventArgs : EventArgs
    {
        public Guid ApplicationGuid { get; set; }

        public INewSignature NewSignature { get; set; }

        public PELTELOR.ElreVia.Refactoring.IOldSignature OldSignature { get; set; }
    }
}
