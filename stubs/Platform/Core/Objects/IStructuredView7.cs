// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView7 : PELTELOR.ElreVia.Core.Objects.IStructuredView6
    {
        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.ISVNode destSVNode, System.IO.Stream stream, System.Guid gUID_BINARYARCHIVEREADER, object arg3, object arg4, System.Action arg5, PELTELOR.ElreVia.Core.Objects.PasteFolderHandling pasteFolderHandling_Default);
    }
}
