// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompileEventArgs : EventArgs
    {
        public Guid ApplicationGuid { get; set; }
    }
}
