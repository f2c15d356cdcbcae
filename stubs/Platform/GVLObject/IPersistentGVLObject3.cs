// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.GVLObject
{
    public interface IPersistentGVLObject3 : PELTELOR.ElreVia.Core.LanguageModel.IPersistentGVLObject2
    {
        bool CheckIfListIsChanged();
    }
}
