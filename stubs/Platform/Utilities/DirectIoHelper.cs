// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class DirectIoHelper
    {
        public DirectIoHelper(object instance)
        {
        }
        public void AddExportSignatures(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
