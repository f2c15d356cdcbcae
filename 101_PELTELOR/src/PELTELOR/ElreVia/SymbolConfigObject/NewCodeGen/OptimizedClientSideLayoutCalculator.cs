/*
 * Lays out user-defined types for the shared layout work queue. It waits until every variable
 * member's type is processed. Members are then placed in a fixed order: instance variables first,
 * then static variables, then properties, each at its own alignment. The type's alignment is the
 * largest member alignment. Its size ends where the last placed member ends, with no padding at
 * the tail. Executables without a variable, and properties that get no layout, receive
 * INVALID_OFFSET.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class OptimizedClientSideLayoutCalculator : AbstractClientSideLayoutCalculator, IExportedTypeSignatureVisitor
    {
        /// <summary>
        /// Identifies this calculator; the description class returns it as its TypeGuid.
        /// </summary>
        internal static readonly Guid TYPEGUID = new("{0141eb75-141b-4ea1-9a8c-75f952b22a6c}");

        internal OptimizedClientSideLayoutCalculator(SymbolConfigDataModel symbolConfigDataModel)
            : base(symbolConfigDataModel)
        { }

        #region IExportedSignatureVisitor Members

        /// <summary>
        /// Example: an instance 1-byte member, an instance 4-byte member, and a static 2-byte
        /// member get offsets 0, 4 and 8. The result is size 10 with alignment 4.
        /// </summary>
        public override void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            // Readiness is judged only by the variable members' types; the whole type is requeued
            // on the first unprocessed one.
            foreach (AbstractExportedTypeMember exportedTypesVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedTypesVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            var dataSize = 0;
            byte alignment = 1;

            // These are interface methods/actions.
            foreach (var exportedTypesVar in exportSignature.ExportedExecutables)
            {
                // Only executables without an underlying variable are marked; the others keep
                // their ClientOffset untouched here.
                if (exportedTypesVar.Variable == null)
                {
                    exportedTypesVar.ClientOffset = AbstractClientSideLayoutCalculator.INVALID_OFFSET;
                }
            }

            foreach (var exportedTypesVar in exportSignature.ExportedVars)
            {
                // Members with a null Variable are skipped by both passes and receive no offset
                // from this method.
                if (exportedTypesVar.Variable != null && !exportedTypesVar.Variable.HasFlag(VarFlag.Static))
                {
                    {
                        var memberAlignment = exportedTypesVar.ExportedTypesSignature.OutputAlignment;
                        if (memberAlignment > alignment)
                        {
                            alignment = memberAlignment;
                        }
                        dataSize = RoundSizeUpForAlignment(dataSize, memberAlignment);
                        exportedTypesVar.ClientOffset = dataSize;
                        dataSize += exportedTypesVar.ExportedTypesSignature.OutputDataSize;
                    }
                }
            }
            // Static variables are placed after all instance variables, continuing from the same
            // running size.
            foreach (var exportedTypesVar in exportSignature.ExportedVars)
            {
                if (exportedTypesVar.Variable != null && exportedTypesVar.Variable.HasFlag(VarFlag.Static))
                {
                    var memberAlignment = exportedTypesVar.ExportedTypesSignature.OutputAlignment;
                    if (memberAlignment > alignment)
                    {
                        alignment = memberAlignment;
                    }
                    dataSize = RoundSizeUpForAlignment(dataSize, memberAlignment);
                    exportedTypesVar.ClientOffset = dataSize;
                    dataSize += exportedTypesVar.ExportedTypesSignature.OutputDataSize;
                }
            }
            foreach (ExportedCallPropertyTypeMember exportedTypesVar in exportSignature.ExportedProps)
            {
                // A property gets an offset only when explicit offsets are enabled and neither the
                // member nor its property signature closes a cycle.
                bool createsLayout = GenerateExplicitOffsets && !exportedTypesVar.CreatesCycle;
                if (createsLayout)
                {
                    ExportedPropertySignature sigProp = exportedTypesVar.ExportedTypesSignature as ExportedPropertySignature;
                    if (sigProp != null)
                    {
                        if (sigProp.CreatesCycle)
                        {
                            createsLayout = false;
                        }
                    }
                }
                if (createsLayout)
                {
                    var memberAlignment = exportedTypesVar.ExportedTypesSignature.OutputAlignment;
                    if (memberAlignment > alignment)
                    {
                        alignment = memberAlignment;
                    }
                    dataSize = RoundSizeUpForAlignment(dataSize, memberAlignment);
                    exportedTypesVar.ClientOffset = dataSize;
                    dataSize += exportedTypesVar.ExportedTypesSignature.OutputDataSize;
                }
                else
                {
                    exportedTypesVar.ClientOffset = AbstractClientSideLayoutCalculator.INVALID_OFFSET;
                }
            }
            // Unlike the executable layout in the base class, the size is not rounded up to the
            // final alignment.
            exportSignature.OutputDataSize = dataSize;
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = 0; // Working on elements, not arrays!
            ProcessedSignatures.Add(exportSignature);
        }

        #endregion
    }
}
