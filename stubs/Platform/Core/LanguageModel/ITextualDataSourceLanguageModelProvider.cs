// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITextualDataSourceLanguageModelProvider
    {
        string GetLanguageModel(string stPrefix, string stAppPath, System.Collections.Generic.ICollection<PELTELOR.ElreVia.DataSourceObject.IDutEntryMember> dutMembers);
    }
}
