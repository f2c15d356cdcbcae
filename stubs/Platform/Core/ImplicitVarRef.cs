// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ImplicitVarRef
    {
        public ImplicitVarRef(System.Guid applicationGuid, object arg1, PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo implicitRetainAddress)
        {
        }
    }
}
