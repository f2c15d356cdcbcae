// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrVariable
    {
        string stVariableName { get; set; }

        int GraphType { get; set; }

        int nMaxColor { get; set; }

        int MaxColor { get; set; }

        int nMinColor { get; set; }

        int MinColor { get; set; }

        float fMaxWarningArea { get; set; }

        float MaxWarningArea { get; set; }

        float fMinWarningArea { get; set; }

        float MinWarningArea { get; set; }

        bool bActivateMaxWarning { get; set; }

        bool ActivateMaxWarning { get; set; }

        bool bActivateMinWarning { get; set; }

        bool ActivateMinWarning { get; set; }

        int nGraphType { get; set; }

        int nGraphColor { get; set; }

        int GraphColor { get; set; }

        string VariableName { get; set; }

        ITraceMgrInfo tmiVariableInfo { get; set; }

        int nYAxis { get; set; }

        int nHandle { get; set; }
    }
}
