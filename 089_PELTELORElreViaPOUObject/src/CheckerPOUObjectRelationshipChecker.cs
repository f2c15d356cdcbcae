/*
 * Decides whether a check-function POU may be placed under an application. It looks up the
 * compiled signatures of that application and vetoes the placement when any of them already
 * carries the compile attribute that matches the POU's kind of check function. The object-based
 * acceptance check is the only member that makes a decision; the type-based overload and the
 * relationship check always report "not handled". When no precompile data exists yet, placement is
 * not blocked.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Relationship checker assigned to POUCheckerFunctionObjects.
    /// </summary>
    [TypeGuid("{467144BE-DB0E-4A2A-AD55-CFBB61C7286B}")]
    class CheckerPOUObjectRelationshipChecker : IObjectRelationshipCheckProvider
    {
        #region IObjectRelationshipCheckProvider Members

        public void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable)
        {
            // Default answer is "not handled, acceptable", so other providers and the remaining
            // checks still decide; every early return keeps this default.
            handled = false;
            acceptable = true;

            if ((parentObject is IApplicationObject) && (obj is POUObjectCheckFunction))
            {
                // The precompile context is keyed by the application's object guid, so only
                // signatures of that same application are searched.
                var pcctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentObject.MetaObject.ObjectGuid);
                if (pcctx == null || pcctx.AllSignatures == null)
                {
                    // Without compiled signatures there is nothing to compare against, so the
                    // placement is allowed rather than refused.
                    return;
                }
                var pou = obj as POUObjectCheckFunction;
                // Starts from the bounds attribute, so a kind not listed in the switch below is
                // treated as a bounds check.
                string strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_BOUNDS;
                switch (pou.KindOfCheckFunction)
                {
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.Range_Signed: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.Range_Unsigned: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.Bounds: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_BOUNDS; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.LRange_Signed: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.LRange_Unsigned: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.Pointer: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_POINTER; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.DivReal64: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.DivReal32: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.DivInt64: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64; break;
                    case PELTELOR.ElreVia.POUObject.CheckFunctionSelection.DivInt32: strAttr = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32; break;
                }

                // Example: for a DivInt32 POU, finding any signature with
                // ATTRIBUTE_CHECK_DIV_INT32 marks the request handled and refused. This keeps a
                // second function of the same kind out of one application.
                foreach (var sig in pcctx.AllSignatures)
                {
                    if (sig.HasAttribute(strAttr))
                    {
                        handled = true;
                        acceptable = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Type-only overload: it performs no check and leaves the decision to other providers.
        /// </summary>
        public void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable)
        {
            handled = false;
            acceptable = true;
            return;
        }

        /// <summary>
        /// No relationship rules are applied here: result 0 with handled false.
        /// </summary>
        public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result)
        {
            handled = false;
            result = 0;
        }

        #endregion
    }
}
