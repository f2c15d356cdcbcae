// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Application
{
    public class GeneratedCode
    {
        public GeneratedCode(string arg0)
        {
        }
        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
