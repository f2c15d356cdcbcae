/*
 * Adds alarm-acknowledgement controls to the alarm table selected in the open visual editor.
 * ExecuteBatch saves the editor, reads the table's four acknowledgement variable members and shows
 * a wizard dialog prefilled with them. On OK it adds matching interface variables to the edited
 * visual object and writes the chosen names back into the table. It then places four toggling
 * elements in a row below the table, each element's X taken from the previous call. A finally
 * block always hands the object obtained from GetObjectToModify back to the object manager and
 * redraws the editor only when something changed.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Commands;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.VisualObject;

  [TypeGuidAttribute("{31468817-3CF4-4002-8383-A935452D6A05}")]
  [AssociatedOnlineHelpTopic("core.visualcommands.visualcommands.chm::/Insert_elements_for_acknowledging_alarms.htm")]
  public class AlarmTableWizardCommand : AbstractWizardCommand, IStandardCommand
  {
    /// <summary>
    /// Member paths inside the alarm table element; the same path is used for reading the current
    /// value and for writing the new one.
    /// </summary>
    private const string ALARMTABLE_ACK_SELECTED_VARIABLE = "m_AcknowledgementConfiguration.pAcknowledgeSelectedVariable";
    private const string ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE = "m_AcknowledgementConfiguration.pAcknowledgeAllVisibleVariable";
    private const string ALARMTABLE_HISTORY_VARIABLE = "m_AcknowledgementConfiguration.pHistoryVariable";
    private const string ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE = "m_AcknowledgementConfiguration.pFreezeScrollPosVariable";

    public string ToolTipText
    {
      get
      {
        return this.Name;
      }
    }

    /// <summary>
    /// bContextMenu is not used; the command shows only while an editor is open and has an alarm
    /// table selected.
    /// </summary>
    public bool IsVisible(bool bContextMenu)
    {
      VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
      if (null == visualEditor)
      {
        return false;
      }
      return null != visualEditor.CurrentlySelectedAlarmTable;
    }

    public Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    public string Description
    {
      get
      {
        return this.ToolTipText;
      }
    }

    public string Name
    {
      get
      {
        return Strings.AlarmTableWizard_Name;
      }
    }

    /// <summary>
    /// arguments is ignored. Without an open editor the command does nothing.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
      if (null == visualEditor)
      {
        return;
      }
      // Save/Refresh at first
      visualEditor.Save(true);

      IMetaObject metaObjToModify = null;
      bool bNeedsUpdate = false;

      try
      {
        // Obtained inside the try, so the finally block returns it to the object manager even if
        // the wizard is cancelled or a later step throws.
        metaObjToModify = visualEditor.GetObjectToModify();
        IVisualElem8 alarmTableElem = visualEditor.CurrentlySelectedAlarmTable;
        // If no alarm table is selected, nothing is changed and the object is handed back with no
        // update requested.
        if (null != visualEditor && null != alarmTableElem)
        {
          // Preset with default values
          String stAckSelectedVariable = GetVisualElemMemberStringValue(alarmTableElem,
            ALARMTABLE_ACK_SELECTED_VARIABLE);
          String stAckAllVisibleVariable = GetVisualElemMemberStringValue(alarmTableElem,
            ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE);
          String stHistoryVariable = GetVisualElemMemberStringValue(alarmTableElem, ALARMTABLE_HISTORY_VARIABLE);
          String stFreezeScrollingPosVariable = GetVisualElemMemberStringValue(alarmTableElem,
            ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE);

          // Show Wizard in order to ask for data
          AlarmTableWizardView wizard = new AlarmTableWizardView(stAckSelectedVariable, stAckAllVisibleVariable,
            stHistoryVariable, stFreezeScrollingPosVariable);
          // The wizard's values are read whatever the result, and the dialog is disposed before
          // the result is acted on.
          DialogResult result = wizard.ShowDialog(visualEditor);
          String stVisuElementTypeName = wizard.VisuElementTypeName;
          // Get ack variables
          stAckSelectedVariable = wizard.AcknowledgeSelectedVariable;
          stAckAllVisibleVariable = wizard.AcknowledgeAllVisibleVariable;
          stHistoryVariable = wizard.HistoryVariable;
          stFreezeScrollingPosVariable = wizard.FreezeScrolingPosVariable;

          wizard.Dispose();

          if (DialogResult.OK == result)
          {
            // The interface text is rewritten only when there is an object to modify; the element
            // members and new elements below are still set either way.
            if (null != metaObjToModify)
            {
              // Create and add new interface variables
              IVisualObject visualObject = (IVisualObject)metaObjToModify.Object;
              // VisualInterfaceModifier produces the full new interface text from the four
              // variable names, and that text replaces the existing Interface.Text.
              VisualInterfaceModifier ifModifier = new VisualInterfaceModifier(visualObject, stAckSelectedVariable,
                stAckAllVisibleVariable, stHistoryVariable, stFreezeScrollingPosVariable);
              visualObject.Interface.Text = ifModifier.Interface;
            }
            // Set new alarmtacble variables
            SetVisualElemMemberValue(alarmTableElem, ALARMTABLE_ACK_SELECTED_VARIABLE, stAckSelectedVariable);
            SetVisualElemMemberValue(alarmTableElem, ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE, stAckAllVisibleVariable);
            SetVisualElemMemberValue(alarmTableElem, ALARMTABLE_HISTORY_VARIABLE, stHistoryVariable);
            SetVisualElemMemberValue(alarmTableElem, ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE, stFreezeScrollingPosVariable);

            // Now create VisuElems
            short shAlarmTableStaticPosX = GetVisualElemMemberShortValue(alarmTableElem, "m_StaticPosition.iX");
            short shAlarmTableStaticPosY = GetVisualElemMemberShortValue(alarmTableElem, "m_StaticPosition.iY");
            short shAlarmTableStaticPosH = GetVisualElemMemberShortValue(alarmTableElem, "m_StaticPosition.iHeight");
            short shOffsetX = 0;
            short shOffsetY = 0;
            GetFirstElementOffset(visualEditor, shAlarmTableStaticPosX, shAlarmTableStaticPosY,
                shAlarmTableStaticPosH, out shOffsetX, out shOffsetY);
            // The row starts below the table plus the vertical offset, e.g. Y 100, height 200 and
            // offset 10 give 310.
            shAlarmTableStaticPosY = (short) (shAlarmTableStaticPosY + shAlarmTableStaticPosH + shOffsetY);

            // Only the first element gets the horizontal offset added, e.g. X 50 and offset 5
            // place it at 55. Each call returns the X for the next element, so the four elements
            // are laid out left to right in this order.
            shAlarmTableStaticPosX = CreateBoolTogglingVisualElement(
              stVisuElementTypeName, GetElementText(AlarmTableAction.AcknowledgeSelected), stAckSelectedVariable,
              (short) (shAlarmTableStaticPosX + shOffsetX), shAlarmTableStaticPosY, visualEditor);
            shAlarmTableStaticPosX = CreateBoolTogglingVisualElement(stVisuElementTypeName,
              GetElementText(AlarmTableAction.AcknowledgeAllVisible), stAckAllVisibleVariable, shAlarmTableStaticPosX,
              shAlarmTableStaticPosY, visualEditor);
            shAlarmTableStaticPosX = CreateBoolTogglingVisualElement(stVisuElementTypeName,
              GetElementText(AlarmTableAction.History), stHistoryVariable, shAlarmTableStaticPosX, 
              shAlarmTableStaticPosY, visualEditor);
            CreateBoolTogglingVisualElement(stVisuElementTypeName,
              GetElementText(AlarmTableAction.FreezeScrollingPosition), stFreezeScrollingPosVariable,
              shAlarmTableStaticPosX, shAlarmTableStaticPosY, visualEditor);

            // Set only on this OK path, so cancel or an exception leave the update flag false.
            bNeedsUpdate = true;
          }
        }
      }
      finally
      {
        if (null != metaObjToModify)
        {
          // bNeedsUpdate is passed through, so the object is returned with its update request only
          // when the wizard completed.
          SystemInstances.ObjectMgr.SetObject(metaObjToModify, bNeedsUpdate, null);
        }
        if (bNeedsUpdate)
        {
          visualEditor.UpdateAndInvalidate();
        }
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return SystemInstances.Engine.ResourceManager.GetIcon(
          this.GetType(),
          "PELTELOR.ElreVia.VisualEditor.Resources.AlarmTableWizardSmall.ico");
      }
    }

    /// <summary>
    /// Command-line tokens under which this command can be invoked in batch mode.
    /// </summary>
    public string[] BatchCommand { get { return AlarmTableWizardCommand.BATCH_COMMAND; } }
    private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alarmtablewizard" };

    /// <summary>
    /// Returns fixed labels for the generated elements, not localized strings; an unknown action
    /// yields "???".
    /// </summary>
    private string GetElementText(AlarmTableAction action)
    {
      String stRet = null;
      switch (action)
      {
        case AlarmTableAction.AcknowledgeSelected:
          stRet = "ACK selected";
          break;
        case AlarmTableAction.AcknowledgeAllVisible:
          stRet = "ACK all visible";
          break;
        case AlarmTableAction.History:
          stRet = "History";
          break;
        case AlarmTableAction.FreezeScrollingPosition:
          stRet = "Freeze Scrl Pos";
          break;
        default:
          stRet = "???";
          break;
      }
      return stRet;
    }
  }
}
