// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class PLCShellPage
    {
        public PLCShellPage()
        {
        }
        public void Initialize(ICommunicationEditor arg0)
        {
            throw new NotImplementedException();
        }
    }
}
