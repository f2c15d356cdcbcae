// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class GraphicsReferenceTGraphicItemRef
    {
        public GraphicsTypeEnumT Type { get; set; }

        public object GraphicItemTarget { get; set; }
    }
}
