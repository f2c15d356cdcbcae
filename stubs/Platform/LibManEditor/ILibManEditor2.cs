// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditor2 : PELTELOR.ElreVia.Core.LanguageModel.ILibManEditor
    {
        void SelectObject(int projectHandle, System.Guid objectGuid);
    }
}
