/*
 * Carries the name, declaration text and implementation text of one POU as a single unit. It also
 * defines an enum that selects which text part an edit writes. The parameterless constructor sets
 * all three values to empty strings, while the other constructor stores whatever it receives,
 * including nulls.
 */
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.Helper
{
    [SuppressMessage( "StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible." )]
    [SuppressMessage( "StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "TODO: Fix and remove this when possible." )]
    public class PouContentStructure
    {
        private string _pouDeclaration;
        private string _pouImplementation;
        private string _pouName;

        /// <summary>
        /// PouHelper.EditPou reads this value. Declaration or Implementation writes only that part;
        /// ImplemDeclar writes both.
        /// </summary>
        public enum PouPart
        {
            Implementation,
            Declaration,
            ImplemDeclar
        }

        public PouContentStructure()
        {
            PouName          = string.Empty;
            PouDeclaration   = string.Empty;
            PouImplementation = string.Empty;
        }

        public PouContentStructure( string pouName, string pouDeclaration, string pouImplementation )
        {
            PouName          = pouName;
            PouDeclaration   = pouDeclaration;
            PouImplementation = pouImplementation;
        }

        public string PouName
        {
            get => _pouName;

            set => _pouName = value;
        }

        public string PouImplementation
        {
            get => _pouImplementation;

            set => _pouImplementation = value;
        }

        public string PouDeclaration
        {
            get => _pouDeclaration;

            set => _pouDeclaration = value;
        }
    }
}
