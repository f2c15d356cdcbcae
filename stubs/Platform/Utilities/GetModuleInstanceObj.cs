// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class GetModuleInstanceObj
    {
        public GetModuleInstanceObj(System.Action arg0)
        {
        }
        public PELTELOR.ElreVia.Composer.IModuleInstanceObject Invoke(bool arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
