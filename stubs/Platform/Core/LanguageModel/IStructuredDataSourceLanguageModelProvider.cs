// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredDataSourceLanguageModelProvider
    {
        void GetLanguageModel(string stPrefix, string stAppPath, System.Collections.Generic.ICollection<PELTELOR.ElreVia.DataSourceObject.IDutEntryMember> dutMembers, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel result, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3 builder);
    }
}
