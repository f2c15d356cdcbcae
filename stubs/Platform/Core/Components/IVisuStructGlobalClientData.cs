// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisuStructGlobalClientData
    {
        void Set_currentlanguage(string newlanguage);

        object Get_currentlanguage();
    }
}
