// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ECUEditorPage
    {
        public ECUEditorPage()
        {
        }
        public event System.EventHandler Disposed;

        public void Save(bool bCommit)
        {
            throw new System.NotImplementedException();
        }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }

        public void unregister()
        {
            throw new System.NotImplementedException();
        }

        public void register(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
