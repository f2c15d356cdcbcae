// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IManagedLibrary4 : IManagedLibrary3
    {
        string PublicKeyToken();

        bool IsVerified();
    }
}
