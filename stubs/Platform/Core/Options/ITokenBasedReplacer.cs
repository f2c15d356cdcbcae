// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface ITokenBasedReplacer
    {
        bool ContainsTokenInString(string text, string token);

        string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement);
    }
}
