/*
 * Static helpers for building and editing visualization objects. Objects, element creators, input
 * actions and services are made by handing fixed class ids to ObjHelper.CreateInstance, and
 * elements are found by numeric id, instance name or identification guid. Edits are wrapped in
 * GenericObjAction undo actions whose redo and undo delegates capture an identification guid or a
 * list index taken when the action is built. A new element gets a free id from the ids already in
 * its list, so it must get its id before it joins that list. Copying serializes a visualization
 * through an in-memory binary archive and, when the target project differs, rewrites its image
 * ids, bitmap member and frame references to carry the target namespace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A set of static helper methods. They have been implemented either to work around shortcomings in the original API or to make
    /// usage easier.
    /// </summary>
    internal static class VisuH
    {
        // GUIDs to start objects
        private static readonly Guid GUID_VISU_OBJ = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");
        /// <summary>
        /// ElemFactory and InputFactory use these two ids, the archive reader and writer ids are
        /// used only by CopyVisuObj, and the flat element list id is used only by
        /// UpdateVisuResources.
        /// </summary>
        private static readonly Guid GUID_ELEM_FACTORY = new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}");
        private static readonly Guid GUID_INPUT_FACTORY = new Guid("{410DFA50-F29E-4947-B9B8-362591EB4100}");
        private static readonly Guid GUID_VISUAL_SOURCE_POSITION = new Guid("{9396B9A4-7FBE-41C6-A8AA-ACA7F0FDC04F}");
        private static readonly Guid GUID_VI_SERVICE = new Guid("{45B724B3-D433-4D3D-BD0D-71042292ED0B}");
        private static readonly Guid GUID_NEWBINARYARCHIVEREADER = new Guid("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}");
        private static readonly Guid GUID_NEWBINARYARCHIVEWRITER = new Guid("{0AC4FA61-B0F0-45ad-AC61-149FAA314427}");
        private static readonly Guid GUID_FLAT_VISU_ELEM_LIST = new Guid("{E9944537-8140-42d4-AEA4-CE359EE646D6}");

        // pre-defined bounded integer classes: NOT suitable for containers parametrized on openly extensible index type! The set
        // of types is fixed via the properties specified
        public delegate bool CheckElemTypeT(IVisualElemCreator vec);
        /// <summary>
        /// Describes a finite ordered integer type so that GetFreeId can search for gaps without
        /// knowing the concrete type. Succ and Pred must throw at the bounds rather than wrap
        /// around, because GetFreeId relies on that when it probes above the top or below the
        /// bottom.
        /// </summary>
        public interface IBoundedIntegerClass<T>
        {
            T MinValue  { get; }
            T MaxValue  { get; }
            T Succ(T i);              // fail if successor of MaxValue wanted!
            T Pred(T i);              // fail if predecessor of MinValue wanted!
            int Compare(T i1, T i2);  // return -1, 0, 1 if i1 less, equal, greater than i2 resp.!
        }
        public class IntClass : IBoundedIntegerClass<int>
        {
            /// <summary>
            /// Covers the full int range, so ids found by GetFreeId may be negative when the top
            /// value is taken.
            /// </summary>
            public int MinValue   { get { return int.MinValue; } }
            public int MaxValue   { get { return int.MaxValue; } }
            public int Succ(int i) { if (i == MaxValue) throw new ArgumentException("Succ"); return i + 1; }
            public int Pred(int i) { if (i == MinValue) throw new ArgumentException("Succ"); return i - 1; }
            public int Compare(int i1, int i2) { if (i1 < i2) return -1; else if (i1 == i2) return 0; else return 1; }
        }
        public class UintClass : IBoundedIntegerClass<uint>
        {
            /// <summary>
            /// Starts at zero, so Pred(0) throws instead of wrapping to uint.MaxValue.
            /// </summary>
            public uint MinValue   { get { return 0; } }
            public uint MaxValue   { get { return uint.MaxValue; } }
            public uint Succ(uint i) { if (i == MaxValue) throw new ArgumentException("Succ"); return i + 1; }
            public uint Pred(uint i) { if (i == MinValue) throw new ArgumentException("Succ"); return i - 1; }
            public int Compare(uint i1, uint i2) { if (i1 < i2) return -1; else if (i1 == i2) return 0; else return 1; }
        }

        public const string PLACEHOLDER_PAGE_VISU = "%PAGE_VISU%";

        /// <summary>
        /// IsInstParam, IsVisuFBArrayParam and IsOwnFrameIndexParam compare declared parameter
        /// names against these values case-insensitively.
        /// </summary>
        public static string ParamNameInst       { get { return "inst"; } }
        public static string ParamNameVisuFBArray { get { return "paVisuFB"; } }
        public static string ParamTypeVisuFBArray { get { return "POINTER TO POINTER TO AC_Visu_Base"; } }
        public static string ParamNameOwnFrameIndex { get { return "iOwnFrameIndex"; } }

          //======================================================================================================================
         // Creation of objects
        //
        public static Guid Create(int nProj, string stName, string stInterface, Guid gdApp, Guid gdFolder, bool bEditable)
        {
            // An empty stInterface leaves the interface text as the new instance has it; any other
            // value replaces it before the object is registered.
            IVisualObject vo = ObjHelper.CreateInstance<IVisualObject>(GUID_VISU_OBJ);
            if (stInterface != "")
                vo.Interface.Text = stInterface;
            return AddObj(nProj, vo, stName, gdApp, gdFolder, bEditable);
        }
        public static Guid AddObj(int nProj, IVisualObject vo, string stName, Guid gdApp, Guid gdFolder, bool bEditable)
        {
            // Only whether gdApp is empty is forwarded, as a flag; the application guid itself is
            // not passed on, and the object is placed into gdFolder.
            return ObjHelper.AddObjToFolder(nProj, stName, gdFolder, vo, gdApp == Guid.Empty, bEditable);
        }

          //======================================================================================================================
         // Creation of visual elements
        //
        public static IVisualElemCreatorFactory ElemFactory() { return ObjHelper.CreateInstance<IVisualElemCreatorFactory>(GUID_ELEM_FACTORY); }
        public static IInputActionCreatorFactory InputFactory() { return ObjHelper.CreateInstance<IInputActionCreatorFactory>(GUID_INPUT_FACTORY); }
        /// <summary>
        /// Builds a structured-text snippet action, e.g. stVar "x" and stValue "5" give "x := 5 ;".
        /// The cast throws if the factory returns another kind of creator for
        /// "STSnippetInputAction".
        /// </summary>
        public static IInputActionCreator SetVariableInputAction(IInputActionCreatorFactory inf, string stVar, string stValue)
        {
            ISTSnippetInputActionCreator isiac = (ISTSnippetInputActionCreator)inf.CreateInstance("STSnippetInputAction");
            isiac.STSnippet = stVar + " := " + stValue + " ;";
            return isiac;
        }
        public static void AddVisuElemAction(IVisualElemCreator vec, IInputActionCreator iac, string stEvent)
        {
            // Creators that implement IVisualElemCreator2 add the action through their own method;
            // older creators get it appended to the list GetInputActions returns for that event
            // name.
            if (vec is IVisualElemCreator2) (vec as IVisualElemCreator2).AddInputAction(iac, stEvent);
            else vec.GetInputActions(stEvent).Add(iac);
        }
        public static void AddMouseDownAction(IVisualElemCreator vec, IInputActionCreator iac)
        {
            AddVisuElemAction(vec, iac, "OnMouseDown");
        }
        public static void AddMouseUpAction(IVisualElemCreator vec, IInputActionCreator iac)
        {
            AddVisuElemAction(vec, iac, "OnMouseUp");
        }
        public static void AddMouseClickAction(IVisualElemCreator vec, IInputActionCreator iac)
        {
            AddVisuElemAction(vec, iac, "OnMouseClick");
        }
        public static IVisualElemCreator Creator(IVisualElemCreatorFactory f, string stElemName)
        {
            return f.CreateInstance(stElemName);
        }
        public static IVisualElemCreator Creator(IVisualElemCreatorFactory f, IVisualElem veSrc)
        {
            return f.CreateInstance(veSrc);
        }
        /// <summary>
        /// The cast throws InvalidCastException if the factory's creator for "VisuFbFrame" or for
        /// the given element is not an IFrameCreator2.
        /// </summary>
        public static IFrameCreator2 CreatorFrame(IVisualElemCreatorFactory f)
        {
            return (IFrameCreator2)Creator(f, "VisuFbFrame");
        }
        public static IFrameCreator2 CreatorFrame(IVisualElemCreatorFactory f, IVisualElem veFrame)
        {
            return (IFrameCreator2)Creator(f, veFrame);
        }

        //======================================================================================================================
        public static IUndoableAction AddElementAction(int nProj, Guid gdVisu, IVisualElemCreator cr, 
                                                       string stInstanceName, Guid gdIdentification)        // gdIdentification could be Guid.Empty
        {
            // Redo creates a fresh element from the same creator each time and adds it at the end
            // of the list. Undo finds the element again by gdIdentification rather than by index
            // or id, and does nothing if no element carries it.
            return new GenericObjAction<IVisualObject>(nProj, gdVisu,
                delegate(IVisualObject vo) { CreateAndAddElement(vo, cr, stInstanceName, gdIdentification); },
                delegate(IVisualObject vo) { IVisualElem10 ve = FindElemByGuid(vo, gdIdentification); if (ve != null) vo.VisualElemList.Remove((IVisualElem)ve); }, 
                string.Format(Strings.VisuH_Act_AddElem_1, stInstanceName),
                string.Format(Strings.VisuH_Act_RemoveElem_1, stInstanceName)
                );
        }
        public static IVisualElem10 CreateElement(IVisualElemCreator cr, string stInstanceName)
        {
            return (IVisualElem10)cr.CreateVisualElement(stInstanceName);
        }
        public static IVisualElem10 CreateAndAddElement(IVisualObject vo, IVisualElemCreator cr, string stInstanceName, Guid gdIdentifier)
        {
            // Creation and id assignment are kept separate so the same element can also be placed
            // at a chosen position through InsertElement.
            IVisualElem10 ve = CreateElement(cr, stInstanceName);
            AddElement(vo, ve, gdIdentifier);
            return ve;
        }
        public static void InsertElement(IVisualObject vo, IVisualElem10 ve, Guid gdIdentifier, int idx)
        {
            // Members are set before the element joins the list, so GetFreeId sees only the ids of
            // the elements already present and not the new element's own.
            SetElemMembers(vo, ve, gdIdentifier);
            vo.VisualElemList.Insert(idx, ve);
        }
        public static void AddElement(IVisualObject vo, IVisualElem10 ve, Guid gdIdentifier)
        {
            SetElemMembers(vo, ve, gdIdentifier);
            vo.VisualElemList.Add(ve);
        }
        private static void SetElemMembers(IVisualObject vo, IVisualElem10 ve, Guid gdIdentifier)
        {
            ve.OwningObjectGuid = vo.MetaObject.ObjectGuid;
            ve.Identification = gdIdentifier;
            // The id is the first gap in the existing ids, so ids freed by removed elements are
            // reused, e.g. existing ids 0, 1, 3 give the new element 2.
            ve.Id = GetFreeId(vo.VisualElemList);
        }
        /// <summary>
        /// Returns a value of T not present in ts: the first gap between sorted values, else the
        /// successor of the largest, else the predecessor of the smallest. It throws when every
        /// value of T is taken.
        /// </summary>
        public static T GetFreeId<T>(IEnumerable<T> ts, IBoundedIntegerClass<T> c)
        {
            // The scan below assumes xs is ascending under c.Compare; e.g. ts of 5, 1, 2 becomes
            // 1, 2, 5.
            IList<T> xs = Fun.Sorted<T>(c.Compare, ts);
            T tRes = default(T); bool bFail = false;
            // Equal neighbours are skipped so duplicates don't count as a gap. Because xs[i] is
            // below xs[i+1], Succ(xs[i]) cannot hit MaxValue here. For 1, 2, 5 the pair 1,2 has no
            // gap (Succ(1) equals 2) and the pair 2,5 gives 3. bFail ends the loop at the first
            // hit despite its name.
            for (int i = 0; i < xs.Count - 1 && !bFail; ++i)
            {
                if (c.Compare(xs[i], xs[i + 1]) != 0                // not consecutive equal items
                    && c.Compare(c.Succ(xs[i]), xs[i + 1]) == -1             // gap between them wide enough
                    ) // free spot found!
                {
                    tRes = c.Succ(xs[i]);
                    bFail = true;
                }
            }
            if (!bFail)         // if no unused ID found yet, there are two cases
            {
                // For an int list 0, 1, 2 no inner gap exists and the top 2 is below int.MaxValue,
                // so the result is 3. Only if the largest value is MaxValue does the search fall
                // back to below the smallest.
                if (xs.Count == 0) tRes = default(T);        // if xs is empty, we have as many free IDs as we need, take the default one
                else if (c.Compare(xs[xs.Count - 1], c.MaxValue) != 0)      // over top free?
                    tRes = c.Succ(xs[xs.Count - 1]);
                else if (c.Compare(xs[0], c.MinValue) != 0)      // below bottom free?
                    tRes = c.Pred(xs[0]);
                else
                    throw new Exception("No free ID");
            }
            return tRes;
        }
        private static int GetFreeId(IVisualElemList ves)
        {
            // Collects the Id of every element in the list and searches them with IntClass, so an
            // empty list yields 0.
            return GetFreeId<int>(Fun.Map<IVisualElem10, int>(delegate (IVisualElem10 ve) { return ve.Id; }, int.MinValue, Fun.Cast<IVisualElem10>((IEnumerable)ves)), new IntClass());
        }

        //======================================================================================================================
        public static IUndoableAction RemoveElementAction(int nProj, Guid gdVisuPage, int iElemId)
        {
            // The element index is resolved now, when the action is built, and both delegates
            // reuse it. Redo removes whatever element sits at that index and undo reinserts the
            // captured old element at the same position, so the list must not be reordered between
            // the two.
            IVisualObject vo = OH.Resolve<IVisualObject>(nProj, gdVisuPage);
            int iIdx = FindElemIdx(vo, iElemId);
            IVisualElem veOld = vo.VisualElemList[iIdx];
            return new GenericObjAction<IVisualObject>(nProj, gdVisuPage,
                delegate(IVisualObject vo1) { vo1.VisualElemList.Remove(vo1.VisualElemList[iIdx]); },
                delegate(IVisualObject vo2) { vo2.VisualElemList.Insert(iIdx, veOld); },
                string.Format(Strings.VisuH_Act_RemoveElem_1, veOld.InstanceName),
                string.Format(Strings.VisuH_Act_InsElem_2, veOld.InstanceName, iIdx)
                );
        }
        public static IUndoableAction ReplaceElemAction(int nProj, Guid gdVisuPage, int iElemId, IVisualElemCreator cr)
        {
            IVisualObject vo = OH.Resolve<IVisualObject>(nProj, gdVisuPage);
            int iIdx = FindElemIdx(vo, iElemId);
            IVisualElem veOld = vo.VisualElemList[iIdx];
            // The replacement keeps the old instance name, identification guid and numeric id, so
            // later lookups by any of these find the new element. It is built once here, and redo
            // and undo swap the same two element objects at the captured index.
            IVisualElem10 veNew = (IVisualElem10)cr.CreateVisualElement(veOld.InstanceName);
            veNew.OwningObjectGuid = vo.MetaObject.ObjectGuid;
            veNew.Identification = ((IVisualElem10)veOld).Identification;
            veNew.Id = iElemId;
            veNew.Update(VisualUpdateFlags.VisualUpdateResource);
            return new GenericObjAction<IVisualObject>(nProj, gdVisuPage,
                delegate(IVisualObject vo1) { vo1.VisualElemList[iIdx] = veNew; },
                delegate(IVisualObject vo2) { vo2.VisualElemList[iIdx] = veOld; },
                string.Format(Strings.VisuH_Act_ReplaceElem_2, veOld.InstanceName, veNew.InstanceName),
                string.Format(Strings.VisuH_Act_RestoreElem_1, veOld.InstanceName)
                );
        }

        //======================================================================================================================
        private static IVisualElem10 FindElem(IVisualObject vo, int iElemId)
        {
            // Matches on the numeric Id; ElemExists treats a null result as no such element.
            return Fun.Find<IVisualElem10>(delegate (IVisualElem10 ve) { return ve.Id == iElemId; },
                                           Fun.Cast<IVisualElem10>((IEnumerable)vo.VisualElemList));
        }
        public static IVisualElem10 FindElemByName(IVisualObject vo, string stInstanceName)
        {
            int iIdx = FindElemIdxByName(vo, stInstanceName);
            // A not-found result from FindElemIdxByName is -1, which is mapped to null here.
            if (iIdx != -1) return (IVisualElem10)vo.VisualElemList[iIdx];
            else return null;
        }
        public static int FindElemIdxByName(IVisualObject vo, string stInstanceName)
        {
            // Instance names compare case-insensitively, so "Frame" and "frame" refer to the same
            // element.
            return Fun.FindFirstIdx<IVisualElem10>(delegate(IVisualElem10 ve) { return GenH.StrEqCI(stInstanceName, ve.InstanceName); }, 
                                              Fun.Cast<IVisualElem10>((IEnumerable)vo.VisualElemList));
        }
        public static IVisualElem10 FindElem(int nProj, Guid gdVisu, int iElemId)
        {
            return FindElem(OH.Resolve<IVisualObject>(nProj, gdVisu), iElemId);
        }
        public static bool ElemExists(int nProj, Guid gdVisu, int iElemId)
        {
            return FindElem(nProj, gdVisu, iElemId) != null;
        }
        public static IVisualElem10 FindElemByGuid(IVisualObject vo, Guid gdIdentification)
        {
            return Fun.Find<IVisualElem10>(delegate (IVisualElem10 ve) { return ve.Identification == gdIdentification; },
                                           Fun.Cast<IVisualElem10>((IEnumerable)vo.VisualElemList));
        }
        public static IVisualElem10 FindElemByGuid(int nProj, Guid gdVisu, Guid gdIdentification)
        {
            return FindElemByGuid(OH.Resolve<IVisualObject>(nProj, gdVisu), gdIdentification);
        }
        private static int FindElemIdx(IVisualObject vo, int iElemId)
        {
            // Returns the list position, not the id; RemoveElementAction and ReplaceElemAction
            // depend on this position staying valid until their delegates run.
            return Fun.FindFirstIdx<IVisualElem10>(delegate (IVisualElem10 ve) { return ve.Id == iElemId; },
                                              Fun.Cast<IVisualElem10>((IEnumerable)vo.VisualElemList));
        }
        public static IVisualElem10 FindElemById(IVisualObject vo, int iElemId)
        {
            int iIdx = FindElemIdx(vo, iElemId);
            return iIdx == -1 ? null : (IVisualElem10)vo.VisualElemList[iIdx];
        }

          //======================================================================================================================
         // functions for dealing with declaration of visualizations
        //

        // stParamName: test name for membership: output map, parameter name in declaration might be renamed upon instantiation!
        // return null in case of failure!
        public static string GetOrgParamName(int nProjModule, Guid gdAppModule, string stVisuName, string stParamName)
        {
            IVisualObject vo = FindVisu(nProjModule, gdAppModule, stVisuName);
            return vo != null ? GetOrgParamName(vo, stParamName) : null;
        }

        public static IVisualObject4 FindVisu(IDecl dclModuleFB, string stVisuName) { return FindVisu(VisuRef.FromFBDecl(dclModuleFB, stVisuName)); }
        public static IVisualObject4 FindVisu(int nProj, Guid gdApp, string stVisuName) { return FindVisu(new VisuRef(nProj, gdApp, stVisuName)); }
        public static IVisualObject4 FindVisu(VisuRef vr)
        {
            // A non-empty AppGuid limits the search to that application's children; otherwise the
            // project's root visual objects are searched. The first case-insensitive name match is
            // resolved and returned, and null means no match.
            IEnumerable<IMetaObjectStub> isVisus = vr.AppGuid != Guid.Empty 
                                                 ? OH.EnumChildrenTS<IVisualObject>(vr.ProjectHandle, vr.AppGuid)
                                                 : OH.EnumRoots<IVisualObject>(vr.ProjectHandle);
            IMetaObjectStub mos = Fun.Find<IMetaObjectStub>(delegate (IMetaObjectStub m) { return GenH.StrEqCI(vr.VisualObjectName, m.Name); }, isVisus);
            if (mos != null) return OH.Resolve<IVisualObject4>(mos);
            else return null;
        }

        /// <summary>
        /// A new interface service is created and initialized for each call, so no parse state
        /// carries over between visual objects. Errors are returned through the out array and are
        /// not thrown.
        /// </summary>
        public static IList<IVisualInterfaceVariable2> ParseDeclaration(IVisualObject vo, out IVisualInterfaceErrorMessage[] errors)
        {
            IVisualInterfaceService3 viss = GetVIService();
            viss.Initialize(vo);
            IVisualInterfaceVariable[] vars = viss.GetVariables(0);
            errors = viss.GetErrorMessages();
            return (IList<IVisualInterfaceVariable2>)Fun.Cast<IVisualInterfaceVariable2>(vars);
        }

        // stParamName: test name for membership: output map, parameter name in declaration might be renamed upon instantiation!
        // return null in case of failure!
        public static string GetOrgParamName(IVisualObject vo, string stParamName)
        {
            IVisualInterfaceErrorMessage[] outError;
            // Looks the parameter up case-insensitively among the parsed variables and returns its
            // OrgName; errors from the parse are ignored here.
            IList<IVisualInterfaceVariable2> vars = ParseDeclaration(vo, out outError);
            IVisualInterfaceVariable2 v = Fun.Find<IVisualInterfaceVariable2>(delegate (IVisualInterfaceVariable2 v_) { return GenH.StrEqCI(stParamName, v_.Name); }, vars);
            return v != null ? v.OrgName : null;
        }
        private static IVisualInterfaceService3 GetVIService() { return ObjHelper.CreateInstance<IVisualInterfaceService3>(GUID_VI_SERVICE); }

        /// <summary>
        /// Walks the BaseClass chain upward until it reaches null, e.g. stType "FB_A" matches a
        /// declaration FB_C derived from FB_B derived from FB_A.
        /// </summary>
        private static bool IsBaseClass(IDecl dclFB, string stType)
        {
            if (dclFB == null) return false;
            else if (GenH.StrEqCI(dclFB.Name, stType)) return true;
            else return IsBaseClass(dclFB.BaseClass, stType);
        }

        public static bool IsInstParam(IDecl dclFBModule, IVisualInterfaceVariable2 v)
        {
            // An instance parameter is a VAR_EXTERNAL named "inst" whose type is the module
            // declaration itself or one of its base classes.
            return v.VariableType == Operator.VAR_EXTERNAL && GenH.StrEqCI(ParamNameInst, v.Name) && IsBaseClass(dclFBModule, v.Type);
        }
        public static bool IsVisuFBArrayParam(IVisualObject vo, IVisualInterfaceVariable2 v, ICompileInfo ci)
        {
            // When the base library handle is -1, the type comparison is skipped and only the
            // parameter kind and name are checked.
            int nLBH = LibH.GetModuleBaseLibHandle(ci);
            return v.VariableType == Operator.VAR_IN_OUT && GenH.StrEqCI(ParamNameVisuFBArray, v.Name) &&
                   (nLBH == -1 || ci.TypesEqual(nLBH, ParamTypeVisuFBArray, vo.MetaObject.ProjectHandle, v.Type));
        }
        public static bool IsOwnFrameIndexParam(IVisualInterfaceVariable2 v)
        {
            return v.VariableType == Operator.VAR_IN_OUT && GenH.StrEqCI(VisuH.ParamNameOwnFrameIndex, v.Name) && GenH.StrEqCI("INT", v.Type);
        }
        public static bool IsInOutVar(IVisualInterfaceVariable2 v)
        {
            return v.VariableType == Operator.VAR_IN_OUT || v.VariableType == Operator.VAR  || v.VariableType == Operator.VAR_EXTERNAL;
        }
        public static Rectangle Rectangle(IVisualElem ve)
        {
            Rectangle re = new Rectangle();
            // The rectangle starts empty and GetRect fills it in through the ref parameter.
            ve.GetRect(ref re, true, true);
            return re;
        }
        public static void SetRectangle(IVisualElem ve, Rectangle re)
        {
            ve.SetRect(re.X, re.Y, re.Width, re.Height);
        }
        public static void SetRectangle(IVisualObject vo, int iElemId, Rectangle re)
        {
            // FindElemById returns null for an unknown id; SetRectangle then calls SetRect on that
            // null element.
            IVisualElem ve = FindElemById(vo, iElemId);
            SetRectangle(ve, re);
        }

        //======================================================================================================================
        public static void ResizeVisu(IVisualObject vo, Size sizeNew)
        {
            // Element rectangles are scaled by the ratio of new to old size. A zero old width or
            // height returns early, because it would make the ratios divide by zero. vo.Size
            // itself is not assigned in this method.
            if (!OH.IsToModify((IObject)vo)) throw new ArgumentException("Visual object is read-only");
            if (sizeNew.Width == 0 || sizeNew.Height == 0) throw new ArgumentException("Empty area");
            Size sizeOld = vo.Size;
            if (sizeOld.Width == 0 || sizeOld.Height == 0) return;
            double dx = (double)sizeNew.Width / (double)sizeOld.Width;
            double dy = (double)sizeNew.Height / (double)sizeOld.Height;
            foreach (IVisualElem ve in vo.VisualElemList) ResizeElem(ve, dx, dy);
        }
        private static void ResizeElem(IVisualElem ve, double dX, double dY)
        {
            Rectangle re = Rectangle(ve);
            // Math.Round uses round-half-to-even. Example: scaling 800x600 to 1024x768 gives dx =
            // dy = 1.28, and an element at (100, 50) of size 200x30 becomes (128, 64) of size
            // 256x38, since 38.4 rounds down.
            ve.SetRect((int)Math.Round(re.X * dX), (int)Math.Round(re.Y * dY), 
                       (int)Math.Round(re.Width * dX), (int)Math.Round(re.Height * dY));
            // Setting Repaint marks the moved element for redrawing.
            ve.Repaint = true;
        }

        public static Size GetVisuSize(int nProj, Guid gdVisu) { return OH.Resolve<IVisualObject>(nProj, gdVisu).Size; }

        //======================================================================================================================
        public static Guid CopyVisu(int nProjDst, Guid gdAppDst, Guid gdFolderDst, string stObjName, bool bEditable,
                                    int nProjSrc, Guid gdVisuSrc)
        {
            // A project handle of -1 or an empty source guid is rejected, as is a non-empty
            // destination application or folder guid that does not exist; an empty destination
            // application or folder guid is accepted without a check.
            if (nProjDst == -1 || nProjSrc == -1 || gdVisuSrc == Guid.Empty ||
                !OH.Exists(nProjSrc, gdVisuSrc) ||
                gdAppDst != Guid.Empty && !OH.Exists(nProjDst, gdAppDst) || gdFolderDst != Guid.Empty && !OH.Exists(nProjDst, gdFolderDst)) 
                                                                            throw new ArgumentException("CopyVisu");

            IVisualObject voSrc = OH.Resolve<IVisualObject>(nProjSrc, gdVisuSrc);

            // The copy is a deserialized clone, so it shares no object references with voSrc.
            IVisualObject voDst = CopyVisuObj(voSrc);

            Guid gdVisuDst = AddObj(nProjDst, voDst, stObjName, gdAppDst, gdFolderDst, bEditable);

            // Resource names only need a namespace prefix when source and destination projects
            // differ; a copy inside one project keeps them as they are.
            if (nProjDst != nProjSrc)
            {
                IVisualObject vo = OH.ResolveW<IVisualObject>(nProjDst, gdVisuDst);
                if (vo == null) throw new Exception("CopyVisu: cannot modify copied object");
                // The destination object is reopened writable and edited inside a CommitWrapper,
                // so the rewritten resources are applied to the registered copy.
                using (new CommitWrapper(vo)) UpdateVisuResources(vo, nProjDst, gdAppDst, nProjSrc);
            }

            return gdVisuDst;
        }
        // consider all referenced resources: "add" them in namespace <gdApp> (this includes: enlist dependency to other project, 
        // but not: copy to namespace <gdApp>, make project dirty)
        // images, modules, sub visualizations, HTML pages (this is currently stored as a plain string)
        // shouldn't happen that voDst stems from a different project than nProjDst!
        private static void UpdateVisuResources(IVisualObject voDst, int nProjDst, Guid gdAppDst, int nProjSrc)
        {
            // The destination namespace is derived from the destination application and the source
            // project, and every prefix below is built from it.
            IProject projSrc = LibH.GetProjectFromHandle(nProjSrc);
            DPath dpNamespaceDst = LibH.GetNamespaceFromLibProject(nProjDst, gdAppDst, projSrc);
            string stNamespaceDst = dpNamespaceDst.ToString();
            IFlatVisualElementList vesPages = ObjHelper.CreateInstance<IFlatVisualElementList>(GUID_FLAT_VISU_ELEM_LIST);
            // The flat list is initialized from the copied object's element list and is walked
            // instead of voDst.VisualElemList.
            vesPages.Initialize(voDst.VisualElemList);
            foreach (IVisualElem ve1 in vesPages)
            {
                IVisualElem11 ve = (IVisualElem11)ve1;
                ITypeNodeTree tn = ve.GetDescriptionTree(VisualTargetType.Real);
                // Prefixes every image id node found in the element's description tree with the
                // destination namespace.
                UpdateNamespaceIdVisitor univ = new UpdateNamespaceIdVisitor(dpNamespaceDst.ToString());
                tn.Accept(univ);
                // handle special case of image id member:
                IVisualElemMember m = ve.GetVisualElemMember("m_BitmapID..stBitmapID");
                // The member value is kept as an expression and wrapped in a CONCAT, e.g.
                // namespace "Lib" and value "'img'" give "CONCAT('Lib.', 'img')".
                if (m != null) m.Value = "CONCAT('" + dpNamespaceDst + ".', " + (string)m.Value + ")";
                IVisualFrameInfo3 fri = (IVisualFrameInfo3)ve.FrameInformation;
                if (fri != null)
                { 
                    IVisualFrameInfo2 fri2 = fri;
                    // Each contained visualization name gets the namespace prefix, e.g. "Sub"
                    // becomes "Lib.Sub", and the whole list is handed back through the
                    // IVisualFrameInfo2 interface.
                    fri2.UpdateReferenceNames(Fun.ToArr<string>(Fun.Map<string, string>(delegate(string st) { return dpNamespaceDst.ToString() + "." + st; }, "", fri.ContainedVisualizations)));
                }
                // Each element is refreshed with its rewritten resources.
                ve.Update(VisualUpdateFlags.VisualUpdateResource);
            }
        }

        private static IVisualObject CopyVisuObj(IVisualObject vo)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The object is written to a memory stream and read back, which yields a deep copy
                // without copying it member by member.
                IArchiveWriter aw = ObjHelper.CreateInstance<IArchiveWriter>(GUID_NEWBINARYARCHIVEWRITER);
                aw.Initialize(ms, Encoding.UTF8);
                aw.Save(vo);
                ms.Flush();
                // The writer leaves the stream at its end; rewinding to the start lets the reader
                // see the data just written.
                ms.Seek(0, SeekOrigin.Begin);
                IArchiveReader ar = ObjHelper.CreateInstance<IArchiveReader>(GUID_NEWBINARYARCHIVEREADER);
                ar.Initialize(ms);
                return (IVisualObject)ar.Load();
            }
        }

        //======================================================================================================================
        // return array with
        //    [0]: "Arial"
        //    [1]: 11      // "pixels" (???)
        //    [2]: 0       // seems to be RGB triplet of text color, apparently 0x00BBGGRR
        //    [3]: 1       // weight: 0 - 255, with 1 <=> bold, 0 <=> non-bold
        //    [4]: 0       // 0 horizontal, 1 vertical (only makes sense for rotated fonts)
        public static ArrayList GetFont(IVisualElem ve)
        {
            // Elements without this member get a fixed default font list that has the same
            // five-slot layout as the list read from the member.
            IVisualElemMember m = ve.GetVisualElemMember("m_pStaticTextProperties..Font");
            if (m == null) return new ArrayList(5) { "Arial", 11.0f, (uint)0, (byte)1, 0 };
            else return (ArrayList)m.Value;
        }

        // hack: "inverse" of CDSViewPageParam.cls::StringPixelLen: used in putting static text into frame as root visual element
        public static int ComputeTextWidthInPixels(string st, ArrayList alFont)
        {
            // Only the string length counts, e.g. "Hello" gives 5 * 7 + 10 = 45 pixels.
            return st.Length * 7 + 10;         // seems to be an upper bound for font size 11
        }

        //======================================================================================================================
        public static IEnumerable<IMetaObjectStub> FindToplevelTemplates(int nProj, Guid gdApp)
        {
            // Visualizations are listed with Guid.Empty as the application guid and filtered
            // through IsToplevelTemplate.
            return Fun.Filter<IMetaObjectStub>(IsToplevelTemplate, LibH.GetAvailableVisualizations(nProj, Guid.Empty));
        }
        public static bool IsToplevelTemplate(IMetaObjectStub mosVisu)
        {
            // A visualization is a top-level template only if its interface declares no inputs or
            // outputs and it contains both tab elements and an element named "Frame", each of
            // which passes its type check. The first failed condition returns false.
            IVisualElemCreatorFactory icf = ElemFactory();
            IVisualObject vo = OH.Resolve<IVisualObject>(mosVisu);
            if (HasInputsOrOutputs(vo)) return false;
            IVisualElem ve = FindElemByName(vo, GenVisu.TOPLEVEL_TAB_1_NAME);
            if (ve == null || !HasRequiredTypes(icf, ve, CheckTabType())) return false;
            ve = FindElemByName(vo, GenVisu.TOPLEVEL_TAB_2_NAME);
            if (ve == null || !HasRequiredTypes(icf, ve, CheckTabType())) return false;
            ve = FindElemByName(vo, "Frame");
            if (ve == null || !HasRequiredTypes(icf, ve, CheckFrameType())) return false;
            return true;
        }
        public static CheckElemTypeT CheckTabType()
        {
            // A tab passes if its creator implements all three of the rectangle, text and
            // animated-color creator interfaces, or if it is a frame creator.
            return OneOf(AllTypes(typeof(IRectangularElementCreator), typeof(ITextElementCreator), typeof(IAnimatedColoredElementCreator)),
                         AllTypes(typeof(IFrameCreator2))
                        );
        }
        public static CheckElemTypeT CheckNaviButtonType()
        {
            return OneOf(AllTypes(typeof(IButtonCreator)),
                         AllTypes(typeof(IFrameCreator2))
                        );
        }
        public static CheckElemTypeT CheckTextFieldType()
        {
            return AllTypes(typeof(ITextfieldCreator));
        }
        public static CheckElemTypeT CheckFrameType()
        {
            return AllTypes(typeof(IFrameCreator2));
        }
        private static CheckElemTypeT AllTypes(params Type[] ts)
        {
            // The predicate is true only if the creator's runtime type implements every listed
            // type; with no types it is true.
            return delegate (IVisualElemCreator vec) 
                    {
                        foreach (Type t in ts)
                        {
                            if (!t.IsAssignableFrom(vec.GetType())) return false;
                        }
                        return true;
                    };
        }
        private static CheckElemTypeT OneOf(params CheckElemTypeT[] cs)
        {
            // The predicate is true as soon as one of the checks passes; with no checks it is
            // false.
            return delegate (IVisualElemCreator vec)
            {
                foreach (CheckElemTypeT c in cs)
                {
                    if (c(vec)) return true;
                }
                return false;
            };
        }
        public static bool HasInputsOrOutputs(IVisualObject vo)
        {
            IVisualInterfaceErrorMessage[] outErrors;
            IList<IVisualInterfaceVariable2> vars = ParseDeclaration(vo, out outErrors);
            // A declaration with any Error or Fatal message counts as having no inputs or outputs.
            // These are the same three variable kinds that IsInOutVar tests.
            if (Fun.Find<IVisualInterfaceErrorMessage>(delegate (IVisualInterfaceErrorMessage e) { return e.Severity == Severity.Error || e.Severity == Severity.Fatal; },
                                                   outErrors) != null) return false;
            foreach (IVisualInterfaceVariable2 v in vars)
            {
                if (v.VariableType == Operator.VAR_EXTERNAL || v.VariableType == Operator.VAR_IN_OUT || v.VariableType == Operator.VAR)
                    return true;
            }
            return false;
        }
        public static bool HasRequiredTypes(IVisualElemCreatorFactory elf, IVisualElem ve, CheckElemTypeT ce)
        {
            try
            {
                // The factory throws ArgumentException for elements it cannot build a creator for;
                // this counts as a failed type check and returns false.
                IVisualElemCreator vec = Creator(elf, ve);
                return ce(vec);
            }
            catch (ArgumentException) { return false; }
        }

        public static long PosFromVElem(IVisualObject vo, IVisualElem ve)
        {
            // The source position is derived from the element's index in the visual object's
            // element list.
            IVisualSourcePosition4 vsp = ObjHelper.CreateInstance<IVisualSourcePosition4>(GUID_VISUAL_SOURCE_POSITION);
            vsp.SetElementNumber(GetElementNr(vo, ve));
            return vsp.Position;
        }

        // linear search
        private static short GetElementNr(IVisualObject vo, IVisualElem ve)
        {
            // Compares by reference, so an equal but distinct element object is not found, and the
            // result is -1 then.
            for (int i = vo.VisualElemList.Count,j = 0; j != i; ++j)
            {
                if (object.ReferenceEquals(vo.VisualElemList[j], ve)) return (short)j;
            }
            return -1;
        }

        public static void OffsetElem(IVisualObject vo, int iElemId, int xOffset, int yOffset)
        {
            // The element is found by its numeric id, not by its list position.
            IVisualElem ve = FindElemById(vo, iElemId);
            ve.Offset(xOffset, yOffset);
        }

        // prefixes the values of image id nodes with the given namespace
        private class UpdateNamespaceIdVisitor : ITypeNodeVisitor
        {
            /// <summary>
            /// The namespace is fixed at construction and prefixed to every image id value the
            /// visitor finds.
            /// </summary>
            private string m_stNamespace;
            public UpdateNamespaceIdVisitor(string stNamespace) { m_stNamespace = stNamespace; }

            public void visit(IStructuredTypeNode node) { VisitChildren(node); }
            public void visit(IArrayTypeNode node) { VisitChildren(node); }
            public void visit(IPointerTypeNode node) { VisitChildren(node); }
            /// <summary>
            /// Only basic nodes that have a non-null value and the ImageIdNode attribute are
            /// rewritten, e.g. "pic" becomes "Lib.pic". Their children are visited afterwards like
            /// those of any other node.
            /// </summary>
            public void visit(IBasicTypeNode node)
            {
                if (node.Value != null && node.Attributes.HasAttribute("ImageIdNode")) node.Value = m_stNamespace + "." + (string)node.Value;
                VisitChildren(node);
            }
            public void visit(IDynamicArrayNode node) { VisitChildren(node); }
            public void visit(IVisualizationNode node) { VisitChildren(node); }

            /// <summary>
            /// Visits the children in index order, so the whole tree below the starting node is
            /// walked depth-first.
            /// </summary>
            private void VisitChildren(ITypeNode node)
            {
                for (int i = 0; i != node.ChildCount; ++i)
                {
                    ITypeNode ttn = node.GetChild(i);
                    ttn.Accept(this);
                }
            }
        }
    }
}
