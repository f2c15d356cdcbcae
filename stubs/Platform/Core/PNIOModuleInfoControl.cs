// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PNIOModuleInfoControl
    {
        public PNIOModuleInfoControl()
        {
        }
        public void Reload()
        {
            throw new System.NotImplementedException();
        }

        public void register(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
