// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IEnumValueLookup
    {
        object GetEnumValue(string arg0, string arg1);
    }
}
