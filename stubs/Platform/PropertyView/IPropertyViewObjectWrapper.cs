// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewObjectWrapper
    {
        object StandardObject { get; set; }

        ArrayList ArrayListObject { get; set; }

        ArrayList ConvertToArrayObject(object standardObject);

        object ConvertToStandardObject(ArrayList arrayObject);
    }
}
