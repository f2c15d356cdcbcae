/*
 * Runs the trace wizard on the trace element selected in the open visual editor and turns the
 * choices into new visual elements. ExecuteBatch reads the trace's current control-variable paths,
 * shows TraceWizardView pre-filled with them, and on OK does three things in order: it rewrites
 * the visual object's interface from the generation info, writes the chosen variable names back
 * into the trace's members, and places new elements below the trace. The static map from control
 * variable to member path links the read and write steps, since both use the same path constants.
 * A finally block always returns the fetched object and refreshes the editor only when generation
 * finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    ///<summary>
    /// Command defintion.
    ///</summary>
    [TypeGuid("{F2CD205F-EB42-4261-A439-1EA69934332A}")]    
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_trace_wizard.htm")]
    public class TraceWizardCommand : AbstractWizardCommand, IStandardCommand, ICommand
    {
        //---------------------------------------------------------------------
        // default values are supposed to be changed if the element structure changes
        private const string TRACE_RESET_TRIGGER = @"ControlVariables.pVarResetTrigger..pVariable";
        /// <summary>
        /// Each path addresses a member of the selected trace element. The same constant is read
        /// when the wizard opens and, through s_htControlVariable2VisualElemMember, written when it
        /// closes.
        /// </summary>
        private const string TRACE_START_TRACE = @"ControlVariables.pVarStartTrace..pVariable";
        private const string TRACE_STOP_TRACE = @"ControlVariables.pVarStopTrace..pVariable";
        private const string TRACE_STORE_TRACE = @"ControlVariables.saveConfiguration.pVarSaveTrace..pVariable";
        private const string TRACE_STORE_TRACE_FILENAME = @"ControlVariables.saveConfiguration.pVarSaveTraceFilename";
        private const string TRACE_RESTORE_TRACE = @"ControlVariables.loadConfiguration.pVarLoadTrace..pVariable";
        private const string TRACE_RESTORE_TRACE_FILENAME = @"ControlVariables.loadConfiguration.pVarLoadTraceFilename";
        //---------------------------------------------------------------------

        // IStandardCommand.

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public bool IsVisible( bool bContextMenu )
        {
            // The command is offered only when a visual editor is open and that editor has a trace
            // element selected. This is the same precondition ExecuteBatch checks.
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null == editor)
            {
                return false;
            }
            else
            {
                return (null != editor.CurrentlySelectedTrace);
            }            
        }      

        // ICommand.

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public Icon LargeIcon
        {
            get
            {               
                // The large icon is the same embedded icon as SmallIcon.
                return SmallIcon;
            }
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public string Description
        {
            get
            {
                // Appears in toolbar configuration dialog of visual component.
                return ToolTipText;
            }
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public string Name
        {
            get
            {
                // Appears in toolbar configuration dialog of visual component.
                return Strings.TraceWizard_Name;
            }
        }

        // IBatchCommand.

        private static readonly string[] BATCH_COMMAND = { "visual", "tracewizard" };

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public void ExecuteBatch( string[] arguments )
        {
            // With no open editor the command does nothing, so no object is fetched and the
            // finally block has nothing to release.
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            if (null == editor)
            {
                return;
            }

            // The editor is saved before the object to modify is fetched below.
            editor.Save(true);

            IMetaObject metaObject = null;

            // This stays false unless the whole OK branch completes. If an exception is thrown or
            // the dialog is cancelled, the object is handed back unchanged and the editor is not
            // redrawn.
            bool bMetaModificationSets = false;

            try
            {
                metaObject = editor.GetObjectToModify();

                IVisualElem8 currentlySelectedTrace = editor.CurrentlySelectedTrace;

                if (editor != null && null != currentlySelectedTrace)
                {
                    // Each call reads the member's current value. These become the dialog's
                    // initial variable names, and the controller substitutes defaults for any that
                    // come back null or empty.
                    string stResetTrigger = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_RESET_TRIGGER);

                    string stStart = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_START_TRACE);

                    string stStop = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_STOP_TRACE);

                    string stStore = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_STORE_TRACE);

                    string stStoreFilename = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_STORE_TRACE_FILENAME);

                    string stRestore = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_RESTORE_TRACE);

                    string stRestoreFilename = GetVisualElemMemberStringValue(currentlySelectedTrace, TRACE_RESTORE_TRACE_FILENAME);

                    TraceWizardView traceWizardView = new TraceWizardView(new TraceControlVariables()
                    {
                        m_stResetTrigger = stResetTrigger
                        , m_stStart = stStart
                        , m_stStop = stStop
                        , m_stStore = stStore
                        , m_stStoreFilename = stStoreFilename
                        , m_stRestore = stRestore
                        , m_stRestoreFilename = stRestoreFilename
                    });

                    DialogResult dr = traceWizardView.ShowDialog(editor);

                    // The generation info is taken from the view before it is disposed on the next
                    // line. It is only used if the dialog returned OK.
                    ICollection<TraceControlVariableGenerationInfo> generationInfo = traceWizardView.GenerationInfo;

                    traceWizardView.Dispose();

                    if (DialogResult.OK == dr)
                    {
                        //-------------------------------------------------

                        // Now we have everything to generate the code for the trace.

                        IVisualObject visualObject;

                        if (null != metaObject)
                        {
                            // The interface text is replaced with the version
                            // VisualInterfaceModifier builds from the selected control variables,
                            // so the variables the new elements refer to are declared. This step
                            // is skipped when no object could be fetched.
                            visualObject = (IVisualObject)metaObject.Object;

                            VisualInterfaceModifier visualInterfaceModifier = new VisualInterfaceModifier(visualObject, generationInfo);

                            visualObject.Interface.Text = visualInterfaceModifier.Interface;
                        }

                        string memberName;

                        foreach (TraceControlVariableGenerationInfo gi in generationInfo)
                        {
                            memberName = null;

                            // Each selected control variable is looked up to find the trace member
                            // that holds its variable name. Entries with no mapping are skipped
                            // instead of throwing.
                            if(s_htControlVariable2VisualElemMember.TryGetValue(gi.m_ControlVariable, out memberName))
                            {
                                SetVisualElemMemberValue(currentlySelectedTrace, memberName, gi.m_stVariable);
                            }
                        }

                        //-------------------------------------------------

                        // Now add configured elements below the trace.

                        short x = GetVisualElemMemberShortValue(currentlySelectedTrace, @"m_StaticPosition.iX");

                        short y = GetVisualElemMemberShortValue(currentlySelectedTrace, @"m_StaticPosition.iY");

                        short heightTrace = GetVisualElemMemberShortValue(currentlySelectedTrace, @"m_StaticPosition.iHeight");

                        short offsetX = 0;

                        short offsetY = 0;

                        // GetFirstElementOffset supplies the gap between the trace and the first
                        // new element. The offsets are used both for the first row's y and for the
                        // x step between elements in that row.
                        GetFirstElementOffset(editor, x, y, heightTrace, out offsetX, out offsetY);

                        // Row one starts just below the trace. For example, y 100, height 200 and
                        // offsetY 10 give y = 310.
                        y = (short)(y + heightTrace + offsetY);

                        // The store and restore rows each start again at this left edge.
                        short startX = (short)(x + offsetX);

                        bool bElsePartInserted = false;

                        foreach (TraceControlVariableGenerationInfo gi in generationInfo)
                        {
                            if (!IsPathRelatedControlVariable(gi.m_ControlVariable))
                            {
                                // Reset, start and stop buttons share one row. The x returned for
                                // each element becomes the base for the next one, shifted again by
                                // offsetX.
                                x = CreateBoolTogglingVisualElement(gi.m_visuElement.IECTypeName, gi.m_stElementText, gi.m_stVariable, (short)(x + offsetX), y, editor);

                                bElsePartInserted = true;
                            }
                        }

                        // Additional space for else part of statements.
                        if (bElsePartInserted)
                        {
                            // If at least one button was placed, the store/restore rows move 40
                            // units further down.
                            y += 40;
                        }

                        // Generation info follows the controller's leaf order: Store,
                        // StoreFilename, Restore, RestoreFilename. So each Store or Restore
                        // element begins a row at startX, and its filename element follows at the
                        // returned x.
                        foreach (TraceControlVariableGenerationInfo gi in generationInfo)
                        {
                            if (IsPathRelatedControlVariable(gi.m_ControlVariable))
                            {
                                // The Store and Restore buttons are placed at startX on the
                                // current row, while the filename entries become text elements.
                                if (TraceControlVariable.Store == gi.m_ControlVariable || TraceControlVariable.Restore == gi.m_ControlVariable)
                                {
                                    x = CreateBoolTogglingVisualElement(gi.m_visuElement.IECTypeName, gi.m_stElementText, gi.m_stVariable, startX, y, editor);
                                }
                                else
                                {
                                    // The filename text element is placed right after the button
                                    // on the same row. The following y += 40 then moves the next
                                    // pair to a new row.
                                    x = CreateTextVisualElement(gi.m_visuElement.IECTypeName, gi.m_stVariable, x, y, editor);

                                    // Additional space for else part of statements.
                                    y += 40;
                                }
                            }
                        }

                        // This is reached only after every element has been created, so it marks
                        // the object as modified for the finally block.
                        bMetaModificationSets = true;

                        //-------------------------------------------------
                    }

                }
            }
            finally
            {
                if (null != metaObject)
                {
                    // The object is always handed back once it was fetched, even after an
                    // exception. The flag says whether generation completed.
                    ObjectMgr.SetObject(metaObject, bMetaModificationSets, null);
                }

                if (bMetaModificationSets)
                {
                    // The editor is only redrawn when new content was generated.
                    editor.UpdateAndInvalidate();
                }
            }
        }
       
        
        ///<summary>
        /// See interface documentation.
        ///</summary>
        public Icon SmallIcon
        {
            get
            {
                // The icon is loaded from an embedded resource through the engine's resource
                // manager.
                return Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.VisualEditor.Resources.TraceWizardSmall.ico");
            }
        }

        /// <summary>
        /// See interface documentation.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        //---------------------------------------------------------------------

        private static Dictionary<TraceControlVariable, string> s_htControlVariable2VisualElemMember;

        /// <summary>
        /// The static constructor fills the map with the seven control variables, each paired with
        /// the same member path constant used for reading. Add would throw if a key were listed
        /// twice.
        /// </summary>
        static TraceWizardCommand()
        {
            s_htControlVariable2VisualElemMember = new Dictionary<TraceControlVariable, string>();

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.ResetTrigger, TRACE_RESET_TRIGGER);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Start, TRACE_START_TRACE);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Stop, TRACE_STOP_TRACE);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Store, TRACE_STORE_TRACE);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.StoreFilename, TRACE_STORE_TRACE_FILENAME);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Restore, TRACE_RESTORE_TRACE);

            s_htControlVariable2VisualElemMember.Add(TraceControlVariable.RestoreFilename, TRACE_RESTORE_TRACE_FILENAME);
        }

        /// <summary>
        /// Returns true for the four store/restore variables. ExecuteBatch uses this to place them
        /// on separate rows, after the row of reset/start/stop buttons.
        /// </summary>
        private bool IsPathRelatedControlVariable(TraceControlVariable controlVariable)
        {
            return (TraceControlVariable.Store == controlVariable) ||
                   (TraceControlVariable.StoreFilename == controlVariable) ||
                   (TraceControlVariable.Restore == controlVariable) ||
                   (TraceControlVariable.RestoreFilename == controlVariable);
        }
    }
}
