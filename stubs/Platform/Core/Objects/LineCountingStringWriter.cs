// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class LineCountingStringWriter : System.IO.StringWriter
    {
        public LineCountingStringWriter()
        {
        }
        public object LineCount { get; set; }
    }
}
