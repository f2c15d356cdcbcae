/*
 * Holds a closed set of suffix values, each wrapping its suffix text. The private constructor
 * allows no others, and since Equals is not overridden two suffixes are equal only as the same
 * instance. ALL_SUFFIX_STRINGS gathers the texts of every suffix except None.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// The suffix of a generated symbol array or variable ("X_Vars"): formatted through its
    /// string conversion.
    /// </summary>
    internal sealed class SuffixType
    {
        private readonly string _name;

        private SuffixType(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Converts to the empty string.
        /// </summary>
        internal static readonly SuffixType None = new SuffixType(string.Empty);
        internal static readonly SuffixType Root = new SuffixType("Root");
        internal static readonly SuffixType RootItf = new SuffixType("RootItf");
        internal static readonly SuffixType Itf = new SuffixType("Itf");
        internal static readonly SuffixType Branches = new SuffixType("Branches");
        internal static readonly SuffixType Vars = new SuffixType("Vars");
        internal static readonly SuffixType Components = new SuffixType("Components");
        internal static readonly SuffixType ComponentsPtr = new SuffixType("ComponentsPtr");
        internal static readonly SuffixType SortedComponentsPtr = new SuffixType("SortedComponentsPtr");
        internal static readonly SuffixType Attributes = new SuffixType("Attributes");
        internal static readonly SuffixType EnumMembers = new SuffixType("EnumMembers");
        internal static readonly SuffixType EnumMemberAttributes = new SuffixType("EnumMemberAttributes");
        internal static readonly SuffixType Executables = new SuffixType("Executables");
        internal static readonly SuffixType PropertyInfo = new SuffixType("PropertyInfo");
        internal static readonly SuffixType CallMember = new SuffixType("CallMember");
        internal static readonly SuffixType CallParameters = new SuffixType("CallParameters");

        /// <summary>The strings of all suffixes but <see cref="None"/>.</summary>
        internal static readonly IList<string> ALL_SUFFIX_STRINGS = System.Array.ConvertAll(new[] {
            Root, RootItf, Itf, Branches, Vars, Components, ComponentsPtr, SortedComponentsPtr, Attributes,
            EnumMembers, EnumMemberAttributes, Executables, PropertyInfo, CallMember, CallParameters }, s => s._name);

        /// <summary>
        /// Gives the same text as ToString. The explicit cast lets a suffix be used where a string
        /// is expected.
        /// </summary>
        public static explicit operator string(SuffixType suffix)
        {
            return suffix._name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
