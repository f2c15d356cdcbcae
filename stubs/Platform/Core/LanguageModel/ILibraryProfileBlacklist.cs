// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibraryProfileBlacklist
    {
        string[] GetEntries();

        void Add(string entry);

        bool Contains(string displayName);
    }
}
