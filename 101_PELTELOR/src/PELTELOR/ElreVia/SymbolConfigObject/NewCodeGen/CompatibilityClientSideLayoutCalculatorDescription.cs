using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Describes the layout calculation that all compilers support: the one to fall back on
    /// where the optimized calculator is not available.
    /// </summary>
    internal sealed class CompatibilityClientSideLayoutCalculatorDescription : IClientSideLayoutCalculatorDescription
    {
        internal static readonly CompatibilityClientSideLayoutCalculatorDescription Instance = new CompatibilityClientSideLayoutCalculatorDescription();

        internal static readonly Guid TYPEGUID = new Guid("{0D7E3B52-9C4A-4F1E-B6A8-2E5F7C9D1A34}");

        public Guid TypeGuid
        {
            get { return TYPEGUID; }
        }

        public string Name
        {
            get { return "Compatibility layout"; }
        }

        public string Description
        {
            get { return "The layout of the symbol data that all compiler versions support."; }
        }

        /// <summary>Always available.</summary>
        public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
        {
            return null;
        }
    }
}
