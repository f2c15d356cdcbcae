// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BeforeCompileEventArgs : System.EventArgs
    {
        public void AddMessage(object msg)
        {
            throw new System.NotImplementedException();
        }
    }
}
