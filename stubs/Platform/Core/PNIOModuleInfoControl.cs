// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class PNIOModuleInfoControl
    {
        public PNIOModuleInfoControl()
        {
        }
        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void register(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
