// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IEnumValueLookup2 : IEnumValueLookup
    {
        void AddExtensionInstance(string arg0, object enumValueLookup);
    }
}
