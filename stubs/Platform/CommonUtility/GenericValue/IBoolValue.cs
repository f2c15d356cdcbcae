// Stand-in for the CommonUtility plug-in's generic values: a BOOL value.
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IBoolValue : IGenericValue
    {
        bool TypedValue { get; set; }
    }
}
