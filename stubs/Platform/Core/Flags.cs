// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Flags
    {
        public static PELTELOR.ElreVia.Core.Flags SFCInit { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCReset { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCError { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCEnableLimit { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCPause { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCQuitError { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCTrans { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCTip { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCTipMode { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCErrorStep { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCErrorPOU { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCCurrentStep { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCErrorAnalyzation { get; set; }

        public static PELTELOR.ElreVia.Core.Flags SFCErrorAnalyzationTable { get; set; }

        public static PELTELOR.ElreVia.Core.Flags stepStartDef { get; set; }

        public static PELTELOR.ElreVia.Core.Flags boolPosDef { get; set; }

        public static PELTELOR.ElreVia.Core.Flags macroEquation { get; set; }

        public static PELTELOR.ElreVia.Core.Flags calcEquation { get; set; }

        public static PELTELOR.ElreVia.Core.Flags macroInit { get; set; }

        public static PELTELOR.ElreVia.Core.Flags activeVariables { get; set; }

        public static PELTELOR.ElreVia.Core.Flags boolNegDef { get; set; }

        public static PELTELOR.ElreVia.Core.Flags boolCalculation { get; set; }

        public static PELTELOR.ElreVia.Core.Flags stepCalculation { get; set; }

        public static PELTELOR.ElreVia.Core.Flags tipFlag { get; set; }

        public static PELTELOR.ElreVia.Core.Flags tipInit { get; set; }

        public static PELTELOR.ElreVia.Core.Flags timerStart { get; set; }

        public static PELTELOR.ElreVia.Core.Flags analyzeExpression { get; set; }

        public static PELTELOR.ElreVia.Core.Flags analyzeExpressionTable { get; set; }

        public Flags()
        {
        }
        public bool Fixed { get; set; }
    }
}
