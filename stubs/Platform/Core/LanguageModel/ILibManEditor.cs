// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibManEditor
    {
        PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify();
    }
}
