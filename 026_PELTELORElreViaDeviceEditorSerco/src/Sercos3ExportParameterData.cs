using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3ExportParameterData
    {
        public Sercos3ExportParameterData()
        {
        }
        public IList<object> subelements { get; set; }

        public uint uiParameterId { get; set; }

        public uint uiConnectionNumber { get; set; }

        public object uiBitSize { get; set; }

        public object uiBitOffset { get; set; }
    }
}
