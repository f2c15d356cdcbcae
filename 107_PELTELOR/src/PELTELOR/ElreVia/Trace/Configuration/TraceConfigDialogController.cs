/*
 * Edits a trace record in place through a dialog, keeping a cloned snapshot of its starting state,
 * and mirrors every edit in two tree-table models: a record tree (one record node with its
 * variables) and a presentation tree (a time-axis root followed by one node per diagram, each with
 * a shown-variables node). The view calls the public listener methods for selection, add, delete,
 * cut, copy, paste, drag and drop, and keys. Each call changes the working record, updates one or
 * both trees, and pushes models, enabled flags and visible flags back through the model listener.
 * The constructor runs first, then Initialize, which receives the concrete sub-controllers and
 * builds both trees; most other methods use those trees and sub-controllers. Clipboard transfer
 * serializes a TraceClipboardData through the environment's binary archive. Several diagram
 * operations catch a user cancel of a storage format upgrade and report it as an error message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration
{
   /// <summary>
   /// Implements the view listener for the trace configuration dialog. It owns the current
   /// selection, and all sub-dialogs (record, variable, appearance, time axis, Y axis) are driven
   /// from here.
   /// </summary>
   internal sealed class TraceConfigDialogController:
      ITraceConfigDialogViewListener
   {
      /// <summary>
      /// Only stores references and wires events; the tree models and sub-controller fields stay
      /// unset until Initialize runs. OnPreviewRequired compares the sender with the axis
      /// controllers stored in Initialize, so previews only react when Initialize receives the same
      /// axis controller instances passed here.
      /// </summary>
      internal TraceConfigDialogController(ITraceConfigDialogModelListener traceConfigDialogModelListener,
            Variable.IVariableSettingsControlViewListener variableSettingsControlViewListener,
            Appearance.Axis.IAxisSettingsControlViewListener timeAxisSettingsControlController,
            Appearance.Axis.IAxisSettingsControlViewListener yAxisSettingsControlController,
            int iProjectHandle,
            Guid gdApplication,
            TraceObject.ITraceRecord6 traceRecordOriginal,
            ITraceEditor traceEditor,
            EditAction editAction)
      {
         _traceConfigDialogModelListener = traceConfigDialogModelListener;
         // A changed variable setting is forwarded to both trees, because the same variable can
         // appear as a node in the record tree and under several diagrams.
         variableSettingsControlViewListener.ConfigChanged += new Variable.VariableChangedEventHandler(OnVariableConfigChanged);
         // Both axis controllers share one handler; OnPreviewRequired tells them apart by the
         // sender object.
         timeAxisSettingsControlController.PreviewRequired += new EventHandler(OnPreviewRequired);
         yAxisSettingsControlController.PreviewRequired += new EventHandler(OnPreviewRequired);

         _iProjectHandle = iProjectHandle;
         _gdApplication = gdApplication;
         // The record handed in is edited in place; the original is its state at opening, so
         // SaveChanges can tell what the edits changed.
         _traceRecordOriginal = (TraceObject.ITraceRecord6)traceRecordOriginal.Clone();
         _traceEditor = traceEditor;
         _editAction = editAction;

         // The working copy is the caller's record object itself, not a clone, so edits are
         // visible to the caller at once and SaveChanges returns this same object.
         _traceRecordWorkingCopy = traceRecordOriginal;
         // The generator is created empty here and is seeded with the existing diagrams in
         // Initialize before AddDiagram asks it for names.
         _diagramUniqueIdGenerator = new DiagramUniqueIdGenerator();
      }

      #region ITraceConfigDialogViewListener Members

      /// <summary>
      /// The interface parameters are cast to concrete controller classes because members such as
      /// Select, LoadNeededLibraries and the Initialize overloads are called on them. A failed cast
      /// leaves the field null, only the Debug.Assert reports it in debug builds, and later calls
      /// on that field would throw NullReferenceException.
      /// </summary>
      public void Initialize(Record.IRecordSettingsControlViewListener recordSettingsControlViewListener,
                             Variable.IVariableSettingsControlViewListener variableSettingsControlViewListener,
                             Appearance.IAppearanceSettingsControlViewListener appearanceSettingsControlController,
                             Appearance.Axis.IAxisSettingsControlViewListener timeAxisSettingsControlController,
                             Appearance.Axis.IAxisSettingsControlViewListener yAxisSettingsControlController)
      {
         _recordSettingsControlController = recordSettingsControlViewListener as Record.RecordSettingsControlController;
         Debug.Assert(_recordSettingsControlController != null, "TraceConfigDialogController: Initialize needs RecordSettingsControlController instance");
         _variableSettingsControlController = variableSettingsControlViewListener as Variable.VariableSettingsControlController;
         Debug.Assert(_variableSettingsControlController != null, "TraceConfigDialogController: Initialize needs VariableSettingsControlController instance");
         _appearanceSettingsControlController = appearanceSettingsControlController as Appearance.AppearanceSettingsControlController;
         Debug.Assert(_appearanceSettingsControlController != null, "TraceConfigDialogController: Initialize needs AppearanceSettingsControlController instance");
         _timeAxisSettingsControlController = timeAxisSettingsControlController as Appearance.Axis.AxisSettingsControlController;
         Debug.Assert(_timeAxisSettingsControlController != null, "TraceConfigDialogController: Initialize needs AxisSettingsControlController instance");
         _yAxisSettingsControlController = yAxisSettingsControlController as Appearance.Axis.AxisSettingsControlController;
         Debug.Assert(_yAxisSettingsControlController != null, "TraceConfigDialogController: Initialize needs AxisSettingsControlController instance");

         // The record settings control receives the working copy before the trees are built, so it
         // edits the same object the trees show.
         _recordSettingsControlController.Initialize(_traceRecordWorkingCopy);

         // The record tree is built first; it selects the record node through TraceNodeSelected,
         // which sets _currSelection to the record node.
         CreateTableModel();
         // The presentation tree must exist before the switch below, because AddVariable and the
         // diagram selection both use _tracePresentationTreeTableModel.
         CreateTableModelPresentation();
         // Seeds the name generator with the diagrams already in the record, so names it hands out
         // in AddDiagram are computed from the existing diagram set.
         _diagramUniqueIdGenerator.Initialize(_traceRecordWorkingCopy.Diagrams);

         switch (_editAction)
         {
            // _currSelection is the record node at this point, so AddVariable(null) resolves the
            // record as parent, index -1, and also adds the new variable to the presentation tree.
            case EditAction.AddVariable:
               AddVariable(null);
               break;
            // Opens on the diagram that shows the signal currently selected in the trace editor,
            // if there is one.
            case EditAction.EditAppearance:
               {
                  TraceSignal traceSignal = _traceEditor.GetSelectedSignal();
                  if (traceSignal != null)
                  {
                     // SelectDiagram looks up the diagram by the signal's guid; a null result
                     // leaves the dialog on the record node chosen in CreateTableModel.
                     TableModel.DiagramNode diagramNode = _tracePresentationTreeTableModel.SelectDiagram(traceSignal.guid);
                     if (diagramNode != null)
                     {
                        // Calls TraceNodeSelected directly with a count of 1 so the appearance
                        // settings control is initialized for that diagram and the diagram buttons
                        // are shown.
                        TraceNodeSelected(EditorPosition.Diagrams, diagramNode, 1);
                     }
                  }
               }
               break;
            default:
               {
                  // For any other edit action only the record tree's selection moves to the
                  // editor's selected signal; nothing is initialized here directly.
                  TraceSignal traceSignal = _traceEditor.GetSelectedSignal();
                  if (traceSignal != null)
                  {
                     _recordSetTreeTableModel.SelectVariable(traceSignal.guid);
                  }
               }
               break;
         }
      }

      /// <summary>
      /// Liefert den letzten veränderten Zustand des Aufzeichnungsauftrags
      /// </summary>
      public TraceObject.ITraceRecord6 SaveChanges()
      {
         // Only a change of bGenerateVisuCode against the snapshot taken in the constructor
         // triggers work: switching it on loads libraries, switching it off removes the language
         // model. Calling SaveChanges twice while the flag still differs repeats that step.
         if (_traceRecordWorkingCopy.bGenerateVisuCode != _traceRecordOriginal.bGenerateVisuCode)
         {
            if (_traceRecordWorkingCopy.bGenerateVisuCode)
            {
               _recordSettingsControlController.LoadNeededLibraries();
            }
            else
            {
               _recordSettingsControlController.RemoveLanguageModel();
            }
         }

         // Returns the same object that was passed to the constructor, now carrying all edits.
         return _traceRecordWorkingCopy;
      }

      /// <summary>
      /// Central reaction to a selection in either tree. It stores the node and count
      /// (ResetAppearance replays them), lets the matching settings control load the node, and
      /// recomputes the toolbar flags. Every flag starts false, so a multi-selection, a count of 0
      /// or a null node only keeps AddDiagram visible, and that only for a count of 0 in the
      /// diagrams tree. Example: one variable under the record in a non-device trace makes add and
      /// delete both enabled and visible.
      /// </summary>
      public void TraceNodeSelected(EditorPosition eInWhichControl,
                                    TableModel.ITraceNode selectedNode,
                                    int iSelectedNodesCount)
      {
         _currSelection = selectedNode;
         _iSelectedNodesCount = iSelectedNodesCount;

         _traceConfigDialogModelListener.TraceNodeSelected(eInWhichControl, selectedNode);

         bool bAddVariableVisible = false;
         bool bDeleteVariableVisible = false;
         bool bAddDiagramVisible = (iSelectedNodesCount == 0 && EditorPosition.Diagrams == eInWhichControl);
         bool bDeleteDiagramVisible = false;
         bool bResetAppearanceEnabled = false;
         bool bAddVariableEnabled = false;
         bool bDeleteEnabled = false;
         // For device traces no variable can be added or deleted, whichever node is selected.
         bool bIsDeviceTrace = _traceEditor.IsDeviceTrace();

         if (iSelectedNodesCount == 1 && selectedNode != null)
         {
            switch (selectedNode.WhichNode)
            {
               case TableModel.EKindOfNode.Record:
                  // The Add button is shown on the record node even for device traces, but is only
                  // enabled when the trace is not a device trace.
                  bAddVariableEnabled = !bIsDeviceTrace;
                  bAddVariableVisible = true;
                  break;
               case TableModel.EKindOfNode.Variable:
                  {
                     // A variable node exists both under the record and under a diagram's
                     // shown-variables node; only the record-tree copy gets add and delete. The
                     // hard cast requires every variable node's Parent to be an ITraceNode,
                     // otherwise InvalidCastException is thrown.
                     bool bIsRecordParent = (((TableModel.ITraceNode)selectedNode.Parent).WhichNode == TableModel.EKindOfNode.Record);
                     bAddVariableEnabled = !bIsDeviceTrace & bIsRecordParent;
                     bDeleteEnabled = !bIsDeviceTrace & bIsRecordParent;
                     bDeleteVariableVisible = !bIsDeviceTrace & bIsRecordParent;
                     bAddVariableVisible = !bIsDeviceTrace & bIsRecordParent;

                     TableModel.VariableNode variableTreeNode = selectedNode as TableModel.VariableNode;
                     // The second argument false marks an existing variable; AddVariable passes
                     // true for a freshly added one.
                     _variableSettingsControlController.Initialize(variableTreeNode, false);
                     // Offers only diagrams that do not yet show this variable (see
                     // DetermineAssignableDiagrams).
                     _traceConfigDialogModelListener.SetAssignableDiagrams(DetermineAssignableDiagrams(variableTreeNode.Variable));

                     // _selectedNode is set by the public Select when an error position is
                     // reported. When the dialog opened for AddVariable and that node becomes
                     // selected, the error selection is replayed on the primary thread and then
                     // cleared so it runs only once.
                     if (variableTreeNode == _selectedNode && _editAction == EditAction.AddVariable)
                     {
                        APEnvironment.Engine.InvokeInPrimaryThread(new SelectDelegate(Select),
                             new object[] { _selectedNode, _inputPosition, _sOffset, _nLength }, true);
                        _selectedNode = null;
                     }
                     // Tells the dialog whether the selected variable is enabled, as reported by
                     // Common.Utils.IsEnabled.
                     _traceConfigDialogModelListener.TraceVariableSelected(PELTELOR.ElreVia.Trace.Configuration.Common.Utils.IsEnabled(variableTreeNode.Variable));
                  }
                  break;
               case TableModel.EKindOfNode.Diagram:
                  {
                     TableModel.DiagramNode diagramNode = selectedNode as TableModel.DiagramNode;
                     // The diagram buttons and reset are only turned on when the node is really a
                     // DiagramNode; otherwise all flags stay false.
                     if (diagramNode != null)
                     {
                        _appearanceSettingsControlController.Initialize(_traceRecordWorkingCopy, diagramNode.Diagram);

                        bDeleteDiagramVisible = true;
                        bAddDiagramVisible = true;
                        bResetAppearanceEnabled = true;
                     }
                  }
                  break;
               case TableModel.EKindOfNode.TimeAxis:
                  // The time axis is shared by the whole record, so the record's TimeAxis object
                  // is handed over directly.
                  _timeAxisSettingsControlController.Initialize(_traceRecordWorkingCopy.TimeAxis, Objects.EAxis.TimeAxis, _traceRecordWorkingCopy);
                  bResetAppearanceEnabled = true;
                  break;
               case TableModel.EKindOfNode.YAxis:
                  {
                     // A Y-axis node sits under its diagram node; the diagram's YAxisDefault is
                     // the object being edited.
                     TableModel.DiagramNode diagramNode = selectedNode.Parent as TableModel.DiagramNode;
                     if (diagramNode != null)
                     {
                        _yAxisSettingsControlController.Initialize(diagramNode.Diagram.Appearance.YAxisDefault, Objects.EAxis.YCommon, _traceRecordWorkingCopy);
                        bResetAppearanceEnabled = true;
                     }
                  }
                  break;
               case TableModel.EKindOfNode.ShownVariables:
                  {
                     TableModel.DiagramNode diagramNode = selectedNode.Parent as TableModel.DiagramNode;
                     if (diagramNode != null)
                     {
                        // Offers only record variables that this diagram does not yet show (see
                        // DetermineAssignableVariables).
                        _traceConfigDialogModelListener.SetAssignableVariables(DetermineAssignableVariables(diagramNode.Diagram));
                     }
                  }
                  break;
            }
         }

         // These calls run for every selection, so flags from the previous selection are always
         // overwritten.
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable, bAddVariableEnabled);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.Delete, bDeleteEnabled);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.ResetAppearance, bResetAppearanceEnabled);

         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddVariable, bAddVariableVisible);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.DeleteVariable, bDeleteVariableVisible);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddDiagram, bAddDiagramVisible);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.DeleteDiagram, bDeleteDiagramVisible);

         // Only a null node reaches this, since _currSelection was just set to selectedNode; the
         // popup menu is then refreshed for the control that reported the empty selection.
         if (_currSelection == null)
         {
            EnablePopupMenuEntries(eInWhichControl);
         }
      }

      /// <summary>
      /// Chooses where a new or pasted variable goes, from the current selection: a selected record
      /// appends (index -1), a selected variable passes its own index within its parent, and
      /// anything else falls back to the record tree's root record node. The variable is always
      /// also added to the presentation tree.
      /// </summary>
      public void AddVariable(TableModel.VariableNode copiedVariableNode)
      {
         TableModel.RecordNode parent = null;
         int iListIndexParentSiblingHaving = -1;

         if (_currSelection != null)
         {
            if (TableModel.EKindOfNode.Record == _currSelection.WhichNode)
            {
               parent = _currSelection as TableModel.RecordNode;
            }
            else if (TableModel.EKindOfNode.Variable == _currSelection.WhichNode)
            {
               // The index of the selected sibling is handed on to AddVariableNode, which decides
               // the exact insert position relative to it.
               iListIndexParentSiblingHaving = _currSelection.Parent.GetIndex(_currSelection);
               parent = _currSelection.Parent as TableModel.RecordNode;
            }
         }
         if (parent == null)
         {
            parent = _recordSetTreeTableModel.RecordNode;
         }
         AddVariable(copiedVariableNode, parent, iListIndexParentSiblingHaving, true);
      }

      public void AddNewVariable()
      {
         // Handles the "new variable" command on a diagram's shown-variables node: the variable is
         // created in the record and then shown only in the selected diagram.
         try
         {
            if (_currSelection != null)
            {
               TableModel.ShownVariablesNode shownVariablesNode = _currSelection as TableModel.ShownVariablesNode;
               if (shownVariablesNode != null)
               {
                  // Da wir die Diagramme sofort synchronisieren, müssen wir das auch sofort machen. 
                  // Sonst hat die Übergebene Variable bereits eine RelatedDiagram-ID und AddVariable 
                  // wird einfach zugefügt (was ihm im Falle einer nicht vorhanden Diagram-ID wieder entgeht).
                  _tracePresentationTreeTableModel.AssureDiagramConfiguration(_traceRecordWorkingCopy);

                  // Variable beim Record hinzufügen und RecordTable updaten
                  TableModel.RecordNode parent = _recordSetTreeTableModel.RecordNode;
                  // false keeps AddVariable from placing the variable into a diagram on its own;
                  // AddExistingVariable below puts it into the selected diagram instead.
                  TraceObject.ITraceVariable variable = AddVariable(null, parent, -1, false);
                  if (variable != null)
                  {
                     // AddVariable moved the selection to the new variable node, so the
                     // shown-variables node is restored because AddExistingVariable only acts on
                     // that kind of selection.
                     _currSelection = shownVariablesNode;
                     AddExistingVariable(variable);

                     // TraceNodeSelected inside AddVariable made the add and delete buttons
                     // visible for the new record variable; they are hidden again because the
                     // dialog stays on the diagram side.
                     _traceConfigDialogModelListener.SetVisible(EditorPosition.AddVariable, false);
                     _traceConfigDialogModelListener.SetVisible(EditorPosition.DeleteVariable, false);
                  }
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            // The user cancelled a storage format upgrade during the diagram step; the only
            // reaction is an error message.
            HandleStorageFormatUpgradeCancelled();
         }
      }

      public void Delete()
      {
         if (_currSelection != null)
         {
            // Only variables and diagrams can be deleted; for every other node kind nothing
            // happens.
            switch(_currSelection.WhichNode)
            {
               case TableModel.EKindOfNode.Variable:
                  DeleteVariable();
                  break;
               case TableModel.EKindOfNode.Diagram:
                  // true moves variables shown only in this diagram to the first remaining
                  // diagram, so they stay visible somewhere.
                  DeleteDiagram(true);
                  break;
            }
         }
      }

      /// <summary>
      /// Refreshes the context menu for the control that has focus. For a device trace every entry
      /// stays hidden and disabled; otherwise CheckEnablePopupMenuEntries decides.
      /// </summary>
      public void EnablePopupMenuEntries(EditorPosition eControlHavingFocus)
      {
         bool bAddVariable = false;
         bool bAddNewVariable = false;
         bool bAddExistingVariable = false;
         bool bAddExistingVariableEnabled = false;
         bool bAssignToDiagram = false;
         bool bAssignToDiagramEnabled = false;
         bool bAddDiagram = false;
         bool bCut = false;
         bool bCopy = false;
         bool bPaste = false;
         bool bDelete = false;

         if (!_traceEditor.IsDeviceTrace())
         {
            CheckEnablePopupMenuEntries(eControlHavingFocus,
                                        out bAddVariable,
                                        out bAddNewVariable, out bAddExistingVariable, out bAddExistingVariableEnabled,
                                        out bAssignToDiagram, out bAssignToDiagramEnabled,
                                        out bAddDiagram,
                                        out bCut, out bCopy, out bPaste, out bDelete);
         }

         _traceConfigDialogModelListener.SetEnabled(EditorPosition.Cut, bCut);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.Copy, bCopy);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.Paste, bPaste);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.Delete, bDelete);

         _traceConfigDialogModelListener.SetEnabled(EditorPosition.AssignToDiagram, bAssignToDiagramEnabled);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddExistingVariable, bAddExistingVariableEnabled);

         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddVariable, bAddVariable);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddNewVariable, bAddNewVariable);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddExistingVariable, bAddExistingVariable);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.AssignToDiagram, bAssignToDiagram);
         _traceConfigDialogModelListener.SetVisible(EditorPosition.AddDiagram, bAddDiagram);

         // Add Variable and Add Diagram use one flag for both visibility and enabled state.
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable, bAddVariable);
         _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddDiagram, bAddDiagram);
      }

      public void Cut()
      {
         if (_currSelection != null)
         {
            // Cut is copy followed by delete; the delete only happens when Copy returned true, so
            // unsupported node kinds or a cancelled upgrade leave the model untouched.
            if (Copy())
            {
               switch (_currSelection.WhichNode)
               {
                  case TableModel.EKindOfNode.Variable:
                     DeleteVariable();
                     break;
                  case TableModel.EKindOfNode.Diagram:
                     // false skips moving orphaned variables, unlike Delete: variables shown only
                     // in the cut diagram are not moved into another diagram.
                     DeleteDiagram(false);
                     break;
               }
            }
         }
      }

      public bool Copy()
      {
         // Returns true only when a variable or diagram was put on the clipboard; null selection,
         // other node kinds or a cancelled upgrade return false.
         bool isCopied = false;

         try
         {
            if (_currSelection != null)
            {
               TableModel.EKindOfNode eKindOfNode = _currSelection.WhichNode;
               switch (eKindOfNode)
               {
                  case TableModel.EKindOfNode.Variable:
                     // The `as` cast gives null if the node is not a VariableNode, and that null
                     // is then wrapped and serialized.
                     TableModel.VariableNode variable = _currSelection as TableModel.VariableNode;
                     CopyToClipboard(new TraceClipboardData(variable));
                     isCopied = true;
                     break;
                  case TableModel.EKindOfNode.Diagram:
                     TableModel.DiagramNode diagramNode = _currSelection as TableModel.DiagramNode;

                     // Damit die undefinierte Diagramm-ID-Eigenschaft auch wirklich gesetzt ist (der Zustand soll 
                     // nicht immer alt, sondern beliebig zu einem bestimmten Zeitraum sein. 
                     // Das soll verhindern dass Systeme die ein und den selben aber noch nicht umbenannten
                     // Variablen in die Kopie bekommen diese 1:1 auch in die Optische Anzeige übernehmen.
                     _tracePresentationTreeTableModel.AssureDiagramConfiguration(_traceRecordWorkingCopy);

                     // The diagram is duplicated against the working copy before serialization, so
                     // the clipboard holds a separate copy rather than the live diagram.
                     CopyToClipboard(new TraceClipboardData(diagramNode.Duplicate(_traceRecordWorkingCopy)));
                     isCopied = true;
                     break;
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }

         return isCopied;
      }

      /// <summary>
      /// Zwischenablage wird in den Aufzeichnungsauftrag [und die Anzeigekonfiguration] eingefügt:
      /// 
      ///    o auf Knoten des Typs Record, wenn die Variable in der Zwischenablage liegt
      ///    o auf Knoten des Typs ShownVariables, wenn die Variable in der Zwischenablage liegt
      ///    o im Axisbaum, wenn die Anzeigekonfiguration in der Zwischenablage liegt
      /// </summary>
      public void Paste()
      {
         // Pasting depends on what the clipboard holds and on the selection. A variable on a
         // record node is appended like AddVariable. A variable on a shown-variables node is added
         // to the record if its guid is not there yet and then shown in that diagram. A diagram is
         // added wherever the selection is. Nothing else pastes.
         try
         {
            // GetFromClipboard already sets the variable node's owning model and parent from the
            // current selection.
            TableModel.ITraceNode traceNodeFromClipboard = GetFromClipboard();
            if (traceNodeFromClipboard != null)
            {
               switch (traceNodeFromClipboard.WhichNode)
               {
                  case TableModel.EKindOfNode.Variable:
                     if (_currSelection != null)
                     {
                        TableModel.VariableNode variableNodeFromClipboard = (TableModel.VariableNode)traceNodeFromClipboard;

                        switch (_currSelection.WhichNode)
                        {
                           case TableModel.EKindOfNode.Record:
                              {
                                 // AddVariable duplicates the clipboard node, so repeated pastes
                                 // create separate variables.
                                 AddVariable(variableNodeFromClipboard);
                              }
                              break;

                           case TableModel.EKindOfNode.ShownVariables:
                              {
                                 // Über diese Funktion stellen wir sicher, dass die Variable in der Anzeigekonfiguration wirklich auch 
                                 // beim Diagramm gefunden werden kann. Insbesondere muß die Eigenschaft RelatedDiagram gesetzt sein.
                                 _tracePresentationTreeTableModel.AssureDiagramConfiguration(_traceRecordWorkingCopy);

                                 // Looks for a record variable with the same guid as the pasted
                                 // one, so a variable already in the record is only shown in the
                                 // diagram, not added twice.
                                 TraceObject.ITraceVariableList pasteTo = _traceRecordWorkingCopy.VariableList;
                                 TraceObject.ITraceVariable variableToPaste = variableNodeFromClipboard.Variable;

                                 // Linear scan: with three variables and no match, i ends at 3 and
                                 // found stays false.
                                 int i = 0;
                                 bool found = false;

                                 while (!found && i < pasteTo.Count)
                                 {
                                    found = pasteTo[i].guid == variableToPaste.guid;
                                    if (!found)
                                    {
                                       i++;
                                    }
                                 }

                                 // Saved because AddVariable below calls TraceNodeSelected, which
                                 // replaces _currSelection with the new record variable.
                                 TableModel.ShownVariablesNode currentShownVariablesNode = _currSelection as TableModel.ShownVariablesNode;

                                 if (!found)
                                 {
                                    TableModel.RecordNode parent = _recordSetTreeTableModel.RecordNode;
                                    // GetFromClipboard set the parent to the diagram node (the
                                    // parent of the shown-variables selection), so the node is
                                    // moved back to the record tree before it is added there.
                                    variableNodeFromClipboard.OwningModel = _recordSetTreeTableModel;
                                    variableNodeFromClipboard.Parent = parent;
                                    // variableToPaste is replaced by the variable AddVariable
                                    // actually put into the record, so the diagram entry refers to
                                    // that object.
                                    variableToPaste = AddVariable(variableNodeFromClipboard, parent, -1, false);
                                 }

                                 // AddExistingVariable only acts when _currSelection is a
                                 // shown-variables node, so the saved node is restored first.
                                 _currSelection = currentShownVariablesNode;
                                 AddExistingVariable(variableToPaste);
                                 // Rebuilds the whole presentation tree from the working copy,
                                 // replacing the model object that was there before.
                                 CreateTableModelPresentation();
                              }
                              break;
                        }
                     }
                     break;
                  case TableModel.EKindOfNode.Diagram:
                     // A diagram is pasted whatever node is selected; AddDiagram renames it if it
                     // allows renaming.
                     AddDiagram((TableModel.DiagramNode)traceNodeFromClipboard);
                     break;
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Keyboard shortcuts run only if the same context-menu entry would be enabled for the
      /// focused control: Delete on its own, C, V and X only with Control held.
      /// </summary>
      public void TreeTableViewKeyDown(EditorPosition eForWhichControl,
                                       System.Windows.Forms.Keys keyCode,
                                       bool bControlPressed)
      {
         bool bAddVariableVisible = false;
         bool bAddNewVariableVisible = false;
         bool bAddExistingVariableVisible = false;
         bool bAddExistingVariableEnabled = false;
         bool bAssignToDiagramVisible = false;
         bool bAssignToDiagramEnabled = false;
         bool bAddDiagramVisible = false;
         bool bCutEnabled = false;
         bool bCopyEnabled = false;
         bool bPasteEnabled = false;
         bool bDeleteEnabled = false;

         // Computes the same flags the context menu uses, so shortcuts and menu stay consistent.
         CheckEnablePopupMenuEntries(eForWhichControl,
                                     out bAddVariableVisible,
                                     out bAddNewVariableVisible, out bAddExistingVariableVisible, out bAddExistingVariableEnabled,
                                     out bAssignToDiagramVisible, out bAssignToDiagramEnabled,
                                     out bAddDiagramVisible,
                                     out bCutEnabled, out bCopyEnabled, out bPasteEnabled, out bDeleteEnabled);

         switch (keyCode)
         {
            case System.Windows.Forms.Keys.Delete:
               if (bDeleteEnabled)
               {
                  Delete();
               }
               break;
            case System.Windows.Forms.Keys.C:
               if (bControlPressed && bCopyEnabled)
               {
                  Copy();
               }
               break;
            case System.Windows.Forms.Keys.V:
               if (bControlPressed && bPasteEnabled)
               {
                  Paste();
               }
               break;
            case System.Windows.Forms.Keys.X:
               if (bControlPressed && bCutEnabled)
               {
                  Cut();
               }
               break;
         }
      }

      /// <summary>
      /// Record and variable nodes share one help page and diagrams have their own; axis nodes,
      /// shown-variables nodes and an empty selection return null.
      /// </summary>
      public string GetOnlineHelpUrl()
      {
         string stUrl = null;
         if (_currSelection != null)
         {
            switch (_currSelection.WhichNode)
            {
               case TableModel.EKindOfNode.Variable:
                  stUrl = "elrevia.chm::/_cds_dlg_trace_configuration.htm";
                  break;
               case TableModel.EKindOfNode.Record:
                  stUrl = "elrevia.chm::/_cds_dlg_trace_configuration.htm";
                  break;
               case TableModel.EKindOfNode.Diagram:
                  stUrl = "elrevia.chm::/_cds_dlg_trace_display_settings.htm";
                  break;
            }
         }
         return stUrl;
      }

      public TraceObject.ITraceRecord6 GetModifiedPackage()
      {
         // Returns the working copy without the library load or removal that SaveChanges performs.
         return _traceRecordWorkingCopy;
      }

      /// <summary>
      /// Die Parameter kommen vom ITraceEditor.Select-Aufruf 
      /// </summary>
      public void Select(Int32 nListEntry,
                         TraceObject.InputPosition inputPosition,
                         Int16 sOffset,
                         Int32 nLength)
      {
         // SelectError maps the reported list entry to a tree node and selects it. When found, the
         // position is stored for a later replay in TraceNodeSelected, and the private Select is
         // queued on the primary thread with the same values.
         TableModel.ITraceNode node = _recordSetTreeTableModel.SelectError(nListEntry, inputPosition, sOffset, nLength);
         if (node != null)
         {
            _selectedNode = node;
            _inputPosition = inputPosition;
            _sOffset = sOffset;
            _nLength = nLength;
            APEnvironment.Engine.InvokeInPrimaryThread(new SelectDelegate(Select),
                  new object[] { node, inputPosition, sOffset, nLength }, true);
         }
      }

      /// <summary>
      /// With null, a fresh diagram is created from the record's diagram list; with a clipboard
      /// diagram, that object itself is added. In both cases a renameable diagram gets a generated
      /// name first. For a copy, its shown-variables node is filled from the diagram's variable
      /// entries, resolved against the working copy, and the model is pushed again.
      /// </summary>
      public void AddDiagram(TableModel.DiagramNode copiedDiagramNode)
      {
         try
         {
            // Damit die undefinierte Diagramm-ID-Eigenschaft auch wirklich gesetzt ist (der Zustand soll 
            // nicht immer alt, sondern beliebig zu einem bestimmten Zeitraum sein. 
            // Das soll verhindern dass Systeme die ein und den selben aber noch nicht umbenannnten
            // Variablen in die Kopie bekommen diese 1:1 auch in die Optische Anzeige übernehmen.
            _tracePresentationTreeTableModel.AssureDiagramConfiguration(_traceRecordWorkingCopy);

            if (copiedDiagramNode == null)
            {
               // CreateDiagram only creates the diagram; it becomes part of the record through the
               // Add call below.
               TraceObject.ITraceDiagram diagram = _traceRecordWorkingCopy.Diagrams.CreateDiagram();
               if (diagram.CanRename)
               {
                  diagram.Name = _diagramUniqueIdGenerator.GetUniqueName();
               }
               _traceRecordWorkingCopy.Diagrams.Add(diagram);
               _tracePresentationTreeTableModel.AddDiagram(diagram);
            }
            else
            {
               TraceObject.ITraceDiagram diagramCopy = copiedDiagramNode.Diagram;
               if (diagramCopy.CanRename)
               {
                  diagramCopy.Name = _diagramUniqueIdGenerator.GetUniqueName();
               }
               _traceRecordWorkingCopy.Diagrams.Add(diagramCopy);
               // The node returned by the presentation model's AddDiagram carries the
               // shown-variables node that receives the copied diagram's variables.
               TableModel.ShownVariablesNode detactedDockingPositions = _tracePresentationTreeTableModel.AddDiagram(diagramCopy).ShownVariablesNode as TableModel.ShownVariablesNode;

               if (detactedDockingPositions != null)
               {
                  foreach (TraceObject.ITraceDiagramVariable varData in diagramCopy.Variables)
                  {
                     detactedDockingPositions.AddChild(new TableModel.VariableNode(varData.GetVariable(_traceRecordWorkingCopy), detactedDockingPositions, _tracePresentationTreeTableModel));
                  }
                  _traceConfigDialogModelListener.SetTableModel(_tracePresentationTreeTableModel);
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Removes the selected diagram from the record and the tree. With
      /// bMoveOrphanedVariablesTo1stDiagram, variables shown only in this diagram are first moved
      /// to the first other diagram. Example: the deleted diagram shows A and B and another diagram
      /// shows B, so only A is moved. With no other diagram, nothing is moved.
      /// </summary>
      public void DeleteDiagram(bool bMoveOrphanedVariablesTo1stDiagram)
      {
         try
         {
            TableModel.DiagramNode traceDiagramNode = _currSelection as TableModel.DiagramNode;
            if (traceDiagramNode != null)
            {
               // The diagram object is resolved through AssureDiagramConfiguration, and all later
               // removals and comparisons use the object it returns.
               TraceObject.ITraceDiagram diagram = _tracePresentationTreeTableModel.AssureDiagramConfiguration(traceDiagramNode.Diagram, _traceRecordWorkingCopy);

               if (bMoveOrphanedVariablesTo1stDiagram)
               {
                  // Dictionary.Add assumes each variable appears at most once in this diagram; a
                  // second entry with the same related id would throw ArgumentException.
                  Dictionary<Guid, TraceObject.ITraceDiagramVariable> dictionaryOfOwnVariables = new Dictionary<Guid, TraceObject.ITraceDiagramVariable>();
                  foreach (TraceObject.ITraceDiagramVariable variable in diagram.Variables)
                  {
                     dictionaryOfOwnVariables.Add(variable.RelatedVariableIdentification, variable);
                  }

                  TraceObject.ITraceDiagram firstDiagram = null;
                  // The first other diagram is the first one met in list order, skipping the
                  // diagram being deleted.
                  foreach (TraceObject.ITraceDiagram diagramToDeleteFrom in _traceRecordWorkingCopy.Diagrams)
                  {
                     if (diagramToDeleteFrom != diagram)
                     {
                        if (firstDiagram == null)
                        {
                           firstDiagram = diagramToDeleteFrom;
                        }

                        foreach (TraceObject.ITraceDiagramVariable Variable in diagramToDeleteFrom.Variables)
                        {
                           // Any variable also shown in another diagram is not orphaned and is
                           // dropped from the set to move.
                           if (dictionaryOfOwnVariables.ContainsKey(Variable.RelatedVariableIdentification))
                           {
                              dictionaryOfOwnVariables.Remove(Variable.RelatedVariableIdentification);
                           }
                        }
                     }
                  }

                  if (firstDiagram != null)
                  {
                     foreach (TraceObject.ITraceDiagramVariable Variable in dictionaryOfOwnVariables.Values)
                     {
                        // The original entry objects are moved over, so their settings are kept,
                        // and each one is mirrored as a node under the target diagram.
                        firstDiagram.Variables.Add(Variable);
                        _tracePresentationTreeTableModel.AddVariable(Variable.GetVariable(_traceRecordWorkingCopy), firstDiagram);
                     }
                  }
               }

               // The removal happens only after the move, because the loop above still needs the
               // deleted diagram's entries.
               _traceRecordWorkingCopy.Diagrams.Remove(diagram);
               _tracePresentationTreeTableModel.RemoveNode(traceDiagramNode);
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Overwrites the time axis and every diagram's settings and default Y axis with the
      /// configured defaults. Variable entries and their settings are not touched.
      /// </summary>
      public void ResetAppearance()
      {
         TraceObject.IAppearanceSettings appearanceDefaultFromTraceConfiguration = Common.Utils.GetDefaultAppearanceSettings();

         // Zeitachse:
         Appearance.Axis.AxisSettingsControlController.CopyTo(appearanceDefaultFromTraceConfiguration.TimeAxis, _traceRecordWorkingCopy.TimeAxis);

         // Y-Achse / Diagramm:
         foreach (TraceObject.ITraceDiagram diagram in _traceRecordWorkingCopy.Diagrams)
         {
            Appearance.AppearanceSettingsControlController.CopyTo(appearanceDefaultFromTraceConfiguration.Diagram,
                                                                       diagram.Appearance.DiagramSettings);
            Appearance.Axis.AxisSettingsControlController.CopyTo(appearanceDefaultFromTraceConfiguration.YAxisCommon,
                                                                      diagram.Appearance.YAxisDefault);
         }

         if (_currSelection != null)
         {
            // damit im Popul.Menü reset abgeblendet wird und die Oberfläche ensprechend angepasst wird
            TraceNodeSelected(EditorPosition.Diagrams, _currSelection, _iSelectedNodesCount);
         }
      }

      /// <summary>
      /// Adds the selected variable to the given diagram and mirrors it in the tree. There is no
      /// duplicate check here; the diagram list offered comes from DetermineAssignableDiagrams,
      /// which leaves out diagrams already showing it.
      /// </summary>
      public void AssignDiagram(TraceObject.ITraceDiagram diagram)
      {
         try
         {
            TableModel.VariableNode traceVariableNode = _currSelection as TableModel.VariableNode;
            if (traceVariableNode != null)
            {
               TraceObject.ITraceVariable variable = traceVariableNode.Variable;
               TraceObject.ITraceDiagram diagramToAddTo = _tracePresentationTreeTableModel.AssureDiagramConfiguration(diagram, _traceRecordWorkingCopy);
               TraceObject.ITraceDiagramVariable diagramVariable = diagramToAddTo.Variables.CreateVar(variable);
               diagramToAddTo.Variables.Add(diagramVariable);
               _tracePresentationTreeTableModel.AddVariable(variable, diagramToAddTo);
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Shows a record variable in the diagram whose shown-variables node is selected.
      /// AddNewVariable, Paste and EndDragDrop point _currSelection at the target node before
      /// calling this, because any other selection makes it do nothing.
      /// </summary>
      public void AddExistingVariable(TraceObject.ITraceVariable variable)
      {
         try
         {
            TableModel.ShownVariablesNode traceShownVariablesNode = _currSelection as TableModel.ShownVariablesNode;
            if (traceShownVariablesNode != null)
            {
               TableModel.DiagramNode traceDiagramNode = traceShownVariablesNode.Parent as TableModel.DiagramNode;
               if (traceDiagramNode != null)
               {
                  // The diagram is resolved through AssureDiagramConfiguration, and the entry is
                  // added to the object it returns.
                  TraceObject.ITraceDiagram diagramToAddTo = _tracePresentationTreeTableModel.AssureDiagramConfiguration(traceDiagramNode.Diagram, _traceRecordWorkingCopy);
                  TraceObject.ITraceDiagramVariable diagramVariable = diagramToAddTo.Variables.CreateVar(variable);
                  diagramToAddTo.Variables.Add(diagramVariable);
                  _tracePresentationTreeTableModel.AddVariable(variable, diagramToAddTo);
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Only variables dragged out of the record tree start a drag, and the only effect offered is
      /// Copy.
      /// </summary>
      public TraceDragDropDataObject BeginDrag(EditorPosition eInWhichControl, out DragDropEffects eDragDropEffects)
      {
         TraceDragDropDataObject dataObject = null;
         eDragDropEffects = DragDropEffects.None;

         if (eInWhichControl == EditorPosition.TraceRecord && _currSelection != null)
         {
            TableModel.VariableNode variableTreeNode = _currSelection as TableModel.VariableNode;
            if (variableTreeNode != null)
            {
               dataObject = new TraceDragDropDataObject(variableTreeNode, eInWhichControl);
               eDragDropEffects = DragDropEffects.Copy;
            }
         }

         return dataObject;
      }

      /// <summary>
      /// Allows Copy only when a record-tree variable is held over a diagram's shown-variables node
      /// and that diagram does not show the variable yet. Example: the diagram shows A, so dragging
      /// A gives None and dragging B gives Copy. dataObject must be non-null whenever a target node
      /// is given in the diagrams tree.
      /// </summary>
      public DragDropEffects GetDragDropEffects(EditorPosition eInWhichControl,
                                                TableModel.ITraceNode traceNodePotentialDropTarget,
                                                TraceDragDropDataObject dataObject)
      {
         DragDropEffects effect = DragDropEffects.None;
         if (traceNodePotentialDropTarget != null &&
             eInWhichControl == EditorPosition.Diagrams &&
             EditorPosition.TraceRecord == dataObject.Origin &&
             TableModel.EKindOfNode.ShownVariables == traceNodePotentialDropTarget.WhichNode)
         {
            TableModel.VariableNode variableToAdd = dataObject.TraceNode as TableModel.VariableNode;
            TableModel.ShownVariablesNode dropTarget = traceNodePotentialDropTarget as TableModel.ShownVariablesNode;

            if (variableToAdd != null && dropTarget != null)
            {
               TableModel.DiagramNode diagramNode = dropTarget.Parent as TableModel.DiagramNode;
               if (diagramNode != null)
               {
                  foreach (TraceObject.ITraceVariable variable in DetermineAssignableVariables(diagramNode.Diagram))
                  {
                     if (variable.guid == variableToAdd.Variable.guid)
                     {
                        effect = DragDropEffects.Copy;
                        break;
                     }
                  }
               }
            }
         }
         return effect;
      }

      public void EndDragDrop(EditorPosition eInWhichControl,
                              TableModel.ITraceNode traceNodeDropTarget,
                              TraceDragDropDataObject dataObject)
      {
         // No assignability check is made here, unlike GetDragDropEffects; traceNodeDropTarget
         // must be non-null once dataObject passes the first test.
         if (dataObject != null &&
             eInWhichControl == EditorPosition.Diagrams &&
             EditorPosition.TraceRecord == dataObject.Origin &&
             TableModel.EKindOfNode.ShownVariables == traceNodeDropTarget.WhichNode)
         {
            TableModel.VariableNode variableNodeToAdd = dataObject.TraceNode as TableModel.VariableNode;
            TableModel.ShownVariablesNode dropTarget = traceNodeDropTarget as TableModel.ShownVariablesNode;
            TableModel.ITraceNode currentDiagramNode = _currSelection;
            // The selection is swapped to the drop target only for AddExistingVariable and then
            // restored, so the user's selection does not change.
            _currSelection = dropTarget;
            AddExistingVariable(variableNodeToAdd.Variable);
            _currSelection = currentDiagramNode;
         }
      }

      /// <summary>
      /// Turns the selected variable on or off; only variables that implement ITraceVariable4 have
      /// the Enabled property. Raising OnVariableConfigChanged directly refreshes both trees, as an
      /// edit in the variable settings control would.
      /// </summary>
      public void SetEnabled(bool bEnabled)
      {
         try
         {
            if (_currSelection != null && TableModel.EKindOfNode.Variable == _currSelection.WhichNode)
            {
               TableModel.VariableNode variableNode = _currSelection as TableModel.VariableNode;
               if (variableNode != null && variableNode.Variable is TraceObject.ITraceVariable4)
               {
                  TraceObject.ITraceVariable4 variable = (TraceObject.ITraceVariable4)variableNode.Variable;
                  variable.Enabled = bEnabled;
                  OnVariableConfigChanged(this, new Variable.VariableChangedEventArgs(variable));
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      #endregion

      #region private functions

      /// <summary>
      /// Selektiert den Knoten im Tabellenmodell und zeigt den Fehler im Subdialog an.
      /// </summary>
      private void Select(TableModel.ITraceNode selectectedNode, TraceObject.InputPosition inputPosition, Int16 sOffset, Int32 nLength)
      {
         // Runs on the primary thread through SelectDelegate. It moves the caret or marking in the
         // matching settings control to the reported input position; the variable controller is
         // initialized first so it shows the right variable.
         if (selectectedNode.WhichNode == TableModel.EKindOfNode.Record)
         {
            _recordSettingsControlController.Select(inputPosition, sOffset, nLength);
         }
         else if (TableModel.EKindOfNode.Variable == selectectedNode.WhichNode)
         {
            _variableSettingsControlController.Initialize((TableModel.VariableNode)selectectedNode, false);
            _variableSettingsControlController.Select(inputPosition, sOffset, nLength);
         }
      }

      /// <summary>
      /// Behaviour depends on the tree. A variable under the record is removed from the record,
      /// from every diagram that shows it and from both trees. A variable under a shown-variables
      /// node is only removed from that one diagram and stays in the record.
      /// </summary>
      private void DeleteVariable()
      {
         try
         {
            if (_currSelection != null && TableModel.EKindOfNode.Variable == _currSelection.WhichNode)
            {
               TableModel.VariableNode variableNode = _currSelection as TableModel.VariableNode;
               TableModel.ITraceNode parentNode = _currSelection.Parent as TableModel.ITraceNode;
               if (parentNode != null)
               {
                  switch (parentNode.WhichNode)
                  {
                     case TableModel.EKindOfNode.Record:
                        // gehören zur Auswahl: Variablen
                        // Löschung geht vom Record aus

                        TableModel.ITraceNode nextToBeSelectedVariable = null;

                        // Ermittlung, welcher Knoten als nächster selektiert wird
                        TableModel.RecordNode recordNode = parentNode as TableModel.RecordNode;
                        if (recordNode != null)
                        {
                           // Chooses the node to select afterwards: the next sibling if there is
                           // one, else the previous one, else the record. Example: with three
                           // variables, deleting index 2 selects index 1; deleting the only
                           // variable selects the record.
                           int nIndex = recordNode.GetIndex(_currSelection);
                           int iChildCountRecord = recordNode.ChildCount;
                           if (nIndex < iChildCountRecord - 1)
                           {
                              // nächsten Knoten auswählen, falls der nicht der letzte ist
                              nextToBeSelectedVariable = (TableModel.ITraceNode)recordNode.GetChild(nIndex + 1);
                           }
                           else if (0 < nIndex)
                           {
                              // sonst den vorherigen Knoten, falls der nicht an der Position 0 liegt
                              nextToBeSelectedVariable = (TableModel.ITraceNode)recordNode.GetChild(nIndex - 1);
                           }
                           else
                           {
                              nextToBeSelectedVariable = recordNode;
                           }
                        }

                        // aus dem Record löschen und rausschmeißen
                        _traceRecordWorkingCopy.VariableList.Remove(variableNode.Variable);

                        // Variable auch aus (evtl. mehreren) Diagrammen entfernen
                        foreach (TraceObject.ITraceDiagram diagram in _traceRecordWorkingCopy.Diagrams)
                        {
                           // Entries are collected first and removed afterwards so
                           // diagram.Variables is not changed while it is being enumerated.
                           List<TraceObject.ITraceDiagramVariable> variablesToDelete = new List<TraceObject.ITraceDiagramVariable>();
                           foreach (TraceObject.ITraceDiagramVariable variable in diagram.Variables)
                           {
                              // Diagram entries refer to record variables by guid, so every entry
                              // with the deleted variable's guid is removed.
                              if (variable.RelatedVariableIdentification == variableNode.Variable.guid)
                              {
                                 variablesToDelete.Add(variable);
                              }
                           }
                           foreach (TraceObject.ITraceDiagramVariable variable in variablesToDelete)
                           {
                              diagram.Variables.Remove(variable);
                           }
                        }

                        // The node is removed from the trees after the data, and both models are
                        // pushed again so the dialog shows the chosen next selection.
                        _recordSetTreeTableModel.RemoveNode(_currSelection);
                        _tracePresentationTreeTableModel.RemoveNodes(variableNode.Variable, _traceRecordWorkingCopy);

                        _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, nextToBeSelectedVariable);
                        _traceConfigDialogModelListener.SetTableModel(_tracePresentationTreeTableModel);
                        break;
                     case TableModel.EKindOfNode.ShownVariables:
                        // gehören zur Auswahl: Q-Diagrammvariablen im baum der Anzeigeeinstellungen

                        // Damit die undefinierte Diagramm-ID-Eigenschaft auch wirklich gesetzt ist (der Zustand soll 
                        // nicht immer alt, sondern beliebig zu einem bestimmten Zeitraum sein. 
                        // Das soll verhindern dass Systeme die ein und den selben aber noch nicht umbenannnten
                        // Variablen in die Kopie bekommen diese 1:1 auch in die Optische Anzeige übernehmen.
                        _tracePresentationTreeTableModel.AssureDiagramConfiguration(_traceRecordWorkingCopy);

                        // A shown-variables node hangs under its diagram node, so the diagram is
                        // the grandparent of the variable node.
                        TableModel.DiagramNode diagramNode = parentNode.Parent as TableModel.DiagramNode;
                        if (diagramNode != null)
                        {
                           // aus dem Diagramm wegmachen:
                           TraceObject.ITraceDiagram diagram = diagramNode.Diagram;
                           TraceObject.ITraceVariable variable = variableNode.Variable;

                           // Only the first matching entry of this diagram is removed.
                           TraceObject.ITraceDiagramVariable diagramVarToDelete = null;
                           foreach (TraceObject.ITraceDiagramVariable diagramVar in diagram.Variables)
                           {
                              if (diagramVar.RelatedVariableIdentification == variable.guid)
                              {
                                 diagramVarToDelete = diagramVar;
                                 break;
                              }
                           }
                           if (diagramVarToDelete != null)
                           {
                              diagram.Variables.Remove(diagramVarToDelete);
                           }
                        }
                        // The tree node is removed even if no matching entry was found in the
                        // diagram.
                        _tracePresentationTreeTableModel.RemoveNode(variableNode);
                        break;
                  }
               }
            }
         }
         catch (Core.CancelledByUserException)
         {
            HandleStorageFormatUpgradeCancelled();
         }
      }

      /// <summary>
      /// Creates a new variable (copiedVariableNode null) or a duplicate of a clipboard node, adds
      /// it to the record list and the record tree at iIndex, and, if requested, to the
      /// presentation tree. It ends by selecting the new node through TraceNodeSelected, so on
      /// return _currSelection is the new variable node and callers that need the old selection
      /// must restore it.
      /// </summary>
      private TraceObject.ITraceVariable AddVariable(TableModel.VariableNode copiedVariableNode,
                                                     TableModel.RecordNode parentNode,
                                                     int iIndex,
                                                     bool bAddToPresentationTableMode)
      {
         TableModel.VariableNode variableNode = null;
         TraceObject.ITraceVariable variable = null;
         if (copiedVariableNode == null)
         {
            variable = APEnvironment.CreateTraceVariable();
            // A new variable gets the first palette color that no sibling in this record node uses
            // yet.
            variable.nGraphColor = GetUniqueColor(parentNode).ToArgb();
            variableNode = new TableModel.VariableNode(variable, parentNode, _recordSetTreeTableModel);
         }
         else
         {
            // Duplicate(true) produces a new node and variable, so the clipboard node can be
            // pasted again.
            variableNode = copiedVariableNode.Duplicate(true) as TableModel.VariableNode;
            variableNode.Parent = parentNode;
            variable = variableNode.Variable;
         }

         _traceRecordWorkingCopy.VariableList.Add(variable);
         // true tells the variable settings control that this is a freshly added variable.
         _variableSettingsControlController.Initialize(variableNode, true);

         _recordSetTreeTableModel.AddVariableNode(parentNode, variableNode, iIndex);

         if (bAddToPresentationTableMode)
         {
            // The presentation model decides which diagram node, if any, receives the variable;
            // null means no diagram got it.
            TableModel.DiagramNode newDiagramNode = _tracePresentationTreeTableModel.AddVariableNode(variableNode.Variable, _traceRecordWorkingCopy);

            if (newDiagramNode != null)
            {
               // Under the Default compatibility option the diagram's data also gets an entry
               // here; under any other option only the tree node is added.
               if (_traceRecordWorkingCopy.Diagrams.CompatibilityOption == TraceObject.DiagramCompatibilityOption.Default)
               {
                  TraceObject.ITraceDiagramVariable newDiagramVariable = newDiagramNode.Diagram.Variables.CreateVar(variableNode.Variable);
                  newDiagramNode.Diagram.Variables.Add(newDiagramVariable);
               }
            }
         }
         _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, variableNode);
         // Undefined is passed as the position because the selection comes from code, not from a
         // control.
         TraceNodeSelected(Configuration.EditorPosition.Undefined, variableNode, 1);

         if (bAddToPresentationTableMode)
         {
            _traceConfigDialogModelListener.SetTableModel(_tracePresentationTreeTableModel);
         }
         return variable;
      }

      /// <summary>
      /// Testet den Syntax eines Pfads
      /// </summary>
      /// <param name="stFilePath">der zu testende Pfad</param>
      /// <returns>true wenn der Pfad syntaktisch gültig ist, sonst false</returns>
      private bool IsSyntacticallyValidPath(string stFilePath)
      {
         bool bResult = false;
         if (stFilePath == null || "" == stFilePath.Trim() || -1 != stFilePath.IndexOfAny(System.IO.Path.GetInvalidPathChars()))
         {
            bResult = false;
         }
         else
         {
            // Test auf syntaktische Korrektheit des Pfads
            try
            {
               string stRoot = System.IO.Path.GetExtension(stFilePath);
               string stFile = System.IO.Path.GetFileName(stFilePath);
               string stPath = System.IO.Path.GetDirectoryName(stFilePath);
               bResult = true;
            }
            catch
            {
               bResult = false;
            }
         }
         return bResult;
      }

      /// <summary>
      /// Tells whether a node kind is shown in a given tree: Record and Variable in the record
      /// tree; Variable, TimeAxis, Diagram, YAxis and ShownVariables in the diagrams tree.
      /// Undefined, and every other control, gives false.
      /// </summary>
      private bool NodeBelongsToControl(TableModel.EKindOfNode eKindOfNode, EditorPosition eControl)
      {
         bool bResult = false;
         switch (eControl)
         {
            case EditorPosition.TraceRecord:
               if (TableModel.EKindOfNode.Record == eKindOfNode ||
                   TableModel.EKindOfNode.Variable == eKindOfNode)
               {
                  bResult = true;
               }
               break;
            case EditorPosition.Diagrams:
               switch (eKindOfNode)
               {
                  case TableModel.EKindOfNode.Variable:    // gehört zur Auswahl: Q-Diagrammvariablen
                  case TableModel.EKindOfNode.TimeAxis:    // gehört zur Auswahl: Zeitachse
                  case TableModel.EKindOfNode.Diagram:     // gehört zur Auswahl: Diagramm
                  case TableModel.EKindOfNode.YAxis:       // gehört zur Auswahl: Y-Achse
                  case TableModel.EKindOfNode.ShownVariables:
                     bResult = true;
                     break;
               }
               break;
         }
         return bResult;
      }

      /// <summary>
      /// Computes the context-menu state for the focused control; every output starts false.
      /// bSelectedNodeIntersectsWithEditorWindowOrWasNull becomes true when nothing is selected, or
      /// when the node or its parent is not of a kind that belongs to the focused control. A parent
      /// that is null or not an ITraceNode counts as Undefined, which never belongs. In that case
      /// the generic entries for the focused tree are added on top of the node-specific ones.
      /// </summary>
      private void CheckEnablePopupMenuEntries(EditorPosition eControlHavingFocus,
                                               out bool bAddVariableVisible,
                                               out bool bAddNewVariableVisible, out bool bAddExistingVariableVisible, out bool bAddExistingVariableEnabled,
                                               out bool bAssignToDiagramVisible, out bool bAssignToDiagramEnabled,
                                               out bool bAddDiagramVisible,
                                               out bool bCutEnabled, out bool bCopyEnabled, out bool bPasteEnabled, out bool bDeleteEnabled)
      {
         bAddVariableVisible = false;
         bAddNewVariableVisible = false;
         bAddExistingVariableVisible = false;
         bAddExistingVariableEnabled = false;
         bAssignToDiagramVisible = false;
         bAssignToDiagramEnabled = false;
         bAddDiagramVisible = false;
         bCutEnabled = false;
         bCopyEnabled = false;
         bPasteEnabled = false;
         bDeleteEnabled = false;

         bool bSelectedNodeIntersectsWithEditorWindowOrWasNull = false;

         // Reads and deserializes the clipboard on every call; GetFromClipboard also sets the
         // parent of a clipboard variable node as a side effect.
         TableModel.ITraceNode traceNodeFromClipboard = GetFromClipboard();
         TableModel.ITraceNode selectedNode = _currSelection;

         if (selectedNode == null) // es war nichts selektiert worden
         {
            bSelectedNodeIntersectsWithEditorWindowOrWasNull = true;
         }
         else // es war was selektiert worden
         {
            TableModel.ITraceNode selectedNodesParent = selectedNode.Parent as TableModel.ITraceNode;
            TableModel.EKindOfNode eParentsNodeKind = TableModel.EKindOfNode.Undefined;
            if (selectedNodesParent != null)
            {
               eParentsNodeKind = selectedNodesParent.WhichNode;
            }

            bool bSelectedNodeParentBelongsToEditorWindow = NodeBelongsToControl(eParentsNodeKind, eControlHavingFocus);
            bool bSelectedNodeBelongsToEditor = NodeBelongsToControl(selectedNode.WhichNode, eControlHavingFocus);

            if (!bSelectedNodeBelongsToEditor || !bSelectedNodeParentBelongsToEditorWindow)
            {
               bSelectedNodeIntersectsWithEditorWindowOrWasNull = true;
            }

            switch (selectedNode.WhichNode)
            {
               case TableModel.EKindOfNode.Record:
                  if (EditorPosition.TraceRecord == eControlHavingFocus)
                  {
                     bAddVariableVisible = true;

                     // On the record node, Paste is only possible when the clipboard holds a
                     // variable.
                     bPasteEnabled = (traceNodeFromClipboard != null && TableModel.EKindOfNode.Variable == traceNodeFromClipboard.WhichNode);
                  }
                  break;
               case TableModel.EKindOfNode.Variable:
                  // Only a record-tree variable in the focused record tree can be assigned to
                  // diagrams. The entry is enabled when at least one diagram does not show it yet,
                  // and the list is passed to the dialog here as well.
                  if (eParentsNodeKind == TableModel.EKindOfNode.Record && EditorPosition.TraceRecord == eControlHavingFocus)
                  {
                     bAssignToDiagramVisible = true;
                     TableModel.VariableNode variableNode = selectedNode as TableModel.VariableNode;
                     if (variableNode != null)
                     {
                        ICollection<TraceObject.ITraceDiagram> list = DetermineAssignableDiagrams(variableNode.Variable);
                        bAssignToDiagramEnabled = 0 < list.Count;
                        _traceConfigDialogModelListener.SetAssignableDiagrams(list);
                     }

                     bAddVariableVisible = true;
                  }

                  // A variable can be deleted, cut or copied when its parent belongs to the
                  // focused tree: a Record parent in the record tree, or a ShownVariables parent
                  // in the diagrams tree.
                  bDeleteEnabled = bSelectedNodeParentBelongsToEditorWindow;
                  bCutEnabled = bSelectedNodeParentBelongsToEditorWindow;
                  bCopyEnabled = bSelectedNodeParentBelongsToEditorWindow;
                  break;
               case TableModel.EKindOfNode.ShownVariables:
                  if (bSelectedNodeBelongsToEditor)
                  {
                     bAddNewVariableVisible = true;
                     bAddExistingVariableVisible = true;

                     TableModel.DiagramNode diagramNode = selectedNodesParent as TableModel.DiagramNode;
                     if (diagramNode != null)
                     {
                        // Add Existing is enabled only when the record still has a variable that
                        // this diagram does not show.
                        bAddExistingVariableEnabled = 0 < DetermineAssignableVariables(diagramNode.Diagram).Count;
                     }

                     bPasteEnabled = (traceNodeFromClipboard != null && TableModel.EKindOfNode.Variable == traceNodeFromClipboard.WhichNode);
                  }
                  break;

               case TableModel.EKindOfNode.Diagram:
                  bCutEnabled = bSelectedNodeBelongsToEditor;
                  bCopyEnabled = bSelectedNodeBelongsToEditor;
                  bDeleteEnabled = bSelectedNodeBelongsToEditor;
                  bAddDiagramVisible = bSelectedNodeBelongsToEditor;
                  break;

            }
         }

         if (bSelectedNodeIntersectsWithEditorWindowOrWasNull)
         {
            // Generic fallback: the record tree always offers Add Variable, and the diagrams tree
            // offers Add Diagram plus Paste when the clipboard holds a diagram.
            bAddVariableVisible = (EditorPosition.TraceRecord == eControlHavingFocus);

            if (EditorPosition.Diagrams == eControlHavingFocus)
            {
               bAddDiagramVisible = true;
               bPasteEnabled = (traceNodeFromClipboard != null && TableModel.EKindOfNode.Diagram == traceNodeFromClipboard.WhichNode);
            }
         }
      }

      /// <summary>
      /// Initialisiert das Tabellenmodell
      /// </summary>
      private void CreateTableModel()
      {
         // Builds the record tree from the working copy, with one variable node per record
         // variable in list order. It then pushes the model with the record node selected and runs
         // TraceNodeSelected for it, which makes the record node the current selection.
         _recordSetTreeTableModel = new TableModel.RecordSetTreeTableModel(_traceRecordWorkingCopy);
         TableModel.RecordNode recordNode = _recordSetTreeTableModel.RecordNode;
         TraceObject.ITraceVariableList traceVariableList = _traceRecordWorkingCopy.VariableList;
         for (int i = 0; i < traceVariableList.Count; i++)
         {
            recordNode.AddChild(new TableModel.VariableNode(traceVariableList[i], recordNode, _recordSetTreeTableModel));
         }
         _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, recordNode);
         TraceNodeSelected(Configuration.EditorPosition.TraceRecord, recordNode, 1);
      }

      /// <summary>
      /// Creates a new presentation model on each call, so Paste can rebuild it from the working
      /// copy. The time-axis node comes first, then one diagram node per diagram in list order.
      /// Diagram entries whose variable GetVariable cannot resolve in the working copy get no node.
      /// </summary>
      private void CreateTableModelPresentation()
      {
         _tracePresentationTreeTableModel = new TableModel.TracePresentationTreeTableModel();

         _tracePresentationTreeTableModel.AddRootNode(new TableModel.AxisNode(_tracePresentationTreeTableModel,
                                                                              TableModel.EKindOfNode.TimeAxis,
                                                                              null));

         foreach (TraceObject.ITraceDiagram Diagram in _traceRecordWorkingCopy.Diagrams)
         {
            TableModel.DiagramNode diagramNode;
            TableModel.ShownVariablesNode shownVariablesNode;
            _tracePresentationTreeTableModel.CreateDiagramNode(Diagram,
                                                               out diagramNode,
                                                               out shownVariablesNode);

            foreach (TraceObject.ITraceDiagramVariable diagramVar in Diagram.Variables)
            {
               TraceObject.ITraceVariable variable = diagramVar.GetVariable(_traceRecordWorkingCopy);
               if (variable != null)
               {
                  shownVariablesNode.AddChild(new TableModel.VariableNode(variable, shownVariablesNode, _tracePresentationTreeTableModel));
               }
            }

            _tracePresentationTreeTableModel.AddRootNode(diagramNode);
         }

         _traceConfigDialogModelListener.SetTableModel(_tracePresentationTreeTableModel);
      }

      private void CopyToClipboard(TraceClipboardData clipboardData)
      {
         // Serializes the clipboard data through the environment's binary archive writer into
         // memory, with Unicode as the string encoding.
         Core.Objects.IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
         System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
         archiveWriter.Initialize(memoryStream, Encoding.Unicode);
         archiveWriter.Save(clipboardData);
         memoryStream.Close();

         byte[] buffer = memoryStream.GetBuffer();
         // Passing true for copy keeps the data on the Windows clipboard after the application
         // exits, so a copied node can still be pasted later.
         Clipboard.SetDataObject(new DataObject(clipboardData.Format, buffer), true);
      }

      /// <summary>
      /// Returns null when the clipboard is empty, holds no byte array under "TraceNode", or does
      /// not deserialize to TraceClipboardData. A variable node is moved into the record tree's
      /// model, and its parent is set to the selected record or to the parent of the current
      /// selection. Paste and AddVariable use that parent.
      /// </summary>
      private TableModel.ITraceNode GetFromClipboard()
      {
         TableModel.ITraceNode traceNodeFromClipboard = null;
         TraceClipboardData clipboardData = null;

         IDataObject dataObject = Clipboard.GetDataObject();
         byte[] byteArray = null;
         if (dataObject != null)
         {
            byteArray = dataObject.GetData("TraceNode") as byte[];
         }

         if (byteArray != null)
         {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(byteArray);

            Core.Objects.IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
            archiveReader.Initialize(memoryStream);
            clipboardData = archiveReader.Load() as TraceClipboardData;
         }

         if (clipboardData != null)
         {
            traceNodeFromClipboard = clipboardData.TraceNode;
            if (traceNodeFromClipboard != null)
            {
               switch (traceNodeFromClipboard.WhichNode)
               {
                  case TableModel.EKindOfNode.Variable:
                     TableModel.VariableNode variableNode = traceNodeFromClipboard as TableModel.VariableNode;
                     if (variableNode != null)
                     {
                        variableNode.OwningModel = _recordSetTreeTableModel;

                        // hier nachsehen, wo der Knoten wirklich eingefügt werden soll womit man anschließend 
                        // dann den Parent in den Clipboard-Knoten einträgt
                        if (_currSelection != null)
                        {
                           if (_currSelection.WhichNode == TableModel.EKindOfNode.Record)
                           {
                              variableNode.Parent = _currSelection;
                           }
                           else
                           {
                              variableNode.Parent = _currSelection.Parent;
                           }
                        }
                     }
                     break;
               }
            }
         }

         return traceNodeFromClipboard;
      }

      /// <summary>
      /// Both trees are asked to redraw the changed variable, since it can be shown in each of
      /// them.
      /// </summary>
      private void OnVariableConfigChanged(Object sender, Variable.VariableChangedEventArgs e)
      {
         _recordSetTreeTableModel.RaiseChanged(e.TraceVariable);
         _tracePresentationTreeTableModel.RaiseChanged(e.TraceVariable);
      }

      /// <summary>
      /// A preview only happens when the sender is the axis controller stored in Initialize and the
      /// current selection has the matching kind. The time axis selects no diagram (null), and a Y
      /// axis selects its own diagram.
      /// </summary>
      private void OnPreviewRequired(Object sender, EventArgs e)
      {
         if (_currSelection != null)
         {
            if (sender == _timeAxisSettingsControlController && TableModel.EKindOfNode.TimeAxis == _currSelection.WhichNode)
            {
               _tracePresentationTreeTableModel.SelectDiagram(null);
            }
            else if (sender == _yAxisSettingsControlController && TableModel.EKindOfNode.YAxis == _currSelection.WhichNode)
            {
               TableModel.DiagramNode diagramNode = _currSelection.Parent as TableModel.DiagramNode;
               if (diagramNode != null)
               {
                  _tracePresentationTreeTableModel.SelectDiagram(diagramNode);
               }
            }
         }
      }

      /// <summary>
      /// Ermittelt die Diagramme, denen man die Variable zuordnen kann.
      /// </summary>
      /// <param name="traceVariable">Die Variable.</param>
      /// <returns>Die zulässigen Diagramme.</returns>
      private ICollection<TraceObject.ITraceDiagram> DetermineAssignableDiagrams(TraceObject.ITraceVariable traceVariable)
      {
         // Returns, in list order, every diagram with no entry whose related id equals the
         // variable's guid. Example: D1 shows A and D2 shows B, so for A the result is [D2].
         List <TraceObject.ITraceDiagram> assignableDiagrams =  new List<TraceObject.ITraceDiagram>();

         foreach (TraceObject.ITraceDiagram diagram in _traceRecordWorkingCopy.Diagrams)
         {
            bool variableAlreadyAssigned = false;

            foreach (TraceObject.ITraceDiagramVariable diagramVariables in diagram.Variables)
            {
               if (traceVariable.guid == diagramVariables.RelatedVariableIdentification)
               {
                  variableAlreadyAssigned = true;
                  break;
               }
            }

            if (!variableAlreadyAssigned)
            {
               assignableDiagrams.Add(diagram);
            }
         }

         return assignableDiagrams;
      }

      /// <summary>
      /// Ermittelt die Variablen, welche noch dem Diagramm zugeordnet werden können.
      /// </summary>
      /// <param name="traceDiagram">Das Diagramm.</param>
      /// <returns>Die zulässigen Variablen.</returns>
      private ICollection<TraceObject.ITraceVariable> DetermineAssignableVariables(TraceObject.ITraceDiagram traceDiagram)
      {
         // Builds a set of the related ids the diagram already shows, using a dictionary with null
         // values as the set. It then returns the record variables not in that set, in record
         // order. The ContainsKey check keeps duplicate entries from throwing.
         List<TraceObject.ITraceVariable> assignableVariables = new List<TraceObject.ITraceVariable>();

         Dictionary<Guid, Object> usedVariables = new Dictionary<Guid, object>();

         foreach (TraceObject.ITraceDiagramVariable diagramVariable in traceDiagram.Variables)
         {
            if (!usedVariables.ContainsKey(diagramVariable.RelatedVariableIdentification))
            {
               usedVariables.Add(diagramVariable.RelatedVariableIdentification, null);
            }
         }

         foreach (TraceObject.ITraceVariable variable in _traceRecordWorkingCopy.VariableList)
         {
            if (!usedVariables.ContainsKey(variable.guid))
            {
               assignableVariables.Add(variable);
            }
         }

         return assignableVariables;
      }

      /// <summary>
      /// Matches the private Select so InvokeInPrimaryThread can call it with the values packed
      /// into an object array in parameter order.
      /// </summary>
      private delegate void SelectDelegate(TableModel.ITraceNode selectectedNode, TraceObject.InputPosition inputPosition, Int16 sOffset, Int32 nLength);

      /// <summary>
      /// GetUniqueColor tries these 21 colors in this order.
      /// </summary>
      private static Color[] s_colorTable = new Color[] 
      {
         Color.Blue, Color.Green, Color.Brown, Color.Gray, Color.SkyBlue, Color.Tomato , Color.Yellow, 
         Color.LawnGreen, Color.Cyan, Color.Gold, Color.Violet, Color.Olive, Color.CadetBlue, Color.Fuchsia,
         Color.Orange, Color.Lime, Color.DarkKhaki, Color.DeepSkyBlue, Color.MediumSpringGreen, Color.HotPink, Color.LightCoral
      };

      /// <summary>
      /// Ermittelt im Aufzeichnungsauftrag eine unbenutzte Farbe für einem Kurvenverlauf.
      /// </summary>
      /// <param name="recordNode">der Aufzeichnungsauftrag</param>
      /// <returns>die gefundene unbenutzte Farbe</returns>
      internal static Color GetUniqueColor(TableModel.RecordNode recordNode)
      {
         // Returns the first palette color whose ARGB value no child of recordNode uses; if all 21
         // are in use, Blue is returned. Example: children use Blue and Green, so Brown is
         // returned. Every child must be a VariableNode, otherwise the `as` cast gives null and
         // reading Variable throws.
         Color uniqueColor = Color.Blue; // default
         foreach (Color color in s_colorTable)
         {
            bool bIsSameColorFound = false;
            for (int i = 0; i < recordNode.ChildCount; i++)
            {
               if ((recordNode.GetChild(i) as TableModel.VariableNode).Variable.nGraphColor == color.ToArgb())
               {
                  bIsSameColorFound = true;
                  break;
               }
            }
            if (!bIsSameColorFound)
            {
               uniqueColor = color;
               break;
            }
         }
         return uniqueColor;
      }

      private void HandleStorageFormatUpgradeCancelled()
      {
         // Shared reaction for every operation that catches CancelledByUserException; the edit
         // stops and only this error message is shown.
         APEnvironment.MessageService.Error(Strings.StorageFormatUpgradeCancelledErrMsg, "StorageFormatUpgradeCancelledErrMsg");
      }

      #endregion

      /// <summary>
      /// Receives every model, selection, enabled and visible update this controller produces.
      /// </summary>
      private ITraceConfigDialogModelListener _traceConfigDialogModelListener;

      private int _iProjectHandle;
      private Guid _gdApplication;
      /// <summary>
      /// Clone taken in the constructor; SaveChanges reads it only to compare bGenerateVisuCode.
      /// </summary>
      private TraceObject.ITraceRecord6 _traceRecordOriginal;
      /// <summary>
      /// The record object being edited; it is the same object the constructor received and that
      /// SaveChanges returns.
      /// </summary>
      private TraceObject.ITraceRecord6 _traceRecordWorkingCopy;

      /// <summary>
      /// Record tree: one record node with the record's variables as children.
      /// </summary>
      private TableModel.RecordSetTreeTableModel _recordSetTreeTableModel;
      /// <summary>
      /// Presentation tree: a time-axis node followed by diagram nodes with their shown-variables
      /// nodes; Paste replaces it with a new instance.
      /// </summary>
      private TableModel.TracePresentationTreeTableModel _tracePresentationTreeTableModel;
      private DiagramUniqueIdGenerator _diagramUniqueIdGenerator;
      private Record.RecordSettingsControlController _recordSettingsControlController;
      private Variable.VariableSettingsControlController _variableSettingsControlController;
      private Appearance.AppearanceSettingsControlController _appearanceSettingsControlController;
      private Appearance.Axis.AxisSettingsControlController _timeAxisSettingsControlController;
      private Appearance.Axis.AxisSettingsControlController _yAxisSettingsControlController;
      private ITraceEditor _traceEditor;
      private EditAction _editAction;
      /// <summary>
      /// The node last reported by TraceNodeSelected. Several methods briefly redirect it to a
      /// shown-variables node and then restore it.
      /// </summary>
      private TableModel.ITraceNode _currSelection;
      /// <summary>
      /// Kept so ResetAppearance can replay the last selection with the same count.
      /// </summary>
      private int _iSelectedNodesCount;

      /// <summary>
      /// Pending error selection stored by the public Select; TraceNodeSelected replays it once and
      /// clears it, and only during an AddVariable edit.
      /// </summary>
      private TableModel.ITraceNode _selectedNode;
      private TraceObject.InputPosition _inputPosition;
      private Int16 _sOffset;
      private Int32 _nLength;
   }
}
