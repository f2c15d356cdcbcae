/*
 * Drives the alarm table wizard dialog through the listener it is given. Initialize offers two
 * element types (button first and preselected), fills the table with four ticked rows and replaces
 * blank variable names with defaults. It also subscribes to table changes so OK is enabled only
 * while at least one row is ticked. VisualElementChanged tracks the user's choice of element type.
 * Ok returns that type and the variable names of the ticked rows. Initialize must run before Ok,
 * because Ok uses the element and table model that Initialize creates.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
  using System;
  using System.Drawing;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

  sealed class AlarmTableWizardController : IAlarmTableWizardViewListener
  {
    private VisualElementDescription _visualElement;
    private AlarmTableWizardTreeTableModel _tableModel;
    private IAlarmTableWizardModelListener _alarmTableWizardModelListener;

    internal AlarmTableWizardController(IAlarmTableWizardModelListener alarmTableWizardModelListener)
    {
      _alarmTableWizardModelListener = alarmTableWizardModelListener;
    }

    /// <summary>
    /// Scans the rows and stops at the first ticked one, e.g. ticks [false, true, true, false] stop
    /// at index 1 and enable OK. With all rows unticked the scan reaches the end and OK is
    /// disabled.
    /// </summary>
    private void OnTableModelChanged()
    {
      // Determine whether at least one node is selected
      AlarmTableWizardTreeTableNode[] nodes = _tableModel.Nodes;
      int nIdx = 0;
      bool bSelected = false;
      while (!bSelected && nIdx < nodes.Length)
      {
        if (nodes[nIdx].Selected)
        {
          bSelected = true;
        }
        else
        {
          ++nIdx;
        }
      }
      _alarmTableWizardModelListener.SetOkEnabled(bSelected);
    }

    /// <summary>
    /// Each argument that is null or empty gets a default name, e.g. a null history variable
    /// becomes "bHistory". Non-empty names are kept as given.
    /// </summary>
    public void Initialize(string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable,
      string stFreezeScrolingPosVariable)
    {
      // Init visual element data
      VisualElementDescription[] visualElements = new VisualElementDescription[2];
      Icon icon = SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Button.ico");
      visualElements[0] = new VisualElementDescription(icon, "VisuFbElemButton", Strings.VisuFbElemButton_Name);
      icon = SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Rectangle.ico");
      visualElements[1] = new VisualElementDescription(icon, "VisuFbElemSimple", Strings.VisuFbElemSimple_Name);
      _alarmTableWizardModelListener.SetVisualElements(visualElements);

      // The button (index 0) is the initial choice; VisualElementChanged may replace it later.
      _visualElement = visualElements[0];
      _alarmTableWizardModelListener.SelectVisualElement(_visualElement);

      // Init table model data
      if (string.IsNullOrEmpty(stAckSelectedVariable))
      {
        stAckSelectedVariable = "bAckSel";
      }
      if (string.IsNullOrEmpty(stAckAllVisibleVariable))
      {
        stAckAllVisibleVariable = "bAckVisible";
      }
      if (string.IsNullOrEmpty(stHistoryVariable))
      {
        stHistoryVariable = "bHistory";
      }
      if (string.IsNullOrEmpty(stFreezeScrolingPosVariable))
      {
        stFreezeScrolingPosVariable = "bFreezeScrlPos";
      }
      
      _tableModel = new AlarmTableWizardTreeTableModel();
      // Subscribed before the rows are added, so every later cell edit, which raises this event,
      // re-evaluates the OK state.
      _tableModel.AlarmTableWizardChanged += new AlarmTableWizardTreeTableModel.AlarmTableWizardEventHandler(OnTableModelChanged);
      _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.AcknowledgeSelected, 
        Strings.AcknowledgeSelected_Text, stAckSelectedVariable));
      _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.AcknowledgeAllVisible, 
        Strings.AcknowledgeAllVisible_Text, stAckAllVisibleVariable));
      _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.History, 
        Strings.History_Text, stHistoryVariable));
      _tableModel.AddNode(new AlarmTableWizardTreeTableNode(_tableModel, true, AlarmTableAction.FreezeScrollingPosition, 
        Strings.FreezeScrollingPosition_Text, stFreezeScrolingPosVariable));
      _alarmTableWizardModelListener.SetTableModel(_tableModel);
    }

    /// <summary>
    /// Every variable output starts as null and stays null unless its row is ticked, so callers
    /// receive null for actions the user deselected.
    /// </summary>
    public void Ok(out string stVisuElementTypeName, out string stAckSelectedVariable, out string stAckAllVisibleVariable, 
      out string stHistoryVariable, out string stFreezeScrolingPosVariable)
    {
      stVisuElementTypeName = _visualElement.IECTypeName;
      stAckSelectedVariable = null;
      stAckAllVisibleVariable = null;
      stHistoryVariable = null;
      stFreezeScrolingPosVariable = null;
      
      AlarmTableWizardTreeTableNode[] nodes = _tableModel.Nodes;
      for (int nIdx = 0; nIdx < nodes.Length; ++nIdx)
      {
        if (nodes[nIdx].Selected)
        {
          switch (nodes[nIdx].Action)
          {
            case AlarmTableAction.AcknowledgeSelected:
              {
                stAckSelectedVariable = nodes[nIdx].Variable;
                break;
              }
            case AlarmTableAction.AcknowledgeAllVisible:
              {
                stAckAllVisibleVariable = nodes[nIdx].Variable;
                break;
              }
            case AlarmTableAction.History:
              {
                stHistoryVariable = nodes[nIdx].Variable;
                break;
              }
            case AlarmTableAction.FreezeScrollingPosition:
              {
                stFreezeScrolingPosVariable = nodes[nIdx].Variable;
                break;
              }
          }
        }
      }
    }

    public void VisualElementChanged(VisualElementDescription visualElement)
    {
      // A null selection is ignored and the previous element type is kept.
      if (null != visualElement)
      {
        _visualElement = visualElement;
      }
    }
  }
}
