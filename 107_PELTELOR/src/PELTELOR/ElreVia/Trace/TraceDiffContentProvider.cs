/*
 * Builds matching comparison trees for two trace objects, each addressed by a project number and
 * an object guid, and merges accepted differences into the left object. GetLeftTree and
 * GetRightTree read each object and lay out its record settings, trigger, axes, diagrams and
 * variables as title, list and value nodes. Every value node carries a setter that walks from a
 * trace object down to the same setting. AcceptSingle records value changes, list deletions and
 * list insertions in a modifications table, and finds list parents through ParentViewer. On commit
 * with pending changes, Finish opens the left object for modification, applies the table to it and
 * hands it back to the object manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;

using static PELTELOR.ElreVia.FPlot.PlotConfig;

using Fun = PELTELOR.ElreVia.Utilities.Fun;

namespace PELTELOR.ElreVia.Trace 
{
  /// <summary>
  /// Both sides are identified only by project and guid, so each tree is rebuilt from a fresh read
  /// of the object manager whenever it is requested.
  /// </summary>
  class TraceDiffContentProvider : IDiffGenericContentProvider
  {
    readonly int m_nProjLeft;
    readonly Guid m_gdObjLeft;
    readonly int m_nProjRight;
    readonly Guid m_gdObjRight;
    /// <summary>
    /// Set from outside through ParentViewer; GetParent needs it to locate the list that holds a
    /// member node, so it must be assigned before list insertions or deletions are accepted.
    /// </summary>
    IDiffGenericViewer m_parentViewer;
    /// <summary>
    /// Collects every change accepted through AcceptSingle until Finish applies them to the left
    /// object.
    /// </summary>
    readonly IDiffGenericModificationsTable m_modifications;

    public TraceDiffContentProvider(int nProjLeft, Guid gdObjLeft, int nProjRight, Guid gdObjRight)
    { m_nProjLeft = nProjLeft; m_gdObjLeft = gdObjLeft; m_nProjRight = nProjRight; m_gdObjRight = gdObjRight;
      // One table is created per provider, so all accepted changes for this pair of objects gather
      // in the same place.
      m_modifications = APEnvironment.CreateDiffModificationsTable();
    }

    public IDiffGenericViewer ParentViewer
    {
      get { return m_parentViewer; }
      set { m_parentViewer = value; }
    }

    public void Finish(bool commit)
    {
      // Cancelling, or committing with nothing accepted, leaves the left object untouched and
      // never opens it for modification.
      if (commit && IsDirty())
      {// apply modifications to Left
        IObject oMgrLeft = null;
        try
        {
          oMgrLeft = GetLeftToModify();
          m_modifications.AssignModifications(oMgrLeft);
        }
        finally
        {
          // Runs in finally so the object taken for modification is handed back to the object
          // manager even if AssignModifications throws; it is skipped when GetLeftToModify itself
          // failed and left oMgrLeft null.
          if (oMgrLeft != null) { APEnvironment.ObjectMgr.SetObject(oMgrLeft.MetaObject, commit, this); }
        }
      }

      // nothing to do if changes are cancelled
    }

    IObject GetLeftToModify()
    { return APEnvironment.ObjectMgr.GetObjectToModify(m_nProjLeft, m_gdObjLeft).Object; }

    public IDiffGenericNode GetLeftTree()
    { return GetTree(m_nProjLeft, m_gdObjLeft); }

    public IDiffGenericNode GetRightTree()
    { return GetTree(m_nProjRight, m_gdObjRight); }

    /// <summary>
    /// A pair can be accepted when both sides hold simple values, or when a list member exists on
    /// only one side, which becomes an insertion into or a deletion from the left list.
    /// </summary>
    public bool CanAcceptSingle(IDiffGenericNodePair selection)
    {
      if (selection == null) { throw new ArgumentNullException("selection"); }
      if (IsSimpleValueModification(selection)
       || selection.Left is IDiffGenericListMemberNode && null == selection.Right
       || selection.Right is IDiffGenericListMemberNode && null == selection.Left
       || selection.Left is IDiffGenericListMemberNode && selection.Left is IDiffGenericListMemberNode)
      { return true; }
      return false;
    }

    static bool IsSimpleValueModification(IDiffGenericNodePair selection)
    {
      Debug.Assert(selection != null);
      return selection.Left is IDiffGenericNodeWithSimpleValue
        && selection.Right is IDiffGenericNodeWithSimpleValue;
    }

    /// <summary>
    /// The simple-value and paired list-member cases are recorded as value modifications. A member
    /// that exists only on the left is deleted, and one that exists only on the right is inserted.
    /// Only the deletion and insertion branches return true.
    /// </summary>
    public bool AcceptSingle(IDiffGenericNodePair selection)
    {
      if (selection == null) { throw new ArgumentNullException("selection"); }

      var nl = selection.Left as IDiffGenericListMemberNode;
      var nr = selection.Right as IDiffGenericListMemberNode;
      if (IsSimpleValueModification(selection))
      {
        m_modifications.AcceptValueModification(selection);
      }
      else if (null != nl && null != nr)
      {
        m_modifications.AcceptValueModification(selection);
      }
      else if (null != nl)
      {// the variable on the left needs to be removed
        // Deletion and insertion both go through the parent list on the left side, because the
        // left tree is the one that Finish modifies.
        var lp = GetParentListNode(selection);
        m_modifications.AcceptDeletionFromList(lp, nl);
        return true;
      }
      else if (null != nr)
      {// add a variable to the left tree (according to the right tree)
        var lp = GetParentListNode(selection);
        m_modifications.AcceptInsertionToList(lp, nr);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Asks the viewer for the parent pair of the selection and takes its left node, which must be
    /// a list node.
    /// </summary>
    IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
    {
      Debug.Assert(selection != null);
      var pp = GetParent(selection);
      Debug.Assert(pp != null);
      var lp = pp.Left as IDiffGenericListNode;
      Debug.Assert(lp != null);
      return lp;
    }
    IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
    {
      Debug.Assert(selection != null);
      var pv = ParentViewer;
      Debug.Assert(pv != null);
      return pv.GetParentNode(selection);
    }

    public bool IsDirty()
    { return m_modifications.IsDirty(); }

    IDiffGenericNode GetTree(int nProj, Guid gdObj)
    {
      // The object is opened read-only here; changes reach it only through Finish, which opens the
      // left object again for modification.
      var oTrace = (ITraceObject6)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
      Debug.Assert(oTrace != null);
      // The untitled root holds the configuration subtree followed by the Variables list. Both
      // sides come from this same builder, so for records of the same interface versions the
      // children appear in the same order.
      var root = new DiffNodeTitle("");
      root.AddChild(ConfigNode(oTrace));
      var varsNode = new DiffNodeList(Strings.Variables);
      root.AddChild(varsNode);
      // c caches the variable count; each variable node keeps only its index, which its setters
      // use later to find the variable in the target record.
      for (int c = oTrace.Record.VariableList.Count, i = 0; i < c; ++i)
      {
        varsNode.AddChild(VariableNode(oTrace, i));
      }

      return root;
    }

    static DiffNodeTitle ConfigNode(ITraceObject6 to)
    {
      // The record and settings must implement ITraceRecord5 and ITraceSettings2, otherwise these
      // casts throw InvalidCastException.
      var tr = (ITraceRecord5)to.Record;
      var ts = (ITraceSettings2)to.TraceSettings;

      var root = new DiffNodeTitle(tr.stRecordName);
      // Each setting becomes a title node with one value child. The value is read now for display,
      // and the lambda writes a new value into whichever record it is given later.
      root.AddChild(TriggerNode(to));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Comment, tr.stComment, ToStr),
        (tr_, o) => tr_.stComment = (string) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Task, tr.stTaskName, ToStr),
        (tr_, o) => tr_.stTaskName = (string) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.RecordCondition, tr.stCondition, ToStr),
        (tr_, o) => tr_.stCondition = (string) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_Microseconds, tr.bMicroSeconds, BoolToStr),
        (tr_, o) => tr_.bMicroSeconds = (bool) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_PersistentRecord, tr.bAutostart, BoolToStr),
        (tr_, o) => tr_.bAutostart = (bool) o));
      // The only entry that targets the trace settings rather than the record, so it goes through
      // SettingNodeS.
      root.AddChild(SettingNodeS(SA.rgs(Strings.Set_OverrideRuntimeBufferSize, ts.bOverrideRTSBufferSize, BoolToStr),
        (ts_, o) => ts_.bOverrideRTSBufferSize = (bool) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_EveryNCycles, tr.uiEveryNCycles, UintToStr), 
        (tr_, o) => tr_.uiEveryNCycles = (uint) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_RuntimeBufferSize, tr.uiBufferEntries, UintToStr), 
        (tr_, o) => tr_.uiBufferEntries = (uint) o));

      // Appearance, time axis and diagrams exist only on ITraceRecord6. Older records show none of these
      // settings.
      if (tr is ITraceRecord6)
      {
        root.AddChild(AppearanceNode(to));
        root.AddChild(AxisSettingsNode(Strings.Set_TimeAxis, to, to_ => ((ITraceRecord6)to_.Record).TimeAxis));
        root.AddChild(DiagramsNode(to));
      }
      return root;
    }

    static IDiffGenericNode TriggerNode(ITraceObject6 to)
    {
      var tr = (ITraceRecord5)to.Record;
      var root = new DiffNodeTitle(Strings.Set_Trigger);
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_Variable, tr.stTriggerVariable, ToStr),
        (tr_, o) => tr_.stTriggerVariable = (string) o));
      // Shows only the Defined bit of the trigger flags as a boolean; SetTriggerDefinedFlag writes
      // back that single bit and keeps the other flags.
      root.AddChild(SettingNodeR(SA.rgs(Strings.Set_Enabled, tr.tfTriggerFlags.HasFlag(TriggerFlags.Defined), BoolToStr),
        SetTriggerDefinedFlag));
      root.AddChild(SettingNodeR(SA.rgs(Strings.TriggerEdge, tr.teTriggerEdge, ToStr),
        (tr_, o) => tr_.teTriggerEdge = (TriggerEdge) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.PostTrigger, tr.uiPostTriggerSamples, UintToStr),
        (tr_, o) => tr_.uiPostTriggerSamples= (uint) o));
      root.AddChild(SettingNodeR(SA.rgs(Strings.TriggerLevel, tr.TriggerLevel, ToStr),
        (tr_, o) => tr_.TriggerLevel = (string) o));
      return root;
    }

    static IDiffGenericNode AppearanceNode(ITraceObject6 to)
    {
      var root = new DiffNodeTitle(Strings.Set_Appearance);
      // This also reads the record as ITraceRecord6 without a type check, so it is called only
      // for an ITraceRecord6.
      root.AddChild(AxisSettingsNode(Strings.Set_XAxis, to, to_ => ((ITraceRecord6)to_.Record).TimeAxis));
      return root;
    }

    /// <summary>
    /// iWhichDiagram is captured by every setter below, so writing a value assumes the target
    /// record has a diagram at the same position.
    /// </summary>
    static IDiffGenericNode DiagramNode(ITraceObject6 to, int iWhichDiagram)
    {
      var root = new DiffNodeTitle(Strings.Set_Diagram);
      var appearance = new DiffNodeTitle(Strings.Set_Appearance);
      root.AddChild(appearance);
      appearance.AddChild(DiagramSettingsNode(to, 
        to_ => ((ITraceRecord6)to_.Record).Diagrams[iWhichDiagram].Appearance.DiagramSettings));
      appearance.AddChild(AxisSettingsNode(Strings.Set_YAxis, to,
        to_ => ((ITraceRecord6)to_.Record).Diagrams[iWhichDiagram].Appearance.YAxisDefault));
      root.AddChild(VariablesNode(to, iWhichDiagram));
      // Reads the name straight through an ITraceRecord6 cast, so this node is built only for
      // records that have diagrams.
      appearance.AddChild(SettingNodeR(SA.rgs(Strings.Set_DiagramName, ((ITraceRecord6)to.Record).Diagrams[iWhichDiagram].Name, ToStr),
        (tr_, o) => ((ITraceRecord6)tr_).Diagrams[iWhichDiagram].Name = (string)o));
      return root;
    }

    static IDiffGenericNode DiagramsNode(ITraceObject6 to)
    {
      var diagramsNode = new DiffNodeTitle(Strings.Set_Diagrams);
      var tr6 = to.Record as ITraceRecord6;
      if (tr6 != null)
      {
        int cDiag = 0;
        // cDiag tracks the position of each diagram, because the nodes address diagrams by index
        // rather than by reference.
        foreach (var diag in tr6.Diagrams)
        {
          diagramsNode.AddChild(DiagramNode(to, cDiag));
          cDiag++;
        }
      }
      return diagramsNode;
    }

    static string VariableToString(object o)
    {
      // Any value that is not an ITraceVariable, including null, is displayed as "???".
      var s = "???";
      var v = o as ITraceVariable;
      if (v != null)
      {
        s = v.stVariableName;
      }
      return s;
    }

    static IDiffGenericNode DiagramVariableNode(ITraceObject6 to, int iWhichDiagram, int iWhichVariable)
    {
      // The displayed value is the trace variable that the diagram entry refers to, resolved
      // against the record. It is compared with TraceVariableEquality, so both the guid and the
      // name must match for the two sides to count as equal.
      return SettingNodeR(SA.rgs(Strings.Set_DiagramVariable, 
          ((ITraceRecord6)to.Record).Diagrams[iWhichDiagram].Variables[iWhichVariable].GetVariable((ITraceRecord6)to.Record), 
          VariableToString, TraceVariableEquality.Instance),
        (tr_,o) => 
        {
          var tr = tr_ as ITraceRecord6;
          var v = o as ITraceVariable;
          // The setter does nothing if the record is not an ITraceRecord6 or the value is not a
          // trace variable.
          if (null != tr && null != v)
          {
            bool bFound = false;
            int i = 0;
            // The linear search matches by guid only. If the variable is absent from the target
            // record's own variable list, the diagram is left unchanged.
            while (!bFound && i < tr_.VariableList.Count)
            {
              bFound = tr_.VariableList[i].guid == v.guid;
              if (!bFound) { ++i; }
            }

            if (bFound)
            {// replace the diagram entry at position iWhichVariable
              // Inserting the new entry at iWhichVariable pushes the old one to iWhichVariable + 1, so the RemoveAt drops
              // the old one; the count stays the same and only slot iWhichVariable changes.
              var dvc = tr.Diagrams[iWhichDiagram].Variables;
              var dv = dvc.CreateVar(v);
              dvc.Insert(iWhichVariable, dv);
              dvc.RemoveAt(iWhichVariable + 1);
            }
          }
        });
    }

    static IDiffGenericNode VariablesNode(ITraceObject6 to, int iWhichDiagram)
    {
      var root = new DiffNodeTitle(Strings.Set_DiagramVariables);
      var tr = to.Record as ITraceRecord6;
      if (tr != null)
      {
        int cDVar = 0;
        foreach (var dvar in tr.Diagrams[iWhichDiagram].Variables)
        {
          root.AddChild(DiagramVariableNode(to, iWhichDiagram, cDVar));
          cDVar++;
        }
      }
      return root;
    }

    /// <summary>
    /// sel picks which axis settings to show, such as the time axis or a diagram's default y axis.
    /// It is called now to read current values, and it is stored in each setter so that later
    /// writes reach the same axis on the target object.
    /// </summary>
    static IDiffGenericNode AxisSettingsNode(string stTitle, ITraceObject6 to, Func<ITraceObject6, IAxisSettings> sel)
    {
      var ret = new DiffNodeTitle(stTitle);
      // The selected settings must implement IAxisSettings2, since this cast throws otherwise.
      var acs = (IAxisSettings2)sel(to);
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_ScaleMode, acs.Mode, ToStr),
                                       (ac_, o) => ac_.Mode = (EAxisScaleMode) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Min, acs.MinVal, DoubleToStr),
                                       (ac_, o) => ac_.MinVal = (double) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Max, acs.MaxVal, DoubleToStr),
                                       (ac_, o) => ac_.MaxVal = (double) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Range, acs.Range, DoubleToStr),
                                       (ac_, o) => ac_.Range = (double) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_DrawDescription, acs.DrawDescription, BoolToStr),
                                       (ac_, o) => ac_.DrawDescription = (bool) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Description, acs.Description, ToStr),
                                       (ac_, o) => ac_.Description = (string) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Color, acs.Color, ToStr),
                                       (ac_, o) => ac_.Color = (Color) o, sel));
      // Fonts need their own comparer and formatter; both look at name, size and style flags, so
      // fonts that compare equal also display the same text.
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_Font, acs.Font, FontToStr, FontDescEquality.Instance),
                                       (ac_, o) => ac_.Font = (IFontDesc) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_DrawGrid, acs.DrawGrid, BoolToStr),
                                       (ac_, o) => ac_.DrawGrid = (bool) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_GridColor, acs.GridColor, ToStr),
                                       (ac_, o) => ac_.GridColor = (Color) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_FixedSpacingForTickMarks, acs.TickMarkFixedSpacing, BoolToStr),
                                       (ac_, o) => ac_.TickMarkFixedSpacing = (bool) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_TickMarkFixedDistance, acs.TickMarkFixedDistance, DoubleToStr),
                                       (ac_, o) => ac_.TickMarkFixedDistance = (double) o, sel));
      ret.AddChild(SettingNodeAS(SA.rgs(Strings.Set_TickMarksFixedSubdivisions, acs.TickMarkFixedSubdivisions, IntToStr),
                                       (ac_, o) => ac_.TickMarkFixedSubdivisions = (int) o, sel));
      return ret;
    }

    static IDiffGenericNode DiagramSettingsNode(ITraceObject6 to, Func<ITraceObject6, IDiagramSettings> sel)
    {
      var ret = new DiffNodeTitle(Strings.Set_Diagram);
      // Unlike the axis nodes, these setters reach the settings through sel with SettingNodeSel
      // and need no cast.
      var ds = sel(to);
      ret.AddChild(SettingNodeSel(SA.rgs(Strings.Set_DiagColorNormal, ds.BgColor, ToStr), 
                                        (ds_, o) => ds_.BgColor = (Color) o, sel));
      ret.AddChild(SettingNodeSel(SA.rgs(Strings.Set_DiagColorBack, ds.BgColorSel, ToStr), 
                                        (ds_, o) => ds_.BgColorSel = (Color) o, sel));
      return ret;
    }

    /// <summary>
    /// Example: Compose(sel, cast) yields to =&gt; cast(sel(to)), so a setter can step from a trace
    /// object to its axis settings and then to the wider interface.
    /// </summary>
    static Func<A, C> Compose<A, B, C>(Func<A, B> f, Func<B, C> g){ return (a => g(f(a))); }

    static IDiffGenericNode VariableNode(ITraceObject6 to, int idx)
    {
      var tv = GetVarByIdx(to.Record, idx);
      var tv4 = tv as ITraceVariable4;
      // The variable node carries its own name setter, AssignVarName(idx), which writes into the
      // variable at the same index of whatever record it receives.
      var ret = new DiffNodeVariable(tv, AssignVarName(idx));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_Visible, tv.bVisible, BoolToStr), 
                                 idx, (tv_, o) => tv_.bVisible = (bool) o));
      // Only variables that implement ITraceVariable4 get an Enabled child, so two sides of
      // different variable versions can have different numbers of children.
      if (tv4 != null)
      {
        ret.AddChild(
            SettingNodeV(SA.rgs(Strings.Set_Enabled, tv4.Enabled, BoolToStr), 
                                   idx, (tv_, o) => ((ITraceVariable4)tv_).Enabled = (bool) o));
      }
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_Color, tv.nGraphColor, IntColorToStr), 
                                 idx, (tv_, o) => tv_.nGraphColor = (int) o));
      // Line type and point type share the single field nGraphType, so each is shown separately
      // and written back through a helper that keeps the other part.
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_LineType, TH.CvtToLineType(tv.nGraphType), ToStr), 
                                 idx, (tv_, o) => UpdateLineType(tv_, (ELineType)o)));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_PointType, TH.CvtToPointType(tv.nGraphType), ToStr), 
                                 idx, (tv_, o) => UpdatePointType(tv_, (EPointType)o)));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_ActivateMinWarning, tv.bActivateMinWarning, BoolToStr), 
                                 idx, (tv_, o) => tv_.bActivateMinWarning = (bool) o));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_CriticalLowerLimit, tv.fMinWarningArea, DoubleToStr), 
                                 idx, (tv_, o) => tv_.fMinWarningArea = (float) o));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_WarningMinColor, tv.nMinColor, IntColorToStr),
                                 idx, (tv_, o) => tv_.nMinColor = (int) o));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_ActivateMaxWarning, tv.bActivateMaxWarning, BoolToStr),
                                 idx, (tv_, o) => tv_.bActivateMaxWarning = (bool) o));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_CriticalUpperLimit, tv.fMaxWarningArea, DoubleToStr),
                                 idx, (tv_, o) => tv_.fMaxWarningArea = (float) o));
      ret.AddChild(
          SettingNodeV(SA.rgs(Strings.Set_WarningMaxColor, tv.nMaxColor, IntColorToStr),
                                 idx, (tv_, o) => tv_.nMaxColor = (int) o));
      return ret;
    }

    /// <summary>
    /// Reads the current point type before packing, so changing the line style leaves the point
    /// style as it was; UpdatePointType does the reverse.
    /// </summary>
    static void UpdateLineType(ITraceVariable3 tv, ELineType lt)
    {
      EPointType pt = TH.CvtToPointType(tv.nGraphType);
      tv.nGraphType = TH.CvtToGraphType(lt, pt);
    }

    static void UpdatePointType(ITraceVariable3 tv, EPointType pt)
    {
      ELineType lt = TH.CvtToLineType(tv.nGraphType);
      tv.nGraphType = TH.CvtToGraphType(lt, pt);
    }

    static IDiffGenericNode SettingNodeAS(SA args, Action<IAxisSettings2, object> assignValue, 
      Func<ITraceObject6, IAxisSettings> sel)
    {
      // sel yields IAxisSettings; composing it with Fun.Ca<IAxisSettings, IAxisSettings2>.st lets
      // the setter receive the IAxisSettings2 that the lambdas in AxisSettingsNode expect.
      return SettingNode(args, ApplySel<IAxisSettings2>(assignValue, Compose(sel, Fun.Ca<IAxisSettings, IAxisSettings2>.st)));
    }

    static IDiffGenericNode SettingNodeV(SA args, int idx, Action<ITraceVariable3, object> assignValue)
    {
      return SettingNode(args, ApplySel<ITraceVariable3>(assignValue, to => GetVarByIdx(to.Record, idx)));
    }

    static IDiffGenericNode SettingNodeR(SA args, Action<ITraceRecord5, object> assignValue)
    {
      return SettingNode(args, ApplySel<ITraceRecord5>(assignValue, to => (ITraceRecord5)to.Record));
    }

    static IDiffGenericNode SettingNodeS(SA args, Action<ITraceSettings2, object> assignValue)
    {
      return SettingNode(args, ApplySel<ITraceSettings2>(assignValue, to => (ITraceSettings2)to.TraceSettings));
    }

    /// <summary>
    /// Turns a setter on a part into a setter on the whole trace object by running sel first.
    /// Example: ApplySel(a, to =&gt; to.Record) called with (obj, 5) runs a(obj.Record, 5).
    /// </summary>
    static Action<ITraceObject6, object> ApplySel<T>(Action<T, object> a, Func<ITraceObject6, T> sel)
    { return (to_, o) => a(sel(to_), o); }

    static IDiffGenericNode SettingNodeSel<T>(SA args, Action<T, object> assignValue, Func<ITraceObject6, T> sel)
    { return SettingNode(args, ApplySel(assignValue, sel)); }

    /// <summary>
    /// Every setting ends up as a title node with a single DiffNodeValue child holding the value,
    /// its formatter, its comparer and the setter.
    /// </summary>
    static IDiffGenericNode SettingNode(SA args, Action<ITraceObject6, object> assignValue)
    {
      var root = new DiffNodeTitle(args.stName);
      var val = new DiffNodeValue(args.value, args.toStr, args.eq, assignValue);
      root.AddChild(val);
      return root;
    }

    static void SetTriggerDefinedFlag(ITraceRecord5 tr, object o)
    { tr.tfTriggerFlags = SetFlag(tr.tfTriggerFlags, TriggerFlags.Defined, (bool) o); }

    /// <summary>
    /// Works for any enum by widening both values to ulong. Example: flags 0b0101 and flag 0b0100
    /// give 0b0101 when bSet is true, and 0b0001 when bSet is false.
    /// </summary>
    static E SetFlag<E>(E flags, E flag, bool bSet)
    {
      var nflags = Convert.ToUInt64(flags);
      var nflag = Convert.ToUInt64(flag);
      var nres = bSet ? (nflags | nflag) : (nflags & ~nflag);
      return (E)Enum.ToObject(typeof(E), nres);
    }

    /// <summary>
    /// idx must lie within VariableList, and the entry must implement ITraceVariable3, otherwise
    /// this throws.
    /// </summary>
    static ITraceVariable3 GetVarByIdx(ITraceRecord tr, int idx)
    { return (ITraceVariable3) tr.VariableList[idx]; }

    static Action<ITraceRecord, object> AssignVarName(int idx)
    { return (tr, o) => GetVarByIdx(tr, idx).stVariableName = (string) o; }

    /// <summary>
    /// The value must not be null, because ToString is called on it directly.
    /// </summary>
    static string ToStr(object v)
    { return v.ToString(); }

    static string FontToStr(object o)
    {
      var fd = (IFontDesc) o;
      var fs = CnfH.GetStyleFlags(fd);
      // The invariant format info keeps the font size text the same whatever the current culture.
      return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0};{1};{2}", fd.Name, fd.Size, fs);
    }

    static string BoolToStr(object o)
    { return ConfH.ConvertToIEC(o, TypeClass.BOOL); }

    static string UintToStr(object v)
    { return ConfH.ConvertToIEC(v, TypeClass.UINT); }

    static string IntToStr(object v)
    { return ConfH.ConvertToIEC(v, TypeClass.INT); }

    static string DoubleToStr(object v)
    { return ConfH.ConvertToIEC(v, TypeClass.LREAL); }

    /// <summary>
    /// The int holds a packed ARGB value. Example: 0xFF0000FF becomes Color [A=255, R=0, G=0,
    /// B=255].
    /// </summary>
    static string IntColorToStr(object o)
    { return Color.FromArgb((int)o).ToString(); }

    /// <summary>
    /// Holds what one setting node needs: a label, the current value, a formatter and an equality
    /// comparer.
    /// </summary>
    struct SA
    {
      public readonly string stName;
      public readonly object value;
      public readonly Func<object, string> toStr;
      public readonly IEqualityComparer eq;

      internal SA(string stName_, object value_, Func<object, string> toStr_, IEqualityComparer eq_)
      { stName = stName_; value = value_; toStr = toStr_; eq = eq_; }
      /// <summary>
      /// The overload without a comparer falls back to object equality, which compares boxed
      /// numbers, bools, strings and colors by value.
      /// </summary>
      public static SA rgs(string stName_, object value_, Func<object, string> toStr_) 
        { return new SA(stName_, value_, toStr_, EqualityComparer<object>.Default); }
      public static SA rgs(string stName_, object value_, Func<object, string> toStr_, IEqualityComparer eq_) 
        { return new SA(stName_, value_, toStr_, eq_); }
    }

    class FontDescEquality : EqualityComparer<IFontDesc>
    {
      public static FontDescEquality Instance { get { return s_inst; } }
      /// <summary>
      /// Compares only name, size and style flags, the same parts that FontToStr prints.
      /// </summary>
      public override bool Equals(IFontDesc fdX, IFontDesc fdY)
      {
        return fdX.Name == fdY.Name && fdX.Size == fdY.Size
          && CnfH.GetStyleFlags(fdX) == CnfH.GetStyleFlags(fdY);
      }

      /// <summary>
      /// Combines the hashes of the same three parts used by Equals, so fonts that compare equal
      /// hash alike.
      /// </summary>
      public override int GetHashCode(IFontDesc fd)
      { 
        return (fd.Name.GetHashCode())
          ^ (fd.Size.GetHashCode())
          ^ (CnfH.GetStyleFlags(fd).GetHashCode());
      }

      static FontDescEquality s_inst = new FontDescEquality();
    }

    class TraceVariableEquality : EqualityComparer<ITraceVariable>
    {
      internal static TraceVariableEquality Instance { get { return s_inst; } }
      /// <summary>
      /// A variable counts as different if either its guid or its name differs, so a rename shows
      /// up as a change.
      /// </summary>
      public override bool Equals(ITraceVariable var1, ITraceVariable var2)
      { return var1.guid == var2.guid && var1.stVariableName == var2.stVariableName; }

      public override int GetHashCode(ITraceVariable var)
      { return var.guid.GetHashCode() ^ var.stVariableName.GetHashCode(); }

      static TraceVariableEquality s_inst = new TraceVariableEquality();
    }

  }// class TraceDiffContentProvider
}// namespace PELTELOR.ElreVia.Trace
