// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class ECUEditorPage
    {
        public ECUEditorPage()
        {
        }
        public event EventHandler Disposed;

        public void Save(bool bCommit)
        {
            throw new NotImplementedException();
        }

        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void unregister()
        {
            throw new NotImplementedException();
        }

        public void register(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
