// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredDataSourceLanguageModelProvider
    {
        void GetLanguageModel(string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers, ILanguageModel result, ILanguageModelBuilder3 builder);
    }
}
