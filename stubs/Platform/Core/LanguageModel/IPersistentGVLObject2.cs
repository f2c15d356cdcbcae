// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPersistentGVLObject2 : PELTELOR.ElreVia.GVLObject.IPersistentGVLObject
    {
        int SaveActualValues();

        void CleanList();
        bool RestoreValues();

        bool ExtendedPersistent();
    }
}
