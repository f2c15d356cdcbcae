// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView2 : PELTELOR.ElreVia.Core.Objects.IStructuredView
    {
        void CopyToStream(PELTELOR.ElreVia.Core.Objects.ISVNode[] nodes, System.IO.Stream outStream, System.Guid gUID_COMPACTXMLARCHIVEWRITER, bool arg3, PELTELOR.ElreVia.Core.StructuredViewCopyNodeEventHandler arg4);

        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.ISVNode destSVNode, System.IO.Stream stream, System.Guid gUID_BINARYARCHIVEREADER, object arg3, object arg4, System.Action arg5);
    }
}
