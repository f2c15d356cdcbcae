using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
  /// <summary>
  /// Renderer for an entry being inlined editable. This renderer allows a preferred width if no text 
  /// is available
  /// </summary>
  public class PreferredWidthIfEmptyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    /// <summary>
    /// A negative value turns the override off, and the base width is always used.
    /// </summary>
    private int _nPreferredWidth;

    /// <summary>
    /// Initializes a new instance of the PreferredWidthIfEmptyLabelTreeTableViewRenderer class
    /// </summary>
    /// <param name="nPreferredWidth">The preferred width, which will be applied if the designated node does 
    /// not contain any text</param>
    public PreferredWidthIfEmptyLabelTreeTableViewRenderer(int nPreferredWidth)
      : base(false)
    {
      _nPreferredWidth = nPreferredWidth;
    }

    /// <summary>
    /// Gets the preferred width, which is either a negative value or the separately given preferred width
    /// </summary>
    /// <param name="node">The node for which to query the preferred width</param>
    /// <param name="nColumnIndex">The index of the corresponding column</param>
    /// <param name="g">A graphics context</param>
    public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      // A node must belong to a view; a detached node throws instead of falling back to the base
      // width.
      if (node == null) throw new ArgumentNullException("node");
      if (g == null) throw new ArgumentNullException("g");

      TreeTableView view = node.View;
      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }

      string st = ConvertToString(node.CellValues[nColumnIndex]);
      // Only an empty or null cell uses the fixed width, so a blank cell can still be wide enough
      // to click into. Text uses the measured width.
      if (string.IsNullOrEmpty(st) && _nPreferredWidth >= 0)
      {
        return _nPreferredWidth;
      }

      return base.GetPreferredWidth(node, nColumnIndex, g);
    }
  }

  /// <summary>
  /// Renderer for an entry being fixed choice editable. This renderer allows a preferred width if no text 
  /// is available
  /// </summary>
  public class PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer : FixedChoiceTreeTableViewRenderer
  {
    /// <summary>
    /// A negative value turns the override off, the same as in the label renderer.
    /// </summary>
    private int _nPreferredWidth;

    /// <summary>
    /// Initializes a new instance of the PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer class
    /// </summary>
    /// <param name="items">Collection of items available for the designated node</param>
    /// <param name="nPreferredWidth">The preferred width, which will be applied if the designated node does 
    /// not contain any text</param>
    public PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer(ICollection items, int nPreferredWidth)
      : base(items)
    {
      _nPreferredWidth = nPreferredWidth;
    }

    /// <summary>
    /// Gets the preferred width, which is either a negative value or the separately given preferred width
    /// </summary>
    /// <param name="node">The node for which to query the preferred width</param>
    /// <param name="nColumnIndex">The index of the corresponding column</param>
    /// <param name="g">A graphics context</param>
    public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null) throw new ArgumentNullException("node");
      if (g == null) throw new ArgumentNullException("g");

      TreeTableView view = node.View;
      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }

      string st = ConvertToString(node.CellValues[nColumnIndex]);
      // An empty cell uses the fixed width; otherwise the base renderer measures the choice text.
      if (string.IsNullOrEmpty(st) && _nPreferredWidth >= 0)
      {
        return _nPreferredWidth;
      }

      return base.GetPreferredWidth(node, nColumnIndex, g);
    }
  }

  /// <summary>
  /// Wrapps an IHotkeyAction, provides the UI for editing the action indirectly
  /// </summary>
  public abstract class InputActionWrapper
  {
    private IHotkeyAction _action;

    /// <summary>
    /// Initializes a new instance of the InputActionWrapper type
    /// </summary>
    /// <param name="action">The action to wrap (may be null)</param>
    protected InputActionWrapper(IHotkeyAction action)
    {
      _action = action;
    }

    /// <summary>
    /// Gets or sets the action (may be null)
    /// </summary>
    public virtual IHotkeyAction Action
    {
      get
      {
        return _action;
      }
      set
      {
        // Once an action is set, it can be replaced but never cleared again. The first assignment
        // may still be null.
        if (_action != null && value == null)
          throw new ArgumentNullException("Action");

        // Subclasses reject an action of the wrong type here, before the field changes.
        BeforeAssignAction(value);

        _action = value;
      }
    }

    /// <summary>
    /// Clones the action object; useful if this object is about to re-edit its action
    /// </summary>
    public void CloneAction()
    {
      // only clone if there is an action that could be cloned
      if (_action != null)
      {
        // The editor calls this before editing, so edits change a copy. Actions must implement
        // ICloneable, or the cast throws.
        _action = (IHotkeyAction)((ICloneable)_action).Clone();
      }
    }

    /// <summary>
    /// Called before a new action is assigned to this wrapper
    /// </summary>
    /// <param name="action">The new action that will be assigned to this wrapper</param>
    protected virtual void BeforeAssignAction(IHotkeyAction action)
    {
    }

    /// <summary>
    /// Called when the control of the designated provider should be used to save the action to this wrapper
    /// </summary>
    /// <param name="control">The control with content the action is to be saved from</param>
    public virtual void Save(Control control)
    {
    }

    /// <summary>
    /// Called when the control of the designated provider should be used to load the action from this wrapper
    /// </summary>
    /// <param name="control">The control with content the action is to be load from</param>
    /// <param name="nProjectHandle">The project handle of this object</param>
    /// <param name="gdOwningObject">The object which contains we are editing the mouse action</param>
    /// <param name="elem">The visual element with the mouse event</param>
    public virtual void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
    {
    }
  }

  /// <summary>
  /// Input action wrapper for standard actions
  /// </summary>
  public class StandardInputActionWrapper : InputActionWrapper
  {
    /// <summary>
    /// Initializes a new instance of the StandardInputActionWrapper class
    /// </summary>
    /// <param name="action">The associated and to be wrapped action</param>
    public StandardInputActionWrapper(IExecuteStandardAction action)
      :
      base(action)
    {
    }

    /// <summary>
    /// Checks if the given type of action fits, throws otherwise
    /// </summary>
    /// <param name="action">The action that will be assigned to this wrapper</param>
    /// <exception cref="System.ArgumentException">Thrown, if the given action does not fit</exception>
    protected override void BeforeAssignAction(IHotkeyAction action)
    {
      base.BeforeAssignAction(action);

      // Null passes this check; the base Action setter decides whether null is allowed.
      if (action != null && !(action is IExecuteStandardAction))
      {
        throw new ArgumentException("Wrong type of IHotkeyAction");
      }
    }

    /// <summary>
    /// Gets a string representation of the wrapped action
    /// </summary>
    public override string ToString()
    {
      if (CastedAction == null || CastedAction.InputAction == null)
      {
        return string.Empty;
      }
      return CastedAction.InputAction.ToString();
    }

    /// <summary>
    /// Uses the designated standard action input provider to save this action
    /// </summary>
    /// <param name="control">The control used to do this</param>
    public override void Save(Control control)
    {
      if (CastedAction == null || CastedAction.InputAction == null)
      {
        throw new InvalidOperationException("No input action created yet");
      }
      CastedAction.InputAction.Save(control);
    }

    /// <summary>
    /// Uses the designated provider to edit this action
    /// </summary>
    /// <param name="control">The control used to do this</param>
    /// <param name="nProjectHandle">The project handle of this object</param>
    /// <param name="gdOwningObject">The object which contains we are editing the mouse action</param>
    /// <param name="elem">The visual element with the mouse event</param>
    public override void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
    {
      // Loading needs the IInputAction2 interface; older input actions without it throw here.
      if (CastedAction == null || CastedAction.InputAction == null || !(CastedAction.InputAction is IInputAction2))
      {
        throw new InvalidOperationException("No input action created yet");
      }
      ((IInputAction2)CastedAction.InputAction).Load(control, nProjectHandle, gdOwningObject, elem);
    }

    #region helping properties

    /// <summary>
    /// The type checks in the constructor and setter make this cast safe; it returns null when no
    /// action is set.
    /// </summary>
    private IExecuteStandardAction CastedAction
    {
      get
      {
        return (IExecuteStandardAction)Action;
      }
    }

    #endregion
  }

  /// <summary>
  /// Input action wrapper for mouse actions
  /// </summary>
  public class MouseInputActionWrapper : InputActionWrapper
  {
    /// <summary>
    /// Initializes a new instance of the  MouseInputActionWrapper class
    /// </summary>
    /// <param name="action">The action to wrap</param>
    public MouseInputActionWrapper(IExecuteMouseAction action)
      :
      base(action)
    {
    }

    /// <summary>
    /// Returns an empty string
    /// </summary>
    public override string ToString()
    {
      // Mouse actions have no text, so the cell stays blank and the empty-cell preferred width
      // applies.
      return string.Empty;
    }

    /// <summary>
    /// Checks if the given type of action fits, throws otherwise
    /// </summary>
    /// <param name="action">The action that will be assigned to this wrapper</param>
    /// <exception cref="System.ArgumentException">Thrown, if the given action does not fit</exception>
    protected override void BeforeAssignAction(IHotkeyAction action)
    {
      base.BeforeAssignAction(action);

      // Only mouse actions or null may be assigned to this wrapper.
      if (action != null && !(action is IExecuteMouseAction))
      {
        throw new ArgumentException("Wrong type of IHotkeyAction");
      }
    }
  }

  /// <summary>
  /// Wrapps data needed for editing an input action
  /// </summary>
  public class InputActionData
  {
    private InputActionWrapper _actionWrapper;
    private InputActionFactoryInfo _factoryInfo;
    private int _nProjectHandle;
    private Guid _gdOwningObject;
    private IVisualElementForHotkeysProvider _optElemsProvider;
    /// <summary>
    /// -1 means no element is assigned; GetOptionalElement then looks nothing up.
    /// </summary>
    private int _iElementId = -1;
    private IObjectProvider _objectProvider;

    /// <summary>
    /// Initializes a new instance of the InputActionData type
    /// </summary>
    /// <param name="nProjectHandle">The project handle of this object</param>
    /// <param name="gdOwningObject">The object which contains we are editing the mouse action</param>
    /// <param name="action">The action which we are editing</param>
    /// <param name="factoryInfo">Info about the factory used to produce the action</param>
    /// <param name="iElemId">The unique ID of the visual element assigned to the item which is edited</param>
    /// <param name="optElemProvider">Optional provider for getting all available elements. If null, the
    /// hotkeys associated with the action do not need a concrete element.</param>
    /// <param name="objectProvider">Provider for the object containing the element. If null, provider
    /// from the global object manager is taken</param>
    public InputActionData(int nProjectHandle, Guid gdOwningObject, IHotkeyAction action, InputActionFactoryInfo factoryInfo, int iElemId, IVisualElementForHotkeysProvider optElemProvider, IObjectProvider objectProvider)
    {
      if (factoryInfo == null)
      {
        throw new ArgumentNullException("factoryInfo");
      }

      _nProjectHandle = nProjectHandle;
      _gdOwningObject = gdOwningObject;
      _factoryInfo = factoryInfo;
      _iElementId = iElemId;
      _optElemsProvider = optElemProvider;
      _objectProvider = objectProvider;

      // The factory picks the wrapper type, so action must be a type that factory's wrapper
      // accepts.
      _actionWrapper = _factoryInfo.FactoryWrapper.CreateActionWrapper(action);
    }

    /// <summary>
    /// Gets the associated factory info
    /// </summary>
    public InputActionFactoryInfo FactoryInfo
    {
      get { return _factoryInfo; }
    }

    /// <summary>
    /// Gets or sets the wrapper for the action
    /// </summary>
    public InputActionWrapper ActionWrapper
    {
      get { return _actionWrapper; }
      set
      {
        // A wrapper must always exist. Its action may still be null until editing creates one.
        if (value == null)
        {
          throw new ArgumentNullException("ActionWrapper");
        }
        _actionWrapper = value;
      }
    }

    /// <summary>
    /// Returns the text to this context
    /// </summary>
    public override string ToString()
    {
      if (_actionWrapper == null)
        return string.Empty;
      return _actionWrapper.ToString();
    }

    /// <summary>
    /// Gets or sets the unique ID of the visual element assigned to the item which is edited
    /// </summary>
    public int ElementId
    {
      get { return _iElementId; }
      set { _iElementId = value; }
    }

    /// <summary>
    /// Gets the project handle of this object
    /// </summary>
    public int ProjectHandle
    {
      get { return _nProjectHandle; }
    }

    /// <summary>
    /// Gets the object which contains we are editing the mouse action
    /// </summary>
    public Guid OwningObject
    {
      get { return _gdOwningObject; }
    }

    /// <summary>
    /// Gets the provider for objects (may be null)
    /// </summary>
    public IObjectProvider ObjectProvider
    {
      get { return _objectProvider; }
    }

    /// <summary>
    /// Gets the optional elements provider
    /// </summary>
    public IVisualElementForHotkeysProvider OptionalElementsProvider
    {
      get { return _optElemsProvider; }
    }
  }

  /// <summary>
  /// Editor for input action editing
  /// </summary>
  public class InputActionEditor : ITreeTableViewEditor2
  {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static InputActionEditor Singleton = new InputActionEditor();

    #region ITreeTableViewEditor Members
    /// <summary>
    /// activates the editing of a table entry
    /// </summary>
    /// <param name="node">tree table node</param>
    /// <param name="nColumnIndex">column index</param>
    /// <param name="cImmediate">immediate char</param>
    /// <param name="bEditComplete">[OUT] true if async edit is complete</param>
    /// <returns>control for editing the object</returns>
    public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      // The cell must hold IconLabelTreeTableViewCellData whose Label is an InputActionData; any
      // other content fails the casts below.
      if (node == null)
        throw new ArgumentNullException("node");

      TreeTableView ttv = node.View;
      if (ttv == null)
        throw new ArgumentException("node.View");

      // get cell data
      IconLabelTreeTableViewCellData cellData = (IconLabelTreeTableViewCellData)node.CellValues[nColumnIndex];
      InputActionData data = (InputActionData)cellData.Label;

      if (data.FactoryInfo == null)
      {
        throw new System.ArgumentException("invalid input action data passed; factory missing", "node");
      }

      // if no action, create new one
      if (data.ActionWrapper.Action == null)
      {
        // A new wrapper replaces the empty one, because the Action setter would throw when
        // clearing a set action.
        data.ActionWrapper = data.FactoryInfo.FactoryWrapper.CreateNewActionWrapper();
      }
      else // otherwise clone for editing
      {
        // Cloning first means a cancelled edit leaves the original action object unchanged.
        data.ActionWrapper.CloneAction();
      }

      Panel activeEditPanel = new Panel();
      activeEditPanel.BackColor = System.Drawing.SystemColors.Control;
      activeEditPanel.BorderStyle = BorderStyle.FixedSingle;

      Panel targetControlContainer = activeEditPanel;

      ElementSelectionControl elemSel = null;
      // The control is built before the element selector, because its size sets the size of the
      // panel.
      Control control = CreateFilledControl(data, node);
      Size provControlSize = control.Size;

      int iSelSize = 0;
      // Actions that need a target element get a selector docked above the control. The control is
      // moved down by the selector height.
      if (!data.FactoryInfo.AvailableWithoutElement)
      {
        if (data.OptionalElementsProvider == null)
        {
          // A missing element provider is a configuration error here, not an optional feature.
          throw new InvalidOperationException("Provider object for visualelements necessary");
        }

        targetControlContainer = new Panel();
        targetControlContainer.BackColor = activeEditPanel.BackColor;
        targetControlContainer.BorderStyle = BorderStyle.None;

        // May be null if the object cannot be read; the provider then receives null.
        IObject providingObject = GetProvidingObject(data);
        elemSel = new ElementSelectionControl(data.OptionalElementsProvider.GetAllElements(providingObject), data.ElementId);
        elemSel.Dock = DockStyle.Top;
        targetControlContainer.Controls.Add(elemSel);

        targetControlContainer.Dock = DockStyle.Fill;

        // The 2 px gap keeps the selector and the action control apart. With a selector 21 px
        // high, iSelSize is 23.
        const int iSeparatorWidth = 2;
        iSelSize = elemSel.Height + iSeparatorWidth;

        provControlSize.Height += iSelSize;

        activeEditPanel.Controls.Add(targetControlContainer);
      }

      int iRequiredBorder;
      Rectangle editBounds = CalculateEditBounds(node, provControlSize, nColumnIndex, out iRequiredBorder);

      // position
      activeEditPanel.Location = new System.Drawing.Point(editBounds.Left, editBounds.Top);
      activeEditPanel.Size = editBounds.Size;

      // The control sits inside the border and below the selector, so the two never overlap.
      control.Location = new System.Drawing.Point(iRequiredBorder, iSelSize + iRequiredBorder);

      // Resizable controls fill the container; fixed-size controls get scrollbars instead. The
      // container's size is only set by Dock, so that is not always final here.
      if (control is IInputActionControlHasVariableSize)
      {
        control.Size = new Size(targetControlContainer.Width - 2 * iRequiredBorder, targetControlContainer.Height - 2 * iRequiredBorder - iSelSize);
      }
      else
      {
        targetControlContainer.AutoScroll = true;
      }

      targetControlContainer.Controls.Add(control);
      activeEditPanel.SelectNextControl(control, true, true, true, true);

      // AcceptEdit and the offset methods find the edit state again through this tag; no other
      // field holds it.
      activeEditPanel.Tag = new TagHelper(control, data, elemSel);

      return activeEditPanel;
    }

    /// <summary>
    /// accept editing and fill back result value into node
    /// </summary>
    /// <param name="node">tree table node</param>
    /// <param name="control">gets value from this control</param>
    /// <returns>the new entry string for the node to be set</returns>
    public object AcceptEdit(TreeTableViewNode node, Control control)
    {
      // A control without a TagHelper returns null and saves nothing.
      TagHelper helper = control.Tag as TagHelper;
      if (helper != null)
      {
        // Saves into the cloned action held by the wrapper, so edits reach the data only when the
        // edit is accepted.
        helper.InputActionData.ActionWrapper.Save(helper.InputActionControl);

        // Element ID is updated only when a selector was shown.
        if (helper.OptionalElementSelection != null)
        {
          helper.InputActionData.ElementId = helper.OptionalElementSelection.SelectedElementId;
        }

        return helper.InputActionData;
      }
      return null;
    }

    /// <summary>
    /// Editor response to single click
    /// Null if a double click is required.
    /// True to activate editing by one single click
    /// </summary>
    /// <param name="node">tree table node</param>
    /// <param name="nColumnIndex">column index</param>
    /// <returns>false in any case, a double click is required</returns>
    public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
    {
      return false;
    }

    #endregion

    #region control creation

    /// <summary>
    /// Compares the total column width with the view width, so a scrollbar is assumed as soon as
    /// the columns are wider than the view.
    /// </summary>
    private bool HorizontalScrollbarVisible(TreeTableView ttv)
    {
      Debug.Assert(ttv != null);

      int addColWid = 0;
      foreach (ColumnHeader columnHeader in ttv.Columns)
        addColWid += columnHeader.Width;

      return addColWid > ttv.Width;
    }
    private Rectangle CalculateEditBounds(TreeTableViewNode node, Size innerControlSize, int nColumnIndex, out int iRequiredBorder)
    {
      Debug.Assert(node != null);
      Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditableBounds);

      /* --------------------- Location findings ------------------------
       * mouse input controls probably has scrollbar, vertical space needed: ~15
       * input action editor panel border: 2 px
       * show below
       * if overshooting on the lower side
       * move up as far as possible, so that editing fits
       * move left and up more as long so that the complete control fits in the datastructure panel   
      */
      int iVertCutAwayControlSpace = 15;
      // When the horizontal scrollbar is shown, its height is kept free so the editor does not
      // cover it.
      bool iVertCutify = HorizontalScrollbarVisible(node.View);
      int iHorizCutAwayControlBorder = 5 + (iVertCutify ? SystemInformation.HorizontalScrollBarHeight : 0);
      iRequiredBorder = 2;
      // calculate best size that is smaller or equal possible view size
      int iViewPossibleHeight = node.View.Height - 2 * iRequiredBorder - iVertCutAwayControlSpace - iHorizCutAwayControlBorder;
      int iViewPossibleWidth = node.View.Width - 2 * iRequiredBorder;
      // Scrollbar sizes are added so an autoscrolling container can show its content without
      // clipping.
      int iViewReqHeight = innerControlSize.Height + 2 * iRequiredBorder + SystemInformation.HorizontalScrollBarHeight;
      int iViewReqWidth = innerControlSize.Width + 2 * iRequiredBorder + SystemInformation.VerticalScrollBarWidth;

      Rectangle bounds = new Rectangle();

      bounds.Width = Math.Min(iViewPossibleWidth, iViewReqWidth);
      bounds.Height = Math.Min(iViewPossibleHeight, iViewReqHeight);
      // otherwise calculate left, top right corners while staying in the view
      Point topLeft = new Point();
      // The editor opens at the cell's left edge and is moved left only when it would run past the
      // view's right edge.
      if (nodeBounds.Left + bounds.Width < node.View.Width)
        topLeft.X = nodeBounds.Left;
      else
        topLeft.X = node.View.Width - bounds.Width;

      // The editor opens at the cell and is moved up when it would run past the bottom, keeping
      // clear of the horizontal scrollbar area.
      if (nodeBounds.Top + bounds.Height < node.View.Height)
        topLeft.Y = nodeBounds.Top;
      else
        topLeft.Y = node.View.Height - bounds.Height - iHorizCutAwayControlBorder;

      bounds.Location = topLeft;
      return bounds;
    }

    #endregion

    #region creating controls
    private Control CreateFilledControl(InputActionData data, TreeTableViewNode node)
    {
      Debug.Assert(node != null);

      // create filled control
      if (data.FactoryInfo.FactoryWrapper.UsesOwnControl)
      {
        Control control = data.FactoryInfo.FactoryWrapper.CreateControl();

        // Load runs before colors and font are set, so the view's look overrides whatever Load
        // sets.
        data.ActionWrapper.Load(control, data.ProjectHandle, data.OwningObject, GetOptionalElement(data));

        control.BackColor = System.Drawing.SystemColors.Control;
        control.ForeColor = node.View.ForeColor;
        control.Font = node.View.Font;
        return control;
      }
      else
      {
        // An empty 150 px placeholder keeps the layout working for factories that have no control
        // of their own.
        return new Control() { Width = 150 };
      }
    }

    private IObject GetProvidingObject(InputActionData data)
    {
      if (data == null) throw new ArgumentNullException("data");
      // Any failure to read the object gives null, so callers must handle a missing object.
      try
      {
        if (data.ObjectProvider != null)
        {
          return data.ObjectProvider.GetObject(data.ProjectHandle, data.OwningObject);
        }
        else
        {
          // With no provider given, the global object manager is used.
          return SystemInstances.ObjectMgr.GetObjectToRead(data.ProjectHandle, data.OwningObject).Object;
        }
      }
      catch
      {
        return null;
      }
    }

    private IVisualElem GetOptionalElement(InputActionData data)
    {
      if (data == null) throw new ArgumentNullException("data");

      if (data.OptionalElementsProvider == null)
      {
        return null;
      }

      // -1 is the "no element" value that the InputActionData field starts with.
      if (data.ElementId == -1)
      {
        return null;
      }

      IObject obj = GetProvidingObject(data);
      if (obj == null)
      {
        return null;
      }

      return data.OptionalElementsProvider.GetElementById(obj, data.ElementId);
    }

    #endregion

    #region positioning helpers

    /// <summary>
    /// Delegates to the input control when it implements IInputActionControl; otherwise it returns
    /// 0.
    /// </summary>
    public long GetPositionOffset(Control control)
    {
      TagHelper helper = control.Tag as TagHelper;
      if (helper != null)
      {
        IInputActionControl iac = helper.InputActionControl as IInputActionControl;
        if (iac != null)
        {
          return iac.GetPositionOffset(control);
        }
      }
      return 0;
    }

    /// <summary>
    /// Does nothing unless the input control implements IInputActionControl.
    /// </summary>
    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      TagHelper helper = control.Tag as TagHelper;
      if (helper != null)
      {
        IInputActionControl iac = helper.InputActionControl as IInputActionControl;
        if (iac != null)
        {
          iac.SetPositionOffset(lPositionOffset, control);
        }
      }
    }
    #endregion

    #region helping type

    /// <summary>
    /// Holds what AcceptEdit needs: the input control, the edited data and the selector, which is
    /// null when no element is needed.
    /// </summary>
    private class TagHelper
    {
      public Control InputActionControl;
      public InputActionData InputActionData;
      public ElementSelectionControl OptionalElementSelection;

      public TagHelper(Control inputActionControl, InputActionData data, ElementSelectionControl elemSel)
      {
        this.InputActionControl = inputActionControl;
        this.InputActionData = data;
        this.OptionalElementSelection = elemSel;
      }
    }

    #endregion

  }
}
