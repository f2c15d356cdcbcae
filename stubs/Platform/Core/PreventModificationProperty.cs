// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class PreventModificationProperty
    {
        public PreventModificationProperty(ModificationOption options)
        {
        }
    }
}
