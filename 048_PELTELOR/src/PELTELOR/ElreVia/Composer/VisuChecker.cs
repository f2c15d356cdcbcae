/*
 * VisuChecker validates visualisations bound to a function block and appends its findings to a
 * caller-supplied message list. Both public checks first call CheckVisu, which looks the visu up
 * and parses its interface declaration, then inspect the interface variables for in-out parameters
 * that the FB cannot supply. Page visus also have their PLACEHOLDER_ elements and their size
 * checked. Embedded visus must declare the FB-array and own-frame-index parameters together or not
 * at all. Each problem adds an error at the reference position followed by an info message
 * pointing into the visu, and any such error makes the check return false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Composer {
    /// <summary>
    /// The checker has no fields; every result depends only on the arguments and the callbacks
    /// supplied.
    /// </summary>
    internal class VisuChecker: IModuleVisuChecker {

        #region IModuleVisuChecker Members

        /// <summary>
        /// Check a specified page visu.
        /// </summary>
        /// <param name="dclFB">Declaration of the fb to which visu shall be connected</param>
        /// <param name="stVisuName">Name of visu</param>
        /// <param name="posVisuRef">Message position (for error reporting)</param>
        /// <param name="msgs">List for appending the error messages; authoring proxy has to read the error messages out of this list.</param>
        /// <returns>true if page visu does not produce any compiler errors.</returns>
        public bool CheckPageVisu(IDecl dclFB, Fun1<string, int> getSlotMaxConnections, Fun1<string, bool> isMultiSlot, string stVisuName, ISourcePos posVisuRef, IList<IMsg> msgs) {
            IList<IVisualInterfaceVariable2> vars;
            // When CheckVisu returns null it has already added its own messages, so the check can
            // stop at once.
            IVisualObject4 vo = CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out vars);
            if (vo == null) return false;
            
            bool bSuccess = true;
            // In a page visu, any in-out variable that is not an instance parameter of dclFB is an
            // error, and each one adds its own pair of messages.
            foreach (IVisualInterfaceVariable2 v in vars) {
                if (!VisuH.IsInOutVar(v)) continue;
                if (VisuH.IsInstParam(dclFB, v)) continue;
                string error = string.Format(Strings.VisuH_UnexpectedParamPage_3,
                    v.OrgName, v.Type, stVisuName);
                msgs.Add(CreateError(error, posVisuRef));
                msgs.Add(CreateRelated(vo, "", v.SourcePosition));
                bSuccess = false;
            }
            // The placeholder check runs even after parameter errors, so a single pass reports
            // every problem.
            if (!CheckPlaceholderElems(dclFB, getSlotMaxConnections, isMultiSlot, vo, posVisuRef, msgs)) bSuccess = false;
            Size siz = vo.Size;
            // A zero width or height is rejected; the related message uses position -1 because no
            // single element is at fault.
            if (siz.Width == 0 || siz.Height == 0) {
                string error = string.Format(Strings.VisuH_EmptyPageVisuSize_1,
                    stVisuName);
                msgs.Add(CreateError(error, posVisuRef));
                msgs.Add(CreateRelated(vo, "", -1));
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Check a specified embedded visu.
        /// </summary>
        /// <param name="dclFB">Declaration of the fb to which visu shall be connected</param>
        /// <param name="stVisuName">Name of visu</param>
        /// <param name="posVisuRef">Message position (for error reporting)</param>
        /// <param name="ci">The active compile info 2</param>
        /// <param name="msgs">List for appending the error messages; authoring proxy has to read the error messages out of this list.</param>
        /// <returns>true if embedded visu does not produce any compiler errors.</returns>
        public bool CheckEmbeddedVisu(IDecl dclFB, string stVisuName, ISourcePos posVisuRef, ICompileInfo ci, IList<IMsg> msgs) {
            // The "%PAGE_VISU%" name, matched case-insensitively, is accepted without looking
            // anything up.
            if (GenH.StrEqCI("%PAGE_VISU%", stVisuName)) return true;
            
            IList<IVisualInterfaceVariable2> vars;
            IVisualObject4 vo = CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out vars);
            if (vo == null) return false;
            
            bool bSuccess = true;
            bool bHasFbArrayParam = false;
            bool bHasOwnFrameIndexParam = false;
            // The order of tests decides how a variable is classified: instance parameter first,
            // then FB-array parameter, then own-frame-index parameter; only in-out variables left
            // after these are errors.
            foreach (IVisualInterfaceVariable2 v in vars) {
                // local variables are always allowed
                if (VisuH.IsInstParam(dclFB, v)) continue;
                if (VisuH.IsVisuFBArrayParam(vo, v, ci)) {
                    bHasFbArrayParam = true;
                    continue;
                }
                if (VisuH.IsOwnFrameIndexParam(v)) {
                    bHasOwnFrameIndexParam = true;
                    continue;
                }
                if (!VisuH.IsInOutVar(v)) continue;
                string error = string.Format(Strings.VisuH_UnexpectedParamEmb_3,
                    v.OrgName, v.Type, stVisuName);
                msgs.Add(CreateError(error, posVisuRef));
                msgs.Add(CreateRelated(vo, "", v.SourcePosition));
                bSuccess = false;
            }
            // The two special parameters must come as a pair. With neither or both nothing is
            // reported; for example, an FB-array parameter without the own-frame-index one gives
            // an error naming ParamNameOwnFrameIndex of type "INT".
            if (bHasFbArrayParam != bHasOwnFrameIndexParam) {
                if (!bHasFbArrayParam) {
                    string error = string.Format(Strings.VisuH_LacksInput_3,
                        stVisuName, VisuH.ParamNameVisuFBArray, VisuH.ParamTypeVisuFBArray);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", 0));
                    bSuccess = false;
                } else if (!bHasOwnFrameIndexParam) {
                    string error = string.Format(Strings.VisuH_LacksInput_3,
                        stVisuName, VisuH.ParamNameOwnFrameIndex, "INT");
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", 0));
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        #endregion

        /// <summary>
        /// Looks for the specified visu with name <tt>stVisuName</tt>. If found, the declaration is parsed and
        /// all variables are returned. If any error occurs, a corresponding message is written into
        /// <paramref name="msgs"/>.
        /// </summary>
        /// <param name="dclFBModule">Declaration of the FB which is linked to the visu</param>
        /// <param name="stVisuName">Name of the visu as given in the property "visu:"</param>
        /// <param name="posVisuRef">Location for error/warning messages</param>
        /// <param name="msgs">List will be appended by error/warning messages in case of errors</param>
        /// <param name="vars">Variables in the visu</param>
        /// <returns>The visu object, or null in case of errors</returns>
        public static IVisualObject4 CheckVisu(IDecl dclFBModule, string stVisuName, ISourcePos posVisuRef, IList<IMsg> msgs, out IList<IVisualInterfaceVariable2> vars) {
            // vars stays null on both failure paths, so callers may read it only when a visu is
            // returned.
            vars = null;

            IVisualObject4 vo = VisuH.FindVisu(dclFBModule, stVisuName);
            if (vo == null) {
                string error = string.Format(Strings.VisuH_NotFound_1,
                    stVisuName);
                msgs.Add(CreateError(error, posVisuRef));
                return null;
            }
            IVisualInterfaceErrorMessage[] message;
            // Warnings count as failures just like errors, and only the first such message is
            // reported, with its text and source position.
            vars = VisuH.ParseDeclaration(vo, out message);

            IVisualInterfaceErrorMessage err = Fun.Find<IVisualInterfaceErrorMessage>(
                delegate(IVisualInterfaceErrorMessage e) { return e.Severity == Severity.Warning || e.Severity == Severity.Error; }, message);
            if (err != null) {
                string error = string.Format(Strings.VisuH_DeclErrors_1, stVisuName);
                msgs.Add(CreateError(error, posVisuRef));
                msgs.Add(CreateRelated(vo, err.Message, err.SourcePosition));
                return null;
            }
            return vo;
        }

        /// <summary>
        /// Each element whose instance name starts with PLACEHOLDER_ (ignoring case) is parsed into
        /// a SlotPath. Its first component is checked against the slot callbacks, its path must be
        /// unique, and its rectangle must be non-empty.
        /// </summary>
        private static bool CheckPlaceholderElems(IDecl dclFB, Fun1<string, int> getSlotMaxConnections, Fun1<string, bool> isMultiSlot,
                IVisualObject4 vo, ISourcePos posVisuRef, IList<IMsg> msgs) 
        {
            bool bSuccess = true;
            // Only paths that passed every slot check are recorded, and duplicates are found with
            // SlotPath.Equals, which compares slot ids case-insensitively together with their
            // indices.
            List<SlotPath> usedPaths = new List<SlotPath>();
            foreach (IVisualElem10 ve in Fun.Cast<IVisualElem10>(vo.VisualElemList)) {
                if (!ve.InstanceName.StartsWith("PLACEHOLDER_", true, CultureInfo.InvariantCulture)) continue;
                
                SlotPath path;
                bool bIsWellformedRef = SlotPath.Parse(ve.InstanceName, out path);
                // A name that fails to parse gets a syntax error and skips all later checks for
                // that element, the area check included.
                if (!bIsWellformedRef) {
                    string error = string.Format(Strings.VisuH_PlaceHolderSyntax_2,
                        ve.InstanceName, vo.MetaObject.Name);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                    bSuccess = false;
                    continue;
                }
                string stMainSlotId = path.Components[0].SlotId;
                int? idx = path.Components[0].Index;
                // As this method reads the callback, -1 means an unknown slot and 0 means no upper
                // limit; any other value is the maximum number of connections.
                int nRemoteMaxConnections = getSlotMaxConnections.Invoke(stMainSlotId);
                if (nRemoteMaxConnections == -1) {
                    string error = string.Format(Strings.VisuH_PlaceHolderSlot_2,
                        vo.MetaObject.Name, stMainSlotId);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                    bSuccess = false;
                } else if (idx != null && nRemoteMaxConnections == 1 && !isMultiSlot.Invoke(stMainSlotId)) {
                    string error = string.Format(Strings.VisuH_PlaceHolderIndex_2,
                        ve.InstanceName, vo.MetaObject.Name);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                    bSuccess = false;
                } else if (idx != null && (idx.Value < 0 || (nRemoteMaxConnections != 0 && idx.Value >= nRemoteMaxConnections))) {
                    if (idx.Value < 0 || (nRemoteMaxConnections != 0 && idx.Value >= nRemoteMaxConnections)) {
                        string sMax = nRemoteMaxConnections == 0 ? "inf" : nRemoteMaxConnections.ToString(NumberFormatInfo.InvariantInfo);
                        string error = string.Format(Strings.VisuH_PlaceHolderIndexOutOfRange_3,
                            ve.InstanceName, vo.MetaObject.Name, sMax);
                        msgs.Add(CreateError(error, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bSuccess = false;
                    }
                } else if (Fun.Exists<SlotPath>(usedPaths, delegate(SlotPath sp) { return path.Equals(sp); })) {
                    string error = string.Format(Strings.VisuH_PlaceHolderMoreThanOne_2,
                        path, vo.MetaObject.Name);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                    bSuccess = false;
                } else {
                    usedPaths.Add(path);
                }
                // The area check runs for every well-formed placeholder, even one that already
                // failed a slot check.
                Rectangle r = VisuH.Rectangle(ve);
                if (r.Width == 0 || r.Height == 0) {
                    string error = string.Format(Strings.VisuH_PlaceHolderEmptyArea_2,
                        ve.InstanceName, vo.MetaObject.Name);
                    msgs.Add(CreateError(error, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Related messages are Info entries anchored at lPos inside o; when error text is given,
        /// it is embedded through the formatted resource string.
        /// </summary>
        private static IMsg CreateRelated(IObject o, string stRelError, long lPos) {
            string st;
            if (!string.IsNullOrEmpty(stRelError))
                st = string.Format(Strings.VisuH_RelatedMessage_1, stRelError);
            else
                st = Strings.VisuH_RelatedMessage;
            return CreateInfo(st, SourcePosC.Create(o, lPos));
        }

        /// <summary>
        /// Errors are placed at the caller's position, while the info message that follows points
        /// into the visu.
        /// </summary>
        private static IMsg CreateError(string stMsg, ISourcePos pos) {
            return new Msg(ELogSeverity.Error, stMsg, pos);
        }
        private static IMsg CreateInfo(string stMsg, ISourcePos pos) {
            return new Msg(ELogSeverity.Info, stMsg, pos);
        }
    }
}
