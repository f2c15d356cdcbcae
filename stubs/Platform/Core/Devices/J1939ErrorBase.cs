// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Devices
{
    public class J1939ErrorBase
    {
        public virtual long Position { get; set; }

        public virtual object Severity { get; set; }

        public virtual string Text { get; set; }

        public IMessagePositionHelper MessagePositionHelper { get; set; }

        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        protected J1939ErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage)
        {
        }
    }
}
