// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class GraphicsReferenceTGraphicItemRef
    {
        public PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.GraphicsTypeEnumT Type { get; set; }

        public object GraphicItemTarget { get; set; }
    }
}
