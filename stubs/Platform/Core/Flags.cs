// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The modifiers of a network element (negation, set/reset, edges, jump, return); stored with it.</summary>
    [TypeGuid("{6C1E2A57-3B8D-4F0E-9A42-7D5B1C3E8F60}")]
    public class Flags : GenericObject2, IFlags2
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

        [DefaultSerialization("Negation")]
        public bool Negation2 { get; set; }

        [DefaultSerialization("Set")]
        public bool Set2 { get; set; }

        [DefaultSerialization("Reset")]
        public bool Reset { get; set; }

        [DefaultSerialization("Rtrig")]
        public bool Rtrig { get; set; }

        [DefaultSerialization("Ftrig")]
        public bool Ftrig { get; set; }

        [DefaultSerialization("Jump")]
        public bool Jump { get; set; }

        [DefaultSerialization("Return")]
        public bool Return { get; set; }

        public SubItemTypeFlagsPdoMapping PdoMapping { get { return null; } }

        public bool PdoMappingSpecified { get { return false; } }

        public IAccess Access { get { return null; } }

        /// <summary>
        /// In this stub HasFlag answers false for any flag, and PdoMapping and Access give null,
        /// where the platform's object reports its own values.
        /// </summary>
        public bool HasFlag(object flag)
        {
            return false;
        }

        public void CopyFrom(IFlags2 other)
        {
            Negation2 = other != null && other.Negation2;
            Set2 = other != null && other.Set2;
            Reset = other != null && other.Reset;
            Rtrig = other != null && other.Rtrig;
            Ftrig = other != null && other.Ftrig;
            Jump = other != null && other.Jump;
            Return = other != null && other.Return;
        }
    }
}
