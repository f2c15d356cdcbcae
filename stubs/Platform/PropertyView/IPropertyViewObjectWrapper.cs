// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewObjectWrapper
    {
        object StandardObject { get; set; }

        System.Collections.ArrayList ArrayListObject { get; set; }

        System.Collections.ArrayList ConvertToArrayObject(object standardObject);

        object ConvertToStandardObject(System.Collections.ArrayList arrayObject);
    }
}
