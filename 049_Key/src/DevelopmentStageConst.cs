/*
 * Plain int and string copies of the DevelopmentStage numbers, usable as constant case labels and
 * wherever an enum value cannot appear.
 */
using System.Diagnostics.CodeAnalysis;

namespace Key
{
    public static class DevelopmentStageConst
    {
        #region Public Fields
        public const int Alpha = 0;
        public const int Beta = 1;
        public const int ReleaseCandidate = 2;
        public const int PublicRelease = 3;
        #endregion Public Fields
    }

    /// <summary>
    /// The same four stage numbers as decimal text, for places that need a string constant.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Rule not apply.")]
    public static class DevelopmentStageConstString
    {
        #region Public Fields
        public const string Alpha = "0";
        public const string Beta = "1";
        public const string ReleaseCandidate = "2";
        public const string PublicRelease = "3";
        #endregion Public Fields
    }
}
