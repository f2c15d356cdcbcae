// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable2 : ITraceVariable
    {
        bool bVisible { get; }

        object tmiVariableInfo { get; }

        int nYAxis { get; set; }

        bool bActivateMaxWarning { get; set; }

        bool bActivateMinWarning { get; set; }

        float fMaxWarningArea { get; set; }

        float fMinWarningArea { get; set; }

        int nMaxColor { get; set; }

        int nMinColor { get; set; }

        int nGraphType { get; set; }

        int nGraphColor { get; set; }

        string stVariableName { get; set; }
    }
}
