// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary5 : PELTELOR.ElreVia.Core.LanguageModel.IManagedLibrary4
    {
        PELTELOR.ElreVia.Core.ILibraryLicenseInfo RequiredLicenseInfo { get; }
    }
}
