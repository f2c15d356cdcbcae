// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IStructuredView4 : PELTELOR.ElreVia.Core.Objects.IStructuredView3
    {
        void CopyToStream(PELTELOR.ElreVia.Core.Objects.ISVNode[] nodes, System.IO.Stream outStream, System.Guid gUID_COMPACTXMLARCHIVEWRITER, PELTELOR.ElreVia.Core.Components.Profile profile, string stProfileName, bool arg5, PELTELOR.ElreVia.Core.StructuredViewCopyNodeEventHandler arg6, PELTELOR.ElreVia.Core.IArchiveReporter archiveReporter);
    }
}
