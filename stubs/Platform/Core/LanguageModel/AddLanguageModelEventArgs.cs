// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AddLanguageModelEventArgs : EventArgs
    {
        public ILanguageModelList LanguageModelList { get; set; }

        public Guid ApplicationGuid { get; set; }
    }
}
