/*
 * Provides the shared base of exported user-defined types. Members are created lazily and only
 * once, through EnsureMembersAndSubTypes, which calls the subclass's AddMembers.
 * AddVariableMembers does the common work: it walks the signature's variables, decides each access
 * with GetMemberAccess, and registers inherited origins and static variables with the model. Once
 * members exist, CalculateSortOrderRank places the type after everything it uses, and the
 * alphabetical member list is cached on its first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A user-defined type with members (structure, function block, union, executable): its
    /// members are created by <see cref="EnsureMembersAndSubTypes"/>, once.
    /// </summary>
    internal abstract class AbstractExportedUserDefTypeSignature : ExportedTypesSignature
    {
        internal readonly ISignature6 Signature;
        /// <summary>
        /// Read from the signature's Groupable flag and passed on when the full qualified instance
        /// identifier is built.
        /// </summary>
        internal readonly bool SystemNameSpaceForced;

        /// <summary>
        /// Only ever grows, since each calculation keeps the larger of the old and the new rank.
        /// </summary>
        private int _sortOrderRank;
        private bool _membersEnsured;
        /// <summary>
        /// Built on first read and never rebuilt, so it holds the members present at that moment.
        /// </summary>
        private LList<AbstractExportedTypeMember> _alphabeticallySortedTypeMembers;

        protected AbstractExportedUserDefTypeSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, TypeClass.Userdef, signature.OrgName, CommentAndAttributeInfo.CreateForTypeTreeIf(model, signature))
        {
            Signature = signature;
            SystemNameSpaceForced = signature.GetFlag(SignatureFlag.Groupable);
        }

        protected AbstractExportedUserDefTypeSignature(SymbolConfigDataModel model, ISignature6 signature, string name, string instanceBaseName)
            : base(model, TypeClass.Userdef, name, CommentAndAttributeInfo.CreateForTypeTreeIf(model, signature), instanceBaseName)
        {
            Signature = signature;
            SystemNameSpaceForced = signature.GetFlag(SignatureFlag.Groupable);
        }

        /// <summary>The exported type this one extends, or null.</summary>
        internal virtual AbstractExportedUserDefTypeSignature BaseSignature
        {
            get { return null; }
        }

        internal override int NativeSize
        {
            get { return Signature.Size; }
        }

        internal override int SortOrderRank
        {
            get { return _sortOrderRank; }
        }

        /// <summary>Creates the members of the type; called once.</summary>
        protected abstract void AddMembers();

        internal override void EnsureMembersAndSubTypes()
        {
            if (_membersEnsured)
            {
                return;
            }
            // The flag is set before AddMembers runs, so a call that reaches this type again while
            // its members are being added returns at once instead of adding them twice or
            // recursing endlessly.
            _membersEnsured = true;
            AddMembers();
        }

        /// <summary>A type comes after the types of its members and after its base type.</summary>
        internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
        {
            // A type already in the set, including one reached again through a cycle, returns at
            // once with its current rank; entries are never removed, so each type is ranked once
            // per set.
            if (!cycleDetector.Add(this))
            {
                return;
            }
            int rank = 0;
            IEnumerable<ExportedTypesSignature> usedTypes = ExportedMembers.Select(m => m.ExportedTypesSignature);
            if (BaseSignature != null)
            {
                usedTypes = usedTypes.Concat(new ExportedTypesSignature[] { BaseSignature });
            }
            foreach (ExportedTypesSignature usedType in usedTypes)
            {
                usedType.CalculateSortOrderRank(cycleDetector);
                // Example: members of rank 0 and rank 2, plus a base of rank 1, give max(1, 3, 2)
                // = 3; with no members and no base the rank stays 0.
                rank = Math.Max(rank, usedType.SortOrderRank + 1);
            }
            _sortOrderRank = Math.Max(_sortOrderRank, rank);
        }

        internal override bool IsSuitableAsCallParameter
        {
            // A type without members counts as suitable, since All holds on an empty sequence.
            get { return ExportedMembers.All(m => m.IsSuitableAsCallParameterMember); }
        }

        internal override bool IsSuitableAsCallParameterMember
        {
            get { return ExportedMembers.All(m => m.IsSuitableAsCallParameterMember); }
        }

        internal override int MaxPropertyReferenceNestingDepth
        {
            get
            {
                int depth = 0;
                foreach (AbstractExportedTypeMember member in ExportedMembers)
                {
                    // The deepest member counts; this type adds no level of its own, and a type
                    // without members gives 0.
                    depth = Math.Max(depth, member.ExportedTypesSignature.MaxPropertyReferenceNestingDepth);
                }
                return depth;
            }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix = null)
        {
            return GetFullQualifiedInstanceIdentifier(SystemNameSpaceForced, Signature, stGetSetPrefix);
        }

        /// <summary>The members ordered by their lower case names, as the runtime looks them up.</summary>
        internal IEnumerable<AbstractExportedTypeMember> AlphabeticallySortedTypeMembers
        {
            get
            {
                if (_alphabeticallySortedTypeMembers == null)
                {
                    // Ordinal comparison of the lower case names gives an order that does not
                    // depend on culture.
                    _alphabeticallySortedTypeMembers = new LList<AbstractExportedTypeMember>(ExportedMembers.OrderBy(m => m.LowerCaseName, StringComparer.Ordinal));
                }
                return _alphabeticallySortedTypeMembers;
            }
        }

        /// <summary>True when the members already stand in alphabetical order.</summary>
        internal bool MembersAreAlphabeticallySortedByChance
        {
            // True only when both sequences hold the same members in the same order.
            get { return AlphabeticallySortedTypeMembers.SequenceEqual(ExportedMembers); }
        }

        /// <summary>
        /// The access a member gets: the editor's configuration of this type (where it configures
        /// the member) limited by the compiler's attributes; members of a type that the editor does
        /// not configure get what the attributes allow.
        /// </summary>
        protected SymbolAccess GetMemberAccess(ISignature originatingSignature, IVariable variable)
        {
            SymbolAccess saCompiler;
            // saGen is what the attributes and configured types allow, and saCompiler is the
            // compiler's own access, returned alongside it.
            SymbolAccess saGen = SymbolConfigObject.CheckVariableWithSymbolicAccessByAttributes(Model.GetSignature, Model.GetBaseSignature, Signature, originatingSignature, variable,
                Model.ConfiguredTypes, out saCompiler, Model, Model.SimulationModeInputsAreWriteable, Model.IncludeExecutables);
            // A compiler access of Executable is widened to ReadWrite before masking; the result
            // then keeps only the bits present in the compiler's access, in the configured
            // variable's access if there is one, and in saGen.
            SymbolAccess effective = saCompiler == SymbolAccess.Executable ? SymbolAccess.ReadWrite : saCompiler;
            ISymbolConfigSignature configured = Model.ConfiguredTypes.FindSymbolSignature(Signature);
            ISymbolConfigVariable configuredVariable = configured != null ? Model.ConfiguredTypes.FindSymbolVariable(configured, variable) : null;
            if (configuredVariable != null)
            {
                effective &= configuredVariable.Access;
            }
            return effective & saGen;
        }

        /// <summary>
        /// Adds a member for each variable of the signature and its bases that has symbolic
        /// access: call monitored properties to the properties, the others to the variables.
        /// </summary>
        protected void AddVariableMembers(bool withProperties)
        {
            var allVars = new LList<KeyValuePair<IVariable3, ISignature>>();
            SymbolConfigObject.GetAllVariables(allVars, Signature, Model.GetBaseSignature);
            foreach (var pair in allVars)
            {
                IVariable4 variable = (IVariable4)pair.Key;
                SymbolAccess access = GetMemberAccess(pair.Value, variable);
                // Variables without any access are left out of the export.
                if (access == SymbolAccess.None)
                {
                    continue;
                }
                // A variable paired with another signature gets that signature's exported type
                // ensured in the model, and the member records it as its origin.
                AbstractExportedUserDefTypeSignature originating = pair.Value == Signature ? this : Model.EnsureTypesPresent((ISignature6)pair.Value);
                var kind = SymbolConfigObject.CheckPropertyMonitoringType(variable);
                if (withProperties && kind == SymbolConfigObject.PropertyMonitoringKind.CallMonitored)
                {
                    // The index is the list's count before adding, so indices run 0, 1, 2 in the
                    // order members join each list.
                    ExportedProps.Add(new ExportedCallPropertyTypeMember(this, variable, ExportedProps.Count, access, originating));
                }
                else if (withProperties && kind == SymbolConfigObject.PropertyMonitoringKind.VariableMonitored)
                {
                    ExportedVars.Add(new ExportedVariablePropertyTypeMember(this, variable, ExportedVars.Count, access, originating));
                }
                else
                {
                    var member = new ExportedTypeMember(this, variable, ExportedVars.Count, access, originating);
                    ExportedVars.Add(member);
                    // Static variables are also registered with the model, and only on this
                    // plain-member path.
                    if (variable.GetFlag(VarFlag.VAR_STAT))
                    {
                        Model.AddStaticVariable(this, member, variable, access);
                    }
                }
            }
        }
    }
}
