// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core
{
    public class TraceVariable
    {
        public TraceVariable(Guid arg0)
        {
        }

        public TraceVariable()
        {
        }
        public Hashtable htPlotLib { get; set; }

        public IAxisSettings YAxisSettings { get; set; }

        public int nGraphType { get; set; }

        public int nYAxis { get; set; }

        public Guid guid { get; set; }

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
