using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public class FSPTypeConnector
    {
        public string Direction { get; set; }

        public IEnumerable Interface { get; set; }
    }
}
