/*
 * Handles the trend, trace and element-housekeeping side of the visual editor. When a trend
 * element is placed, the manager insertion is expected to run before the recording insertion. The
 * recording insertion reads the element's trace packet name, makes it unique among the manager's
 * recordings, creates a recording object with default settings, and writes its name and
 * application back into the element. An existing recording's dialog is reached through the name
 * stored in the element. Trace elements pull in a library that matches their type, and dialogs are
 * posted to the primary thread behind a wait cursor. Element ids can switch to a running counter
 * seeded from the element tree, while deletions, initial values and hotkey events keep the
 * visualization object in step with its elements.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class VisualEditor : UserControl, IVisualEditor3
    {
        #region TrendRecording

        /// <summary>
        /// Opens the trace configuration dialog for the recording named by the selected trend
        /// element. It acts only when exactly one element is selected and that element is a "Trend"
        /// of type VisuFbElemTrend, with the type compared case-insensitively. A missing member, an
        /// empty name or an unknown recording returns without opening anything.
        /// </summary>
        private void OpenTrendRecordingEditor()
        {
            IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
            if (1 == selectedElements.Length 
                && "Trend" == selectedElements[0].ElementName
                && selectedElements[0].TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                // The element refers to its recording by name rather than by guid, so the lookup
                // below resolves that name within the project.
                IVisualElemMember trendRecordingMember = selectedElements[0].GetVisualElemMember("m_sTrendRecording");
                if (null != trendRecordingMember)
                {
                    string trendRecordingName = trendRecordingMember.Value as string;
                    if (!string.IsNullOrEmpty(trendRecordingName))
                    {
                        // The utilities component is created on demand; if it does not expose
                        // IObjectManagerUtilities3, the dialog is not opened.
                        IObjectManagerUtilities3 objectMgrUtil = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities3;
                        if (null != objectMgrUtil)
                        {
                            IMetaObject trendRecordingObject = objectMgrUtil.FindObject(_nProjectHandle, typeof(ITrendRecordingObject2), trendRecordingName);
                            if (null != trendRecordingObject)
                            {
                                // A recording already held for modification is used as it is.
                                // Otherwise write access is requested, and any exception from that
                                // request leaves objToModify null, so the dialog is skipped.
                                IMetaObject objToModify = null;
                                if (trendRecordingObject.IsToModify)
                                {
                                    objToModify = trendRecordingObject;
                                }
                                else
                                {
                                    try
                                    {
                                        objToModify = SystemInstances.ObjectMgr.GetObjectToModify(trendRecordingObject.ProjectHandle, trendRecordingObject.ObjectGuid);
                                    }
                                    catch (Exception)
                                    {
                                        // Do nothing
                                    }
                                }
                                if (null != objToModify)
                                {
                                    // bOk stays false unless the dialog closes with OK.
                                    // Cancelling, or a recording without a packet, therefore
                                    // passes false to SetObject below.
                                    bool bOk = false;
                                    ITrendRecordingObject2 trv = objToModify.Object as ITrendRecordingObject2;
                                    if (null != trv && null != trv.Packet)
                                    {
                                        ITraceConfigDialog4 traceDlg = (ITraceConfigDialog4)(ComponentManager.Singleton.CreateInstance(Guids.TRACE_CONFIG_DIALOG));
                                        // The dialog edits the recording's packet in place. It
                                        // also receives the application chosen for trend
                                        // recording, this editor's object guid and the trend
                                        // element itself.
                                        traceDlg.Initialize(_nProjectHandle, _gdApplicationForTrendRecording, _objectGuid, trv.Packet, selectedElements[0]);
                                        DialogResult ret = traceDlg.ShowDialogAndStorePosition(SystemInstances.Engine.Frame.Form);
                                        bOk = (DialogResult.OK == ret);
                                    }
                                    // Runs for every object obtained for modification, whether or
                                    // not the dialog was shown, and passes the dialog outcome as
                                    // its flag.
                                    SystemInstances.ObjectMgr.SetObject(objToModify, bOk, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defers opening the trend recording editor to the primary thread when the given element
        /// is a trend element. An InvalidOperationException raised while opening is swallowed, and
        /// the finally block restores the default cursor even in that case.
        /// </summary>
        private void ScheduleOpenTrendRecordingEditorIfNecessary(IVisualElem visElem)
        {
            if ("Trend" == visElem.ElementName
                && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
                {
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        OpenTrendRecordingEditor();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }), null, true);
            }
        }

        /// <summary>
        /// Chooses the application guid that trend recordings should belong to, defaulting to
        /// gdAppVisu. It takes the first data source that shares this visualization's owning
        /// application, then returns the first configuration argument of its provider that parses
        /// as a guid naming an application object. Example: for arguments {"x", folder guid,
        /// application guid}, the first two are skipped and the third is returned. If nothing
        /// qualifies, or there is no matching data source or parameterizable provider, gdAppVisu
        /// comes back unchanged.
        /// </summary>
        private Guid DetermineAppGuidForTrendRecording(Guid gdAppVisu, IObjectManagerUtilities3 objectManagerUtilities)
        {
            Guid gdRes = gdAppVisu;
            IDataSourceObject ds = null;

            List<IObject> objList = objectManagerUtilities.GetAllObjects(_metaObject.ProjectHandle, typeof(IDataSourceObject));
            if (null != objList && 0 < objList.Count)
            {
                bool bFound = false;
                int i = 0;
                // i advances only on a miss, so when the loop ends with bFound set, objList[i] is
                // the matching data source.
                while (!bFound && i < objList.Count)
                {
                    bFound = objectManagerUtilities.HaveSameParent(_metaObject, objList[i].MetaObject, typeof(IApplicationObject));
                    if (bFound)
                    {
                        ds = objList[i] as IDataSourceObject;
                    }
                    else
                    {
                        ++i;
                    }
                }
            }

            if (null != ds)
            {
                IParameterizableDataSourceProvider2 paramDataSource = ds.Provider as IParameterizableDataSourceProvider2;
                if (null != paramDataSource)
                {
                    string[] args = paramDataSource.ConfigurationArguments;
                    if (null != args)
                    {
                        bool bFound = false;
                        int i = 0;
                        Guid gd = Guid.Empty;
                        // A guid that parses but names something other than an application does
                        // not stop the scan; gd becomes the result only when bFound is set.
                        while (i < args.Length && !bFound)
                        {
                            if (Guid.TryParse(args[i], out gd))
                            {
                                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, gd);
                                bFound = typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType);
                            }
                            if (!bFound)
                            {
                                ++i;
                            }
                        }

                        if (bFound)
                        {
                            gdRes = gd;
                        }
                    }
                }
            }
            return gdRes;
        }

        /// <summary>
        /// Creates a trend recording object for a newly placed trend element and links the element
        /// to it. The assertion states a precondition: InsertTrendRecordingManagerIfNecessary must
        /// already have created the manager under the trend recording application. If zero managers
        /// or more than one are found, nothing is created in release builds.
        /// </summary>
        private void InsertTrendRecordingIfNecessary(IVisualElem visElem)
        {
            if ("Trend" == visElem.ElementName
                && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                IObjectManagerUtilities3 objectManagerUtilities = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities3;
                if (null != objectManagerUtilities)
                {
                    IMetaObjectStub mosApp = objectManagerUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
                    if (null != mosApp)
                    {
                        // trAppObj is read here only to build the application stub for the
                        // m_sApplication member at the end.
                        IMetaObject trAppObj = SystemInstances.ObjectMgr.GetObjectToRead(mosApp.ProjectHandle, _gdApplicationForTrendRecording);

                        List<IObject> objList = objectManagerUtilities.GetAllObjects(mosApp.ProjectHandle, typeof(ITrendRecordingManagerObject), _gdApplicationForTrendRecording);
                        System.Diagnostics.Debug.Assert(1 == objList.Count, "Please call InsertTrendRecordingManagerIfNecessary before calling InsertTrendRecordingIfNecessary");
                        if (1 == objList.Count)
                        {
                            Guid gdTrendRecordingManager = objList[0].MetaObject.ObjectGuid;
                        
                            string sVisuTrendRecording = null;
                            // The initial recording name comes from the packet held in the
                            // element's "Trace" member. Without a packet, or with an empty packet
                            // name, no recording is created.
                            IVisualElemMember recordMember = visElem.GetVisualElemMember("Trace");
                            ITraceMgrPacketContainer recordContainer = null;
                            ITraceMgrPacket trace = null;
                            if (null != recordMember && null != recordMember.Value)
                            {
                                recordContainer = recordMember.Value as ITraceMgrPacketContainer;
                            }

                            if (null != recordContainer && null != recordContainer.Packet)
                            {
                                trace = recordContainer.Packet;
                                sVisuTrendRecording = trace.PacketName;
                            }

                            if (!string.IsNullOrEmpty(sVisuTrendRecording))
                            {
                                // Make sure that the trend recording name is unique
                                List<IObject> objectList = objectManagerUtilities.GetAllObjects(mosApp.ProjectHandle, typeof(ITrendRecordingObject2), gdTrendRecordingManager);

                                // Only the keys matter here. Dictionary.Add throws on a name
                                // already present, and the catch ignores that, so duplicate
                                // existing names do no harm.
                                Dictionary<string, object> objNames = new Dictionary<string, object>();
                                foreach (IObject trObj in objectList)
                                {
                                    try
                                    {
                                        objNames.Add(trObj.MetaObject.Name, null);
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }

                                // Search for a new name
                                bool bHasChanged = false;
                                // Renames until the name is free: trailing digits are read as a
                                // counter and incremented, otherwise "_1" is appended. Example:
                                // with "Trend" and "Trend_1" both taken, "Trend" first becomes
                                // "Trend_1". That is also taken, so its trailing "1" becomes 2,
                                // giving "Trend_2".
                                while (objNames.ContainsKey(sVisuTrendRecording))
                                {
                                    bHasChanged = true;
                                    char[] chArray = sVisuTrendRecording.ToCharArray();
                                    int n = chArray.Length - 1;
                                    // The scan stops at index 0, so the first character always
                                    // stays in the prefix; for "12" the prefix is "1" and the
                                    // counter is "2", giving "13".
                                    while (Char.IsDigit(chArray[n]) && n > 0)
                                    {
                                        n--;
                                    }
                                    if (n < (chArray.Length - 1))
                                    {
                                        int nLength = chArray.Length - 1 - n;
                                        string sCounter = sVisuTrendRecording.Substring(n + 1, nLength);
                                        string sPrefix = sVisuTrendRecording.Substring(0, n + 1);
                                        int nCounter = int.Parse(sCounter);
                                        nCounter++;
                                        sVisuTrendRecording = string.Format("{0}{1}", sPrefix, nCounter);
                                    }
                                    else
                                    {
                                        sVisuTrendRecording += "_1";
                                    }
                                }
                                // When a new name was picked, the element's own trace packet is
                                // renamed as well, so it matches the recording created below.
                                if (bHasChanged)
                                {
                                    trace.PacketName = sVisuTrendRecording;
                                }
                                
                                // The new recording gets a freshly created default packet carrying
                                // the chosen name, not the element's packet object. It also gets
                                // fixed defaults of 10 variables, storage every 1000 ms and a 16
                                // MB size limit.
                                ITrendRecordingObject2 trMetaObj = (ITrendRecordingObject2)ComponentManager.Singleton.CreateInstance(Guids.TREND_RECORDING);
                                ITraceMgrPacket3 packet = (ITraceMgrPacket3)ComponentManager.Singleton.CreateInstance(Guids.TRACE_MGR_PACKET);
                                trMetaObj.Packet = packet.CreateDefaultInstance();
                                trMetaObj.Packet.PacketName = sVisuTrendRecording;
                                trMetaObj.MaxNumberOfVariables = 10; /* Default = 10 */
                                trMetaObj.StoreEveryNMilliseconds = 1000; /* Default = 1s */

                                IStorageSizeLimit limit = (IStorageSizeLimit)ComponentManager.Singleton.CreateInstance(Guids.STORAGE_SIZE_LIMIT);
                                limit.Unit = StorageSizeUnit.MB; /* Default = 16 MB */
                                limit.Size = 16;
                                trMetaObj.Limit = limit;

                                Guid gdNewTrend = Guid.NewGuid();
                                // The recording is added as a child of the manager found above,
                                // under a newly generated guid and with the unique name as its
                                // object name.
                                SystemInstances.ObjectMgr.AddObject(mosApp.ProjectHandle, gdTrendRecordingManager, gdNewTrend, trMetaObj, sVisuTrendRecording, -1);

                                // Writing the links back needs IVisualElem8; other element
                                // versions still get the recording object but no m_sTrendRecording
                                // or m_sApplication values.
                                IVisualElem8 visElem8 = visElem as IVisualElem8;
                                if (null != visElem8)
                                {
                                    recordMember = visElem8.GetVisualElemMember("m_sTrendRecording", true, sVisuTrendRecording);
                                    if (null != recordMember)
                                    {
                                        recordMember.Value = sVisuTrendRecording;
                                    }

                                    // nameGd is the value offered in case the member has none. The
                                    // INameGuidObject the member actually holds is then filled
                                    // with the trend recording application's guid and its full
                                    // application name.
                                    INameGuidObject nameGd = (INameGuidObject)ComponentManager.Singleton.CreateInstance(Guids.NAME_GUID_OBJECT);
                                    recordMember = visElem8.GetVisualElemMember("m_sApplication", true, nameGd);
                                    if (null != recordMember && recordMember.Value is INameGuidObject)
                                    {
                                        nameGd = (INameGuidObject)recordMember.Value;
                                        nameGd.Guid = _gdApplicationForTrendRecording;
                                        IMetaObjectStub appStub = SystemInstances.ObjectMgr.GetMetaObjectStub(trAppObj.ProjectHandle, trAppObj.ObjectGuid);
                                        nameGd.Name = objectManagerUtilities.GetFullApplicationName(appStub);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Makes sure the trend recording application has a trend recording manager and that the
        /// manager's task configuration holds the "TrendRecordingTask" cyclic call. Unlike the
        /// other trend helpers, it checks only the element type, not the element name.
        /// </summary>
        private void InsertTrendRecordingManagerIfNecessary(IVisualElem visElem)
        {
            if (visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                IObjectManagerUtilities3 objectManagerUtilities = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities3;
                if (null != objectManagerUtilities)
                {
                    IMetaObjectStub mosApp = objectManagerUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
                    if (null != mosApp)
                    {
                        // This starting value is overwritten by both branches below.
                        Guid gdTrendRecordingManager = _metaObject.ObjectGuid;

                        IMetaObject trAppObj = SystemInstances.ObjectMgr.GetObjectToRead(mosApp.ProjectHandle, _gdApplicationForTrendRecording);
                        // With no manager yet, one is created under the trend recording
                        // application with a new guid and the name "Trend Recording Manager".
                        // Otherwise the first existing manager is used.
                        if (0 == objectManagerUtilities.GetChildObjectCount(trAppObj.Object, typeof(ITrendRecordingManagerObject)))
                        {
                            // Create a trend recording manager
                            IObject objParent = (IObject)ComponentManager.Singleton.CreateInstance(Guids.TREND_RECORDING_MANAGER);
                            gdTrendRecordingManager = Guid.NewGuid();
                            SystemInstances.ObjectMgr.AddObject(mosApp.ProjectHandle, _gdApplicationForTrendRecording, gdTrendRecordingManager, objParent, "Trend Recording Manager", -1);
                        }
                        else
                        {
                            List<IObject> objList = objectManagerUtilities.GetAllObjects(mosApp.ProjectHandle, typeof(ITrendRecordingManagerObject), trAppObj.ObjectGuid);
                            gdTrendRecordingManager = objList[0].MetaObject.ObjectGuid;
                        }

                        // The task is added whether the manager was just created or already
                        // existed, using the manager's guid and the arguments shown.
                        ITaskConfigUtilities2 taskConfigUtilities = (ITaskConfigUtilities2)ComponentManager.Singleton.CreateInstance(Guids.TASK_CONFIG_UTILITIES);
                        taskConfigUtilities.Initialize(_metaObject.ProjectHandle, gdTrendRecordingManager);
                        taskConfigUtilities.AddTask("VisuTrendStorageAccess.GlobalInstances.g_TrendRecordingManager.CyclicCall", "TrendRecordingTask", "trendrecording", 100, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the library utility to add the trend storage access library to the trend recording
        /// application; the outcome of this call is not checked here.
        /// </summary>
        private void InsertTrendStorageAccessLibraryIfNecessary(IVisualElem visElem)
        {
            if (visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                LibraryUtility.TryToInsertTrendStorageAccessLibrary(_metaObject.ProjectHandle, _gdApplicationForTrendRecording);
            }
        }

        #endregion TrendRecording

        #region Trace

        /// <summary>
        /// Adds the library a trace element needs: VisuFbElemTrace gets the trace manager library
        /// and VisuFbElemRuntimeTrace gets the CmpTraceMgr library, both compared
        /// case-insensitively. Any other type does nothing.
        /// </summary>
        private void InsertTraceLibraryIfNecessary(IVisualElem visElem)
        {
            bool bIsVisuFbElemTraceControl = visElem.TypeName.Equals("VisuFbElemTrace", StringComparison.OrdinalIgnoreCase);
            bool bIsVisuRuntimeTraceControl = visElem.TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase);

            if (bIsVisuFbElemTraceControl || bIsVisuRuntimeTraceControl)
            {
                IObjectManagerUtilities2 objectManagerUtilities = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities2;
                if (null != objectManagerUtilities)
                {
                    IMetaObjectStub mosApp = objectManagerUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
                    // If the visualization has no owning application, Guid.Empty is passed to the
                    // library utility.
                    Guid gdApplicationForRecording = Guid.Empty;
                    if (null != mosApp)
                    {
                        gdApplicationForRecording = mosApp.ObjectGuid;
                    }

                    if (bIsVisuFbElemTraceControl)
                    {
                        // Insert trace manager
                        LibraryUtility.TryToInsertTraceManagerLibrary(_metaObject.ProjectHandle, gdApplicationForRecording);
                    }
                    else
                    {
                        // Insert CmpTraceMgr
                        LibraryUtility.TryToInsertCmpTraceMgrLibrary(_metaObject.ProjectHandle, gdApplicationForRecording);
                    }
                }
            }
        }

        #endregion Trace

        #region Symbolconfiguration

        /// <summary>
        /// Posts the frame selection to the primary thread with a wait cursor.
        /// ExecuteFrameSelection is called with true, and an InvalidOperationException from it is
        /// swallowed.
        /// </summary>
        private void ScheduleOpenFrameSelectionDialog()
        {
            SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    ExecuteFrameSelection(true);
                }
                catch (InvalidOperationException)
                {
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }), null, true);
        }

        #endregion Symbolconfiguration

        #region DefaultImage

        /// <summary>
        /// Posts the image selection to the primary thread in the same way; the finally block
        /// resets the wait cursor even when ExecuteChooseImage throws.
        /// </summary>
        private void ScheduleChooseImageDialog()
        {
            SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    ExecuteChooseImage();
                }
                catch (InvalidOperationException)
                {
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }), null, true);
        }

        #endregion DefaultImage

        #region GenErrorHandling

        /// <summary>
        /// Walks an element and all its nested elements recursively, raising nElemId whenever an id
        /// is larger than the current value. Each raise sets nElemId to that id plus one, and later
        /// ids are compared against the raised value. Elements that are null or not IVisualElem6
        /// are skipped together with their nested elements.
        /// </summary>
        private void CheckMaxElementId(IVisualElem6 elem, ref int nElemId)
        {
            if (elem != null)
            {
                if (elem.Id > nElemId)
                {
                    nElemId = elem.Id + 1;
                }

                IVisualElem[] nestedElements = elem.NestedElements;
                if (null != nestedElements)
                {
                    foreach (IVisualElem element in nestedElements)
                    {
                        CheckMaxElementId(element as IVisualElem6, ref nElemId);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the editor to handing out ids from its own counter. The counter is seeded once
        /// from the ids of every top-level element and its nested tree, and later calls do nothing.
        /// Example: ids 0 and 3 raise the running value from -1 to 1 and then to 4, so
        /// _nNextElementId becomes 5.
        /// </summary>
        public void SetUseNonCompactElementId()
        {
            int nMaxVisElemId = -1;

            if (!_bUseNonCompactElementId)
            {
                IVisualElemList elemList = this.CurrentVisualElemList;
                for (int i = 0; i < elemList.Count; i++)
                {
                    CheckMaxElementId(elemList.GetVisualElem(i) as IVisualElem6, ref nMaxVisElemId);
                }

                _nNextElementId = nMaxVisElemId + 1;

                _bUseNonCompactElementId = true;
            }
        }

        /// <summary>
        /// In counter mode, each read returns the next counter value and advances it, so reading
        /// this property has a side effect. Otherwise the current visual object supplies the id, or
        /// -1 is returned if it is not an IVisualObject3.
        /// </summary>
        public int UniqueId
        {
            get
            {
                if (_bUseNonCompactElementId)
                {
                    return _nNextElementId++;
                }
                else if (CurrentVisualObject is IVisualObject3)
                {
                    return ((IVisualObject3)CurrentVisualObject).UniqueId;
                }
                else
                {
                    return -1;
                }
            }
        }

        #endregion GenErrorHandling

        #region Element

        /// <summary>
        /// Deletes the selected elements once write access to the visualization is granted; without
        /// that access, nothing happens.
        /// </summary>
        private void DeleteSelectedElements()
        {
            // get write access to the visualization
            IMetaObject visu = this.GetObjectToModify();
            if (visu == null)
            {
                return;
            }

            // the elements that will be deleted
            IVisualElem[] toDelete = CurrentVisualElemList.SelectedElements;

            bool bHasNestedParent;
            // When all selected elements sit in the same group, the group removal path is used
            // with the parent of the last element and the ids of all selected elements.
            if (HasSameNestedElementParent(toDelete, out bHasNestedParent) && bHasNestedParent)
            {
                IVisualElem tmpElement = null;
                List<Guid> elementIdList = new List<Guid>();
                foreach (IVisualElem visualElement in toDelete)
                {
                    tmpElement = visualElement;
                    elementIdList.Add(visualElement.Identification);
                }
                RemoveElementsFromGroup(((IVisualElem13)tmpElement).NestedElementParent.Identification, elementIdList.ToArray(), false);
            }
            else
            {
                // Each element is detached from its events, removed at once through Redo, and
                // collected so PerformUndoActions handles the deletion as one batch. Each action
                // records the element's list position and id before the element is removed.
                List<IUndoableAction> undoActions = new List<IUndoableAction>(toDelete.Length);

                foreach (IVisualElem toDeleteElem in toDelete)
                {
                    DetachFromElement(toDeleteElem);

                    RemoveVisualElemAction removeAct = new RemoveVisualElemAction(this,
                        toDeleteElem,
                        CurrentVisualElemList.FindElement(toDeleteElem),
                        FindElementId(toDeleteElem));
                    removeAct.Redo();

                    undoActions.Add(removeAct);
                }
                PerformUndoActions(undoActions, false);
            }

            // Afterwards the property view and the drawing are refreshed and the toolbox view is
            // made active.
            UpdatePropertyView();
            Invalidate();
            SystemInstances.Engine.Frame.ActiveView = _toolBoxView;
        }

        /// <summary>
        /// Fills element members from initial value providers named in the element's description
        /// tree, visiting every root type node. An element without a tree or without type nodes is
        /// left unchanged.
        /// </summary>
        private void DetermineInitialValues(IVisualElem element)
        {
            if (null != element.DescriptionTree && null != element.DescriptionTree.TypeNodes)
            {
                foreach (ITypeNode root in element.DescriptionTree.TypeNodes)
                {
                    DetermineInitialValues(element, root);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first. A basic node with an "InitialValueProvider" attribute gets
        /// its value from the component whose guid is that attribute, and the value is copied into
        /// the element member at the node's complete path. new Guid throws if the attribute is not
        /// a guid string. If the component does not implement IInitialValueProvider, an error is
        /// reported and the walk continues with the children.
        /// </summary>
        private void DetermineInitialValues(IVisualElem element, ITypeNode typeNode)
        {
            IBasicTypeNode basicTypeNode = typeNode as IBasicTypeNode;
            if (null != basicTypeNode
                && basicTypeNode.Attributes.HasAttribute("InitialValueProvider"))
            {
                string strInitialValueProvider = basicTypeNode.Attributes.GetAttributeValue("InitialValueProvider");
                Guid initialValueProvider = new Guid(strInitialValueProvider);
                object obj = ComponentManager.Singleton.CreateInstance(initialValueProvider);
                if (obj is IInitialValueProvider)
                {
                    IInitialValueProvider provider = (IInitialValueProvider)obj;
                    basicTypeNode.Value = provider.GetInitialValue(basicTypeNode);

                    IVisualElemMember member = element.GetVisualElemMember(basicTypeNode.CompletePath);
                    if (null != member)
                    {
                        member.Value = basicTypeNode.Value;
                    }
                }
                else
                {
                    string strErrMsg = string.Format(Strings.NoIInitialValueProvider_Error, strInitialValueProvider);
                    SystemInstances.MessageService.Error(strErrMsg, "VisualEditor_NoIInitialValueProvider_Error");
                } 
            }

            int childCount = typeNode.ChildCount;
            if (0 < childCount)
            {
                for (int i = 0; i < childCount; ++i)
                {
                    DetermineInitialValues(element, typeNode.GetChild(i));
                }
            }
        }

        /// <summary>
        /// Subscribes the editor to the element's change event and to one hotkey event. The
        /// access-rights variant is used if the element is IVisualElem18; otherwise the plain
        /// variant is used if it is IVisualElem7.
        /// </summary>
        internal void AttachToElement(IVisualElem element)
        {
            System.Diagnostics.Debug.Assert(null != element);

            element.ElementChanged += new VisualElementChangedHandler(OnVisualElementChanged);
            
            IVisualElem18 elem18 = element as IVisualElem18;
            if (null != elem18)
            {
                elem18.HotkeysWithAccessRightsChanged += new EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights>(OnVisualElementHotkeysWithAccessRightsChanged);
            }
            else
            {
                IVisualElem7 elem = element as IVisualElem7;
                if (null != elem)
                {
                    elem.HotkeysChanged += new VisualElementHotkeyConfigurationChangedEventHandler(OnVisualElementHotkeysChanged);
                }
            }
        }

        /// <summary>
        /// Mirrors AttachToElement so the same handlers are removed. A newly created delegate still
        /// unsubscribes, because delegates compare equal by target and method.
        /// </summary>
        internal void DetachFromElement(IVisualElem element)
        {
            System.Diagnostics.Debug.Assert(null != element);

            element.ElementChanged -= new VisualElementChangedHandler(OnVisualElementChanged);

            IVisualElem18 elem18 = element as IVisualElem18;
            if (null != elem18)
            {
                elem18.HotkeysWithAccessRightsChanged -= new EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights>(OnVisualElementHotkeysWithAccessRightsChanged);
            }
            else
            {
                IVisualElem7 elem = element as IVisualElem7;
                if (null != elem)
                {
                    elem.HotkeysChanged -= new VisualElementHotkeyConfigurationChangedEventHandler(OnVisualElementHotkeysChanged);
                }
            }
        }

        #endregion Element

        #region Hotkeys

        /// <summary>
        /// Hotkey changes are processed only when write access to the visualization is obtained; a
        /// null argument or refused access drops the event.
        /// </summary>
        private void OnVisualElementHotkeysChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            IMetaObject visu = GetObjectToModify();
            if (visu == null)
            {
                return;
            }
            HandleOnVisualElementHotkeysChangedEvent(sender, e, null, false);
        }

        /// <summary>
        /// Works like the plain handler, but passes the arguments in the access-rights slot and
        /// sets the flag that selects them.
        /// </summary>
        private void OnVisualElementHotkeysWithAccessRightsChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e)
        {
            if (null == e)
            {
                return;
            }

            IMetaObject visu = GetObjectToModify();
            if (visu == null)
            {
                return;
            }
            HandleOnVisualElementHotkeysChangedEvent(sender, null, e, true);
        }

        /// <summary>
        /// Applies a hotkey change reported by an element to the visualization's hotkey table.
        /// bAccessRight picks which of e or eExtended is used, and the other is null. Events whose
        /// element id does not resolve to an IVisualElem7 are ignored.
        /// </summary>
        private void HandleOnVisualElementHotkeysChangedEvent(object sender, VisualElementHotkeyConfigurationChangedEventArgs e, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights eExtended, bool bAccessRight)
        {
            IVisualObject4 visu4 = CurrentVisualObject as IVisualObject4;
            if (null != visu4 && null != visu4.Hotkeys)
            {
                IVisualElem7 elem = null;
                if (!bAccessRight)
                {
                    elem = FindElementById(e.ElementId) as IVisualElem7;
                    if (null == elem)
                    {
                        return;
                    }
                }
                else
                {
                    elem = FindElementById(eExtended.ElementId) as IVisualElem7;
                    if (null == elem)
                    {
                        return;
                    }
                }

                HotkeysFromElementHelper helper = new HotkeysFromElementHelper(visu4.Hotkeys);
                bool bUpdateElement;
                bool bChanged = false;

                if (!bAccessRight)
                {
                    bChanged = helper.Update(e, out bUpdateElement);
                }
                else
                {
                    bChanged = helper.UpdateWithAccessRights(eExtended, out bUpdateElement);
                }
                // Only an actual change triggers the hotkey reload, an element repaint when the
                // helper asks for one, and a property view refresh.
                if (bChanged)
                {
                    // do we need to do some additional update handling
                    RaiseHotkeysReload();
                    if (bUpdateElement)
                    {
                        elem.Update(VisualUpdateFlags.PaintCommandData);
                    }

                    UpdatePropertyView();
                }
            }
        }

        #endregion Hotkeys

    }
}
