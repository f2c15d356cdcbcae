/*
 * Helper types for visualization elements. VisualTableElem passes cursor, click, mouse, keyboard
 * and extra painting requests to its table edit handler dispatcher, and draws a dotted frame after
 * the editor has painted. ElementEditState takes a snapshot of an element's selection, modify
 * point, property-view tables and complex-input tables, recursing into sub-elements, and
 * AssignToElem puts them onto a rebuilt element by matching names. EditorContext holds the project
 * handle, object guid, style, hotkey providers and a copy of the target constraints filtered for
 * one element. The file also holds a consistency-check result record, a target-setting lookup, a
 * type node ID allocator, and a lookup for the application that holds an element's data.
 */
using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.VisualElem
{
    #region Using

    using System;
    using System.Drawing;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Drawing.Imaging;
    using System.Windows.Forms.Design;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using Drawing2D = System.Drawing.Drawing2D;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.TargetSettings;

    using PELTELOR.ElreVia.Controls;

    using PELTELOR.ElreVia.ActionObject;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.DataSourcesObject;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.VisuGenerated;

    using PELTELOR.ElreVia.VisualElem.VisualArea;
    using PELTELOR.ElreVia.VisualElem.VisualEditActions;


    using PELTELOR.ElreVia.ObjectCommands;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualPaintCommands;
    using PELTELOR.ElreVia.VisualStyles;

    using PELTELOR.ElreVia.InputAssistant;


    using PELTELOR.ElreVia.STObject;


    using PELTELOR.ElreVia.OnlineExpressionInterpreter;

    using PELTELOR.ElreVia.IECTextEditor;

    using PELTELOR.ElreVia.UnitConversionObject;

    using PELTELOR.ElreVia.LanguageModelUtilities;

    using PELTELOR.ElreVia.ConvertedIECCode;

    using PELTELOR.ElreVia.TrendRecordingObjects;
    using PELTELOR.ElreVia.TaskConfig;

    using PELTELOR.ElreVia.Compression;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.ProjectCompare;


    using RecipeManObject;

    #endregion

    #region TableElem

    public partial class GenericVisualElem : GenericObject2,
        IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15,
        IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9,
        IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3,
        IVisualElem2, IVisualElem, IVisualElemMemberProvider, IVisualElemSpecialPainting,
        IVisualElemUndoRedo
    {
        /// <summary>
        /// VisualElement that represents a table with one Header-Column and one Header-Row
        /// </summary>
        internal sealed partial class VisualTableElem : VisualRectElem, IVisualElemSpecialPainting
        {
            public override System.Windows.Forms.Cursor GetCursor(int x, int y, ref VisualArea.CursorState csState)
            {
                Cursor c = null;
                // The dispatcher is asked for a cursor only while the table is selected. When it
                // gives null, the base element's cursor is used.
                if (Selected)
                {
                    c = _tableEditHandlerDispatcher.GetCursor(x, y, ref csState);
                }
                if (null == c)
                {
                    c = base.GetCursor(x, y, ref csState);
                }
                return c;
            }

            public override bool IsClickedToModify(int x, int y)
            {
                // The base rectangle's hit test comes first, and the dispatcher is asked only when
                // the base one does not trigger.
                bool modificationtriggered = base.IsClickedToModify(x, y);
                if (!modificationtriggered)
                {
                    modificationtriggered = _tableEditHandlerDispatcher.IsClickedToModify(x, y);
                }
                return modificationtriggered;
            }

            internal override Guid OwningObjectGuid
            {
                set
                {
                    // The guid is passed on to each sub-element of the owner that implements
                    // IVisualElem.
                    foreach (object subElem in _owner._subElements.Values)
                    {
                        if (subElem is IVisualElem)
                        {
                            ((IVisualElem)subElem).OwningObjectGuid = value;
                        }
                    }
                }
            }

            public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed)
            {
                PELTELOR.ElreVia.Core.Objects.IUndoableAction[] createdSingleActions = null;

                // bProcessed starts as false, so for any message other than down, move or up the
                // method returns null and reports the event as not processed.
                bProcessed = false;
                switch (mtType)
                {
                    case MessageType.MouseDown:
                        createdSingleActions = _tableEditHandlerDispatcher.HandleMouseDown(x, y, ref bProcessed);
                        break;
                    case MessageType.MouseMove:
                        createdSingleActions = _tableEditHandlerDispatcher.HandleMouseMove(x, y, ref bProcessed);
                        break;
                    case MessageType.MouseUp:
                        createdSingleActions = _tableEditHandlerDispatcher.HandleMouseUp(x, y, ref bProcessed);
                        break;
                }

                return createdSingleActions;
            }

            internal override void HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
            {
                // Key down and key up go to separate dispatcher handlers, both given the current
                // mouse position.
                if (bDown)
                {
                    _tableEditHandlerDispatcher.HandleKeyDown(key, modifiers, iMouseX, iMouseY);
                }
                else
                {
                    _tableEditHandlerDispatcher.HandleKeyUp(key, modifiers, iMouseX, iMouseY);
                }
            }

            public override void DoAdditionalPainting(Graphics graphics)
            {
                _tableEditHandlerDispatcher.DoAdditionalPainting(graphics);
            }

            internal string PathRowHeaderWidth
            {
                get { return _stPathRowHeaderWidth; }
            }

            internal string PathShowRowHeader
            {
                get { return _stPathShowRowHeader; }
            }

            internal string PathRowHeight
            {
                get { return _stPathRowHeight; }
            }

            protected override bool RepaintDuringRectangleEdit
            {
                get
                {
                    return false;
                }
            }

            #region IVisualElemSpecialPainting Members

            public SpecialPaintMode PaintMode
            {
                get
                {
                    // Special painting is requested on every pass only while the rectangle is
                    // being dragged to change its size; otherwise it happens only after the editor
                    // has painted.
                    if (_dsDragState != DragState.ModifyRect)
                        return SpecialPaintMode.AfterEditorPaint;
                    else
                        return SpecialPaintMode.Always;
                }
            }

            public void Paint(SpecialPaintMode paintInfo, System.Drawing.Graphics g)
            {
                if (g == null)
                    throw new ArgumentNullException("g");

                // The frame is drawn only on the after-editor pass. A call with any other mode,
                // including Always, draws nothing.
                if (paintInfo != SpecialPaintMode.AfterEditorPaint)
                    return;

                // The pen is disposed when the using block ends; the dotted black frame follows
                // the element's rectangle.
                using (Pen pen = new Pen(Color.Black))
                {
                    pen.DashStyle = Drawing2D.DashStyle.Dot;
                    g.DrawRectangle(pen, GetRect());
                }
            }

            #endregion

        } // of VisualTableElem

        /// <summary>
        /// Keeps an element's edit state so that it can be moved onto a new instance of the same
        /// element, for example after the element is rebuilt.
        /// </summary>
        private class ElementEditState : IVisualElemEditState
        {
            public ElementEditState(GenericVisualElem baseElem)
            {
                _bSelected = baseElem.Selected;
                _bFirstSelected = baseElem.FirstSelected;
                _nModifyPoint = baseElem._veVisualElem.TheModifyPoint;

                // The hashtables are kept by reference, so the new element will share the same
                // table objects, not copies.
                _htPropertyViewItem2TypeNodeId = baseElem.m_htPropertyViewItem2TypeNodeId;
                _htObject2PropertyViewNode = baseElem.m_htObject2PropertyViewNode;

                _bDelayedAfterSerialize = baseElem._bDelayedAfterSerialize;
                foreach (ComplexInput ci in baseElem._htConfiguredComplexInputs.Values)
                {
                    // Tables are keyed by complex input name, and a later input with the same name
                    // overwrites an earlier one.
                    _dictComplexInputName2HashtablePropertyToNode[ci.Name] = ci.PropertyItem2TypeNodeIdTable;
                    _dictComplexInputName2HashtableObjectToProperty[ci.Name] = ci.Object2PropertyNodeTable;
                }

                // Builds a snapshot for each sub-element recursively. Keys must be strings and
                // values GenericVisualElem, or the casts throw.
                foreach (System.Collections.DictionaryEntry kvp in baseElem._subElements)
                    _dictSubElementEditState.Add((string)kvp.Key, new ElementEditState((GenericVisualElem)kvp.Value));
            }

            public void AssignToElem(GenericVisualElem newElem)
            {

                newElem.Selected = _bSelected;
                newElem.FirstSelected = _bFirstSelected;
                newElem._veVisualElem.TheModifyPoint = _nModifyPoint;

                newElem.m_htObject2PropertyViewNode = _htObject2PropertyViewNode;
                newElem.m_htPropertyViewItem2TypeNodeId = _htPropertyViewItem2TypeNodeId;

                newElem._bDelayedAfterSerialize = _bDelayedAfterSerialize;

                // Complex inputs are created first so that their tables can be restored. Inputs
                // whose names are not in the snapshot keep the tables they already have.
                newElem.CreateComplexInputsIfNeeded();
                foreach (ComplexInput ci in newElem._htConfiguredComplexInputs.Values)
                {
                    Hashtable ht;

                    if (_dictComplexInputName2HashtablePropertyToNode.TryGetValue(ci.Name, out ht))
                        ci.PropertyItem2TypeNodeIdTable = ht;

                    if (_dictComplexInputName2HashtableObjectToProperty.TryGetValue(ci.Name, out ht))
                        ci.Object2PropertyNodeTable = ht;
                }

                foreach (KeyValuePair<string, ElementEditState> kvp in _dictSubElementEditState)
                {
                    // Sub-elements with no matching key in the new element are skipped without
                    // error.
                    if (newElem._subElements.ContainsKey(kvp.Key))
                        kvp.Value.AssignToElem((GenericVisualElem)newElem._subElements[kvp.Key]);
                }
            }

            private bool _bSelected;
            private bool _bFirstSelected;
            private Hashtable _htPropertyViewItem2TypeNodeId;
            private Hashtable _htObject2PropertyViewNode;
            private bool _bDelayedAfterSerialize;
            private int _nModifyPoint;
            private Dictionary<string, Hashtable> _dictComplexInputName2HashtablePropertyToNode = new Dictionary<string, Hashtable>();
            private Dictionary<string, Hashtable> _dictComplexInputName2HashtableObjectToProperty = new Dictionary<string, Hashtable>();

            private Dictionary<string, ElementEditState> _dictSubElementEditState = new Dictionary<string, ElementEditState>();
        }

        /// <summary>
        /// Context for editing VisualElems.
        /// </summary>
        internal class EditorContext
        {
            /// <summary>
            /// Creates a new empty context
            /// </summary>
            internal EditorContext()
            {
                _targetConstraints = null;
                // An empty context uses -1 as the project handle and Guid.Empty as the object,
                // with all references null.
                _nProjectHandle = -1;
                _gdObject = Guid.Empty;
                _style = null;
                _availableHotkeys = null;
                _hotkeysConfig = null;
            }

            /// <summary>
            /// Creates a EditorContext from an IVisualElemEditiorContext filtering the constraints
            /// that contain the elem.
            /// </summary>
            /// <param name="editorCtx">Used as data source. Must be not null.</param>
            /// <param name="elem">The current VisualElement. Used to filter the constraints that contain elem.
            /// Must not be null.</param>
            internal EditorContext(IVisualElemEditiorContext editorCtx, GenericVisualElem elem)
            {
                Debug.Assert(editorCtx != null, "editorCtx != null");
                Debug.Assert(elem != null, "elem != null");

                _nProjectHandle = editorCtx.ProjectHandle;
                _gdObject = editorCtx.ObjectGuid;
                _style = editorCtx.CurrentlyActiveStyle;
                // These casts throw if the editor context hands back a different type; null passes
                // through.
                _availableHotkeys = (IAvailableHotkeysProvider)editorCtx.AvailableHotkeysProvider;
                _hotkeysConfig = (IHotkeysConfiguration)editorCtx.HotkeysConfiguration;
                SetTargetConstrains(editorCtx.TargetConstraints, elem);

            }

            public IVisualElemTargetConstraint[] TargetConstraints
            {
                get { return _targetConstraints; }
            }

            public int ProjectHandle
            {
                get { return _nProjectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return _gdObject; }
            }

            public PELTELOR.ElreVia.VisualStyles.IVisualizationStyle CurrentlyActiveStyle
            {
                get { return _style; }
            }

            public PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider AvailableHotkeysProvider
            {
                get { return _availableHotkeys; }
            }

            public PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration HotkeysConfiguration
            {
                get { return _hotkeysConfig; }
            }

            internal void SetHoteysInfo(IAvailableHotkeysProvider availableHotkeysProvider, IHotkeysConfiguration hotkeysConfiguration)
            {
                _availableHotkeys = availableHotkeysProvider;
                _hotkeysConfig = hotkeysConfiguration;
            }

            /// <summary>
            /// Builds this context's own constraint array from the given one. Visibility
            /// constraints are cloned and marked active for this element; all other constraints are
            /// shared. A null array leaves both the context and elem unchanged.
            /// </summary>
            internal void SetTargetConstrains(IVisualElemTargetConstraint[] targetConstraints, GenericVisualElem elem)
            {
                Debug.Assert(elem != null, "elem != null");

                if (targetConstraints != null)
                {
                    // The new array has the same length, and index keeps each constraint at its
                    // original position.
                    _targetConstraints = new IVisualElemTargetConstraint[targetConstraints.Length];
                    int index = 0;
                    foreach (IVisualElemTargetConstraint constraint in targetConstraints)
                    {
                        if (constraint.Flag == VisualElemTargetContraintFlags.VisibleForElementVisibility)
                        {
                            // ElementList holds element names separated by '|'. A constraint is
                            // active when a name equals this element's name exactly
                            // (case-sensitive), or equals "all" in any case. Example: "Rect1|ALL"
                            // is active for every element, and "rect1" is not active for "Rect1".
                            string[] elementNameList = constraint.ElementList.Split('|');
                            bool active = false;
                            foreach (string name in elementNameList)
                                if (name.Equals(elem._stName) || name.ToLowerInvariant().Equals("all"))
                                    active = true;

                            // The constraint is cloned before Active is set, so the caller's array
                            // and other elements' copies keep their own flags.
                            _targetConstraints[index] = (IVisualElemTargetConstraint)((ICloneable)constraint).Clone();
                            _targetConstraints[index].Active = active;

                        }
                        else
                            _targetConstraints[index] = targetConstraints[index];

                        index++;
                    }

                    // elem's _sentinel is cleared whenever a non-null constraint array was
                    // applied.
                    elem._sentinel = null;
                }
            }

            private IVisualElemTargetConstraint[] _targetConstraints;
            private int _nProjectHandle;
            private Guid _gdObject;
            private IVisualizationStyle _style;
            private IAvailableHotkeysProvider _availableHotkeys;
            private IHotkeysConfiguration _hotkeysConfig;
        }
    }

    #endregion TableElem

    #region InputActionConsistencyCheckResult

    /// <summary>
    /// Read-only record of a single input action check result: message, severity, position, action
    /// number and whether duplicates should be avoided.
    /// </summary>
    sealed class InputActionConsistencyCheckResult : IInputActionConsistencyCheckResult
    {
        internal InputActionConsistencyCheckResult(
            string stMessage, Severity eSeverity, long lPosition, int iActionNr, bool bAvoidDuplicates)
        {
            _stMessage = stMessage;
            _eSeverity = eSeverity;
            _lPosition = lPosition;
            _iActionNr = iActionNr;
            _bAvoidDuplicates = bAvoidDuplicates;
        }

        public string Message
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get { return _eSeverity; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public int ActionNr
        {
            get { return _iActionNr; }
        }

        public bool AvoidDuplicates
        {
            get { return _bAvoidDuplicates; }
        }

        private string _stMessage;
        private Severity _eSeverity;
        private long _lPosition;
        private int _iActionNr;
        private bool _bAvoidDuplicates;
    }
    #endregion InputActionConsistencyCheckResult

    #region LocalTargetSettings

    /// <summary>
    /// Represents the local target settings for the Visual Elements. 
    /// </summary>
    [TypeGuid("{7646CA5C-E744-4E11-A9F1-F5A1FCC66897}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting TraceManager
        {
            // Looks up the trace manager setting by its path each time the property is read;
            // nothing is cached.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager"); }
        }
    }

    #endregion LocalTargetSettings

    #region TypeNodeIDManager
    /// <summary>
    /// Hands out type node IDs so that none is reused within one manager instance.
    /// </summary>
    public sealed class TypeNodeIDManager
    {
        internal static string ATTRIBTE_USE_INVALID_TYPE_NODE_ID = "UseInvalidTypeNodeIDrecursively";

        private bool HasToUseInvalidTypeNodeID(ITypeNode parent)
        {
            // Checks the given node and then each ancestor in turn; true as soon as any of them
            // carries the attribute, false at the top of the chain.
            if (parent == null) { return false; }

            if (parent.Attributes.HasAttribute(ATTRIBTE_USE_INVALID_TYPE_NODE_ID))
            {
                return true;
            }

            return HasToUseInvalidTypeNodeID(parent.Parent);
        }

        internal short GetNextFreeID(TypeNode parent)
        {
            // Returns the lowest ID not yet used, counting up from 0, and marks it used. Example:
            // with 0, 1 and 3 used, it returns 2. If the node or an ancestor carries the
            // attribute, it returns 0 without marking anything.
            short nextFreeTypeNodeID = 0;
            if (!HasToUseInvalidTypeNodeID(parent))
            {
                while (_htAlreadyUsedIDs.ContainsKey(nextFreeTypeNodeID))
                {
                    nextFreeTypeNodeID++;
                }
                SetIDAlreadyUsed(nextFreeTypeNodeID);
            }
            return nextFreeTypeNodeID;
        }

        internal void SetIDAlreadyUsed(short sId)
        {
            // Uses the indexer, so marking an ID twice overwrites the entry instead of throwing.
            _htAlreadyUsedIDs[sId] = sId;
        }

        private Hashtable _htAlreadyUsedIDs = new Hashtable();
    }
    #endregion TypeNodeIDManager

    #region ApplicationConfigurationEvaluator

    [TypeGuid("{A5C89243-982C-48A0-A732-871B6E664B87}")]
    public sealed class ApplicationConfigurationEvaluator : IApplicationConfigurationEvaluator
    {
        public string GetDataContainingApplication(IVisualElem visuElem)
        {
            string stApplication = string.Empty;
            // The application is read from the element's "m_sApplication" member. Only a
            // NameGuidObject value yields a name; any other value, or a missing member, gives an
            // empty string.
            IVisualElemMember vem = visuElem.GetVisualElemMember("m_sApplication");
            if (vem != null
                && vem.Value != null)
            {
                if (vem.Value is NameGuidObject)
                {
                    stApplication = ((NameGuidObject)vem.Value).Name;
                }
            }

            // Keeps the result non-null even when the NameGuidObject's name is null.
            if (stApplication == null)
            {
                stApplication = string.Empty;
            }
            return stApplication;
        }

        public IMetaObjectStub GetDataContainingApplication(IMetaObject moVisu, IVisualElem visuElem)
        {
            IMetaObjectStub moDataCtxApplicationDefinitionObject = null;
            string stApplication = GetDataContainingApplication(visuElem);
            // With no configured application, the visualization's owning application object is
            // used. Otherwise an application object with that name is searched in the
            // visualization's project, and FindObject is given a list holding the device and
            // application object types.
            if (string.IsNullOrEmpty(stApplication))
            {
                moDataCtxApplicationDefinitionObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                    moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));
            }
            else
            {
                List<Type> lstTypeNotClass = new List<Type>();
                lstTypeNotClass.Add(typeof(IDeviceObject));
                lstTypeNotClass.Add(typeof(IApplicationObject));

                moDataCtxApplicationDefinitionObject = APEnvironment.ObjectMgrUtilities.FindObject(
                    moVisu.ProjectHandle, typeof(IApplicationObject), stApplication, lstTypeNotClass);
            }
            return moDataCtxApplicationDefinitionObject;
        }
    }

    #endregion ApplicationConfigurationEvaluator

}
