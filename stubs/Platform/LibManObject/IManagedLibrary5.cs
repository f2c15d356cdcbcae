// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary5 : IManagedLibrary4
    {
        ILibraryLicenseInfo RequiredLicenseInfo { get; }
    }
}
