// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CancelEventArgsEx
    {
        public CancelEventArgsEx()
        {
        }
        public object Exception { get; set; }

        public void Cancel(Exception arg0)
        {
            throw new NotImplementedException();
        }
    }
}
