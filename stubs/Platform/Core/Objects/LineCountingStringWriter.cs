// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class LineCountingStringWriter : StringWriter
    {
        public LineCountingStringWriter()
        {
        }
        public object LineCount { get; set; }
    }
}
