/*
 * Lets the user jump from a device log entry to the PLC source code that raised it. The dialog's
 * tree view routes non-left mouse-ups to a one-item popup menu and routes double-clicks straight
 * through, and both paths share the same lookup. The lookup reads the selected entry's description
 * and, if that text contains the source-position marker, hands it to ExceptionLogEntryInformation
 * together with the PLC GUID. The result either opens an editor at the position or gives a warning
 * or error message.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class ExceptionLogEntryCommonEventHandlers
    {
        /// <summary>
        /// Stored in each popup command's Tag so the chosen command can be mapped back to an action
        /// once the menu closes.
        /// </summary>
        private enum LogEntryActionType
        {
            None,
            GoToSourceCode,
        };
        /// <summary>
        /// Device GUID passed on to ExceptionLogEntryInformation; it must be set before any handler
        /// runs, or the application lookup starts from Guid.Empty.
        /// </summary>
        Guid _plcGuid = Guid.Empty;     
        public Guid PLCGuid
        {
            get { return _plcGuid; }
            set {_plcGuid=value;}
        }


        public void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            // Left clicks are ignored, so the popup appears only for the other mouse buttons.
            if (e.Button == MouseButtons.Left)
                return;
            TreeTableView tv = (TreeTableView)sender;
            // The menu is offered only when exactly one row is selected; with two or more selected
            // rows nothing happens.
            if (tv.SelectedNodes == null || tv.SelectedNodes.Count != 1)
                return;
            TreeTableViewNode selectedNode = tv.SelectedNodes[0];
            ILoggerPageDataNode clickedDataNode = tv.GetModelNode(selectedNode) as ILoggerPageDataNode;
            ExceptionLogEntryInformation exceptionInformation = GetSourcePosition(clickedDataNode);
            if (exceptionInformation != null)
            {
                PopupMenu popup = new PopupMenu();
                MenuCommand cmdGoToSourceCode = new MenuCommand(Strings.GoToSourceCodeCommandName);
                cmdGoToSourceCode.Tag = LogEntryActionType.GoToSourceCode;
                popup.MenuCommands.Add(cmdGoToSourceCode);
                // TrackPopup returns the chosen command, or null when the menu is dismissed
                // without a choice, which is handled next.
                MenuCommand mcAction = popup.TrackPopup(tv.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                if (mcAction == null)
                    return;
                LogEntryActionType actionType = (LogEntryActionType)mcAction.Tag;
                if (actionType == LogEntryActionType.GoToSourceCode)
                {
                    this.ShowExceptionPositionInEditor(exceptionInformation);
                }
            }
        }

        /// <summary>
        /// Returns null when no data node is given or the description lacks the marker. Otherwise
        /// it returns an object whose SourcePosition or POUName may still be empty when translation
        /// fails.
        /// </summary>
        private ExceptionLogEntryInformation GetSourcePosition(ILoggerPageDataNode logDataNode)
        {
            ExceptionLogEntryInformation exceptionInformation=null;
            if (logDataNode != null) { 
                string logInfo = logDataNode.Description;
                if(MessageContainsSourcePosition(logInfo)){
                    exceptionInformation=new ExceptionLogEntryInformation(_plcGuid);
                    exceptionInformation.TranslateOffsetToPOUAndSourcePosition(logInfo);
                }
            }            
            return exceptionInformation;
        }

        /// <summary>
        /// The match is case-sensitive, so a description containing only "sourceposition" in lower
        /// case offers no jump.
        /// </summary>
        private bool MessageContainsSourcePosition(string logInfo)
        {
            // Check, if the description contains "SOURCEPOSITION"
            if (logInfo.Contains("SOURCEPOSITION"))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true only when an editor view was opened. Without a source position, it shows a
        /// warning naming the POU if one was resolved, and an error that no matching POU was found
        /// otherwise.
        /// </summary>
        private bool ShowExceptionPositionInEditor(ExceptionLogEntryInformation exceptionInformation)
        {
            if (exceptionInformation.SourcePosition != null)
            {
                int appHandle = exceptionInformation.SourcePosition.ProjectHandle;
                Guid appGuid = exceptionInformation.SourcePosition.ObjectGuid;
                long pos = exceptionInformation.SourcePosition.PositionCombination;
                try
                {
                    // The object is looked up by the project handle and object GUID stored in the
                    // source position, and opened with that object type's default editor view
                    // factory.
                    IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appHandle, appGuid);
                    System.Diagnostics.Debug.Assert(objStub != null);
                    // open editor for object
                    Guid viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objStub.ObjectType, objStub.EmbeddedObjectTypes);
                    ElreVia.Core.Views.IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(objStub, viewFactory, null);
                    if (view != null)
                    {
                        // Both branches select the position with length 0. Views that support
                        // breakpoints get SelectPositionForBreakpoint instead of a plain Select.
                        if (view is IHasModifiableBreakpoints)
                            ((IHasModifiableBreakpoints)view).SelectPositionForBreakpoint(pos, 0);                        
                        else
                            view.Select(pos, 0);                        
                    }
                    else
                        APEnvironment.MessageService.Warning(String.Format(Strings.NoSourceCodeAvailableForPOU, exceptionInformation.POUName), "Warning_NoSourceCodeAvailable");
                    return view != null;
                }
                catch (InvalidObjectGuidException)
                {
                    // An unknown object GUID ends the jump quietly, with no message to the user.
                    return false;
                }

            }
            else
            {
                if (!string.IsNullOrEmpty(exceptionInformation.POUName))
                {
                    APEnvironment.MessageService.Warning(String.Format(Strings.NoSourceCodeAvailableForPOU, exceptionInformation.POUName), "Warning_NoSourceCodeAvailable");
                    return false;
                }
                else
                {
                    APEnvironment.MessageService.Error(Strings.NoMatchingPOUFound, "Error_NoMatchingPOUFound");
                    return false;
                }
            }
        }

        /// <summary>
        /// Double-click path: unlike the popup, it accepts a multi-row selection and uses the first
        /// selected row.
        /// </summary>
        public void OnOpenSourcePositionForException(object sender, EventArgs e)
        {
            TreeTableView tv = sender as TreeTableView;
            if (tv.SelectedNodes != null &&   tv.SelectedNodes.Count > 0)
            {        
                TreeTableViewNode selectedNode = tv.SelectedNodes[0];
                ILoggerPageDataNode clickedDataNode = tv.GetModelNode(selectedNode) as ILoggerPageDataNode;
                ExceptionLogEntryInformation exceptionInformation = GetSourcePosition(clickedDataNode);
                if(exceptionInformation!=null)
                    ShowExceptionPositionInEditor(exceptionInformation);
            }
        }

    }
}
