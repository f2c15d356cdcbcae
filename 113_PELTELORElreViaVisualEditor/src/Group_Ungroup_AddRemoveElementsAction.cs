/*
 * Undoable editor actions that change how visual elements are grouped: grouping a selection,
 * dissolving groups, reordering members inside a group, and adding or removing group members. Each
 * action stores identifiers when it is built and does its work in Redo through GroupingHelper.
 * Whatever the helper reports back (element locations, extracted member ids, former group objects)
 * is kept in fields that Undo later reads, so Redo has to run before Undo. Every Undo and Redo
 * here ends by refreshing the editor's property view.
 */
using System;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System.Collections.Generic;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// Groups the selected elements into one new group; Undo dissolves that group again, identifying
  /// it by the Guid recorded in Redo.
  /// </summary>
  internal class GroupSelectedElementsAction : AbstractVisuAction {
    private Guid[] _elemsToGroup;
    /// <summary>
    /// Filled by GroupElements on each Redo and handed to UngroupElements on Undo, so ungrouping
    /// works from the locations recorded at grouping time.
    /// </summary>
    private GroupingHelper.BaseElementLocation[] _elemPositions;
    /// <summary>
    /// Guid.Empty until the first Redo adopts the Guid of the group it creates.
    /// </summary>
    private Guid _gdCreatedGroup;
    /// <summary>
    /// Numeric id given to GroupElements for the new group on every Redo.
    /// </summary>
    private int _nId;

    public GroupSelectedElementsAction(VisualEditor editor, Guid[] selectedIds, int nId)
      : base(editor) {
      if (selectedIds == null) {
        throw new ArgumentNullException("selectedIds");
      }
      this._elemsToGroup = selectedIds;
      this._nId = nId;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }

    public override object Undo() {      
      GroupingHelper.UngroupElements(GetModifiableVisualElemList(), Editor, _gdCreatedGroup, _elemPositions);
      Editor.UpdatePropertyView();
      return null;
    }

    public override object Redo() {

      // Called for its effect before the model changes; its return value is not used.
      Editor.GetObjectToModify();

      IVisualElem createdGroup = GroupingHelper.GroupElements(Editor.CurrentVisualObject, Editor, _elemsToGroup, null, _nId, out _elemPositions);
      // The first Redo keeps the newly generated Guid. A later Redo after an Undo stamps the saved
      // Guid onto the recreated group, so Undo's UngroupElements call still finds it.
      if (_gdCreatedGroup == Guid.Empty) {
        _gdCreatedGroup = createdGroup.Identification;
      } else {
        createdGroup.Identification = _gdCreatedGroup;        
      }
      Editor.UpdatePropertyView();
      return null;
    }
  }

  /// <summary>
  /// Dissolves the given groups. Only their Guids are kept from construction, and each Redo
  /// records, per group, the extracted member ids and the former group element in lists indexed
  /// like _groupIds.
  /// </summary>
  internal class UngroupSelectedGroupsAction : AbstractVisuAction {
    private Guid[] _groupIds;
    /// <summary>
    /// An entry may be null; Undo regroups nothing for that index.
    /// </summary>
    private List<Guid[]> _lstExtractedElements;
    private List<IVisualElem5> _lstFormerGroupElems;

    public UngroupSelectedGroupsAction(VisualEditor editor, IVisualElem[] groups)
      : base(editor) {
      if (groups == null) {
        throw new ArgumentNullException("groups");
      }
      _groupIds = new Guid[groups.Length];
      for (int i = 0; i < groups.Length; i++) {
        _groupIds[i] = groups[i].Identification;
      }
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }

    public override object Undo() {
      Debug.Assert(_lstExtractedElements != null);
      Debug.Assert(_lstFormerGroupElems != null);
      // Redo must have filled both lists, and both must run parallel to _groupIds.
      Debug.Assert(_lstExtractedElements.Count == _groupIds.Length);
      Debug.Assert(_lstFormerGroupElems.Count == _lstExtractedElements.Count);
      Editor.GetObjectToModify();
      for (int i = 0; i < _lstExtractedElements.Count; i++) {
        if (_lstExtractedElements[i] != null) {
          IVisualElem5 formerGroup = _lstFormerGroupElems[i];
          int nId;
          // The former group's Id is reused when it implements IVisualElem6; otherwise the editor
          // hands out a fresh UniqueId.
          IVisualElem6 formerGroup6 = formerGroup as IVisualElem6;
          if (formerGroup6 != null) {
            nId = formerGroup6.Id;
          } else {
            nId = _editor.UniqueId;
          }
          // The former group element is passed together with the extracted ids, and the group's
          // original Guid is then restored so a later Redo finds it again through _groupIds[i].
          IVisualElem5 newGroup = GroupingHelper.GroupElements(Editor.CurrentVisualObject, Editor, _lstExtractedElements[i], formerGroup, nId);
          ((IVisualElem)newGroup).Identification = _groupIds[i];
        }
      }
      Editor.UpdatePropertyView();
      return null;
    }

    public override object Redo() {
      IVisualElemList list = GetModifiableVisualElemList();
      Debug.Assert(list != null);

      // New lists on each Redo keep index i aligned with _groupIds[i] across repeated Undo and
      // Redo.
      _lstExtractedElements = new List<Guid[]>();
      _lstFormerGroupElems = new List<IVisualElem5>();
      foreach (Guid gdGroup in _groupIds) {
        IVisualElem5 formerGroup;
        Guid[] extractedElements = UnGroupElement(list, gdGroup, out formerGroup);
        _lstExtractedElements.Add(extractedElements);
        _lstFormerGroupElems.Add(formerGroup);
      }
      Editor.UpdatePropertyView();
      return null;
    }

    private Guid[] UnGroupElement(IVisualElemList vel, Guid gdGroupIdent, out IVisualElem5 formerGroup) {
      Debug.Assert(vel != null);
      Guid[] extractedElements;
      // Passes null for the element locations; the helper fills the extracted ids and the former
      // group through the out parameters.
      GroupingHelper.UngroupElements(vel, Editor, gdGroupIdent, null, out extractedElements, out formerGroup);
      return extractedElements;
    }
  }

  /// <summary>
  /// Reorders elements inside one group. Undo and Redo issue the same MoveElementsInGroup call, and
  /// only Redo calls GetObjectToModify first. Reversal rests on _elemPositions, which each call
  /// passes in and then overwrites through the out parameter.
  /// </summary>
  internal class MoveElementsInGroupAction : AbstractVisuAction {
    private Guid[] _elemsToMoveInGroup;
    private bool _bInFront;
    private bool _bByOne;
    /// <summary>
    /// Null before the first Redo.
    /// </summary>
    private int[] _elemPositions;
    private Guid _gdGroup;
    private List<IVisualElem5> _lstFormerGroupElems = new List<IVisualElem5>();

    public MoveElementsInGroupAction(VisualEditor editor, Guid[] selectedIds, Guid gdGroup, bool bInFront, bool bByOne)
      : base(editor) {
      if (selectedIds == null) {
        throw new ArgumentNullException("selectedIds");
      }
      this._elemsToMoveInGroup = selectedIds;
      _gdGroup = gdGroup;
      _bInFront = bInFront;
      _bByOne = bByOne;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }
    public override object Undo() {
      GroupingHelper.MoveElementsInGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToMoveInGroup, _bInFront, _bByOne, _elemPositions, out _elemPositions);
      Editor.UpdatePropertyView();
      return null;
    }

    public override object Redo() {
      Editor.GetObjectToModify();
      GroupingHelper.MoveElementsInGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToMoveInGroup, _bInFront, _bByOne, _elemPositions, out _elemPositions);
      Editor.UpdatePropertyView();
      return null;
    }
  }

  /// <summary>
  /// Adds elements to an existing group. Redo calls AddElementsToGroup and Undo reverses it with
  /// RemoveElementsFromGroup. Both calls pass true for the flag and share _elemPositions and
  /// _lstFormerGroupElems.
  /// </summary>
  internal class AddElementsToGroupAction : AbstractVisuAction {
    private Guid[] _elemsToAddToGroup;
    private GroupingHelper.BaseElementLocation[] _elemPositions;
    private Guid _gdGroup;
    /// <summary>
    /// The same list instance goes to both helper calls, so what one call records there is visible
    /// to the other.
    /// </summary>
    private List<GroupingHelper.ElementWithLocation> _lstFormerGroupElems = new List<GroupingHelper.ElementWithLocation>();

    public AddElementsToGroupAction(VisualEditor editor, Guid[] selectedIds, Guid gdGroup)
      : base(editor) {
      if (selectedIds == null) {
        throw new ArgumentNullException("selectedIds");
      }
      this._elemsToAddToGroup = selectedIds;
      _gdGroup = gdGroup;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }

    public override object Undo() {
      GroupingHelper.RemoveElementsFromGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToAddToGroup, _elemPositions, true, out _elemPositions, _lstFormerGroupElems);
      Editor.UpdatePropertyView();
      return null;
    }

    public override object Redo() {
      Editor.GetObjectToModify();
      GroupingHelper.AddElementsToGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToAddToGroup, _elemPositions, true, out _elemPositions, _lstFormerGroupElems);
      Editor.UpdatePropertyView();
      return null;
    }
  }

  /// <summary>
  /// Mirror of AddElementsToGroupAction: Redo removes the elements from the group and Undo adds
  /// them back. Both directions forward the moveInsteadOfDelete flag chosen at construction.
  /// </summary>
  internal class RemoveElementsFromGroupAction : AbstractVisuAction {
    private Guid[] _elemsToRemoveFromGroup;
    private bool _moveInsteadOfDelete;
    private GroupingHelper.BaseElementLocation[] _elemPositions;
    private Guid _gdGroup;
    private List<GroupingHelper.ElementWithLocation> _lstFormerGroupElems = new List<GroupingHelper.ElementWithLocation>();

    public RemoveElementsFromGroupAction(VisualEditor editor, Guid[] selectedIds, Guid gdGroup, bool moveInsteadOfDelete)
      : base(editor) {
      if (selectedIds == null) {
        throw new ArgumentNullException("selectedIds");
      }
      this._elemsToRemoveFromGroup = selectedIds;
      _gdGroup = gdGroup;
      _moveInsteadOfDelete = moveInsteadOfDelete;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }

    public override object Undo() {
      GroupingHelper.AddElementsToGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToRemoveFromGroup, _elemPositions, _moveInsteadOfDelete, out _elemPositions, _lstFormerGroupElems);
      Editor.UpdatePropertyView();
      return null;
    }

    public override object Redo() {
      Editor.GetObjectToModify();
      GroupingHelper.RemoveElementsFromGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToRemoveFromGroup, _elemPositions, _moveInsteadOfDelete, out _elemPositions, _lstFormerGroupElems);
      Editor.UpdatePropertyView();
      return null;
    }
  }
}
