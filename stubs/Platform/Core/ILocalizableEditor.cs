// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILocalizableEditor
    {
        void SetLocalizedObject(PELTELOR.ElreVia.Core.Objects.IMetaObject localizedObject, bool localizationActive);
    }
}
