/*
 * Checks the visualizations referenced by a module function block and collects problems as
 * compiler messages instead of throwing. CheckPageVisu and CheckEmbeddedVisu both start with
 * CheckVisu, which finds the visu and parses its interface declaration, and then validate its
 * interface variables. Page visus also get their placeholder elements and size checked. Each error
 * is added to msgs and followed by an info message pointing at the related location inside the
 * visu. SlotPath and SlotRef parse placeholder element names into slot references, compare them
 * ignoring case, and can walk them from a module instance down through owned slots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ModuleInstance;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
    // implementation of IModuleVisuChecker - see there for method documentation
    class VisuChecker : IModuleVisuChecker
    {
        /// <summary>
        /// Returns true only when every check passed. The interface, placeholder and size checks
        /// all run even after an earlier failure, so all problems are reported at once.
        /// getSlotMaxConnections maps a slot id to its maximum connection count, with -1 for an
        /// unknown slot and 0 for no upper bound.
        /// </summary>
        public bool CheckPageVisu(IDecl dclFB, Fun1<string, int> getSlotMaxConnections, string stVisuName, ISourcePos posVisuRef, IList<IMsg> msgs)
        {
            IList<IVisualInterfaceVariable2> vars;
            IVisualObject4 vo = CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out vars);
            if (vo == null)
                return false;
            bool bOk = true;
            foreach (IVisualInterfaceVariable2 var in vars)
            {
                // A page visu may take in-out variables only when they are instance parameters of
                // the function block; any other in-out variable is an error.
                if (VisuH.IsInOutVar(var) && !VisuH.IsInstParam(dclFB, var))
                {
                    string stMsg = String.Format(Strings.VisuH_UnexpectedParamPage_3, var.OrgName, var.Type, stVisuName);
                    msgs.Add(CreateError(stMsg, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", var.SourcePosition));
                    bOk = false;
                }
            }
            // bOk is placed on the right so the placeholder check still runs when an earlier check
            // has failed.
            bOk = CheckPlaceholderElems(dclFB, getSlotMaxConnections, vo, posVisuRef, msgs) && bOk;
            // A zero width or height counts as an empty page. The related message here carries
            // position -1 rather than a variable's source position.
            if (vo.Size.Width == 0 || vo.Size.Height == 0)
            {
                string stMsg = String.Format(Strings.VisuH_EmptyPageVisuSize_1, stVisuName);
                msgs.Add(CreateError(stMsg, posVisuRef));
                msgs.Add(CreateRelated(vo, "", -1));
                bOk = false;
            }
            return bOk;
        }
        /// <summary>
        /// The name %PAGE_VISU% (compared ignoring case) is accepted without any lookup. Otherwise
        /// each parameter that is not an instance parameter is classified as a visu FB array
        /// parameter, an own frame index parameter, or an in-out variable, which is an error.
        /// </summary>
        public bool CheckEmbeddedVisu(IDecl dclFB, string stVisuName, ISourcePos posVisuRef, ICompileInfo ci, IList<IMsg> msgs)
        {
            if (GenH.StrEqCI("%PAGE_VISU%", stVisuName))
                return true;
            IList<IVisualInterfaceVariable2> vars;
            IVisualObject4 vo = CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out vars);
            if (vo == null)
                return false;
            bool bOk = true;
            bool bHasVisuFBArray = false;
            bool bHasOwnFrameIndexVar = false;
            foreach (IVisualInterfaceVariable2 var in vars)
            {
                if (VisuH.IsInstParam(dclFB, var))
                    continue;
                if (VisuH.IsVisuFBArrayParam(vo, var, ci))
                    bHasVisuFBArray = true;
                else if (VisuH.IsOwnFrameIndexParam(var))
                    bHasOwnFrameIndexVar = true;
                else if (VisuH.IsInOutVar(var))
                {
                    string stMsg = String.Format(Strings.VisuH_UnexpectedParamEmb_3, var.OrgName, var.Type, stVisuName);
                    msgs.Add(CreateError(stMsg, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", var.SourcePosition));
                    bOk = false;
                }
            }
            // The array input and the frame index input must appear together, and having both or
            // neither is accepted. For example, an array parameter without the INT frame index
            // reports the missing frame index input.
            if (bHasVisuFBArray != bHasOwnFrameIndexVar)
            {
                if (!bHasVisuFBArray)
                {
                    string stMsg = string.Format(Strings.VisuH_LacksInput_3, stVisuName, VisuH.ParamNameVisuFBArray, VisuH.ParamTypeVisuFBArray);
                    msgs.Add(CreateError(stMsg, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", 0));
                    bOk = false;
                }
                else if (!bHasOwnFrameIndexVar)
                {
                    string stMsg = String.Format(Strings.VisuH_LacksInput_3, stVisuName, VisuH.ParamNameOwnFrameIndex, "INT");
                    msgs.Add(CreateError(stMsg, posVisuRef));
                    msgs.Add(CreateRelated(vo, "", 0));
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Returns null when the visu is missing or its declaration has an error or fatal error; in
        /// that case vars may be null, so callers must test the result first. Only the first such
        /// declaration error is reported, and warnings do not fail the check.
        /// </summary>
        public static IVisualObject4 CheckVisu(IDecl dclFBModule, string stVisuName, ISourcePos posVisuRef, IList<IMsg> msgs, out IList<IVisualInterfaceVariable2> vars)
        {
            vars = null;
            IVisualObject4 vo = VisuH.FindVisu(dclFBModule, stVisuName);
            if (vo == null)
            {
                string stMsg = string.Format(Strings.VisuH_NotFound_1, stVisuName);
                msgs.Add(CreateError(stMsg, posVisuRef));
                return null;
            }
            IVisualInterfaceErrorMessage[] errMsgs;
            vars = VisuH.ParseDeclaration(vo, out errMsgs);
            // Only Error and FatalError severities make the declaration invalid.
            Fun1<IVisualInterfaceErrorMessage, bool> uc = delegate(IVisualInterfaceErrorMessage e) { return e.Severity == Severity.FatalError || e.Severity == Severity.Error; };
            IVisualInterfaceErrorMessage err = Fun.Find<IVisualInterfaceErrorMessage>(uc, errMsgs);
            if (err != null)
            {
                string stMsg = string.Format(Strings.VisuH_DeclErrors_1, stVisuName);
                msgs.Add(CreateError(stMsg, posVisuRef));
                msgs.Add(CreateRelated(vo, err.Message, err.SourcePosition));
                return null;
            }
            return vo;
        }

        /// <summary>
        /// Only elements whose instance name starts with PLACEHOLDER_ (in any case) are checked,
        /// and only the first slot reference selects the slot. An element with bad syntax is
        /// skipped entirely. After a slot, index, range or duplicate error, the element's area is
        /// still checked. Valid, distinct paths are collected so that a later element with an equal
        /// path is reported.
        /// </summary>
        static bool CheckPlaceholderElems(IDecl dclFB, Fun1<string, int> getSlotMaxConnections, IVisualObject4 vo, ISourcePos posVisuRef, IList<IMsg> msgs)
        {
            bool bOk = true;
            List<SlotPath> paths = new List<SlotPath>();
            foreach (IVisualElem10 ve in Fun.Cast<IVisualElem10>(vo.VisualElemList))
            {
                if (ve.InstanceName.StartsWith("PLACEHOLDER_", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    SlotPath sp;
                    bool bValidPlaceholderName = SlotPath.Parse(ve.InstanceName, out sp);
                    if (!bValidPlaceholderName)
                    {
                        string stMsg = string.Format(Strings.VisuH_PlaceHolderSyntax_2, ve.InstanceName, vo.MetaObject.Name);
                        msgs.Add(CreateError(stMsg, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bOk = false;
                        continue;
                    }
                    string stSlotId = sp.Components[0].SlotId;
                    int? idx = sp.Components[0].Index;

                    // Example: for PLACEHOLDER_Out[2], a slot maximum of 2 gives an out-of-range
                    // error because the valid indices are 0 and 1. A maximum of 0 accepts any
                    // non-negative index, and a maximum of 1 rejects any index.
                    int n = getSlotMaxConnections(stSlotId);
                    if (n == -1)
                    {
                        string stMsg = string.Format(Strings.VisuH_PlaceHolderSlot_2, vo.MetaObject.Name, stSlotId);
                        msgs.Add(CreateError(stMsg, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bOk = false;
                    }
                    else if (idx.HasValue && n == 1)
                    {
                        string stMsg = string.Format(Strings.VisuH_PlaceHolderIndex_2, ve.InstanceName, vo.MetaObject.Name);
                        msgs.Add(CreateError(stMsg, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bOk = false;
                    }
                    else if (idx.HasValue && (idx.Value < 0 || (n != 0 && idx.Value >= n)))
                    {
                        if (idx.Value < 0 || (n != 0 && idx.Value >= n))
                        {
                            // A maximum of 0 appears as "inf" in the message.
                            string stN = n == 0 ? "inf" : n.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                            string stMsg = string.Format(Strings.VisuH_PlaceHolderIndexOutOfRange_3, ve.InstanceName, vo.MetaObject.Name, stN);
                            msgs.Add(CreateError(stMsg, posVisuRef));
                            msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                            bOk = false;
                        }
                    }
                    else if (paths.Exists(delegate(SlotPath spOther) { return sp.Equals(spOther); }))
                    {
                        string stMsg = string.Format(Strings.VisuH_PlaceHolderMoreThanOne_2, sp, vo.MetaObject.Name);
                        msgs.Add(CreateError(stMsg, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bOk = false;
                    }
                    else
                        paths.Add(sp);

                    // The area check is independent of the slot checks above, so one element can
                    // yield two errors.
                    Rectangle r = VisuH.Rectangle(ve);
                    if (r.Width == 0 || r.Height == 0)
                    {
                        string stMsg = string.Format(Strings.VisuH_PlaceHolderEmptyArea_2, ve.InstanceName, vo.MetaObject.Name);
                        msgs.Add(CreateError(stMsg, posVisuRef));
                        msgs.Add(CreateRelated(vo, "", VisuH.PosFromVElem(vo, ve)));
                        bOk = false;
                    }
                }
            }
            return bOk;
        }

        // helper: combine object and string into a compiler info message
        static IMsg CreateRelated(IObject o, string stRelError, long lPos)
        {
            // Builds an info message, not an error, positioned inside object o; an empty
            // stRelError selects the generic related message with no detail.
            string stMsg;
            if (!String.IsNullOrEmpty(stRelError))
                stMsg = String.Format(Strings.VisuH_RelatedMessage_1, stRelError);
            else
                stMsg = Strings.VisuH_RelatedMessage;
            return CreateInfo(stMsg, SourcePosC.Create(o, lPos));
        }
        static IMsg CreateError(string stMsg, ISourcePos pos) { return new Msg(ELogSeverity.ERROR, stMsg, pos); }
        static IMsg CreateInfo(string stMsg, ISourcePos pos) { return new Msg(ELogSeverity.INFO, stMsg, pos); }
    }

    /// <summary>
    /// Non-empty sequence of slot references, e.g. A then B[1] from PLACEHOLDER_A:B[1]. Equality
    /// compares elements pairwise in order. The hash XORs the element hashes, so it ignores order,
    /// but equal paths still hash equally.
    /// </summary>
    class SlotPath
    {
        List<SlotRef> m_slotRefs;

        /// <summary>
        /// ue flags null entries for the constructor check; uf renders each reference for ToString.
        /// </summary>
        static Fun1<SlotRef, bool> ue = sr => sr == null;
        static Fun1<SlotRef, string> uf = sr => sr.ToString();

        public SlotPath(IList<SlotRef> slotRefs)
        {
            // Rejects a null list or any null entry with ArgumentNullException, and an empty list
            // with ArgumentException.
            if (slotRefs == null || Fun.Exists<SlotRef>(slotRefs, ue))
                throw new ArgumentNullException("SlotPath");
            if (slotRefs.Count == 0)
                throw new ArgumentException("Empty slot path");

            m_slotRefs = ListH.Create<SlotRef>(slotRefs);
        }

        public int Count { get { return m_slotRefs.Count; } }

        public IList<SlotRef> Components { get { return m_slotRefs.AsReadOnly(); } }

        public SlotRef this[int idx] { get { return m_slotRefs[idx]; } }

        public override string ToString() { return Fun.Foldl1(Fun.Map(uf, string.Empty, m_slotRefs), GenH.Intersperse(":")); }

        public override bool Equals(object obj)
        {
            SlotPath sp = obj as SlotPath;
            if (sp == null || Count != sp.Count)
                return false;
            for (int i = 0; i != Count; i++)
                if (!this[i].Equals(sp[i]))
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            int h = 0;
            for (int i = 0; i != Count; i++)
                h ^= this[i].GetHashCode();
            return h;
        }


        /// <summary>
        /// Returns false with slotPath null unless every colon-separated component is an IEC
        /// identifier, or an identifier followed by a bracketed integer. For example,
        /// PLACEHOLDER_A:B[1] yields A and B[1], while PLACEHOLDER_B[x] and PLACEHOLDER_B[1 both
        /// fail.
        /// </summary>
        public static bool Parse(string st, out SlotPath slotPath)
        {
            slotPath = null;
            if (!st.StartsWith("PLACEHOLDER_", true, System.Globalization.CultureInfo.InvariantCulture))
                return false;

            string[] components = st.Substring("PLACEHOLDER_".Length).Split(':');
            List<SlotRef> slotRefs = new List<SlotRef>();
            foreach (string cmp in components)
            {
                int nPos = cmp.IndexOf('[');
                if (nPos == -1 && CompileInfo.IsIECIdent(cmp))
                {
                    slotRefs.Add(new SlotRef(cmp));
                }
                else if (nPos != -1)
                {
                    string stSlotId = cmp.Substring(0, nPos);
                    if (!CompileInfo.IsIECIdent(stSlotId) || cmp[cmp.Length - 1] != ']')
                        return false;
                    // Takes the text between '[' and the final ']'. NumberStyles.Integer allows a
                    // leading sign, so B[-1] parses here and is rejected later by the range check.
                    string stIdxNumber = cmp.Substring(nPos + 1, cmp.Length - nPos - 2);
                    int idx;
                    if (!int.TryParse(stIdxNumber, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out idx))
                        return false;
                    slotRefs.Add(new SlotRef(stSlotId, idx));
                }
                else
                    return false;
            }
            if (slotRefs.Count != 0)
            {
                slotPath = new SlotPath(slotRefs);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the path one slot at a time, looking up each instance's module in mrep, and
        /// returns null as soon as a step finds no sub-instance. For example, A:B[1] returns the
        /// module at index 1 in array slot B of the instance held in slot A.
        /// </summary>
        public static IModuleInstance FindTarget(IModuleRepository mrep, IModuleInstance miStart, SlotPath slotPath)
        {
            IModuleInstance mi = miStart;
            int nCount = slotPath.Count;
            for (int i = 0; i != nCount && mi != null; i++)
            {
                IModule md = mrep.Find(mi.ModulePath);
                mi = FindSubInstance(md, mi, slotPath[i]);
            }
            return mi;
        }

        static IModuleInstance FindSubInstance(IModule md, IModuleInstance mi, SlotRef sr)
        {
            IModuleSlotDecl sd = ModuleRepository.FindSlot(md, sr.SlotId);
            // Only owned slots are followed, and the reference form must match the slot kind: a
            // single slot takes no index and an array slot needs one. Otherwise null is returned.
            if (sd == null || sd.Ownership != ESlotOwnership.Own || (sd.SlotType == ESlotType.SingleSlot) != !sr.Index.HasValue)
                return null;
            ISlotInstance si = Fun.Find<ISlotInstance>(si_ => GenH.StrEqCI(sr.SlotId, si_.SlotId), mi.Slots);
            // A single slot yields its first module if it has one; an array slot yields the module
            // at the index only when the index is below the module count.
            if (sd.SlotType == ESlotType.SingleSlot && si.Modules.Count != 0)
                return si.Modules[0].Target;
            if (sd.SlotType == ESlotType.ArraySlot && sr.Index.Value < si.Modules.Count)
                return si.Modules[sr.Index.Value].Target;
            return null;
        }
    }

    /// <summary>
    /// Slot id with an optional index. A missing index and index 0 are distinct, so A and A[0] are
    /// not equal.
    /// </summary>
    class SlotRef
    {
        string m_stSlotId;
        int? m_idx;

        public SlotRef(string stSlotId)
        {
            m_stSlotId = stSlotId;
            m_idx = null;
        }

        public SlotRef(string stSlotId, int idx)
        {
            m_stSlotId = stSlotId;
            m_idx = idx;
        }

        public string SlotId { get { return m_stSlotId; } }

        public int? Index { get { return m_idx; } }

        public override string ToString()
        {
            if (!m_idx.HasValue)
                return m_stSlotId;
            return String.Format("{0}[{1}]", m_stSlotId, m_idx.Value);
        }

        public override bool Equals(object obj)
        {
            SlotRef sr = obj as SlotRef;
            // Equal when both lack an index or both have the same index, and the slot ids match
            // ignoring case.
            if (sr != null && ((Index == null && sr.Index == null) || (Index != null && sr.Index != null && Index.Value == sr.Index.Value)))
                return GenH.StrEqCI(SlotId, sr.SlotId);
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the id ignoring case and adds 1 to the index, so index 0 hashes differently
            // from no index.
            return   System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(SlotId)
                   ^ (Index == null ? 0 : Index.Value + 1);
        }
    }
}
