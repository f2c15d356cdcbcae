// Stand-in for the CommonUtility plug-in's generic values: a value kept as its IEC text, with a default.
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IGenericValue
    {
        string Value { get; set; }

        string Default { get; set; }
    }
}
