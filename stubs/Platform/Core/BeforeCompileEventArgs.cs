// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class BeforeCompileEventArgs : PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs
    {
        public void AddMessage(object msg)
        {
            throw new NotImplementedException();
        }
    }
}
