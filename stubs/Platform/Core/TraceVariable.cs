// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TraceVariable
    {
        public TraceVariable(System.Guid arg0)
        {
        }

        public TraceVariable()
        {
        }
        public System.Collections.Hashtable htPlotLib { get; set; }

        public PELTELOR.ElreVia.TraceObject.IAxisSettings YAxisSettings { get; set; }

        public int nGraphType { get; set; }

        public int nYAxis { get; set; }

        public System.Guid guid { get; set; }

        public bool bActivateMinWarning { get; set; }

        public bool bActivateMaxWarning { get; set; }

        public int nMinColor { get; set; }

        public int nMaxColor { get; set; }

        public float fMinWarningArea { get; set; }

        public float fMaxWarningArea { get; set; }

        public string stGraphName { get; set; }

        public int nGraphColor { get; set; }

        public string stVariableName { get; set; }
    }
}
