// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibManEditor
    {
        IEditor Editor { get; }

        IMetaObject GetObjectToModify();
    }
}
