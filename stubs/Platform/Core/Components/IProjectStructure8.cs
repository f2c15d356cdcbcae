// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IProjectStructure8 : PELTELOR.ElreVia.Core.Components.IProjectStructure7
    {
        void PasteFromStream(System.IO.Stream stream, System.Guid gUID_BINARYARCHIVEREADER, object arg2, object arg3, System.Action<object, object> arg4, PELTELOR.ElreVia.Core.Objects.PasteFolderHandling alwaysAsk);
    }
}
