// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILanguageManager
    {
        void SetLanguage(string stLanguage);

        string GetDefaultText(string stTextList, string stTextIndex);

        string GetText(string stTextList, string stTextIndex);
    }
}
