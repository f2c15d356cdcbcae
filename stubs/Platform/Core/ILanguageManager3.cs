// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILanguageManager3 : PELTELOR.ElreVia.Core.ILanguageManager2
    {
        void SetApplicationGuid(System.Guid appGuid);
    }
}
