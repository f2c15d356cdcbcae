/*
 * Controller of the trace wizard dialog. It builds the tree table model and turns the user's
 * selections into generation info. Initialize must run first: it fills in default variable names,
 * creates the model with three plain rows and two group rows (store, restore) that each have two
 * children, subscribes to model changes, and hands the model to the listener. From then on every
 * cell edit re-evaluates whether OK is enabled. Ok walks the same leaf rows and emits one
 * generation record per selected row.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    //---------------------------------------------------------------------

    ///<summary>
    /// The controller in MVC.
    ///</summary>
    internal sealed class TraceWizardController : ITraceWizardViewListener
    {
        // The underlying model containing the data
        private TraceWizardTreeTableModel _tableModel;
        // The model to which we can forward commmands
        private ITraceWizardModelListener _alarmTableWizardModelListener;


        //---------------------------------------------------------------------

        /// <param name="alarmTableWizardModelListener">
        /// An interface to which we can forward events.
        /// </param>
        ///
        internal TraceWizardController(ITraceWizardModelListener alarmTableWizardModelListener)
        {
            // The listener is the only outbound channel. It receives the table model in Initialize
            // and the enabled state of OK on every change.
            _alarmTableWizardModelListener = alarmTableWizardModelListener;
        }


        //---------------------------------------------------------------------

        /// <summary>
        /// See _tableModel.TraceWizardChanged documentation.
        /// </summary>
        private void OnTableModelChanged()
        {
            // Disable the OK button if none of the checkboxes are selected.

            TraceWizardTreeTableNode[] vActionNodes = _tableModel.EditableNodes;

            // The scan stops at the first selected leaf, so OK is enabled when at least one leaf
            // row is checked. If all leaves are unchecked, or there are none, bEnableOk stays
            // false and OK is disabled.
            int i = 0;
            bool bEnableOk = false;

            while(!bEnableOk && i < vActionNodes.Length)
            {
                if(vActionNodes[i].Selected)
                {
                    bEnableOk = true;
                }
                else
                {
                    i++;
                }
            }

            _alarmTableWizardModelListener.SetOkEnabled(bEnableOk);
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public void Initialize(TraceControlVariables traceControlVariables)
        {
            // create VisualElementDescriptions
            System.Drawing.Icon iconElement = Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Button.ico");
            // Each description pairs an icon, the IEC type name later used to create the element,
            // and a display name.
            VisualElementDescription buttonTextConfirmConfirm = new VisualElementDescription(iconElement, "VisuFbElemButton", Strings.VisuFbElemButton_Name);

            iconElement = Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Rectangle.ico");
            VisualElementDescription rectangle = new VisualElementDescription(iconElement, "VisuFbElemSimple", Strings.VisuFbElemSimple_Name);

            iconElement = Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Textfield.ico");
            VisualElementDescription textFieldElement = new VisualElementDescription(iconElement, "VisuFbElemTextfield", Strings.VisuFbElemTextField_Name);


            // Rows that need a BOOL variable may become a button or a rectangle.
            VisualElementDescription[] possibleElementsBool = new VisualElementDescription[]
            {
                buttonTextConfirmConfirm,
                rectangle
            };

            // Filename rows may become a rectangle or a text field, as the model's combo box shows
            // for nodes that don't require BOOL.
            VisualElementDescription[] possibleElementsFilename = new VisualElementDescription[]
            {
                rectangle,
                textFieldElement
            };            

            // Set defaults wherever no data could be parsed.

            if (string.IsNullOrEmpty(traceControlVariables.m_stResetTrigger))
            {
                // Empty or null names read from the trace are replaced with fixed defaults, so
                // every row starts with a usable variable name.
                traceControlVariables.m_stResetTrigger = @"bResetTrigger";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stStart))
            {
                traceControlVariables.m_stStart = @"bStart";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stStop))
            {
                traceControlVariables.m_stStop = @"bStop";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stStore))
            {
                traceControlVariables.m_stStore = @"bStore";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stStoreFilename))
            {
                traceControlVariables.m_stStoreFilename = @"sStoreFilename";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stRestore))
            {
                traceControlVariables.m_stRestore = @"bRestore";
            }

            if (string.IsNullOrEmpty(traceControlVariables.m_stRestoreFilename))
            {
                traceControlVariables.m_stRestoreFilename = @"sRestoreFilename";
            }            

            _tableModel = new TraceWizardTreeTableModel(possibleElementsBool, possibleElementsFilename);
            // The model raises this event after every SetValue, so OK enablement tracks each
            // checkbox change.
            _tableModel.TraceWizardChanged += new TraceWizardTreeTableModel.TraceWizardEventHandler(OnTableModelChanged);            

            // Every row is created selected, so OK starts enabled before any edit has fired the
            // change event. Button rows default to the button element and require a BOOL variable.
            TraceWizardTreeTableNode resetTriggerNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.ResetTrigger, Strings.ResetTrigger_Text, traceControlVariables.m_stResetTrigger, buttonTextConfirmConfirm, true);
            _tableModel.AddNode(resetTriggerNode);

            TraceWizardTreeTableNode startNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Start, Strings.Start_Text, traceControlVariables.m_stStart, buttonTextConfirmConfirm, true);
            _tableModel.AddNode(startNode);

            TraceWizardTreeTableNode stopNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Stop, Strings.Stop_Text, traceControlVariables.m_stStop, buttonTextConfirmConfirm, true);
            _tableModel.AddNode(stopNode);

            // The group row has no variable and no element and is not a leaf. EditableNodes skips
            // it, so it never produces generation info even though it carries Store as its control
            // variable.
            TraceWizardTreeTableNode storeParentNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Store, Strings.StoreParent_Text, string.Empty, null, false);
            TraceWizardTreeTableNode storeNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Store, Strings.Store_Text, traceControlVariables.m_stStore, buttonTextConfirmConfirm, true);
            // The filename child doesn't require BOOL, so its combo box offers the filename list,
            // and it defaults to a rectangle.
            TraceWizardTreeTableNode storeFilenameNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.StoreFilename, Strings.Filename_Text, traceControlVariables.m_stStoreFilename, rectangle, false);
            storeParentNode.AddChild(storeNode);
            storeParentNode.AddChild(storeFilenameNode);
            _tableModel.AddNode(storeParentNode);

            TraceWizardTreeTableNode restoreParentNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Restore, Strings.RestoreParent_Text, string.Empty, null, false);
            TraceWizardTreeTableNode restoreNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.Restore, Strings.Restore_Text, traceControlVariables.m_stRestore, buttonTextConfirmConfirm, true);
            TraceWizardTreeTableNode restoreFilenameNode = new TraceWizardTreeTableNode(_tableModel, true, TraceControlVariable.RestoreFilename, Strings.Filename_Text, traceControlVariables.m_stRestoreFilename, rectangle, false);
            restoreParentNode.AddChild(restoreNode);
            restoreParentNode.AddChild(restoreFilenameNode);
            _tableModel.AddNode(restoreParentNode);

            // The model is handed over only after all rows are added, so the view receives the
            // complete tree.
            _alarmTableWizardModelListener.SetTableModel(_tableModel);
        }        

        ///<summary>
        /// See interface documentation.
        ///</summary>        
        public void Ok(out ICollection<TraceControlVariableGenerationInfo> generationInfo)
        {
            // The collection is always created, even when nothing is selected, so callers receive
            // an empty list rather than null.
            generationInfo = new List<TraceControlVariableGenerationInfo>();

            TraceWizardTreeTableNode[] vActionNodes = _tableModel.EditableNodes;

            for (int i = 0; i < vActionNodes.Length; i++)
            {               
                if (vActionNodes[i].Selected)
                {
                    TraceControlVariableGenerationInfo gi = new TraceControlVariableGenerationInfo();

                    gi.m_ControlVariable = vActionNodes[i].ControlVariable;
                    gi.m_stVariable      = vActionNodes[i].Variable;
                    gi.m_visuElement     = vActionNodes[i].VisuElement;
                    
                    // Filename rows keep this empty text, because the switch below only runs for
                    // BOOL rows.
                    gi.m_stElementText   = string.Empty;

                    // Filename rows get a STRING variable. Every other row gets BOOL and a fixed
                    // English label for the button it generates.
                    if (TraceControlVariable.StoreFilename == gi.m_ControlVariable ||
                        TraceControlVariable.RestoreFilename == gi.m_ControlVariable
                        )
                    {
                        gi.m_stType = @"STRING";
                    }
                    else
                    {
                        gi.m_stType = @"BOOL";
                        
                        // The switch has no default. Any control variable not listed keeps the
                        // empty element text.
                        switch(gi.m_ControlVariable)
                        {
                            case TraceControlVariable.ResetTrigger:
                            {
                                gi.m_stElementText = @"Reset trigger";
                                break;
                            }

                            case TraceControlVariable.Start:
                            {
                                gi.m_stElementText = @"Start trace";
                                break;
                            }

                            case TraceControlVariable.Stop:
                            {
                                gi.m_stElementText = @"Stop trace";
                                break;
                            }

                            case TraceControlVariable.Store:
                            {
                                gi.m_stElementText = @"Store trace";
                                break;
                            }

                            case TraceControlVariable.Restore:
                            {
                                gi.m_stElementText = @"Restore trace";
                                break;
                            }
                        }
                    }

                    generationInfo.Add(gi);
                }
            }
        }
    }
}
