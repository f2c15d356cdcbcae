// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPersistentGVLObject2 : IPersistentGVLObject
    {
        int SaveActualValues();

        void CleanList();
        bool RestoreValues();

        bool ExtendedPersistent();
    }
}
