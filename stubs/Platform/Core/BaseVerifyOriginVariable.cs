// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BaseVerifyOriginVariable
    {
        public virtual System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Components.OriginVariable> GetOriginVariables() { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.Core.Components.OriginVariable CreateOriginVariable(object mappingBinding, string qualityAccessName, long arg2, int arg3)
        {
            throw new System.NotImplementedException();
        }
    }
}
