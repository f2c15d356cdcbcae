// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public class Network
    {
        public Network()
        {
        }
        public void GetImplementationSnippetFromIL(LStringBuilder sb, bool arg1, bool arg2)
        {
            throw new NotImplementedException();
        }
    }
}
