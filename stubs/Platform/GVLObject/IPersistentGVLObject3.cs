// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IPersistentGVLObject3 : IPersistentGVLObject2
    {
        bool CheckIfListIsChanged();
    }
}
