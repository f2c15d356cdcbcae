/*
 * Describes the optimized layout calculator to the code that lets a user choose one. It gives the
 * calculator's GUID, a display name and a description naming the minimum compiler version.
 * CheckAvailability returns null when CompilerVersions.GE_V35_7_0 holds. Otherwise it returns a
 * fatal error that points the user to the compatibility calculator.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class OptimizedClientSideLayoutCalculatorDescription : IClientSideLayoutCalculatorDescription
    {
        internal static readonly OptimizedClientSideLayoutCalculatorDescription Instance = new OptimizedClientSideLayoutCalculatorDescription();

        /// <summary>
        /// Shown to the user only; the availability test itself reads CompilerVersions.GE_V35_7_0.
        /// </summary>
        internal static readonly Version MinimumCompilerVersion = new Version(3, 5, 7, 0);

        #region IClientSideLayoutCalculatorDescription Members

        public Guid TypeGuid
        {
            get { return OptimizedClientSideLayoutCalculator.TYPEGUID; }
        }

        public string Name
        {
            get { return Strings.OptimizedOutputLayoutCalculatorName; }
        }

        public string Description
        {
            get
            {
                var compilerVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(MinimumCompilerVersion);
                if (string.IsNullOrEmpty(compilerVersion))
                {
                    compilerVersion = MinimumCompilerVersion.ToString();
                }
                return string.Format(Strings.OptimizedOutputLayoutCalculatorDescriptionX0, compilerVersion);
            }
        }

        /// <summary>
        /// The error is returned, not thrown, and carries FatalError severity.
        /// </summary>
        public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
        {
            if (CompilerVersions.GE_V35_7_0)
            {
                return null;
            }

            var compilerVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(MinimumCompilerVersion);
            if (string.IsNullOrEmpty(compilerVersion))
            {
                compilerVersion = MinimumCompilerVersion.ToString();
            }

            return new SymbolConfigFatalCompilationErrorException(string.Format(Strings.OptimizedOutputLayoutCalculatorConditionX0X1, compilerVersion, CompatibilityClientSideLayoutCalculatorDescription.Instance.Name), Core.Messages.Severity.FatalError);
        }

        #endregion
    }
}
