using System.Diagnostics.CodeAnalysis;

using CodeBase.Grid;

namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// The event class.
    /// </summary>
    [SuppressMessage( "Microsoft.Design", "CA1027:MarkEnumsWithFlags", Target = "Dnp3.Server.Bindings.Dnp3EventClass", Justification = "This enumeration cannot have combined items." )]
    public enum Dnp3EventClass
    {
        /// <summary>
        /// There is no class.
        /// </summary>
        [DescriptionLocalized( typeof( Strings ), "Dnp3EventClass_NoClass0" )]
        NoClass0 = 8,

        /// <summary>
        /// This is event class 0.
        /// </summary>
        [DescriptionLocalized( typeof( Strings ), "Dnp3EventClass_Class0" )]
        Class0 = 0,

        /// <summary>
        /// This is event class 1.
        /// </summary>
        [DescriptionLocalized( typeof( Strings ), "Dnp3EventClass_Class1" )]
        Class1 = 1,

        /// <summary>
        /// This is event class 2.
        /// </summary>
        [DescriptionLocalized( typeof( Strings ), "Dnp3EventClass_Class2" )]
        Class2 = 2,

        /// <summary>
        /// This is event class 3.
        /// </summary>
        [DescriptionLocalized( typeof( Strings ), "Dnp3EventClass_Class3" )]
        Class3 = 4,
    }
}
