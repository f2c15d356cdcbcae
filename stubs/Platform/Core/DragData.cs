// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DragData
    {
        public DragData()
        {
        }
        public System.Guid[] ObjectGuids { get; set; }

        public byte[] ObjectData { get; set; }

        public int SourceProcessHandle { get; set; }

        public int SourceProjectHandle { get; set; }

        public System.Guid SourceStructuredViewGuid { get; set; }
    }
}
