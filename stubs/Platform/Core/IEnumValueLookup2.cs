// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEnumValueLookup2 : PELTELOR.ElreVia.VisuGenerated.IEnumValueLookup
    {
        void AddExtensionInstance(string arg0, object enumValueLookup);
    }
}
