// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGenericSetterProvider
    {
        void SetValueGeneric(string arg0, object name);
    }
}
