using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Where a parameter of a module lies in the exported configuration; sub-elements for the
    /// sub-indexes.
    /// </summary>
    public class Sercos3ExportParameterData
    {
        public uint uiParameterId;
        public uint uiConnectionNumber;
        public uint uiBitSize;
        public uint uiBitOffset;
        public List<Sercos3ExportParameterData> subelements = new List<Sercos3ExportParameterData>();
    }
}
