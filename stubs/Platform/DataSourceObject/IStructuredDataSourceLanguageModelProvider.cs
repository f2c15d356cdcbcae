// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IStructuredDataSourceLanguageModelProvider
    {
        void GetLanguageModel(string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers, ILanguageModel result, ILanguageModelBuilder3 builder);
    }
}
