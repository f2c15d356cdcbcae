// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class Flags
    {
        public static Flags SFCInit { get; set; }

        public static Flags SFCReset { get; set; }

        public static Flags SFCError { get; set; }

        public static Flags SFCEnableLimit { get; set; }

        public static Flags SFCPause { get; set; }

        public static Flags SFCQuitError { get; set; }

        public static Flags SFCTrans { get; set; }

        public static Flags SFCTip { get; set; }

        public static Flags SFCTipMode { get; set; }

        public static Flags SFCErrorStep { get; set; }

        public static Flags SFCErrorPOU { get; set; }

        public static Flags SFCCurrentStep { get; set; }

        public static Flags SFCErrorAnalyzation { get; set; }

        public static Flags SFCErrorAnalyzationTable { get; set; }

        public static Flags stepStartDef { get; set; }

        public static Flags boolPosDef { get; set; }

        public static Flags macroEquation { get; set; }

        public static Flags calcEquation { get; set; }

        public static Flags macroInit { get; set; }

        public static Flags activeVariables { get; set; }

        public static Flags boolNegDef { get; set; }

        public static Flags boolCalculation { get; set; }

        public static Flags stepCalculation { get; set; }

        public static Flags tipFlag { get; set; }

        public static Flags tipInit { get; set; }

        public static Flags timerStart { get; set; }

        public static Flags analyzeExpression { get; set; }

        public static Flags analyzeExpressionTable { get; set; }

        public Flags()
        {
        }
        public bool Fixed { get; set; }
    }
}
