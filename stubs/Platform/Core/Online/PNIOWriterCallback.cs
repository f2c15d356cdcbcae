// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class PNIOWriterCallback
    {
        public void Invoke(IDataNodeWriter dnode, object etcservice)
        {
            throw new NotImplementedException();
        }
    }
}
