// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs : EventArgs
    {
        public object ParentObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public string Name { get; set; }

        public object Object { get; set; }

        public void Cancel(Exception ex)
        {
            throw new NotImplementedException();
        }
    }
}
