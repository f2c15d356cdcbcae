// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public interface IPropertyObjectWrapper
    {
        object StandardObject { get; set; }

        ArrayList ArrayListObject { get; set; }

        ArrayList ConvertToArrayObject(object standardObject);

        object ConvertToStandardObject(ArrayList arrayObject);
    }
}
