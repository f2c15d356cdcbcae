/*
 * Computes the client-side layout of exported type signatures: the data size, alignment and swap
 * size of each signature, plus the client offset of each member. CalculateOutputOffsets puts the
 * given signatures in a work queue and visits them one at a time. A visit either writes the
 * Output* fields and adds the signature to ProcessedSignatures, or puts the signature back in the
 * queue because a signature it depends on has no layout yet. The loop ends when the queue is
 * empty. It throws when a whole round of the remaining queue makes no progress. Derived classes
 * supply the layout of user-defined types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    internal abstract class AbstractClientSideLayoutCalculator : IExportedTypeSignatureVisitor
    {
        /// <summary>
        /// Offset given to members that get no client-side position, such as union members and
        /// skipped properties.
        /// </summary>
        internal const int INVALID_OFFSET = -1;

        /// <summary>
        /// Read from the data model once at construction; the base class never reads it, derived
        /// classes use it to decide whether properties get offsets.
        /// </summary>
        protected readonly bool GenerateExplicitOffsets;

        /// <summary>
        /// Signatures whose Output* fields are final; a visit may use another signature's sizes
        /// only after finding it here. It is kept across calls to CalculateOutputOffsets.
        /// </summary>
        protected readonly HashSet<ExportedTypesSignature> ProcessedSignatures = new HashSet<ExportedTypesSignature>();

        /// <summary>
        /// Signatures still waiting for a visit, including those put back by Requeue.
        /// </summary>
        private readonly Queue<ExportedTypesSignature> _signaturesWorkQueue = new Queue<ExportedTypesSignature>();

        internal AbstractClientSideLayoutCalculator(SymbolConfigDataModel symbolConfigDataModel)
        {
            GenerateExplicitOffsets = symbolConfigDataModel.GenerateExplicitOffsets;
        }

        /// <summary>
        /// Every signature that a queued signature depends on must also be queued or already
        /// processed; otherwise the dependent keeps requeuing until the endless-loop exception
        /// fires.
        /// </summary>
        internal void CalculateOutputOffsets(IEnumerable<ExportedTypesSignature> signatures)
        {
            foreach (var signature in signatures)
            {
                _signaturesWorkQueue.Enqueue(signature);
            }

            // Progress is measured by growth of ProcessedSignatures, so adding a signature that is
            // already in the set does not count. The count may already be non-zero from an earlier
            // call.
            int prevCount = ProcessedSignatures.Count;
            int retryCount = 0;
            while (_signaturesWorkQueue.Count > 0)
            {
                ExportedTypesSignature signature = _signaturesWorkQueue.Dequeue();
                signature.Visit(this);
                if (prevCount < ProcessedSignatures.Count)
                {
                    prevCount = ProcessedSignatures.Count;
                    retryCount = 0;
                }
                else
                {
                    // The exception fires once more fruitless visits have happened in a row than
                    // there are queued entries. Example: a lone A whose base is never queued is
                    // visited with retryCount 0, 1 and 2; after the third visit 2 > 1, so it
                    // throws.
                    if (retryCount > _signaturesWorkQueue.Count)
                    {
                        throw new SymbolConfigException("Endless loop while calculating signature offsets, probably a dependency cycle!", Core.Messages.Severity.Error);
                    }
                    ++retryCount;
                }
            }
        }

        #region Visitor pattern

        /// <summary>
        /// Derived calculators decide how structs and function blocks are laid out; this is the
        /// only abstract part of the visitor.
        /// </summary>
        public abstract void Visit(ExportedUserDefTypeSignature exportSignature);

        /// <summary>
        /// Appending to the tail lets every other waiting signature be visited before this one
        /// comes up again.
        /// </summary>
        protected void Requeue(ExportedTypesSignature exportSignature)
        {
            _signaturesWorkQueue.Enqueue(exportSignature);
        }

        /// <summary>
        /// The size comes from NativeSize. Alignment and swap size depend on the type class: byte
        /// strings and booleans are unaligned and unswapped, and wide strings swap in 2-byte units.
        /// Method and function references get size 0. Other types use their size as both alignment
        /// and swap size, so a 4-byte type gets alignment 4. The checked cast throws
        /// OverflowException for a size above 255.
        /// </summary>
        protected void VisitStandardType(ExportedCompiledTypeSignature exportSignature)
        {
            int s = exportSignature.NativeSize;
            byte swapSize;
            byte alignment;
            switch (exportSignature.TypeClass)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                case TypeClass.STRING:
                    swapSize = 0;
                    alignment = 1;
                    break;
                case TypeClass.WSTRING:
                    swapSize = 2;
                    alignment = 2;
                    break;
                case TypeClass.ARRAY:
                case TypeClass.USERDEF:
                    // Trace.Fail only reports; execution continues with the unaligned, unswapped
                    // fallback below.
                    Trace.Fail("Array or userdef in VisitStandardType!");
                    swapSize = 0;
                    alignment = 1;
                    break;
                case TypeClass.ITFMETHODREFERENCE:
                case TypeClass.METHODREFERENCE:
                case TypeClass.FUNCTIONREFERENCE:
                case TypeClass.ACTIONREFERENCE:
                    s = alignment = swapSize = 0;
                    break;
                default:
                    swapSize = alignment = checked((byte) s);
                    break;
            }
            exportSignature.OutputDataSize = s;
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = swapSize;
            ProcessedSignatures.Add(exportSignature);
        }

        /// <summary>
        /// Gives the element stride of a base type, meaning its size padded up to its own
        /// alignment.
        /// </summary>
        protected static int RoundSizeUpForAlignment(ExportedTypesSignature baseSignature)
        {
            int dataSize = baseSignature.OutputDataSize;
            int alignment = baseSignature.OutputAlignment;
            return RoundSizeUpForAlignment(dataSize, alignment);
        }

        /// <summary>
        /// Alignment 0 or 1, and a size equal to the alignment, return the size unchanged.
        /// Otherwise the size is padded to the next multiple: size 5 with alignment 4 has remainder
        /// 1, so 3 is added and the result is 8. Size 8 with alignment 4 stays 8. The checked
        /// arithmetic throws on overflow.
        /// </summary>
        protected static int RoundSizeUpForAlignment(int size, int alignment)
        {
            if (alignment == 1 || alignment == 0 || size == alignment)
            {
                return size;
            }
            int missing = size % alignment;
            if (missing == 0)
            {
                return size;
            }
            missing = checked(alignment - missing);
            Trace.Assert(missing > 0 && missing < alignment);
            var result = checked(size + missing);
            Trace.Assert(result > size);
            Trace.Assert(result < checked(size + alignment));
            Trace.Assert(result % alignment == 0);
            return result;
        }

        /// <summary>
        /// Callers check that the base signature is in ProcessedSignatures before calling, so the
        /// copied values are final.
        /// </summary>
        protected void CopyFromBaseSignature(ExportedSignatureWithBaseType exportSignature)
        {
            exportSignature.OutputDataSize = exportSignature.BaseSignature.OutputDataSize;
            exportSignature.OutputSwapSize = exportSignature.BaseSignature.OutputSwapSize;
            exportSignature.OutputAlignment = exportSignature.BaseSignature.OutputAlignment;
            ProcessedSignatures.Add(exportSignature);
        }

        #region IExportedSignatureVisitor Members

        /// <summary>
        /// Size, alignment and swap size are all taken from NativeSize; the checked cast throws for
        /// a size above 255.
        /// </summary>
        public void Visit(ExportedInterfaceUnionSignature exportSignature)
        {
            int s = exportSignature.NativeSize;
            exportSignature.OutputDataSize = s;
            exportSignature.OutputAlignment = exportSignature.OutputSwapSize = checked((byte) s);
            ProcessedSignatures.Add(exportSignature);
        }

        public void Visit(ExportedPointerSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedSubrangeSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedSimpleSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedEnumSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        /// <summary>
        /// A reference that closes a dependency cycle is sized from its own native size, because
        /// waiting for its base would requeue it forever.
        /// </summary>
        public void Visit(ExportedReferenceSignature exportSignature)
        {
            if (exportSignature.CreatesCycle)
            {
                VisitStandardType(exportSignature);
                return;
            }
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
            {
                CopyFromBaseSignature(exportSignature);
            }
            else
            {
                Requeue(exportSignature);
            }
        }

        public void Visit(ExportedAliasTypeSignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
            {
                CopyFromBaseSignature(exportSignature);
            }
            else
            {
                Requeue(exportSignature);
            }
        }

        /// <summary>
        /// The union waits until every member's type is processed, but then gives every variable
        /// and property INVALID_OFFSET and itself an output size of 0 with alignment 1.
        /// </summary>
        public void Visit(ExportedUnionTypeSignature exportSignature)
        {
            foreach (AbstractExportedTypeMember exportedTypesVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedTypesVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            foreach (AbstractExportedTypeMember exportedTypesVar in exportSignature.ExportedVars)
            {
                exportedTypesVar.ClientOffset = INVALID_OFFSET;
            }
            foreach (var exportedTypesVar in exportSignature.ExportedProps)
            {
                exportedTypesVar.ClientOffset = INVALID_OFFSET;
            }
            exportSignature.OutputDataSize = 0;
            exportSignature.OutputAlignment = 1;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }

        /// <summary>
        /// A bit field always takes one unaligned byte, whatever its width.
        /// </summary>
        public void Visit(ExportedBitFieldSignature exportSignature)
        {
            exportSignature.OutputDataSize = 1;
            exportSignature.OutputAlignment = 1;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }

        #region Array types

        public void Visit(ExportedArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedByteAddressedIOArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        /// <summary>
        /// Size is the stride times TotalCount: a base of size 6 with alignment 4 and TotalCount 3
        /// gives 8 × 3 = 24. The alignment is the base's alignment, the swap size is 0, and checked
        /// multiplication throws on overflow.
        /// </summary>
        private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
            {
                var dataSize = checked(RoundSizeUpForAlignment(exportSignature.BaseSignature) * exportSignature.TotalCount);
                exportSignature.OutputDataSize = dataSize;
                exportSignature.OutputAlignment = exportSignature.BaseSignature.OutputAlignment;
                exportSignature.OutputSwapSize = 0;
                ProcessedSignatures.Add(exportSignature);
            }
            else
            {
                Requeue(exportSignature);
            }
        }

        #endregion

        public void Visit(ExportedPropertySignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
            {
                CopyFromBaseSignature(exportSignature);
            }
            else
            {
                Requeue(exportSignature);
            }
        }

        /// <summary>
        /// Lays out parameters in order, each at its own alignment. A member's size is the larger
        /// of its output and native size, and the total is padded to the largest alignment.
        /// Example: a 1-byte parameter and then a 4-byte one sit at offsets 0 and 4, giving size 8
        /// and alignment 4. Properties or static variables throw.
        /// </summary>
        public virtual void Visit(ExportedExecutableSignature exportSignature)
        {
            foreach (var exportedTypesVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedTypesVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            int dataSize = 0;
            byte alignment = 1;

            if (exportSignature.ExportedProps.Count > 0)
            {
                throw new InvalidOperationException("Properties in parameter list of callable signature!");
            }

            // Cast throws InvalidCastException if a member is not an ExportedParameterTypeMember.
            foreach (var exportedTypesVar in exportSignature.ExportedVars.Cast<ExportedParameterTypeMember>())
            {
                if (exportedTypesVar.Variable.HasFlag(VarFlag.Static))
                {
                    throw new InvalidOperationException("Static variables in parameter lists of callable signature!");
                }
                byte memberAlignment = exportedTypesVar.ExportedTypesSignature.OutputAlignment;
                if (memberAlignment > alignment)
                {
                    alignment = memberAlignment;
                }
                dataSize = RoundSizeUpForAlignment(dataSize, memberAlignment);
                exportedTypesVar.ClientOffset = dataSize;
                // Taking the maximum reserves at least the native footprint, so a parameter whose
                // output size is smaller still gets its full native space before the next offset.
                int clientMemberSize = Math.Max(exportedTypesVar.ExportedTypesSignature.OutputDataSize, exportedTypesVar.ExportedTypesSignature.NativeSize);
                dataSize += clientMemberSize;
            }
            // add padding in the end
            exportSignature.OutputDataSize = RoundSizeUpForAlignment(dataSize, alignment);
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = 0; // Working on elements, not arrays!
            ProcessedSignatures.Add(exportSignature);
        }

        #endregion

        #endregion
    }
}
