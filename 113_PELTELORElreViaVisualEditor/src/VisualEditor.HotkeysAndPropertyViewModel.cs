/*
 * Keeps the visual elements of the editor in step with hotkey, target-constraint and gradient
 * providers, finds elements by Guid, Id, reference or index, and moves the selection forward or
 * backward through a list. It also turns edits made in the element-list table and in the property
 * view into undoable actions. Provider state flows in one direction:
 * AssignAvailableTargetProviders stores _hotkeysProvider and _targetConstraints, and
 * AssignToElementForReading later passes them to each element. PropertyRootNodes rebuilds
 * _lstCategories and records the shown element Guids in _lastPropertyViewSelectedIds.
 * DefaultCategory reads _lstCategories, and OnPropertiesChanged clears
 * _lastPropertyViewSelectedIds once changes are applied.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Implementation of the visual editor.
    /// </summary>
    public partial class VisualEditor: System.Windows.Forms.UserControl,
        IVisualEditor3, IPropertyViewModelProvider4, IVisualElemListProvider, IHasOnlineMode2,
        IHasToolBoxItems2
    {
        #region Hotkeys

        /// <summary>
        /// Holds the handlers of HotkeysReload through the explicit accessors below;
        /// RaiseHotkeysReload invokes it.
        /// </summary>
        private EventHandler ct;

        internal event EventHandler HotkeysReload
        {
            add
            {
                ct += value;
            }
            remove
            {
                ct -= value;
            }
        }

        /// <summary>
        /// Only elements that implement IVisualElem7, the interface that receives hotkey
        /// information, are marked for update. Only the top level of CurrentVisualElemList is
        /// walked here, not a flattened list. The property view is refreshed afterwards in every
        /// case, even when the list is null.
        /// </summary>
        internal void HotkeysModified()
        {
            if (CurrentVisualElemList != null)
            {
                foreach (IVisualElem ve in CurrentVisualElemList)
                {
                    IVisualElem7 ve7 = ve as IVisualElem7;
                    if (ve7 != null)
                    {
                        ve.Update(VisualUpdateFlags.UpdateRequired);
                    }
                }
            }
            UpdatePropertyView();
        }
        #endregion

        /// <summary>
        /// Each provider is taken according to the interface it implements. If two providers of the
        /// same kind are passed, the later one replaces the earlier. Every path ends with all
        /// elements of the flattened current list marked for update. For example, an array holding
        /// only a hotkeys provider leaves providerFound false, so the fallback block does that
        /// refresh.
        /// </summary>
        internal void AssignAvailableTargetProviders(IAvailableTargetProvider[] providers)
        {
            // Constraints are reset first, so they stay null when the array holds neither a
            // constraints provider nor a StandardGradientProvider. In that case
            // AssignToElementForReading skips SetTargetConstraints.
            _targetConstraints = null;

            _htAvailableTargetVisualElements.Clear();
            _htNotAvailableTargetVisualElements.Clear();
            _htInverseAvailableTargetVisualElements.Clear();
            // Set only by the constraints and gradient branches, because they already refresh the
            // elements themselves. A hotkeys provider alone leaves it false.
            bool providerFound = false;
            foreach (IAvailableTargetProvider provider in providers)
            {
                // The checks are an else-if chain. A provider that implements both the hotkeys and
                // the constraints interface is therefore stored only as the hotkeys provider.
                if (provider is IAvailableHotkeysProvider)
                {
                    _hotkeysProvider = (IAvailableHotkeysProvider)provider;
                }
                else if (provider is IAvailableTargetConstraintsProvider)
                {
                    _targetConstraintsProvider = (IAvailableTargetConstraintsProvider)provider;
                    // TargetConstraints is read right after the provider field is assigned, and
                    // its result is cached in _targetConstraints for later calls to
                    // AssignToElementForReading.
                    _targetConstraints = this.TargetConstraints;

                    // The toolbox view may not exist yet. When it does, its items are invalidated
                    // for this editor so they match the new constraints.
                    if (_toolBoxView != null)
                    {
                        _toolBoxView.InvalidateItems(this);
                    }

                    // The flat list is created through the component manager from the current
                    // element list, and every element it yields is marked as requiring an update.
                    IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                    flatVisuElementList.Initialize(this.CurrentVisualElemList);

                    foreach (IVisualElem ve in flatVisuElementList)
                    {
                        ve.Update(VisualUpdateFlags.UpdateRequired);
                    }
                    providerFound = true;
                }
                else if (provider is StandardGradientProvider)
                {
                    // The gradient list is copied into an array and replaces any constraints set
                    // by an earlier provider in the same array.
                    _targetConstraints = ((StandardGradientProvider)provider).AvailableGradient.ToArray();

                    IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                    flatVisuElementList.Initialize(this.CurrentVisualElemList);

                    foreach (IVisualElem ve in flatVisuElementList)
                    {
                        ve.Update(VisualUpdateFlags.UpdateRequired);
                    }
                    providerFound = true;
                }
            }
            // No constraints or gradient provider was seen, so the elements have not been
            // refreshed yet; this refreshes them once.
            if (!providerFound)
            {
                IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                flatVisuElementList.Initialize(this.CurrentVisualElemList);

                foreach (IVisualElem ve in flatVisuElementList)
                {
                    ve.Update(VisualUpdateFlags.UpdateRequired);
                }
            }
            // The cached editor context is dropped after the providers change.
            _editorCtx = null;
        }
        internal IAvailableHotkeysProvider HotkeysProvider
        {
            get
            {
                return _hotkeysProvider;
            }
        }

        /// <summary>
        /// Nothing happens when the object or its element list is null. Otherwise every element of
        /// the flattened list gets the current editor context, constraints and hotkey information.
        /// </summary>
        internal void AssignToElementsForReading     (IVisualObject vo)
        {
            if (vo != null && vo.VisualElemList != null)
            {
                IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                flatVisuElementList.Initialize(vo.VisualElemList);

                foreach (IVisualElem ve in flatVisuElementList)
                {
                    this.AssignToElementForReading(ve);
                }
            }
        }

        /// <summary>
        /// An element that implements IVisualElem12 receives only the editor context and returns
        /// early, so constraints and hotkeys are not set on it here. Any other element gets
        /// constraints only when they are non-null and it is an IVisualElem8. It gets the hotkeys
        /// provider and configuration when it is an IVisualElem7; both of those values may be null.
        /// </summary>
        void AssignToElementForReading(IVisualElem elem)
        {
            IVisualElem12 elem12 = elem as IVisualElem12;
            if (elem12 != null)
            {
                elem12.SetEditorContext(this.EditorContext);
                return;
            }
            if (_targetConstraints != null && elem is IVisualElem8)
            {
                ((IVisualElem8)elem).SetTargetConstraints(_targetConstraints);
            }
            IVisualElem7 elem7 = elem as IVisualElem7;
            if (elem7 != null)
            {
                elem7.SetHotkeysInformation(_hotkeysProvider, this.CurrentHotkeysConfiguration);
            }
        }

        /// <summary>
        /// Null when no visual object is current, or when the current one does not implement
        /// IVisualObject4.
        /// </summary>
        internal IHotkeysConfiguration CurrentHotkeysConfiguration
        {
            get
            {
                IVisualObject4 visuObj4 = CurrentVisualObject as IVisualObject4;
                if (visuObj4 == null)
                {
                    return null;
                }
                return visuObj4.Hotkeys;
            }
        }
        internal void RaiseHotkeysReload()
        {
            // The null check skips the call when HotkeysReload has no subscribers.
            if (ct != null)
                ct(this, EventArgs.Empty);
        }

        /// <summary>
        /// Linear search over the flattened current list that returns the first element whose
        /// Identification equals the Guid, or null.
        /// </summary>
        IVisualElem FindElementByIdentification(Guid gdIdent)
        {
            IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatVisuElementList.Initialize(this.CurrentVisualElemList);

            foreach (IVisualElem elem in flatVisuElementList)
            {
                if (elem.Identification == gdIdent)
                {
                    return elem;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a <see cref="IVisualElem">IVisualElem</see> with the given Id.
        /// </summary>
        /// <param name="iId">Id of the searched VisuElement</param>
        public IVisualElem FindElementById(int iId)
        {
            // Elements that do not implement IVisualElem6 carry no Id and are skipped. The first
            // match in flattened order wins.
            IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatVisuElementList.Initialize(this.CurrentVisualElemList);

            foreach (IVisualElem elem in flatVisuElementList)
            {
                IVisualElem6 visuElement = elem as IVisualElem6;
                if (visuElement != null && visuElement.Id == iId)
                {
                    return visuElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Id of the <see cref="IVisualElem">IVisualElem elem</see> searching by reference.
        /// If no IVisualElem is found -1 is returned.
        /// </summary>
        /// <param name="elem">IVisualElem to search</param>
        public int FindElementId(IVisualElem elem)
        {
            // Matching is by reference equality. A match counts only if the element implements
            // IVisualElem6; otherwise the loop goes on and -1 results. The undoable actions in
            // this class refer to elements through the Id returned here.
            IFlatVisualElementList flatVisuElementList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatVisuElementList.Initialize(this.CurrentVisualElemList);

            int retVal = -1;
            foreach (IVisualElem item in flatVisuElementList)
            {
                if (elem == item)
                {
                    IVisualElem6 elem6 = elem as IVisualElem6;
                    if (elem6 != null)
                    {
                        return elem6.Id;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the index of the <see cref="IVisualElem">IVisualElem elem</see> searching by reference.
        /// If no IVisualElem is found -1 is returned.
        /// </summary>
        /// <param name="elem">IVisualElem to search</param>
        public int FindElementIndex(IVisualElem elem)
        {
            // Only the top-level list is searched, so an element nested inside another element
            // yields -1 here even though FindElementId finds it.
            IVisualElemList visuElemList = this.CurrentVisualElemList;
            for (int i = 0; i < visuElemList.Count; i++)
            {
                if (elem == visuElemList.GetVisualElem(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Selects the "next" IVisualElem.
        /// </summary>
        /// <param name="elemList">Iterates through this list elements</param>
        /// <param name="nSel">The index of the current selected element. If there are no elements selected -1 or -2 can be passed.</param>
        /// <param name="bBackward">Iterate backward if true</param>
        int SelectNextElement(IVisualElemList elemList, int nSel, bool bBackward)
        {
            // Everything is deselected first, so afterwards exactly one element is selected, or
            // none when the list is empty.
            elemList.SelectAll(false);
            if (nSel == -1 || nSel == -2)
            {
                // no elements selected at all: select top most/least element
                int ndx = -1;
                // For a list of 5 with nSel -1: going forward selects index 0 and going backward
                // selects index 4. An empty list returns -1.
                if (bBackward)
                {
                    if (elemList.Count > 0)
                    {
                        ndx = elemList.Count - 1;
                    }
                }
                else
                {
                    if (elemList.Count > 0)
                    {
                        ndx = 0;
                    }
                }
                // select new/top or least element
                if (ndx > -1)
                {
                    elemList.GetVisualElem(ndx).Selected = true;
                }
                return ndx;
            }
            else
            {
                // a IVisualElem is selected: try select next one
                return this.SelectNextElementByIndex(elemList, nSel, bBackward);
            }
        }

        /// <summary>
        /// Wraps around at both ends and needs a non-empty list, because pos is used as an index
        /// without checking Count. Backward: 3 gives 2, while 0 or an index past the end gives
        /// Count-1. Forward: Count-1 or more gives 0, and 3 gives 4. If the new index equals the
        /// old one, as with a single element list, -1 is returned, but that element has already
        /// been selected.
        /// </summary>
        int SelectNextElementByIndex(IVisualElemList elemList, int nOwnNumber, bool bBackward)
        {
            int ndx = 0;
            int pos = -1;

            if (bBackward)
            {
                ndx = nOwnNumber;
                if (ndx > elemList.Count - 1 || ndx <= 0)
                {
                    ndx = elemList.Count - 1;
                }
                else
                {
                    ndx--;
                }
                pos = ndx;
                elemList.GetVisualElem(pos).Selected = true;
            }
            else
            {
                ndx = nOwnNumber;
                if (nOwnNumber != -1)
                {
                    int count = elemList.Count;
                }

                if (ndx >= elemList.Count - 1)
                {
                    ndx = 0;
                }
                else
                {
                    ndx++;
                }
                pos = ndx;
                elemList.GetVisualElem(pos).Selected = true;
            }

            if (ndx == nOwnNumber)
            {
                return -1;
            }
            else
            {
                elemList.GetVisualElem(pos).Selected = true;
                return pos;
            }
        }

        bool HasSelectedElements()
        {
            // In online mode selection-based editing is treated as having no selection.
            if (IsOnline())
                return false;

            return this.CurrentVisualElemList.SelectedElements.Length > 0;
        }

        /// <summary>
        /// Applies an edit from one column of the element-list table to every selected element.
        /// Column 1 is X, 2 is Y, 3 is width, 4 is height, and 6 carries the name. The position
        /// columns set an absolute value, so the offset is computed per element. For example, with
        /// X entered as 120, an element at X 100 moves by 20, and one at X 150 moves by -30. Both
        /// end at 120.
        /// </summary>
        internal void OnElementListValueChanged(EventArgs e)
        {
            TreeTableModelEventArgs te = e as TreeTableModelEventArgs;
            IVisualElemListNode vle = te.Child as IVisualElemListNode;
            IVisualElem[] selections = CurrentVisualElemList.SelectedElements;
            if (selections.Length == 0)
                return;

            // A name edit from column 6 applies only when exactly one element is selected.
            if (te.ChildIndex == 6 && selections.Length != 1)
                return;

            int i = 0;
            // A slot is filled only for an element that actually changed, so entries from index i
            // onward can stay null.
            IUndoableAction[] undoActions = new IUndoableAction[selections.Length];
            foreach (IVisualElem v in selections)    // there could be more than one selected Elements
            {
                IVisualElem17 ve = (IVisualElem17)v;
                Rectangle rect = Rectangle.Empty;
                ve.GetRect(ref rect, false, true, true);
                switch (te.ChildIndex)
                {
                    case 1:
                    case 2:
                        {
                            int nOffsetX = 0;
                            int nOffsetY = 0;
                            if (te.ChildIndex == 1)
                            {
                                nOffsetX = vle.Item.Position.X - rect.X;
                            }
                            else
                            {
                                nOffsetY = vle.Item.Position.Y - rect.Y;
                            }
                            // An unchanged value creates no action, which keeps a no-op out of the
                            // undo history.
                            if (nOffsetX != 0 || nOffsetY != 0)
                            {
                                MoveVisualElemAction moveAction = new MoveVisualElemAction(
                                    this, this.FindElementId(ve),
                                    new Point(rect.X, rect.Y), new Point(rect.X + nOffsetX, rect.Y + nOffsetY));
                                moveAction.Redo();
                                undoActions[i++] = moveAction;
                            }
                        }
                        break;
                    case 3:
                    case 4:
                        // Only rectangle-type elements are resized. The bottom-right corner is
                        // moved and the other dimension is kept. For example, rect (10,20,50,30)
                        // with width set to 80 moves the point (60,50) to (90,50).
                        if (ve.RectangleType)
                        {
                            VisualMultiPointElemType etMultiPoint = VisualMultiPointElemType.Rectangle;
                            Point point1 = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                            Point newPoint;
                            if (te.ChildIndex == 3)
                            {
                                newPoint = new Point(rect.X + vle.Item.Position.Width, rect.Y + rect.Height);
                            }
                            else // height
                            {
                                newPoint = new Point(rect.X + rect.Width, rect.Y + vle.Item.Position.Height);
                            }
                            ModifyPointVisualElemAction modifyPointAction = new ModifyPointVisualElemAction(this, this.FindElementId(ve),
                                point1, newPoint, (int)etMultiPoint, point1, ModifyPointAction.ModifyPoint);
                            modifyPointAction.Redo();
                            undoActions[i++] = modifyPointAction;
                        }
                        break;
                    case 6:
                        // The rename is routed through OnPropertiesChanged as a change of the
                        // root's first child, so it gets the same undo and refresh handling as a
                        // property-view edit. The early return skips PerformUndoActions here,
                        // because OnPropertiesChanged refreshes in its own finally block.
                        if (((IVisualElem6)ve).Id == vle.Item.Id)
                        {
                            IPropertyViewNode2 root = (IPropertyViewNode2)v.GetPropertyRootNode();
                            IPropertyViewNode[] changedNodes = new IPropertyViewNode[1];
                            changedNodes[0] = root.GetChild(0);

                            ArrayList values = new ArrayList();
                            values.Add(vle.Item.Name);
                            PropertyViewModelEventArgs pwmEvent = new PropertyViewModelEventArgs(changedNodes, values);
                            OnPropertiesChanged(null, pwmEvent);
                            return;
                        }
                        break;
                }
            }
            // Each move or resize action is run with Redo as soon as it is built. The whole set is
            // then handed over in one call, followed by a property-view refresh and a repaint.
            PerformUndoActions(undoActions, false);
            UpdatePropertyView();
            this.Invalidate();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualEditor));
            this.SuspendLayout();

            // 
            // VisualEditor
            //
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.Name = "VisualEditor";

            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);

            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Gets or sets the small icon.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Drawing.Icon"/>.
        /// </returns>
        /// <value></value>
        public Icon SmallIcon
        {
            get
            {
                return Icons.VisuIconSmall;
            }
        }

        /// <summary>
        /// Gets or sets the possible docking positions.
        /// </summary>
        /// <returns>
        /// A bitwise combination of the enumeration values.
        /// </returns>
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.DockingSite;
            }
        }

        /// <summary>
        /// Gets used to identify the component type.
        /// </summary>
        public static System.Guid TypeGuid
        {
            get
            {
                // Reads the TypeGuidAttribute on VisualEditor and takes its first entry, so the
                // class must carry that attribute or indexing fails.
                return (typeof(VisualEditor).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0] as PELTELOR.ElreVia.Core.Components.TypeGuidAttribute).Guid;
            }
        }

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed resources, including _zoomPainter, are released only on an explicit Dispose.
            // A finalizer call goes straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                _zoomPainter.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IVisualEditor Members

        #region IPropertyViewModelProvider Members

        /// <summary>
        /// Gets the property root node.
        /// </summary>
        /// <returns>An <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewNode">IPropertyViewNode</see></returns>
        public PELTELOR.ElreVia.Controls.Controls.IPropertyNode GetPropertyRootNode()
        {
            // NOT in use
            return null;
        }

        /// <summary>
        /// Gets the name of the property view.
        /// </summary>
        public string ProviderName
        {
            get
            {
                // Returns the name of the first selected top-level element, or an empty string
                // when nothing at the top level is selected.
                for (int i = 0; i < this.CurrentVisualElemList.Count; i++)
                {
                    if (this.CurrentVisualElemList[i].Selected)
                    {
                        return this.CurrentVisualElemList[i].ElementName;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Walks up from the given node and returns the first non-empty category it meets, so a
        /// node with no category of its own inherits its nearest ancestor's. Returns an empty
        /// string when no node up to the root has one.
        /// </summary>
        string FindParentCategory(IPropertyViewNode parentNode)
        {
            while (parentNode != null)
            {
                if (!string.IsNullOrEmpty(parentNode.Item.Category))
                {
                    return parentNode.Item.Category;
                }
                parentNode = parentNode.ParentNode;
            }
            return String.Empty;
        }

        /// <summary>
        /// A node counts as the input configuration root either by the name "Inputs" or by the Tag
        /// string "InputConfigurationRoot". The null check runs only in debug builds.
        /// </summary>
        bool IsInputConfigurationRootNode(IPropertyViewNode node)
        {
            Debug.Assert(node != null);
            return ((node.Item.Name == "Inputs") || ((node.Item.Tag is string) && ((string)node.Item.Tag == "InputConfigurationRoot")));
        }

        /// <summary>
        /// Recursively narrows each child's pipe-separated categories to those found in the nearest
        /// ancestor category, writes the result back to the child, and adds every remaining
        /// category to the shared list without duplicates. For example, parent "Position|Colors"
        /// with child "Colors|Text" leaves the child with "Colors". A child with no match gets an
        /// empty category. Matching uses substring containment on the whole parent string, not
        /// exact tokens.
        /// </summary>
        void FilterChildCategories(IPropertyViewNode2 parentNode, List<string> categories)
        {
            if (parentNode == null)
                return;

            for (int i = 0; i < parentNode.ChildCount; i++)
            {
                IPropertyViewNode child = parentNode.GetChild(i);
                string childCategory = child.Item.Category;
                // Recomputed for every child because the input-root branch may overwrite it with
                // "Input" for a single child.
                string parentCategory = this.FindParentCategory(parentNode);
                if (this.IsInputConfigurationRootNode(child))
                {
                    // Whether "Input" is forced depends on the categories collected so far, so it
                    // depends on the order in which earlier nodes were visited.
                    if (!categories.Contains(SpecialVisuElemCategories.DefaultCategory))
                    {
                        parentCategory = "Input";
                    }
                }

                // Filtering applies only when both categories are non-empty. A child with a
                // category under a parent chain without one keeps its own value unchanged.
                if (parentNode != null && !string.IsNullOrEmpty(parentCategory) && !string.IsNullOrEmpty(childCategory))
                {
                    string[] childCategories = childCategory.Split('|');
                    List<string> matchedChildCategories = new List<string>();
                    for (int categoryIndex = 0; categoryIndex < childCategories.Length; categoryIndex++)
                    {
                        if (parentCategory.Contains(childCategories[categoryIndex]))
                        {
                            matchedChildCategories.Add(childCategories[categoryIndex]);
                        }
                    }
                    if (matchedChildCategories.Count > 0)
                    {
                        childCategory = matchedChildCategories[0];
                        for (int categoryIndex = 1; categoryIndex < matchedChildCategories.Count; categoryIndex++)
                        {
                            childCategory += "|" + matchedChildCategories[categoryIndex];
                        }
                        // A parent in the Columns category passes it on to any child that matched
                        // at least one other category.
                        if (!matchedChildCategories.Contains(SpecialVisuElemCategories.ColumnsCategory) &&
                            parentCategory.Contains(SpecialVisuElemCategories.ColumnsCategory))
                        {
                            childCategory += "|" + SpecialVisuElemCategories.ColumnsCategory;
                        }
                    }
                    else
                    {
                        childCategory = "";
                    }
                }

                if (!string.IsNullOrEmpty(childCategory))
                {
                    string[] childCategories = childCategory.Split('|');
                    foreach (string category in childCategories)
                    {
                        if (!categories.Contains(category))
                        {
                            categories.Add(category);
                        }
                    }
                }
                // The category is written back even when unchanged. A child that is not an
                // IPropertyViewNode2 ends the recursion through the null check at the top.
                child.Item.Category = childCategory;
                this.FilterChildCategories(child as IPropertyViewNode2, categories);
            }
        }

        /// <summary>
        /// Gets the property root nodes.
        /// </summary>
        /// <returns>An array of <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewNode">IPropertyViewNode</see></returns>
        public IPropertyViewNode[] PropertyRootNodes
        {
            // Each read clears and refills _lstCategories, so DefaultCategory reflects the most
            // recent read. Nodes are returned in selection order, and the selected Guids are
            // stored in _lastPropertyViewSelectedIds. Nothing is collected while there is no
            // element list or no primary project.
            get
            {
                ArrayList nodes = new ArrayList();
                List<Guid> idLst = new List<Guid>();
                _lstCategories.Clear();
                if (this.CurrentVisualElemList != null &&
                    SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    IVisualElem[] selections = this.CurrentVisualElemList.SelectedElements;

                    IPropertyViewNode pNode;
                    foreach (IVisualElem select in selections)
                    {
                        object element = select.GetPropertyRootNode();

                        pNode = (IPropertyViewNode)element;
                        this.FilterChildCategories((IPropertyViewNode2)pNode, _lstCategories);
                        nodes.Add(pNode);

                        idLst.Add(select.Identification);
                    }
                }
                IPropertyViewNode[] propNode = new IPropertyViewNode[nodes.Count];
                nodes.CopyTo(propNode);

                _lastPropertyViewSelectedIds = idLst.ToArray();
                return propNode;
            }
        }

        /// <summary>
        /// Implementation is empty. Do not use.
        /// </summary>
        public IPropertyViewComparer PropertyComparer
        {
            get { return null; }
        }

        /// <summary>
        /// Implementation is empty. Do not use.
        /// </summary>
        public IPropertyViewFilter PropertyFilter
        {
            get { return null; }
        }
        #endregion

        #region IPropertyViewModelProvider2 Members

        /// <summary>
        /// Holds the ChangedProperties handlers; PropertiesChanged invokes it with the view-model
        /// event arguments.
        /// </summary>
        private PropertyViewModelEventHandler cu;

        /// <summary>
        /// Occurs when one or more properties of the property view were changed.
        /// </summary>
        public event PropertyViewModelEventHandler ChangedProperties
        {
            add
            {
                cu += value;
            }
            remove
            {
                cu -= value;
            }
        }

        void PropertiesChanged(PropertyViewModelEventArgs e)
        {
            if (cu != null)
            {
                cu(this, e);
            }
        }
        #endregion
        #region IPropertyViewModelProvider3 Members

        /// <summary>
        /// Gets which mode properties should be displayed (Expert/Normal).
        /// </summary>
        public bool ShowExpert
        {
            get
            {
                // Only the presence of the "VisualEditor"/"ExpertMode" customization value is
                // checked, not the value itself. Any such entry turns expert mode off.
                if ((SystemInstances.Engine is IEngine3) &&
                    (((SystemInstances.Engine) as IEngine3).OEMCustomization.HasValue("VisualEditor", "ExpertMode")))
                {
                    // OEM customized
                    return false;
                }
                // default
                return true;
            }
        }
        #endregion
        #region IPropertyViewModelProvider4 Members
        /// <summary>
        /// Gets or sets the category filter for the property view.
        /// </summary>
        public string CategoryFilter
        {
            // The filter is stored through OptionHelper, not in a field of this editor.
            get { return OptionHelper.PropertyViewCategoryFilter;}
            set
            {
                OptionHelper.PropertyViewCategoryFilter = value;
            }
        }

        /// <summary>
        /// Gets the default filter category
        /// </summary>
        public string DefaultCategory
        {
            get
            {
                // Depends on _lstCategories as filled by the last read of PropertyRootNodes.
                if (this._lstCategories != null &&
                   this._lstCategories.Contains(SpecialVisuElemCategories.DefaultCategory))
                {
                    return SpecialVisuElemCategories.DefaultCategory;
                }
                return "";
            }
        }
        #endregion

        /// <summary>
        /// oValue must be non-null, because ToString is called on it directly. For input action
        /// data the action's text is checked instead. When the lowercased text contains the token
        /// "currentclientid", the library is inserted for the application that owns this object, or
        /// for Guid.Empty when no owning application is found.
        /// </summary>
        void AddVisuGlobalClientManagerLibraryIfNecessary(object oValue)
        {
            string strValue = oValue.ToString();
            if (oValue is IInputActionData)
            {
                strValue = ((IInputActionData)oValue).InputAction.ToString();
            }

            ITokenBasedReplacer tokenReplacer = (ITokenBasedReplacer)ComponentManager.Singleton.CreateInstance(Guids.TokenBasedReplacer);
            if (tokenReplacer != null && tokenReplacer.ContainsTokenInString(strValue.ToLowerInvariant(),
                "currentclientid"))
            {
                IObjectManagerUtilities2 oms2 = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities2;
                if (oms2 != null)
                {
                    IMetaObjectStub appGuid = oms2.FindOwningObject(this._metaObject.ProjectHandle, this._metaObject.ObjectGuid, typeof(IApplicationObject));
                    Guid gdAppObj = Guid.Empty;
                    if (appGuid != null)
                    {
                        gdAppObj = appGuid.ObjectGuid;
                    }
                    LibraryUtility.TryToInsertVisuGlobalClientManagerLibrary(this._metaObject.ProjectHandle, gdAppObj);
                }
            }
        }

        void OnPropertiesChanged(object sender, PropertyViewModelEventArgs e)
        {
            // Changes are applied only when the editor in front is a compound visual editor that
            // wraps this very editor, so events meant for other editors are ignored.
            if (!(SystemInstances.Engine.Frame.EditorViewInFront is ICompoundVisualEditor))
                return;
            if (!((ICompoundVisualEditor)SystemInstances.Engine.Frame.EditorViewInFront).VisualEditor.Equals(this))
                return;

            FinishInput();

            IMetaObject metaObj = GetObjectToModify();
            // When there is no object to modify, the property view is refreshed and nothing is
            // applied.
            if (metaObj == null)
            {
                UpdatePropertyView();
                return;
            }
            try
            {
                if (Form.ActiveForm != null)
                {
                    // A wait cursor is shown while changes are applied; the finally block restores
                    // the default cursor.
                    Form.ActiveForm.Cursor = Cursors.WaitCursor;
                }

                List<IUndoableAction> undoActions = new List<IUndoableAction>();
                IEnumerable<IVisualElem> selections = this.GetPropertiesChangedSelection();

                int nodeIndex = 0;
                foreach (IVisualElem v in selections)
                {
                    // While a drag is in progress beyond its start, no property changes are
                    // applied. The cache is still invalidated and nodeIndex still advances, so
                    // nodes stay paired with elements.
                    if (_dragInfo.ObjectDrag == DragType.IDLE || _dragInfo.ObjectDrag == DragType.START)
                    {
                        // The i-th node and the i-th value belong to the i-th element of the
                        // selection, matched by position.
                        Debug.Assert(nodeIndex < e.Nodes.Length && nodeIndex < e.Values.Count, "The node and value count must be the same as the selection count");
                        IPropertyViewNode[] pnodes = new IPropertyViewNode[1];
                        pnodes[0] = e.Nodes[nodeIndex];
                        ArrayList values = new ArrayList();
                        values.Add(e.Values[nodeIndex]);
                        foreach (object oValue in values)
                        {
                            this.AddVisuGlobalClientManagerLibraryIfNecessary(oValue);
                        }
                        // An undo action is recorded only when the element reports at least one
                        // change.
                        ArrayList action = v.PropertiesChanged(pnodes, values);
                        v.UpdateChanges();
                        if (action != null && action.Count > 0)
                        {
                            PropertiesChangedVisualElemAction undoAction = new PropertiesChangedVisualElemAction(
                                this, this.FindElementId(v), pnodes, action, values, true);
                            undoActions.Add(undoAction);
                        }

                        //id handling for the table - set the tableid if its empty
                        if ("Table".Equals(v.ElementName) && "VisuFbElemTable".Equals(v.TypeName))
                        {
                            IVisualElem8 visuElem8 = v as IVisualElem8;
                            if (visuElem8 != null)
                            {
                                IVisualElemList tableList = visuElem8.GetSubElements();
                                foreach (IVisualElem tableVisuElem in tableList)
                                {
                                    IVisualElem6 visuElement = tableVisuElem as IVisualElem6;
                                    if (visuElement != null && (-1 == visuElement.Id))
                                    {
                                        visuElement.Id = this.UniqueId;
                                    }
                                }
                            }
                        }
                    
                    }

                    //invalidate cache
                    if (this._offlineRenderer != null)
                    {
                        // The scaled-property cache is invalidated for every selected element,
                        // including during a drag.
                        this._offlineRenderer.ScaledElementPropertiesCache.InvalidateElement(v);
                    }

                    nodeIndex++;
                }
                PerformUndoActions(undoActions.ToArray(), false);
                // Cleared after the changes are applied; PropertyRootNodes sets it again on its
                // next read.
                _lastPropertyViewSelectedIds = null;
            }
            catch (Exception ex)
            {
                // An exception stops processing of the remaining elements and raises an assertion
                // in debug builds; the finally block still runs.
                Debug.Assert(false, ex.Message);
            }
            finally
            {
                // Runs on every path after the checks at the top: the property view is refreshed,
                // the control repainted and the cursor restored.
                UpdatePropertyView();
                this.Invalidate();
                if (Form.ActiveForm != null)
                {
                    Form.ActiveForm.Cursor = Cursors.Default;
                }
            }
        }
        #endregion
    }
}
