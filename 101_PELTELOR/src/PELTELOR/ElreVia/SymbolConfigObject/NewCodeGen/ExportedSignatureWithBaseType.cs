/*
 * Models exported types that are described by another exported type. The base compiled type is
 * fixed at construction, and its exported signature is created lazily on first need through the
 * model. Sorting rank, recursive type checks and the call-parameter properties all first ensure
 * the base signature, then follow or forward to it. Callers may therefore use any of them without
 * calling EnsureMembersAndSubTypes first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A compiled type that is described through another exported type, its base: the element of
    /// an array, the target of a pointer, reference or property, the base of a subrange, enum or
    /// alias. The base signature is created by <see cref="EnsureMembersAndSubTypes"/>.
    /// </summary>
    internal abstract class ExportedSignatureWithBaseType : ExportedCompiledTypeSignature
    {
        /// <summary>
        /// The compiled base type. It may be null, in which case no base signature is ever created.
        /// </summary>
        internal readonly IType BaseType;

        /// <summary>
        /// Starts at 0 and only grows. Subclasses may also raise it.
        /// </summary>
        protected int _sortOrderRank;

        internal ExportedTypesSignature BaseSignature { get; private set; }

        /// <summary>
        /// The constructor chain fills in defaults in turn: the base type from model.GetBaseType,
        /// the name from compilerType.ToString(), and the type class from compilerType.Class.
        /// </summary>
        protected ExportedSignatureWithBaseType(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, CommentAndAttributeInfo commentAndAttributeInfo)
            : this(model, compilerType, contextSignature, model.GetBaseType(compilerType), commentAndAttributeInfo, compilerType.ToString())
        {
        }

        protected ExportedSignatureWithBaseType(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, string name, CommentAndAttributeInfo commentAndAttributeInfo)
            : this(model, compilerType, contextSignature, model.GetBaseType(compilerType), commentAndAttributeInfo, name)
        {
        }

        protected ExportedSignatureWithBaseType(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, IType baseType, CommentAndAttributeInfo commentAndAttributeInfo, string name)
            : this(model, compilerType, contextSignature, baseType, commentAndAttributeInfo, name, compilerType.Class)
        {
        }

        protected ExportedSignatureWithBaseType(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, IType baseType, CommentAndAttributeInfo commentAndAttributeInfo, string name, TypeClass typeClass)
            : base(model, compilerType, contextSignature, typeClass, name, commentAndAttributeInfo)
        {
            BaseType = baseType;
        }

        internal override int SortOrderRank
        {
            get { return _sortOrderRank; }
        }

        internal override void EnsureMembersAndSubTypes()
        {
            // Runs the model lookup at most once after it succeeds. While the result stays null,
            // the lookup is tried again on each call.
            if (BaseSignature == null && BaseType != null)
            {
                BaseSignature = Model.EnsureTypesPresent(BaseType, ContextSignature);
            }
        }

        /// <summary>A type comes after its base type: its rank is one more than the base's.</summary>
        internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
        {
            EnsureMembersAndSubTypes();
            // Add returns false for a signature already visited. That stops recursion through
            // cyclic bases, and it also means a rank is computed only once per detector.
            if (BaseSignature == null || !cycleDetector.Add(this))
            {
                return;
            }
            BaseSignature.CalculateSortOrderRank(cycleDetector);
            // The rank is derived from the base rank, which is computed first. For example, an
            // alias of a structure with rank 0 gets rank 1, and an array of that alias gets rank
            // 2.
            _sortOrderRank = Math.Max(_sortOrderRank, BaseSignature.SortOrderRank + 1);
        }

        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            // The inherited check runs first, then the base type is checked with the same
            // usedTypes set.
            base.CheckTypeRecursively(usedTypes);
            EnsureMembersAndSubTypes();
            if (BaseSignature != null)
            {
                BaseSignature.CheckTypeRecursively(usedTypes);
            }
        }

        internal override bool IsSuitableAsCallParameter
        {
            get
            {
                EnsureMembersAndSubTypes();
                // Forwards to the base signature, creating it first. The next two properties work
                // the same way.
                return BaseSignature.IsSuitableAsCallParameter;
            }
        }

        internal override bool IsSuitableAsCallParameterMember
        {
            get
            {
                EnsureMembersAndSubTypes();
                return BaseSignature.IsSuitableAsCallParameterMember;
            }
        }

        internal override int MaxPropertyReferenceNestingDepth
        {
            get
            {
                EnsureMembersAndSubTypes();
                return BaseSignature.MaxPropertyReferenceNestingDepth;
            }
        }
    }
}
