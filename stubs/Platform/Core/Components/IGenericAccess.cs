// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IGenericAccess
    {
        void SetValuesGeneric(Hashtable htValues);
    }
}
