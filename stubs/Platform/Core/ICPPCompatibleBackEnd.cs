// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICPPCompatibleBackEnd
    {
        void InitCPPInstancePointer(int value);

        int GetExternalInputGranularity(PELTELOR.ElreVia.Core.LanguageModel.IType type);
    }
}
