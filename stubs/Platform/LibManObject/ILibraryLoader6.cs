// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader6 : PELTELOR.ElreVia.Core.ILibraryLoader5
    {
        void LoadPlaceholderLibrary(string stPlaceholderToLoad, string stDefaultDisplayNameToLoad, int iProjectHandle_, System.Guid appGuid, System.Guid empty, bool arg5);

        bool ParseDisplayName(string stCur, out string stCurCompany, out string stCurTitel, out string stCurVersion);

        void LoadSystemLibrary(string stDefaultDisplayNameToLoad, int nProjectHandle, System.Guid gdApplication);

        System.Collections.Generic.IEnumerable<string> GetReferencedLibraries(int nProjectHandle, System.Guid gdApplication, object arg2, object arg3);

        void UnloadSystemLibrary(object name, object projectHandle, object parentObjectGuid);
    }
}
