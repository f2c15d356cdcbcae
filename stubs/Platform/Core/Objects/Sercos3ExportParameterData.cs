// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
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
