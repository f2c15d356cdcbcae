// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class MetaObjectCancelEventArgs : EventArgs
    {
        public MetaObjectCancelEventArgs(IMetaObject objectToModify)
        {
        }
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object Exception { get; set; }

        public void Cancel(Exception arg0)
        {
            throw new NotImplementedException();
        }
    }
}
