/*
 * Switches a project to another visualization profile, or to another set of profile extensions,
 * and brings its library managers, visualizations and visualization managers in line with it.
 * Execute works out the versioned library changes between the two profiles. It asks the one-time
 * updaters which visualizations of the primary project they must touch, and has the nested
 * collector take every affected object for modification. It then rewrites those objects, saves
 * them and rebuilds language models, all inside one compound undo action. Several checks only post
 * warnings to the message storage. ExecuteForVisualization applies the same per-visualization
 * steps to a single object the caller already holds.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualStyles;
    using ProfileInformation = PELTELOR.ElreVia.VisualElemRepository.ProfileInformation;

    /// <summary>
    /// This class knows the way to do the job of inserting and deleting libraries and updating visus and libraries.
    /// </summary>
    internal class ProfileChangingTasks
    {
        #region Fields

        /// <summary>
        /// Profile being left. It is null after the extensions constructor, and may be null when
        /// passed to the first one. In that case CollectNecessaryUpdates treats every library as
        /// absent from the old side, CheckLibrariesAffected marks pool and application libraries as
        /// affected, and DetermineProfileVersion yields 0.0.
        /// </summary>
        private VisualizationProfile _oldProfile;
        private VisualizationProfile _newProfile;
        /// <summary>
        /// Set only by the extensions constructor. Both stay null for a plain profile switch, where
        /// Execute uses the other UpdateLibraryManagers overload.
        /// </summary>
        private IVisualizationProfile[] _oldExtensions;
        private IVisualizationProfile[] _newExtensions;

        /// <summary>
        /// Gates all of Execute: when false, Execute returns at once without touching the undo
        /// manager or progress. ExecuteForVisualization does not read this flag.
        /// </summary>
        private bool _bDoUpdates;
        /// <summary>
        /// Chooses which UpdateLibraryManagers overload Execute calls: true only for the extensions
        /// constructor, which removes and adds the libraries of old and new extensions rather than
        /// those of two whole profiles.
        /// </summary>
        private bool _bUpdateExtensions;

        // Updates with lower ordinals than other updates are carried out at first.
        private IOneTimeProfileSwitchUpdater[] _oneTimeUpdaters = new IOneTimeProfileSwitchUpdater[] {
                                            new TextIdProfileSwitchUpdater(),
                                            new InconsistentGuidsProfileSwitchUpdater(),
                                            new ProfileSwitchVisuUpdaterTraceToRuntimeTrace(),
                                            new ProfileSwitchVisuUpdaterRuntimeTraceToTrace(),
                                            new HistogramWrongArrayDimensionUpdater(),
                                            new ElementSizeNewBehaviourUpdater(),
                                            new SemiTransparencyColorUpdater(),
                                            new HistogramBaseLineValueUpdater(),
                                            new RadiobuttonOffsetUpdater(),
                                            new BarScalePositioningAndColorUpdater(),
                                            new SpinControlTextPropertiesUpdater(),
                                            new MeterAndPotiColorUpdaterToStyleValues(),
                                            new MeterAndPotiPositioningUpdaterToStyleValues(),
                                            new ButtonFontColorUpdaterToStyleValue(),
                                            new LegendToTrendLinker(),
                                            new ComboIntValueRangeUpdater(),
                                            new SliderElementSizeUpdater(),
                                            new TabControlProfileSwitchUpdater(),
                                            new ToggleTapPlaceholderRemover(),
                                            new LineToggleTapPlaceholderRemover(),
                                            new LineUpdater(),
                                            new FrameUpdater(),
                                            new MeterAndPotiScaleAndLabelPositionUpdater(),
                                            new NumericVariableValueWithCommaUpdater(),
                                            new ElementIdUpdater(),
                                            new FontSizeDowngrader()
                    };

        #endregion // Fields

        #region Construction

        /// <summary>
        /// Create a new instance of the ProfileChangingTasks.
        /// </summary>
        /// <param name="oldProfile">The old profile to switch from.</param>
        /// <param name="newProfile">The new profile to work with.</param>
        /// <param name="bContainsVisualizations">true if the project contains visualizations and they shall be observed; else false.</param>
        public ProfileChangingTasks(VisualizationProfile oldProfile, VisualizationProfile newProfile, bool bContainsVisualizations)
        {
            // oldProfile is not asserted and may be null. The later steps then handle every
            // library update of the new profile as a move to a newer version.
            Debug.Assert(newProfile != null);

            _bUpdateExtensions = false;
            _oldProfile = oldProfile;
            _newProfile = newProfile;
            // Example: a project containing visualizations that switches to a profile whose
            // CompatibilityProfile is false gets true. Switching to a compatibility profile, or a
            // project without visualizations, gets false, and Execute then does nothing.
            _bDoUpdates = bContainsVisualizations && (false == newProfile.CompatibilityProfile);
        }

        /// <summary>
        /// Create a new instance of the ProfileChangingTasks.
        /// </summary>
        /// <param name="activeProfile">The current active profile.</param>
        /// <param name="oldExtensions">The old extensions (to remove).</param>
        /// <param name="newExtensions">The new extensions to switch to.</param>
        /// <param name="bContainsVisualizations">true if the project contains visualizations and they shall be observed; else false.</param>
        public ProfileChangingTasks(VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            Debug.Assert(activeProfile != null);

            // The active profile is kept as the new profile and the old one is nulled. Because of
            // that, CollectNecessaryUpdates only yields updates towards newer libraries from the
            // active profile's own update information, and CheckLibrariesAffected marks pool and
            // application libraries as affected.
            _bUpdateExtensions = true;
            _oldProfile = null;
            _newProfile = activeProfile;
            _oldExtensions = oldExtensions;
            _newExtensions = newExtensions;
            _bDoUpdates = bContainsVisualizations && (false == _newProfile.CompatibilityProfile);
        }

        #endregion // Construction

        #region Methods

        #region Public

        /// <summary>
        /// Execute the tasks for the given visualization.
        /// </summary>
        /// <param name="vo">IVisualObject to update.</param>
        public void ExecuteForVisualization(IVisualObject vo)
        {
            Debug.Assert(_newProfile != null);

            // The same update list Execute computes, but the updater dictionary stays empty. No
            // one-time updater runs for this visualization, and DoSpecificVisuUpdates finds
            // nothing to apply.
            List<ProfileUpdateInformation> lstUpdates = CollectNecessaryUpdates(_oldProfile, _newProfile);
            Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> updaters = new Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>>();

            // No undo action, progress, saving or language model pass happens here. If vo has a
            // MetaObject, the caller must already hold it for modification, which
            // UpdateVisualizations asserts; the null progress means no task progress is reported.
            UpdateVisualizations(new IVisualObject[] { vo }, updaters, lstUpdates, _newProfile.ProfileInfo.UpdateInformation, null);
        }

        /// <summary>
        /// Execute the tasks.
        /// </summary>
        public void Execute()
        {
            if (true == _bDoUpdates)
            {
                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
                // Every following step works on the primary project only. The other loaded
                // projects are visited solely for checks and language model rebuilds.
                int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                // The undo manager bundles every change below into one compound action. The
                // finally block always ends that action, including after exceptions rethrown from
                // the inner catch.
                IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nPrimaryProjectHandle);
                Debug.Assert(undoMgr != null);

                IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();

                try
                {
                    progress.NextTask(VisualElemRepository.Strings.CollectingObjectsToUpdate
                        , 1, string.Empty);

                    // Begins the compound action before any object is taken for modification. The
                    // object changes of the whole switch then sit inside it, and EndCompoundAction
                    // in the finally block closes it on every path.
                    undoMgr.BeginCompoundAction("ChangedVisuProfileActions");

                    bool bPoolLibsAffected;
                    bool bAppLibsAffected;
                    // The same update list drives three decisions: which library groups are
                    // affected, whether every visualization is affected, and later what
                    // UpdateLibraryManagers and UpdateVisualizations execute.
                    List<ProfileUpdateInformation> lstUpdates = CollectNecessaryUpdates(_oldProfile, _newProfile);
                    CheckLibrariesAffected(lstUpdates, out bPoolLibsAffected, out bAppLibsAffected);
                    bool bAllVisusAffected = CheckAllVisusAffected(lstUpdates);

                    // Both checks only read objects. They must run before the collector is built,
                    // because their dictionary keys tell the collector which extra visualizations
                    // and other objects to take for modification.
                    Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> visusToUpdateSpecifically = CheckVisusToUpdateSpecifically();
                    Dictionary<IMetaObjectStub, ObjectUpdateTask> objectsToUpdateSpecifically = CheckObjectsToUpdate();

                    // The affected flags decide which library managers and visualizations the
                    // collector takes. Example: with no library-affecting update and
                    // bAllVisusAffected false, only the keys from the two specific checks lead to
                    // visualizations or other objects being opened.
                    ObjectsToChangeCollector collector = new ObjectsToChangeCollector(nPrimaryProjectHandle, bPoolLibsAffected, bAppLibsAffected, bAllVisusAffected
                        , visusToUpdateSpecifically.Keys, objectsToUpdateSpecifically.Keys);
                    // From here on the collector holds objects for modification. Each failure path
                    // must hand them back, either through UndoChanges in the catch or through
                    // SaveAll after success.
                    collector.Collect();
                    try
                    {
                        // The collector already holds its objects for modification, so these checks
                        // run inside the try, where a failure gives them back; they run before the
                        // editors close.
                        CheckAndMentionInvalidTextIds(collector.AllVisualObjects);
                        CheckVisuElements(collector.AllVisualObjects, _oldProfile, _newProfile, nPrimaryProjectHandle);

                        progress.NextTask(VisualElemRepository.Strings.ClosingOpenVisuEditors
                            , 1, string.Empty);

                        // Closed only after the checks and before any library manager or
                        // visualization is changed, so no open visualization editor keeps working
                        // on an object that is rewritten underneath it.
                        CloseOpenVisuEditors();

                        progress.NextTask(VisualElemRepository.Strings.UpdatingLibraryManagers
                            , 1, string.Empty);

                        // Takes the pool and visualization-application library managers for
                        // modification as the affected flags demand, creating any that are
                        // missing. They join the collector's lists, so SaveAll or UndoChanges
                        // returns them as well.
                        collector.CreateNecessaryLibraryManagers();
                        if (true == _bUpdateExtensions)
                        {
                            UpdateLibraryManagers(collector.LibraryManagers, _newProfile, _oldExtensions, _newExtensions, lstUpdates);
                        }
                        else
                        {
                            // With a null old profile the old profile information is null too.
                            // That overload then skips removing old entries, takes the
                            // bSwitchToCompProfile path and only inserts the new profile's
                            // libraries.
                            UpdateLibraryManagers(collector.LibraryManagers, _oldProfile, _oldProfile?.ProfileInfo, _newProfile.ProfileInfo, lstUpdates);
                        }

                        // The step count equals the number of visualizations held for
                        // modification, matching the one TaskProgress call UpdateVisualizations
                        // makes per visualization that has a MetaObject.
                        progress.NextTask(VisualElemRepository.Strings.UpdatingVisualizations
                            , collector.VisualObjectsToUpdate.Count, VisualElemRepository.Strings.Visualizations_Unit);

                        UpdateVisualizations(collector.VisualObjectsToUpdate, visusToUpdateSpecifically, lstUpdates, _newProfile.ProfileInfo.UpdateInformation
                            , progress);

                        // Only visualization managers from CheckObjectsToUpdate reach this list,
                        // via the collector's IsToUpdateSpecifically test.
                        UpdateOtherObjects(collector.OtherObjectsToUpdate, objectsToUpdateSpecifically);
                    }
                    catch
                    {
                        collector.UndoChanges();
                        // UndoChanges returns every held object unsaved. Rethrowing still runs the
                        // outer finally, which ends the compound action and finishes the progress.
                        throw;
                    }
                    // Saving returns all held library managers, visualizations and other objects.
                    // The language model work below therefore only reads objects again.
                    collector.SaveAll();

                    // Example: 10 collected visualizations, 4 of them updated, and 3 visualization
                    // managers give 10 - 4 + 3 = 9 steps. This matches the objects
                    // UpdateVisualizationLanguageModel does not skip, provided the 4 updated ones
                    // are among the 10.
                    int stepsInUpdatingVisusStep = collector.AllVisualObjects.Count - collector.VisualObjectsToUpdate.Count + collector.AdditionalObjectsToPutLanguageModel.Count;
                    progress.NextTask(VisualElemRepository.Strings.UpdatingLanguageModel
                        , stepsInUpdatingVisusStep, VisualElemRepository.Strings.Visualizations_Unit);

                    // Passes every collected visualization and visualization manager, and lets
                    // IsObjectToUpdateLanguageModel skip the visualizations UpdateVisualizations
                    // already handled in the primary project.
                    UpdateVisualizationLanguageModel(nPrimaryProjectHandle, collector.AllVisualObjects.Concat(collector.AdditionalObjectsToPutLanguageModel), collector.VisualObjectsToUpdate, progress);

                    // Runs last and only posts a warning. It lists loaded library projects whose
                    // visualizations were not updated here and still carry another compatibility
                    // id than the new profile.
                    CheckAndReportLibrariesToUpdateManually(collector.AllVisualObjects, collector.VisualObjectsToUpdate, lstUpdates, _newProfile.ProfileInfo.UpdateInformation, nPrimaryProjectHandle);
                }
                finally
                {
                    undoMgr.EndCompoundAction();
                    progress.Finish();
                }
            }
        }

        /// <summary>
        /// For each held object, finds its task by comparing project handle and object guid rather
        /// than by dictionary lookup, so a different stub instance for the same object still
        /// matches. At most one matching entry is handled per object because of the breaks.
        /// </summary>
        private void UpdateOtherObjects(ICollection<IObject> objects, Dictionary<IMetaObjectStub, ObjectUpdateTask> dictSpecificOtherObjectUpdates)
        {
            foreach (IObject updatableObject in objects)
            {
                foreach (var kvp in dictSpecificOtherObjectUpdates)
                {
                    if (updatableObject.MetaObject.ProjectHandle == kvp.Key.ProjectHandle
                        && updatableObject.MetaObject.ObjectGuid == kvp.Key.ObjectGuid)
                    {
                        // Only the two visualization manager style tasks are acted on. Any other
                        // task value leaves the object unchanged.
                        if (kvp.Value != ObjectUpdateTask.VisuMgr_AssignDefaultStyle && kvp.Value != ObjectUpdateTask.VisuMgr_RemoveDefaultStyle)
                        {
                            break; // nothing to update for this object
                        }

                        IVisualManagerObject visuMgrObj = updatableObject as IVisualManagerObject;
                        Debug.Assert(visuMgrObj != null, "vmo != null");
                        IVisualManagerViewSettings5 viewSettings = visuMgrObj.ViewSettings as IVisualManagerViewSettings5;
                        Debug.Assert(viewSettings != null, "viewSettings != null");

                        // Assigning writes the device-dependent default style name for this
                        // object. Removing writes null, which is the state CheckObjectsToUpdate
                        // reads as "no style set".
                        string stDefaultStyle = kvp.Value == ObjectUpdateTask.VisuMgr_AssignDefaultStyle
                            ? APEnvironment.StyleUtilities.GetDefaultStyleDisplayNameDeviceDependent(updatableObject.MetaObject) : null;
                        viewSettings.VisualizationStyle = stDefaultStyle;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Scans every object of the primary project for visualization managers whose view settings
        /// support IVisualManagerViewSettings5, and decides from the main library versions of both
        /// profiles whether the default style must be added or removed. It throws
        /// InvalidOperationException when no project is open.
        /// </summary>
        private Dictionary<IMetaObjectStub, ObjectUpdateTask> CheckObjectsToUpdate()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            Dictionary<IMetaObjectStub, ObjectUpdateTask> dicObjectsToUpdate = new Dictionary<IMetaObjectStub, ObjectUpdateTask>();

            int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(nPrimaryProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, gdObject);

                if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    IVisualManagerObject vmo = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    IVisualManagerViewSettings5 viewSettings = vmo.ViewSettings as IVisualManagerViewSettings5;

                    if (viewSettings != null)
                    {
                        Version versionOldProfile = DetermineProfileVersion(_oldProfile);
                        Version versionNewProfile = DetermineProfileVersion(_newProfile);
                        Version versionMin = new Version(3, 4, 4, 0);

                        if (viewSettings.VisualizationStyle == null)
                        {
                            if (versionNewProfile >= versionMin && versionOldProfile < versionMin)
                            {
                                dicObjectsToUpdate.Add(mos, ObjectUpdateTask.VisuMgr_AssignDefaultStyle);
                            }
                        }
                        else
                        {
                            // A style that differs from the default display name is kept on a
                            // downgrade; only the default name, compared without the
                            // device-dependent variant, is removed.
                            if (versionNewProfile < versionMin && versionOldProfile >= versionMin
                                && viewSettings.VisualizationStyle == APEnvironment.StyleUtilities.GetDefaultStyleDisplayName())
                            {
                                dicObjectsToUpdate.Add(mos, ObjectUpdateTask.VisuMgr_RemoveDefaultStyle);
                            }
                        }
                    }
                }
            }

            return dicObjectsToUpdate;
        }

        /// <summary>
        /// Returns 0.0 for a null profile or when Utilities.GetMainLibrary finds no main library
        /// among the profile's libraries. Such a profile therefore compares as older than any
        /// threshold above 0.0.
        /// </summary>
        Version DetermineProfileVersion(VisualizationProfile profile)
        {
            if (profile == null)
                return new Version(0, 0);

            IVisualizationLibrary library = VisualElemRepository.Utilities.GetMainLibrary(profile.ProfileInfo.Libraries._Libraries);
            if (library != null)
            {
                return library.Version;
            }

            return new Version(0, 0);
        }

        /// <summary>
        /// Check and report to the user whether the user has to update some libraries manually.
        /// </summary>
        private void CheckAndReportLibrariesToUpdateManually(ICollection<IMetaObjectStub> allVisus, ICollection<IVisualObject> updatedVisus
            , List<ProfileChangingTasks.ProfileUpdateInformation> lstUpdates, ProfileSwitchUpdateInformation newUpdateInfo, int nPrimaryProjectHandle)
        {
            // Walks all collected visualizations and records each loaded project other than the
            // primary one at most once. A project is recorded when it holds a visualization this
            // run did not update and whose compatibility id differs from the one the new profile
            // calculates.
            Debug.Assert(allVisus != null);
            Debug.Assert(updatedVisus != null);
            Debug.Assert(lstUpdates != null);
            Debug.Assert(newUpdateInfo != null);

            // The same id UpdateVisualizations stamps into each updated IVisualObject2.
            // Visualizations updated in this run therefore always carry it.
            long lCompatibilityId = newUpdateInfo.CalculateId();

            // Project-handles which must be considered:
            List<int> projectHandlesOfLibsToUpdateManually = new List<int>();

            // Collect the projects where the updates must be done manually:
            foreach (IMetaObjectStub vo in allVisus)
            {
                // only consider libraries - not compiled libraries
                if ((APEnvironment.Engine.Projects.GetProjectByHandle(vo.ProjectHandle) != null)
                    // don't consider the current project - then our updates are relevant
                    && (vo.ProjectHandle != nPrimaryProjectHandle)
                    && (projectHandlesOfLibsToUpdateManually.Contains(vo.ProjectHandle) == false))
                {
                    // check whether vo is already tested for updates
                    bool bInList = true;
                    // Matches on project handle and object guid. bInList stays true only when no
                    // updated visualization matches, which is the case that goes on to the
                    // compatibility id check.
                    foreach (IVisualObject updatedVo in updatedVisus)
                    {
                        if (updatedVo.MetaObject.ProjectHandle == vo.ProjectHandle
                            && updatedVo.MetaObject.ObjectGuid == vo.ObjectGuid)
                        {
                            bInList = false; // it is in list, no additional update must be done
                            break;
                        }
                    }

                    // not in the list of updated visus?
                    if (bInList)
                    {
                        // Objects that are not IVisualObject2 carry no compatibility id and never
                        // cause a report.
                        IVisualObject2 vo2 = APEnvironment.ObjectMgr.GetObjectToRead(vo.ProjectHandle, vo.ObjectGuid).Object as IVisualObject2;
                        if (vo2 != null && vo2.ProfileCompatibilityId != lCompatibilityId)
                        {
                            // only in such a case we have to update them manually
                            projectHandlesOfLibsToUpdateManually.Add(vo.ProjectHandle);
                        }
                    }
                }
            }

            // Create the necessary message for the manual update task:
            AddLibrariesToUpdateManuallyMessage(projectHandlesOfLibsToUpdateManually);
        }

        /// <summary>
        /// Does nothing for an empty collection. Otherwise it posts one warning header followed by
        /// one plain text line per project, each with a bullet and the project Id, in the order the
        /// handles were collected.
        /// </summary>
        private void AddLibrariesToUpdateManuallyMessage(ICollection<int> projectHandles)
        {
            Debug.Assert(projectHandles != null);

            if (projectHandles.Count > 0)
            {
                List<IMessage> lstMessages = new List<IMessage>();

                lstMessages.Add(new VisualElementRepositoryMessage(VisualElemRepository.Strings.LibrariesNotCompatibleToProfile_Warning
                    , Severity.Warning));

                foreach (int nProjectHandle in projectHandles)
                {
                    // Handles reach here only after GetProjectByHandle returned a project during
                    // collection, which is what the assert relies on.
                    IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                    Debug.Assert(proj != null);

                    lstMessages.Add(new VisualElementRepositoryMessage("  • " + proj.Id
                        , Severity.Text));
                }

                foreach (IMessage msg in lstMessages)
                {
                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                }
            }
        }

        /// <summary>
        /// Filters the given libraries with LibraryUtils.LibraryToInsert and keeps their order. It
        /// returns an empty list when none qualifies, so the callers then insert nothing for that
        /// profile or extension.
        /// </summary>
        private static ICollection<SingleLibraryInformation> GetLibrariesFromNewProfileToAdd(LibrariesInformation libs)
        {
            Debug.Assert(libs != null);

            List<SingleLibraryInformation> rc = new List<SingleLibraryInformation>();
            foreach (SingleLibraryInformation sli in libs._Libraries)
            {
                if (true == LibraryUtils.LibraryToInsert(sli))
                {
                    rc.Add(sli);
                }
            }
            return rc;
        }

        /// <summary>
        /// Does nothing when the engine has no frame. Editors with a negative project handle, or
        /// whose object no longer exists, are left open, and only editors on visualization objects
        /// are closed.
        /// </summary>
        private static void CloseOpenVisuEditors()
        {
            if (APEnvironment.Engine.Frame != null)
            {
                foreach (IEditorView editorView in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    IEditor editor = editorView.Editor;
                    if (editor != null)
                    {
                        if ((editor.ProjectHandle >= 0) && APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid))
                        {
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
                            if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                            {
                                APEnvironment.Engine.Frame.CloseView(editorView);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one update does not affect libraries, because
        /// UpdateVisualizations runs such updates on each visualization it gets. Example: updates
        /// flagged [library, non-library] give true, [library] gives false, and an empty list gives
        /// false.
        /// </summary>
        private bool CheckAllVisusAffected(List<ProfileUpdateInformation> lstUpdates)
        {
            foreach (ProfileUpdateInformation pui in lstUpdates)
            {
                if (false == pui.AffectsLibraries)
                {
                    // If there is at least one update which does NOT affect libraries, we must update ALL visus anyway
                    // Example: Changing from one default library to another one
                    return true;
                }
            }
            // else:
            return false;
        }

        /// <summary>
        /// For visualizations outside the primary project, checks their text ids against the
        /// project's global text list and warns once per failing project. The primary project is
        /// skipped because its visualizations are updated in this run anyway.
        /// </summary>
        private void CheckAndMentionInvalidTextIds(ICollection<IMetaObjectStub> allVisus)
        {
            Debug.Assert(allVisus != null, "allVisus != null");
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

            // Holds only projects already found failing. Each visualization of a project that has
            // not failed yet runs the text list search and text id check again.
            HashSet<int> dictProjectsMissingTextIds = new HashSet<int>();
            // go across all visu objects in all projects
            foreach (IMetaObjectStub vo in allVisus)
            {
                if (vo.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle // don't check projects which will be updated anyway
                    && (false == dictProjectsMissingTextIds.Contains(vo.ProjectHandle)))
                {
                    IMetaObjectStub foundTextList = null;
                    // check whether the project has a text list
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(vo.ProjectHandle))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(vo.ProjectHandle, guid);
                        // The first object that both implements IGlobalTextListObject and contains
                        // the name fragment case-insensitively is taken. A project without one
                        // produces no warning.
                        if (typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType)
                            && mos.Name.ToUpperInvariant().Contains("GLOBALTEXTLIST"))
                        {
                            foundTextList = mos;
                            break;
                        }
                    }

                    // Whether the visu object has text ids will be checked separately
                    if (foundTextList != null)
                    {
                        ITextListObject list = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(foundTextList.ProjectHandle, foundTextList.ObjectGuid).Object;
                        if (false == Utilities.AllTextIdsOkInVisualization(vo, list))
                        {
                            // Ignore VisuDialogs, they will manage this issue by themselves...
                            IProject vo_project = APEnvironment.Engine.Projects.GetProjectByHandle(vo.ProjectHandle);
                            // Library projects whose Id starts with the given prefix, compared
                            // case-insensitively, are never reported even when their text ids fail
                            // the check.
                            if (false == ((vo_project.Library == true) && vo_project.Id.StartsWith("visudialogs", StringComparison.OrdinalIgnoreCase)))
                            {
                                dictProjectsMissingTextIds.Add(vo.ProjectHandle);
                            }
                        }
                    }
                    // else: no text list => no texts => no messages
                }
            }

            foreach (int nProjWithMissingTextIds in dictProjectsMissingTextIds)
            {
                // One warning per failing project, attached to the project handle with an empty
                // object guid, since no single object is named.
                IMessage msg = new VisualElementRepositoryMessage(VisualElemRepository.Strings.LibraryTextIdsNotUpToDate
                    , Severity.Warning, nProjWithMissingTextIds, Guid.Empty);

                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }
        }

        private void CheckVisuElements(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile, int nPrimaryProjectHandle)
        {
            // Both profiles are needed to compare library versions. An extension switch, where the
            // old profile is null, therefore runs neither check.
            if (oldProfile == null || newProfile == null)
            {
                return;
            }

            DoCheckBarAndMeterElems(allVisus, oldProfile, newProfile);
            DoCheckHotkeysWithMouseAction(allVisus, oldProfile, newProfile);
        }

        private void DoCheckHotkeysWithMouseAction(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            bool bFoundVisuElemsOld = false;
            bool bFoundVisuElemsNew = false;
            Version versionOld = null;
            Version versionNew = null;
            Version versionMin = new Version(3, 5, 5, 0);

            foreach (SingleLibraryInformation sli in oldProfile.ProfileInfo.Libraries._Libraries)
            {
                if (sli.Title.Equals("VisuElems"))
                {
                    bFoundVisuElemsOld = true;
                    versionOld = sli.Version;
                    break;
                }
            }
            foreach (SingleLibraryInformation sli in newProfile.ProfileInfo.Libraries._Libraries)
            {
                if (sli.Title.Equals("VisuElems"))
                {
                    bFoundVisuElemsNew = true;
                    versionNew = sli.Version;
                    break;
                }
            }

            // Shared by reference with every CheckElemAndHotkeyRights call of this run. The
            // general information message is therefore posted at most once, before the first
            // element-level warning.
            bool bAddGeneralWarning = true;
            // The found flags short-circuit the chain, so null versions are never compared when a
            // profile lacks the library.
            if (bFoundVisuElemsOld && bFoundVisuElemsNew && versionOld < versionMin && versionNew >= versionMin)
            {
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject4 vo = null;

                    if (typeof(IVisualObject4).IsAssignableFrom(mos.ObjectType))
                    {
                        vo = ((IVisualObject4)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object);
                    }

                    if (vo != null) // visu neu
                    {
                        // Visualizations without configured hotkeys are skipped without looking at
                        // their elements.
                        if (vo.Hotkeys.ConfiguredHotkeys.Count != 0)
                        {
                            IVisualElemList vel = vo.VisualElemList;
                            if (vel != null)
                            {
                                foreach (IVisualElem ve in vel)
                                {
                                    IVisualElem14 ve14 = (IVisualElem14)ve;
                                    if (ve14 != null)
                                    {
                                        // Only hotkeys the shared utility associates with this
                                        // element id are compared. An element with none is
                                        // skipped.
                                        List<IHotkeyInput> rcHkInList = GetHotkeysByElement(vo.Hotkeys, ve14.ElementId);
                                        if (rcHkInList.Count > 0)
                                        {
                                            ArrayList rightsElem = ve14.UserMgmtAccesRights;
                                            foreach (IHotkeyInput2 hkInput2 in rcHkInList)
                                            {
                                                if (hkInput2 != null)
                                                {
                                                    List<IVisuAccessRightHotkeyInfo> rightsHotkey = hkInput2.AccessRights;
                                                    // Entries that are not IHotkeyInput2 are skipped by
                                                    // the null test after the foreach cast.
                                                    CheckElemAndHotkeyRights(rightsElem, rightsHotkey, mos.ProjectHandle, mos.ObjectGuid, ve14.ElementId, ve.ElementName, ref bAddGeneralWarning);
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the element's access rights with those of one hotkey bound to it and posts at
        /// most one warning for the element, positioned at its element number. Four cases are told
        /// apart: neither has rights (no message), only the hotkey has rights, only the element has
        /// rights, or both have them.
        /// </summary>
        private void CheckElemAndHotkeyRights(ArrayList rights, List<IVisuAccessRightHotkeyInfo> hkrights, int ProjectHandle, Guid ObjectGuid, int elemId, string elemName, ref bool bAddGeneralWarning)
        {
            bool bSetMessage = false;
            string stMessage = string.Empty;

            if (rights.Count == 0 && (hkrights == null || hkrights.Count == 0))
            {
                return;
            }

            // Only the hotkey restricts access. The message lists the hotkey's operable groups
            // joined by ", "; example: operable groups A and C and a non-operable group B give "A,
            // C".
            if (hkrights != null && hkrights.Count > 0 && rights.Count == 0)
            {
                bSetMessage = true;
                string stLimitGroup = string.Empty;
                bool bFirst = true;
                foreach (IVisuAccessRightHotkeyInfo hk in hkrights)
                {
                    if (hk.IsOperable)
                    {
                        if (!bFirst)
                            stLimitGroup += ", ";

                        stLimitGroup += hk.GroupName;
                        bFirst = false;
                    }
                }
                stMessage = string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                stMessage += string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyLimitAccess, stLimitGroup);
            }

            // Only the element restricts access. The hotkey has none, so the message states the
            // element is fully operable through it.
            if (rights.Count > 0 && (hkrights == null || hkrights.Count == 0))
            {
                bSetMessage = true;
                stMessage = string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                stMessage += VisualElemRepository.Strings.CheckVisualElements_HotkeyFullOperable;
            }

            if (rights.Count > 0 && hkrights != null && hkrights.Count > 0)
            {
                // Rights are compared by position, so both lists must have the same length and the
                // same group order. A different count goes straight to the generic
                // differing-rights message.
                if (rights.Count == hkrights.Count)
                {
                    int iCount = 0;
                    string stOperableGroup = string.Empty;
                    bool bFirstOperable = true;
                    // Each element entry is cast to IVisuAccessRightInfo. A null entry is skipped,
                    // but iCount still advances so the positions stay aligned.
                    foreach (IVisuAccessRightInfo ari in rights)
                    {
                        if (ari != null)
                        {
                            if (ari.GroupName == hkrights[iCount].GroupName)
                            {
                                // Example: element group A operable and the hotkey's A not
                                // operable counts as a mismatch, and so does element group B not
                                // operable while the hotkey's B is operable. Both group names are
                                // collected.
                                if ((ari.AccessRight == VisuAccessRightType.Operable && hkrights[iCount].IsOperable == false) ||
                                    (ari.AccessRight != VisuAccessRightType.Operable && hkrights[iCount].IsOperable == true))
                                {
                                    if (!bFirstOperable)
                                        stOperableGroup += ", ";

                                    stOperableGroup += hkrights[iCount].GroupName;
                                    bFirstOperable = false;
                                    bSetMessage = true;
                                }
                            }
                            else
                            {
                                // A differing group name at the same position means the order or
                                // the groups themselves differ. Comparing further positions would
                                // pair unrelated groups, so the loop stops.
                                bSetMessage = true;
                                stMessage = string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                                stMessage += VisualElemRepository.Strings.CheckVisualElements_HotkeyRightsDiff;
                                break;
                            }
                        }
                        iCount++;
                    }
                    // When at least one operability mismatch was collected, the message is rebuilt
                    // to include the list of groups. A group name mismatch with no collected group
                    // keeps the message from the branch above.
                    if (bSetMessage && !bFirstOperable)
                    {
                        stMessage = string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                        stMessage += VisualElemRepository.Strings.CheckVisualElements_HotkeyRightsDiff;
                        stMessage += string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyOperable, stOperableGroup);
                    }
                }
                else
                {
                    bSetMessage = true;
                    stMessage = string.Format(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                    stMessage += VisualElemRepository.Strings.CheckVisualElements_HotkeyRightsDiff;
                }
            }

            if (bSetMessage)
            {
                if (bAddGeneralWarning)
                {
                    bAddGeneralWarning = false;
                    IMessage msg0 = new VisualElementRepositoryMessage(VisualElemRepository.Strings.CheckVisualElements_HotkeyUpdateGeneral,
                        Severity.Information, ProjectHandle, ObjectGuid);

                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg0);
                }

                IVisualSourcePosition2 visuSourcePos = APEnvironment.CreateVisualSourcePosition();
                // The element id is narrowed to short for the source position. The warning then
                // points at this element inside the visualization.
                visuSourcePos.SetElementNumber((short)elemId);
                IMessage msg = new VisualElementRepositoryMessage(stMessage,
                    Severity.Warning, ProjectHandle, ObjectGuid, visuSourcePos.Position);

                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }
        }
        /// <summary>
        /// Thin forwarder to the shared utility, always passing true as its third argument.
        /// </summary>
        private List<IHotkeyInput> GetHotkeysByElement(IHotkeysConfiguration config, int iElementId)
        {
            return VisualElemRepository.Utilities.GetHotkeysForElement(config, iElementId, true);
        }

        /// <summary>
        /// Looks up the library titled "VisuElemMeter" in both profiles and acts on a switch across
        /// the threshold in either direction. On an upgrade it only warns about bar displays whose
        /// configuration behaves differently. On a downgrade it rewrites bar displays in
        /// non-library projects and warns about meter-like elements with their own background
        /// image.
        /// </summary>
        private void DoCheckBarAndMeterElems(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            bool bFoundVisuElemsMeterOld = false;
            bool bFoundVisuElemsMeterNew = false;
            Version versionOld = null;
            Version versionNew = null;
            Version versionMin = new Version(3, 5, 3, 0);

            foreach (SingleLibraryInformation sli in oldProfile.ProfileInfo.Libraries._Libraries)
            {
                if (sli.Title.Equals("VisuElemMeter"))
                {
                    bFoundVisuElemsMeterOld = true;
                    versionOld = sli.Version;
                    break;
                }
            }
            foreach (SingleLibraryInformation sli in newProfile.ProfileInfo.Libraries._Libraries)
            {
                if (sli.Title.Equals("VisuElemMeter"))
                {
                    bFoundVisuElemsMeterNew = true;
                    versionNew = sli.Version;
                    break;
                }
            }

            // Update necessary in older visus
            if (bFoundVisuElemsMeterOld && bFoundVisuElemsMeterNew && versionOld < versionMin && versionNew >= versionMin)
            {
                Debug.Assert(allVisus != null, "allVisus != null");
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject vo = null;

                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // Read access only: the upgrade branch never changes or saves a
                        // visualization.
                        vo = ((IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object);
                    }

                    if (vo != null) // visu alt
                    {
                        foreach (IVisualElem ve in vo.VisualElemList)
                        {
                            // "BarDisplayImage" also matches the meter check in the downgrade
                            // branch, so such an element can trigger both kinds of handling there.
                            if (ve.ElementName.Equals("Bar Display") || ve.ElementName.Equals("BarDisplayImage"))
                            {
                                bool bUseColorAreas0 = true;
                                bool bHasColorAreas = false;

                                foreach (ITypeNode tn in ve.DescriptionTree.TypeNodes)
                                {
                                    if (tn.Name.Equals("m_Colors")) // bar display color values
                                    {
                                        for (int child = 0; child < tn.ChildCount; child++)
                                        {
                                            ITypeNode tnChild = tn.GetChild(child);
                                            if (tnChild.Name.Equals("bUseColorAreas")) // only first one
                                            {
                                                IBasicTypeNode tnBasicChild = tnChild as IBasicTypeNode;
                                                if (tnBasicChild != null)
                                                {
                                                    // Any bUseColorAreas child with value false clears
                                                    // the flag. Example: with a false value and a color
                                                    // area count of 2 the visualization gets the
                                                    // warning; with a true value it does not.
                                                    if ((bool)tnBasicChild.Value == false)
                                                        bUseColorAreas0 = false;
                                                }
                                            }
                                            else if (tnChild.Name.Equals("ColorAreas"))
                                            {
                                                // The child at index 1 of ColorAreas is read as the
                                                // area count. Only a value above zero counts as
                                                // defined color areas.
                                                ITypeNode size = tnChild.GetChild(1);
                                                if (size != null)
                                                {
                                                    IBasicTypeNode s = size as IBasicTypeNode;
                                                    if (s != null && Convert.ToInt32(s.Value) > 0)
                                                        bHasColorAreas = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                // condition for corrected behaviour for bar update
                                if (bUseColorAreas0 == false && bHasColorAreas)
                                {
                                    // Posted once per matching bar display, so a visualization
                                    // with several such elements gets several identical warnings.
                                    IMessage msg = new VisualElementRepositoryMessage(VisualElemRepository.Strings.CheckVisuElements_BarMessage,
                                    Severity.Warning, mos.ProjectHandle, mos.ObjectGuid);
                                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                                }
                            }
                        }
                    }
                }
            }

            // Update necessary if projecttype was AT > V4
            if (bFoundVisuElemsMeterOld && bFoundVisuElemsMeterNew && versionOld >= versionMin && versionNew < versionMin)
            {
                Debug.Assert(allVisus != null, "allVisus != null");
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject vo = null;
                    IMetaObject mo = null;

                    bool bMoreImposedAtSameLevel = false;
                    bool bSaveVisu = false;
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // Skipped are library projects and handles without a loaded project. The
                        // object is not opened for them, and mo stays null.
                        IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
                        if (proj == null || proj.Library == true)
                        {
                            // only at-projects, no libraries
                            continue;
                        }

                        // Opened for modification so the bUseColorAreas change can be saved. Each
                        // object opened here is handed back below, saved or not.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        vo = ((IVisualObject)mo.Object);
                    }

                    if (vo != null) // visu alt last done in at-projects
                    {
                        foreach (IVisualElem ve in vo.VisualElemList)
                        {
                            if (ve.ElementName.Equals("Bar Display") || ve.ElementName.Equals("BarDisplayImage"))
                            {
                                // The flag is reset per bar display; bSaveVisu keeps whether any
                                // bar display of the visualization was changed.
                                bMoreImposedAtSameLevel = false;
                                // Index of a bUseColorAreas child seen before ColorAreas; -1 when
                                // ColorAreas came first. In that case the children are searched
                                // again below.
                                int ig = -1;

                                foreach (ITypeNode tn in ve.DescriptionTree.TypeNodes)
                                {
                                    if (tn.Name.Equals("m_Colors")) // bar display color values
                                    {
                                        for (int child = 0; child < tn.ChildCount; child++)
                                        {
                                            ITypeNode tnChild = tn.GetChild(child);
                                            if (tnChild.Name.Equals("ColorAreas"))
                                            {
                                                // Values must be changed if colorareas arrays is defined
                                                ITypeNode tnGetMaxNumber = tnChild.GetChild(1);
                                                // A missing size child or a non-positive count ends
                                                // the search without setting the flag, so this bar
                                                // display is left as it is.
                                                if (tnGetMaxNumber == null)
                                                    break;

                                                IBasicTypeNode basicDim = tnGetMaxNumber as IBasicTypeNode;
                                                if (basicDim == null || Convert.ToInt32(basicDim.Value) <= 0)    // no colorareas
                                                    break;

                                                bMoreImposedAtSameLevel = true;
                                                break;
                                            }
                                            else if (tnChild.Name.Equals("bUseColorAreas"))
                                            {
                                                ig = child; // to find bUseColorAreas faster
                                            }
                                        }

                                        // in the case colorareas was defined, bool for behaviour must set true
                                        if (bMoreImposedAtSameLevel)
                                        {
                                            bSaveVisu = true;
                                            // Uses the remembered index when there is one.
                                            // Otherwise it scans the children again because
                                            // bUseColorAreas appeared after ColorAreas.
                                            if (ig != -1)  // loop already extra, other entry in profile shall be 1!!
                                            {
                                                ITypeNode tnChildFind = tn.GetChild(ig);
                                                if (tnChildFind.Name.Equals("bUseColorAreas"))
                                                {
                                                    IBasicTypeNode tnChildFindBasic = tnChildFind as IBasicTypeNode;
                                                    if (tnChildFindBasic != null)
                                                        tnChildFindBasic.Value = true; // OldBehaviour for TestPorfileSwitchUpdater
                                                }
                                            }
                                            else
                                            {
                                                for (int child = 0; child < tn.ChildCount; child++)
                                                {
                                                    ITypeNode tnChild = tn.GetChild(child);
                                                    if (tnChild.Name.Equals("bUseColorAreas"))
                                                    {
                                                        IBasicTypeNode tnBasicChild = tnChild as IBasicTypeNode;
                                                        if (tnBasicChild == null)
                                                            break;

                                                        tnBasicChild.Value = true; // OldBehaviour for TestPorfileSwitchUpdater
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (ve.ElementName.Equals("Meter180") || ve.ElementName.Equals("Meter90") || ve.ElementName.Equals("Meter360")
                                || ve.ElementName.Equals("BarDisplayImage") || ve.ElementName.Equals("Potentiometer360"))
                            {
                                // The background image check applies to these element names only,
                                // and only after m_Background has been found among the type nodes.
                                bool bCheckBackgroundImage = false;
                                foreach (ITypeNode tn in ve.DescriptionTree.TypeNodes)
                                {
                                    if (tn.Name.Equals("m_Background"))
                                    {
                                        // Set as soon as m_Background exists. An
                                        // m_BackgroundOwnImage child with exactly two children
                                        // then decides: a first child value equal to "<default>"
                                        // clears it, anything else keeps it.
                                        bCheckBackgroundImage = true; // should be built in, deactivate if there is no entry
                                        for (int child = 0; child < tn.ChildCount; child++)
                                        {
                                            ITypeNode tnChild = tn.GetChild(child);
                                            if (tnChild.Name.Equals("m_BackgroundOwnImage"))
                                            {
                                                // Values must be changed if own image set, but only default image should be removed
                                                if (tnChild.ChildCount == 2)
                                                {
                                                    bCheckBackgroundImage = false;
                                                    // Example: first child value "<default>" means only
                                                    // the default image is set, so no warning is posted.
                                                    // Another value means an own image is set, and the
                                                    // warning follows.
                                                    if (((IBasicTypeNode)tnChild.GetChild(0)).Value.Equals("<default>"))
                                                    {
                                                        break;
                                                    }

                                                    bCheckBackgroundImage = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // in the case background image was defined, message shall appear
                                if (bCheckBackgroundImage)
                                {
                                    // Posted once per matching element, attached to the
                                    // visualization rather than to the element.
                                    IMessage msg = new VisualElementRepositoryMessage(VisualElemRepository.Strings.CheckVisuElements_Meter,
                                    Severity.Warning, mos.ProjectHandle, mos.ObjectGuid);
                                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                                }
                            }
                        }
                    }
                    // Every visualization stub reaches here, also those never opened, where mo is
                    // null; a visualization opened here is saved only if bSaveVisu
                    // is true, otherwise it is returned unsaved.
                    APEnvironment.ObjectMgr.SetObject(mo, bSaveVisu, null);
                }
            }
        }

        /// <summary>
        /// Runs the one-time updaters in three phases, and each updater relies on this order:
        /// SetProfiles and StartCheckForUpdate on all of them, then IsToUpdate for every
        /// visualization of the primary project, then EndCheckForUpdate on all. It throws
        /// InvalidOperationException when no project is open.
        /// </summary>
        private Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> CheckVisusToUpdateSpecifically()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // prepare the updaters
            Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dicVisusToUpdateSpecifically = new Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>>();

            foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
            {
                updater.SetProfiles(_oldProfile, _newProfile);
                updater.StartCheckForUpdate(nPrimaryProjectHandle);
            }

            foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(nPrimaryProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, gdObject);

                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    // Every visualization of the primary project is read here, whether or not any
                    // updater wants it. Only those with at least one interested updater become
                    // keys.
                    IVisualObject vo = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(nPrimaryProjectHandle, gdObject).Object;

                    foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
                    {
                        if (updater.IsToUpdate(vo))
                        {
                            List<IOneTimeProfileSwitchUpdater> lstUpdaters;
                            if (false == dicVisusToUpdateSpecifically.TryGetValue(mos, out lstUpdaters))
                            {
                                lstUpdaters = new List<IOneTimeProfileSwitchUpdater>();
                                dicVisusToUpdateSpecifically.Add(mos, lstUpdaters);
                            }

                            // An updater is added to a visualization's list at most once, because
                            // each updater is asked once per visualization.
                            lstUpdaters.Add(updater);

                            // sort the updaters by their ordinals
                            lstUpdaters.Sort((IOneTimeProfileSwitchUpdater lhs, IOneTimeProfileSwitchUpdater rhs) =>
                            {
                                // Sorts the list in ascending ordinal after each insertion, so
                                // DoSpecificVisuUpdates applies them in ordinal order. Example:
                                // updaters with ordinals 5 and then 2 end up as [2, 5].
                                return lhs.Ordinal - rhs.Ordinal;
                            });
                        }
                    }
                }
            }

            foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
            {
                updater.EndCheckForUpdate();
            }

            return dicVisusToUpdateSpecifically;
        }

        /// <summary>
        /// Both groups are affected when there is no old profile, when the old one is a
        /// compatibility profile, or when any update touches libraries. Otherwise equal library
        /// sets affect neither group. Example: differing libraries with no device placeholders on
        /// either side affect the pool only; placeholders on either side also affect applications.
        /// </summary>
        private void CheckLibrariesAffected(List<ProfileUpdateInformation> lstUpdates, out bool bPoolLibsAffected, out bool bAppLibsAffected)
        {
            System.Diagnostics.Debug.Assert(_newProfile != null);

            bPoolLibsAffected = false;
            bAppLibsAffected = false;

            if ((_oldProfile == null)
                || (_oldProfile.CompatibilityProfile == true)
                || (ContainsLibraryUpdates(lstUpdates) == true))
            {
                bPoolLibsAffected = true;
                bAppLibsAffected = true;
            }
            else
            {
                if (_oldProfile.ProfileInfo.Libraries.IsEqual(_newProfile.ProfileInfo.Libraries) == true)
                {
                    return;
                }

               bPoolLibsAffected = true;

                bAppLibsAffected = _oldProfile.ProfileInfo.DevicePlaceholdersUsed
                    || _newProfile.ProfileInfo.DevicePlaceholdersUsed;
            }
        }

        /// <summary>
        /// True as soon as one update touches libraries. An empty list gives false.
        /// </summary>
        private bool ContainsLibraryUpdates(List<ProfileUpdateInformation> lstUpdates)
        {
            foreach (ProfileUpdateInformation info in lstUpdates)
            {
                if (info.AffectsLibraries == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the language model of each candidate that IsObjectToUpdateLanguageModel keeps,
        /// in a set order: remove the old model, read the object, refresh description trees for
        /// visualizations, then put the new model. Candidates whose project is not loaded are
        /// skipped after their progress step.
        /// </summary>
        private static void UpdateVisualizationLanguageModel(int nProjectHandle, IEnumerable<IMetaObjectStub> objsToUpdateLanguageModel, ICollection<IVisualObject> alreadyTouchedVisus, IProgressCallback progress)
        {
            foreach (IMetaObjectStub mos in objsToUpdateLanguageModel)
            {
                if (IsObjectToUpdateLanguageModel(nProjectHandle, mos, alreadyTouchedVisus))
                {
                    progress.TaskProgress(mos.Name);

                    if (APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle) != null)
                    {
                        try
                        {
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mos.ProjectHandle, mos.ObjectGuid);

                            // The cast assumes each candidate provides a language model. A failing
                            // cast, like any other exception here, becomes an error message for
                            // that object, and the loop goes on with the next one.
                            ILanguageModelProvider lmProvider = (ILanguageModelProvider)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

                            // Take account for #13186, be aware of that case:
                            // Calling 'PutLanguageModel' directly afterwards 'RemoveLanguageModelOfObject' might result in a
                            // no longer existing transient list item which then is a real problem if undo must be carried out.
                            IVisualObject visuObj = lmProvider as IVisualObject;
                            if (visuObj != null)
                            {
                                UpdateDescriptionTreesInMemory(visuObj);
                            }

                            APEnvironment.LanguageModelMgr.PutLanguageModel(lmProvider, false);
                        }
                        catch (Exception ex)
                        {
                            // Errors do not abort the profile switch. The loop continues, and each
                            // failing object gets its own error message naming the exception text.
                            IMessage msg = new VisualElementRepositoryMessage(string.Format(VisualElemRepository.Strings.ProblemDuringPutLanguageModel, ex.Message),
                                Severity.Error, mos.ProjectHandle, mos.ObjectGuid);
                            APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh wrapper over the visualization's element list and calls Update with the
        /// language model flag on every element it yields. UpdateVisualizations runs the same steps
        /// inline.
        /// </summary>
        private static void UpdateDescriptionTreesInMemory(IVisualObject vo)
        {
            Debug.Assert(vo != null);

            IFlatVisualElementList fvel = APEnvironment.CreateFlatVisualElementWrapper();
            fvel.Initialize(vo.VisualElemList);
            foreach (IVisualElem visuElem in fvel)
            {
                visuElem.Update(VisualUpdateFlags.LanguageModel);
            }
        }

        /// <summary>
        /// Objects of other projects are always rebuilt. Objects of the given project are rebuilt
        /// unless they appear, by handle and guid, among the visualizations UpdateVisualizations
        /// already handled. Visualization managers are never in that list, so they are always
        /// rebuilt.
        /// </summary>
        private static bool IsObjectToUpdateLanguageModel(int nProjectHandle, IMetaObjectStub mos, ICollection<IVisualObject> alreadyTouchedVisus)
        {
            Debug.Assert(mos != null);
            Debug.Assert(alreadyTouchedVisus != null);

            if (mos.ProjectHandle != nProjectHandle)
            {
                return true;
            }

            foreach (IVisualObject vo in alreadyTouchedVisus)
            {
                if (vo.MetaObject.ProjectHandle == mos.ProjectHandle && vo.MetaObject.ObjectGuid == mos.ObjectGuid)
                {
                    // Already done during the update process, so no route to the language model update...
                    return false;
                }
            }

            return true;
        }

        private static List<ProfileUpdateInformation> CollectNecessaryUpdates(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            Debug.Assert(newProfile != null);

            List<ProfileUpdateInformation> lstUpdates = new List<ProfileUpdateInformation>();

            Debug.Assert(newProfile.ProfileInfo.UpdateInformation != null);
            // Updates to newer libraries
            foreach (ProfileSwitchChangeDescriptionBase updateInfo in newProfile.ProfileInfo.UpdateInformation.NecessaryUpdates)
            {
                Version versionLibInNewer = FindLibraryVersion(newProfile.ProfileInfo.Libraries, updateInfo.LibraryTitle, updateInfo.LibraryCompany);
                // The new profile must consist of the library which has to be observed
                Debug.Assert(versionLibInNewer != default(Version));

                Version versionLibInOlder = null;
                // With no old profile, versionLibInOlder stays null. Every change the new
                // profile's library already reaches then counts as necessary.
                if (oldProfile != null)
                {
                    versionLibInOlder = FindLibraryVersion(oldProfile.ProfileInfo.Libraries, updateInfo.LibraryTitle, updateInfo.LibraryCompany);
                }

                if (versionLibInNewer >= updateInfo.ChangeVersion)
                {
                    // A library missing from the old profile counts as older, so its change is
                    // applied. Both versions at or above the change version give no update.
                    if ((null == versionLibInOlder) || (versionLibInOlder < updateInfo.ChangeVersion))
                    {
                        lstUpdates.Add(new ProfileUpdateInformation(newProfile.ProfileInfo.UpdateInformation, updateInfo, true));
                    }
                }
            }

            if (oldProfile != null)
            {
                Debug.Assert(oldProfile.ProfileInfo.UpdateInformation != null);
                if (oldProfile.ProfileInfo.UpdateInformation != null)
                {
                    // Updates to older libraries
                    foreach (ProfileSwitchChangeDescriptionBase updateInfo in oldProfile.ProfileInfo.UpdateInformation.NecessaryUpdates)
                    {
                        Version versionLibInOlder = FindLibraryVersion(oldProfile.ProfileInfo.Libraries, updateInfo.LibraryTitle, updateInfo.LibraryCompany);
                        // The old profile must consist of the library which has to be observed
                        Debug.Assert(versionLibInOlder != default(Version));

                        Version versionLibInNewer = FindLibraryVersion(newProfile.ProfileInfo.Libraries, updateInfo.LibraryTitle, updateInfo.LibraryCompany);
                        if (versionLibInOlder >= updateInfo.ChangeVersion)
                        {
                            if ((null == versionLibInNewer) || (versionLibInNewer < updateInfo.ChangeVersion))
                            {
                                lstUpdates.Add(new ProfileUpdateInformation(oldProfile.ProfileInfo.UpdateInformation, updateInfo, false));
                            }
                        }
                    }
                }
            }

            return lstUpdates;
        }

        /// <summary>
        /// Returns the version of the first library whose company and title match
        /// case-insensitively, or null when none matches. A null result counts as "older" in
        /// CollectNecessaryUpdates.
        /// </summary>
        private static Version FindLibraryVersion(LibrariesInformation libsInfo, string stTitle, string stCompany)
        {
            foreach (SingleLibraryInformation sli in libsInfo._Libraries)
            {
                if (sli.Company.Equals(stCompany, StringComparison.OrdinalIgnoreCase) &&
                    sli.Title.Equals(stTitle, StringComparison.OrdinalIgnoreCase))
                {
                    return sli.Version;
                }
            }

            return null;
        }

        /// <summary>
        /// Per visualization, in this order: report progress, run the updates that do not touch
        /// libraries, run its one-time updaters, stamp the new compatibility id, drop its language
        /// model, and update each element for the language model. The one-time updaters therefore
        /// see the result of the generic updates.
        /// </summary>
        private void UpdateVisualizations(ICollection<IVisualObject> visus, Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificUpdates
            , List<ProfileUpdateInformation> lstUpdates, ProfileSwitchUpdateInformation newUpdateInfo, IProgressCallback progress)
        {
            Debug.Assert(visus != null);
            Debug.Assert(lstUpdates != null);
            Debug.Assert(newUpdateInfo != null);

            foreach (IVisualObject vo in visus)
            {
                // take account for projects of type IntermediateProject
                if (vo.MetaObject != null)
                {
                    Debug.Assert(vo.MetaObject.IsToModify);
                }

                if (null != progress)
                {
                    if (null != vo.MetaObject)
                    {
                        progress.TaskProgress(vo.MetaObject.Name);
                    }
                }

                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (false == pui.AffectsLibraries)
                    {
                        pui.Execute(vo);
                    }
                }

                DoSpecificVisuUpdates(vo, dictSpecificUpdates);

                IVisualObject2 vo2 = vo as IVisualObject2;
                if (vo2 != null)
                {
                    // The id is what CheckAndReportLibrariesToUpdateManually compares against
                    // later. An IVisualObject2 updated here is therefore never reported as needing
                    // a manual update.
                    vo2.ProfileCompatibilityId = newUpdateInfo.CalculateId();
                }

                if (vo.MetaObject != null)
                {
                    // Only the old model is removed here. These visualizations are excluded from
                    // the later language model pass in Execute, because
                    // IsObjectToUpdateLanguageModel finds them in the updated list.
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
                }

                IFlatVisualElementList fvel = APEnvironment.CreateFlatVisualElementWrapper();
                fvel.Initialize(vo.VisualElemList);
                foreach (IVisualElem visuElem in fvel)
                {
                    visuElem.Update(VisualUpdateFlags.LanguageModel);
                }
            }
        }

        /// <summary>
        /// Looks up the visualization's updater list by comparing guid and project handle against
        /// each key. Any stub instance for the same object therefore matches, and a visualization
        /// without a MetaObject gets no updaters.
        /// </summary>
        private void DoSpecificVisuUpdates(IVisualObject visualObject, Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificUpdates)
        {
            Debug.Assert(visualObject != null, "visualObject != null");
            Debug.Assert(dictSpecificUpdates != null, "dictSpecificUpdates");

            if (visualObject.MetaObject != null)
            {
                foreach (KeyValuePair<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> kvp in dictSpecificUpdates)
                {
                    if (kvp.Key.ObjectGuid == visualObject.MetaObject.ObjectGuid
                        && kvp.Key.ProjectHandle == visualObject.MetaObject.ProjectHandle)
                    {
                        DoSpecificVisuUpdates(visualObject, kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the updaters in list order, which is ascending ordinal after the sort in
        /// CheckVisusToUpdateSpecifically. It throws InvalidOperationException when no project is
        /// open.
        /// </summary>
        private void DoSpecificVisuUpdates(IVisualObject visualObject, List<IOneTimeProfileSwitchUpdater> updates)
        {
            Debug.Assert(visualObject != null, "visualObject != null");
            Debug.Assert(updates != null, "updates");
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            // Don't take care of updating of textids or something like this
            // The proper updates must be done beforehand by the class owing updates of specific visus or visu elements

            foreach (IOneTimeProfileSwitchUpdater update in updates)
            {
                update.Update(visualObject);
            }
        }

        /// <summary>
        /// Handles an extension switch in three steps. First, libraries of the old extensions that
        /// are not in the active profile are removed. Next, insertable libraries of the new
        /// extensions that are not in the active profile are added as placeholders. Finally, every
        /// library-affecting update runs on every library manager.
        /// </summary>
        private static void UpdateLibraryManagers(ICollection<ILibManObject> libmans, VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions
            , List<ProfileUpdateInformation> lstUpdates)
        {
            Debug.Assert(libmans != null);
            Debug.Assert(activeProfile != null);
            Debug.Assert(newExtensions != null);

            // Not to remove libraries contained by the active profile
            ICollection<SingleLibraryInformation> profileLibs = activeProfile.ProfileInfo.Libraries._Libraries;

            // Remove libraries not any longer contained by NEW extensions but in OLD ones:
            if (oldExtensions != null)
            {
                // The elements are cast to VisualizationExtension by the foreach. Only library
                // managers that InterestingLibman accepts for that extension's profile information
                // are searched.
                foreach (VisualizationExtension oldExtension in oldExtensions)
                {
                    foreach (ILibManObject libman in libmans)
                    {
                        if (InterestingLibman(oldExtension.ProfileInfo, libman))
                        {
                            foreach (ILibManItem rootLib in libman.GetAllLibraries(false))
                            {
                                foreach (SingleLibraryInformation sli in oldExtension.ProfileInfo.Libraries._Libraries)
                                {
                                    // Remove them only if they are not contained by the new profile
                                    if (false == profileLibs.Contains(sli) && LibraryUtils.LibraryToInsert(sli))
                                    {
                                        IPlaceholderLibManItem ph = rootLib as IPlaceholderLibManItem;
                                        IManagedLibManItem ml = rootLib as IManagedLibManItem;
                                        // An entry matches by placeholder name for placeholder
                                        // entries or by display name for managed entries, both
                                        // case-insensitively. Every matching root entry is
                                        // removed.
                                        if (((ph != null) && ph.PlaceholderName.Equals(sli.PlaceholderName, StringComparison.OrdinalIgnoreCase))
                                            || ((ml != null) && ml.Name.Equals(sli.DisplayName, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            libman.Remove(rootLib);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Add libraries which are in the NEW extensions and not in the NEW profile and not in the OLD extensions:
            foreach (VisualizationExtension newExtension in newExtensions)
            {
                // Only libraries that LibraryUtils.LibraryToInsert accepts are candidates, so
                // removal and insertion use the same filter.
                ICollection<SingleLibraryInformation> toInsert = GetLibrariesFromNewProfileToAdd(newExtension.ProfileInfo.Libraries);

                foreach (ILibManObject libman in libmans)
                {
                    if (InterestingLibman(newExtension.ProfileInfo, libman))
                    {
                        foreach (SingleLibraryInformation sli in toInsert)
                        {
                            if (false == profileLibs.Contains(sli))
                            {
                                LibraryUtils.AddLibraryAsPlaceholder(libman, sli, false);
                            }
                        }
                    }
                }
            }

            // Library-affecting updates run on all held library managers, not only on those
            // InterestingLibman accepts.
            foreach (ILibManObject libman in libmans)
            {
                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (true == pui.AffectsLibraries)
                    {
                        pui.Execute(libman);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a whole-profile switch. It removes the old profile's insertable libraries from
        /// interesting library managers, inserts the new profile's ones as placeholders, clears
        /// outdated managed entries when bSwitchToCompProfile holds, and then runs every
        /// library-affecting update on every library manager.
        /// </summary>
        private static void UpdateLibraryManagers(ICollection<ILibManObject> libmans, VisualizationProfile oldProfile, ProfileInformation profileInfoOld
            , ProfileInformation profileInfoNew, List<ProfileUpdateInformation> lstUpdates)
        {
            Debug.Assert(libmans != null);
            Debug.Assert(profileInfoNew != null);

            // With no old profile information, nothing is removed. The new libraries are inserted
            // next to whatever the managers already contain.
            if (profileInfoOld != default(ProfileInformation))
            {
                // visu library in libman + hashtable prüfen
                foreach (ILibManObject libman in libmans)
                {
                    if (InterestingLibman(profileInfoOld, libman))
                    {
                        foreach (ILibManItem rootLib in libman.GetAllLibraries(false))
                        {
                            foreach (SingleLibraryInformation sli in profileInfoOld.Libraries._Libraries)
                            {
                                if (true == LibraryUtils.LibraryToInsert(sli))
                                {
                                    IPlaceholderLibManItem phOld = rootLib as IPlaceholderLibManItem;
                                    IManagedLibManItem mlOld = rootLib as IManagedLibManItem;

                                    if (((phOld != null) && phOld.PlaceholderName.Equals(sli.PlaceholderName, StringComparison.OrdinalIgnoreCase))
                                        || ((mlOld != null) && mlOld.Name.Equals(sli.DisplayName, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // old entry removed
                                        libman.Remove(rootLib);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // visu library in libman + hashtable prüfen
            ICollection<SingleLibraryInformation> libsToInsert = GetLibrariesFromNewProfileToAdd(profileInfoNew.Libraries);
            // True with no old profile information, or when the old profile is a LegacyProfile or
            // a compatibility profile. Only then are managed entries with the same title and
            // company inspected.
            bool bSwitchToCompProfile = profileInfoOld == default(ProfileInformation)
                || (oldProfile != null && (oldProfile is LegacyProfile || oldProfile.CompatibilityProfile));
            foreach (ILibManObject libman in libmans)
            {
                if (InterestingLibman(profileInfoNew, libman))
                {
                    // Snapshot taken before any insertion below. Entries added in this loop are
                    // never considered for removal.
                    ILibManItem[] allLibs = libman.GetAllLibraries(false);
                    foreach (SingleLibraryInformation sli in libsToInsert)
                    {
                        bool bLibExistsAlready = LibraryUtils.AddLibraryAsPlaceholder(libman, sli, false);

                        // On additional profile switches (e.g. from "CompatibilityVisu" profile to newer one like "AT5", "AT6", "4.0SP3" et al), 3.3 compatibility 
                        // entries must be treated in a special way as their DisplayName is the same as of conventional placeholder entries.
                        if (bSwitchToCompProfile)
                        {
                            foreach (ILibManItem iLibman in allLibs)
                            {
                                string stTitle, stVersion, stCompany;
                                if (iLibman is IManagedLibManItem
                                    && APEnvironment.LibraryLoader.ParseDisplayName(iLibman.Name, out stTitle, out stVersion, out stCompany))
                                {
                                    // Was a placeholder entry for VisuElems/Company/V3.4.0.0 and will no longer be entered as placeholder, see #15994
                                    if (stTitle.Equals(sli.Title, StringComparison.OrdinalIgnoreCase) && stCompany.Equals(sli.Company, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (true == bLibExistsAlready || stVersion != sli.Version.ToString())
                                        {
                                            libman.Remove(iLibman);
                                            continue;
                                        }
                                    }

                                    // A dialogs entry whose version is below 3.3, or contains "*",
                                    // is replaced by the managed library. This is checked for each
                                    // inserted library, so the same snapshot entry can be handled
                                    // more than once.
                                    if (stTitle == "VisuDialogs" && SafeVersionBelow33(stVersion))
                                    {
                                        // Remove 3.3-style entry library entries
                                        libman.Remove(iLibman);

                                        // Add managed library PELTELOR.ElreVia.VisualObject.VisuDialogs
                                        string stLibraryName = "VisuDialogs, * (System)";
                                        try
                                        {
                                            // Should resolving throw, the fallback name set just
                                            // above is used instead.
                                            stLibraryName = APEnvironment.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.VisualObject.VisuDialogs");
                                        }
                                        catch { }

                                        LibraryUtils.AddManagedLibrary(libman, stLibraryName, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // library which has been changed
            foreach (ILibManObject libman in libmans)
            {
                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (pui.AffectsLibraries == true)
                    {
                        pui.Execute(libman);
                    }
                }
            }
        }

        private static bool SafeVersionBelow33(string stVersion)
        {
            try
            {
                if (stVersion.Contains("*"))
                    return true;

                return new Version(stVersion) < new Version("3.3.0.0");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// With device placeholders, every library manager is of interest. Otherwise only those
        /// without a parent object are, which is the pool level that CreateNecessaryLibraryManagers
        /// represents with an empty parent guid.
        /// </summary>
        private static bool InterestingLibman(ProfileInformation profileInfo, ILibManObject lmo)
        {
            Debug.Assert(profileInfo != default(ProfileInformation));
            Debug.Assert(lmo != null);

            if (true == profileInfo.DevicePlaceholdersUsed)
            {
                return true;
            }

            return lmo.MetaObject.ParentObjectGuid == Guid.Empty;
        }
        #endregion // Public

        #endregion // Methods

        #region Accessors

        #endregion // Accessors

        #region Types

        /// <summary>
        /// Helper for collecting all objects to be changed (things like update necessary; visus maybe not altered on disk, there will be a check for their langauge models)
        /// </summary>
        private class ObjectsToChangeCollector
        {
            #region Fields

            /// <summary>
            /// Handle of the primary project. Library managers, visualizations and other objects
            /// are collected and created in this project only.
            /// </summary>
            private int _iProjectToWorkOn;
            private bool _bPoolLibrariesAffected;
            private bool _bAppLibrariesAffected;
            private bool _bVisusAffected;
            private ICollection<IMetaObjectStub> _lstVisusToUpdateSpecifically;
            private ICollection<IMetaObjectStub> _objectsUpdateSpecifically;

            /// <summary>
            /// Library managers held for modification, including those
            /// CreateNecessaryLibraryManagers adds later. ReturnObjects hands back everything in
            /// this list, the two lists after it and nothing else.
            /// </summary>
            private List<ILibManObject> _lstLibMans = new List<ILibManObject>();
            private List<IVisualObject> _lstVisusToUpdate = new List<IVisualObject>();
            private List<IObject> _lstObjectsToUpdate = new List<IObject>();
            /// <summary>
            /// Stubs only, never held for modification. They cover visualizations of every project
            /// that provides a language model or is a compiled library, and serve the checks and
            /// the language model pass.
            /// </summary>
            private List<IMetaObjectStub> _lstAllVisus = new List<IMetaObjectStub>();
            /// <summary>
            /// Stubs of the primary project's visualization managers. They get a language model
            /// rebuild but are not held or saved by the collector.
            /// </summary>
            private readonly List<IMetaObjectStub> _additionalPutLMObjects = new List<IMetaObjectStub>();

            #endregion // Fields

            #region Construction

            /// <summary>
            /// Initializes a new instance of the ObjectsToChangeCollector class.
            /// </summary>
            /// <param name="nProjectHandle">Project handle where to collect the objects within.</param>
            /// <param name="bPoolLibrariesAffected">true if necessary libraries in the pool are to change; else false.</param>
            /// <param name="bAppLibrariesAffected">true if necessary libraries in applications are to adjust; else false.</param>
            /// <param name="bVisusAffected">true if visu objects are to update; else false.</param>
            /// <param name="lstVisusToUpdateSpecifically">List containing objects which shall be updated using our specific case-dependent updaters.</param>
            /// <param name="otherObjectsToUpdate">List containing other objects to update than visualizations or libraries.</param>
            public ObjectsToChangeCollector(int nProjectHandle, bool bPoolLibrariesAffected, bool bAppLibrariesAffected, bool bVisusAffected
                , ICollection<IMetaObjectStub> lstVisusToUpdateSpecifically, ICollection<IMetaObjectStub> otherObjectsToUpdate)
            {
                Debug.Assert(nProjectHandle >= 0);
                Debug.Assert(lstVisusToUpdateSpecifically != null, "lstVisusToUpdateSpecifically != null");
                Debug.Assert(otherObjectsToUpdate != null, "otherObjectsToUpdate != null");

                _iProjectToWorkOn = nProjectHandle;
                _bPoolLibrariesAffected = bPoolLibrariesAffected;
                _bAppLibrariesAffected = bAppLibrariesAffected;
                _bVisusAffected = bVisusAffected;
                _lstVisusToUpdateSpecifically = lstVisusToUpdateSpecifically;
                _objectsUpdateSpecifically = otherObjectsToUpdate;
            }

            #endregion // Construction

            #region Methods

            #region Public

            /// <summary>
            /// Collect all things to handle later.
            /// </summary>
            public void Collect()
            {
                // Takes the objects for modification first and then gathers the read-only stub
                // lists. If taking objects fails, the stub lists stay empty because the exception
                // leaves Collect.
                CollectModifiableObjects();
                CollectObjectsForLanguageModelUpdate();
            }

            /// <summary>
            /// Create all necessary library managers which do not yet exist.
            /// </summary>
            public void CreateNecessaryLibraryManagers()
            {
                // Parent guids whose library manager must exist: an empty guid stands for the
                // pool, and each application guid stands for an application holding at least one
                // direct visualization child.
                List<Guid> lstAppsWithVisusAndPool = new List<Guid>();
                if (true == _bPoolLibrariesAffected)
                {
                    lstAppsWithVisusAndPool.Add(Guid.Empty);
                }

                if (true == _bAppLibrariesAffected)
                {
                    foreach (Guid gdSub in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, gdSub);

                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) && IsVisuApplication(mos.ProjectHandle, mos.ObjectGuid))
                        {
                            lstAppsWithVisusAndPool.Add(mos.ObjectGuid);
                        }
                    }
                }

                foreach (Guid gdParent in lstAppsWithVisusAndPool)
                {
                    Guid gdLibMan;
                    // Creates the library manager under the given parent when missing and returns
                    // its guid either way.
                    LibraryUtils.AssureLibraryManager(_iProjectToWorkOn, gdParent, out gdLibMan);
                    // Be sure that the objects were not collected already...
                    bool bInList = false;
                    // Library managers already taken in CollectModifiableObjects are not opened a
                    // second time. Comparing guids is enough because all of them are in the same
                    // project.
                    foreach (ILibManObject lm in _lstLibMans)
                    {
                        if (gdLibMan == lm.MetaObject.ObjectGuid)
                        {
                            bInList = true;
                        }
                    }
                    if (false == bInList)
                    {
                        // Newly opened library managers join the held list, so SaveAll or
                        // UndoChanges hands them back along with the rest.
                        _lstLibMans.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToModify(_iProjectToWorkOn, gdLibMan).Object);
                    }
                }
            }

            /// <summary>
            /// Save all changes.
            /// </summary>
            public void SaveAll()
            {
                // Returns every held object with saving. Afterwards the lists keep their entries,
                // but the objects are no longer held.
                ReturnObjects(true);
            }

            /// <summary>
            /// Undo all changes.
            /// </summary>
            public void UndoChanges()
            {
                // Returns every held object without saving, dropping the changes made to them.
                // Execute calls this on failures inside its inner try.
                ReturnObjects(false);
            }

            #endregion // Public

            #endregion // Methods

            #region Accessors

            /// <summary>
            /// All the library managers in the project.
            /// </summary>
            public ICollection<ILibManObject> LibraryManagers
            {
                get
                {
                    return _lstLibMans;
                }
            }

            /// <summary>
            /// The visualizations to update.
            /// </summary>
            public ICollection<IVisualObject> VisualObjectsToUpdate
            {
                get
                {
                    return _lstVisusToUpdate;
                }
            }

            /// <summary>
            /// Other objects to update (not visualizations but things like text lists).
            /// </summary>
            public ICollection<IObject> OtherObjectsToUpdate
            {
                get
                {
                    return _lstObjectsToUpdate;
                }
            }

            /// <summary>
            /// All visualization in the project.
            /// </summary>
            public ICollection<IMetaObjectStub> AllVisualObjects
            {
                get
                {
                    return _lstAllVisus;
                }
            }

            /// <summary>
            /// Some additional objects that possibly have a LM are also added to the list of "normally" alredy modified visu objects.
            /// </summary>
            public ICollection<IMetaObjectStub> AdditionalObjectsToPutLanguageModel
            {
                get
                {
                    return _additionalPutLMObjects;
                }
            }

            #endregion // Accessors

            #region Non-public

            /// <summary>
            /// Visits every loaded project with one of the two attributes, including the primary
            /// one when it has them, and records each visualization stub found there.
            /// </summary>
            private void CollectVisualObjectsForLanguageModelUpdate()
            {
                // at this point collect all objects with language model-providing results in all projects - because the libman (pool) and IVisualObject hints may have changed in all visus,
                // thus their language models might be out-dated!
                // (No, this is not done in the Visu Editor itself, exams with the old 3.3 libraries showed that this is unnecessary.).
                foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                {
                    if (proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel) || proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        // Take IVisualObjects in projects providing Language Models or compiled libraries only
                        foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
                        {
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                            AddMetaObjectStubOfType<IVisualObject>(mos, _lstAllVisus);
                        }
                    }
                }
            }

            // Take account for interface changes, e.g. in this case, the textid's were changed which are then visible in the visued LM if the visu objects reside in the
            // application.
            private void CollectOtherObjectsForLanguageModelUpdate()
            {
                // Add all visu managers in "all-project" which might be affected by text id hint changes.
                foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, guid);
                    if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                    {
                        _additionalPutLMObjects.Add(mos);
                    }
                }
            }

            private void CollectObjectsForLanguageModelUpdate()
            {
                CollectVisualObjectsForLanguageModelUpdate();
                CollectOtherObjectsForLanguageModelUpdate();
            }

            /// <summary>
            /// True when at least one direct sub-object of the application is a visualization.
            /// Deeper descendants are not examined.
            /// </summary>
            private bool IsVisuApplication(int nProjectHandle, Guid gdApp)
            {
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp);
                foreach (Guid gdChild in mosApp.SubObjectGuids)
                {
                    IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChild);
                    if (typeof(IVisualObject).IsAssignableFrom(mosChild.ObjectType))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// A library manager without a parent counts as pool level. One with a parent counts
            /// only if that parent is an application with a direct visualization child.
            /// </summary>
            private bool IsLibManInVisuApplicationOrInPool(IMetaObjectStub mosLibMan)
            {
                if (mosLibMan.ParentObjectGuid == Guid.Empty)
                {
                    // visus and library managers might be in pool - accept them
                    return true;
                }
                else
                {
                    // only library managers in visu applications accepted
                    return IsVisuApplication(mosLibMan.ProjectHandle, mosLibMan.ParentObjectGuid);
                }
            }

            /// <summary>
            /// Sorts each primary-project object into at most one list, because the or-chain stops
            /// at the first branch whose add succeeded. Library managers are tried first, then
            /// visualizations, then specific other objects. Example: a visualization listed
            /// specifically while bVisusAffected is false still lands in the visualization list.
            /// </summary>
            private void CollectModifiableObjects()
            {
                List<IMetaObjectStub> lstModifiableLibMans = new List<IMetaObjectStub>();
                List<IMetaObjectStub> lstModifiableVisus = new List<IMetaObjectStub>();
                List<IMetaObjectStub> lstObjectsToUpdate = new List<IMetaObjectStub>();

                // In a visual element library project no library manager is collected.
                // Visualizations and specific objects are still taken.
                bool bIsVisuElemLib = VisualElemRepository.Utilities.IsVisualElementLibrary(_iProjectToWorkOn);

                // go across all objects in project
                foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, gdObject);

                    // tries to add them
                    if ((!bIsVisuElemLib
                            && ((_bAppLibrariesAffected && (mos.ParentObjectGuid != Guid.Empty) && AddMetaObjectStubOfType<ILibManObject>(mos, lstModifiableLibMans, IsLibManInVisuApplicationOrInPool))
                                || (_bPoolLibrariesAffected && (mos.ParentObjectGuid == Guid.Empty) && AddMetaObjectStubOfType<ILibManObject>(mos, lstModifiableLibMans, IsLibManInVisuApplicationOrInPool))))
                        || ((_bVisusAffected || IsVisuToUpdateSpecifically(mos)) && AddMetaObjectStubOfType<IVisualObject>(mos, lstModifiableVisus))
                        || (IsToUpdateSpecifically(mos) && AddMetaObjectStubOfType<IObject>(mos, lstObjectsToUpdate)))
                    {
                        continue;
                    }
                }

                // Each object is appended right after it is taken. If taking one fails, the catch
                // returns those already held unsaved and rethrows.
                try
                {
                    AddModifiableObjects<ILibManObject>(lstModifiableLibMans, _lstLibMans);
                    AddModifiableObjects<IVisualObject>(lstModifiableVisus, _lstVisusToUpdate);
                    AddModifiableObjects<IObject>(lstObjectsToUpdate, _lstObjectsToUpdate);
                }
                catch
                {
                    ReturnObjects(false);
                    throw;
                }
            }

            private bool IsToUpdateSpecifically(IMetaObjectStub mos)
            {
                foreach (IMetaObjectStub other in _objectsUpdateSpecifically)
                {
                    // Uses == on an interface type, which compares references. Unlike
                    // IsVisuToUpdateSpecifically, a match needs the same stub instance that
                    // CheckObjectsToUpdate stored.
                    if (mos == other) // we are then treating it differently - must not treat it twice!
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Matches by guid and handle, and only for visualization types, so other object kinds
            /// are never treated as specifically updated visualizations.
            /// </summary>
            private bool IsVisuToUpdateSpecifically(IMetaObjectStub mos)
            {
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    foreach (IMetaObjectStub other in _lstVisusToUpdateSpecifically)
                    {
                        if (other.ObjectGuid == mos.ObjectGuid && other.ProjectHandle == mos.ProjectHandle)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Adds the stub when its object type is assignable to T and the optional condition,
            /// when given, accepts it. The return value drives the short-circuit chain in
            /// CollectModifiableObjects.
            /// </summary>
            private bool AddMetaObjectStubOfType<T>(IMetaObjectStub mos, List<IMetaObjectStub> lst, Predicate<IMetaObjectStub> optAdditionalCondition)
            {
                Debug.Assert(mos != null);
                Debug.Assert(lst != null);

                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                {
                    if (null == optAdditionalCondition || optAdditionalCondition(mos)) // also additional conditions accepted
                    {
                        lst.Add(mos);
                        return true;
                    }
                }
                return false;
            }

            private bool AddMetaObjectStubOfType<T>(IMetaObjectStub mos, List<IMetaObjectStub> lst)
            {
                return AddMetaObjectStubOfType<T>(mos, lst, null);
            }

            /// <summary>
            /// Takes each object for modification and casts it to T; a failing cast or request
            /// throws. Entries appended before the failure stay in lstDest, so ReturnObjects can
            /// still hand them back.
            /// </summary>
            private void AddModifiableObjects<T>(List<IMetaObjectStub> lstObjects, List<T> lstDest)
                where T : IObject // lstDest MUST only contain T-Objects
            {
                foreach (IMetaObjectStub mos in lstObjects)
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    lstDest.Add((T)mo.Object);
                }
            }

            /// <summary>
            /// Hands back library managers, visualizations and other objects in that order, with
            /// the same save flag for all. Stubs kept only for checks or language models are not
            /// involved.
            /// </summary>
            private void ReturnObjects(bool bSave)
            {
                List<IObject> lstObjects = new List<IObject>();
                // collect them all
                foreach (ILibManObject libMan in _lstLibMans)
                {
                    lstObjects.Add(libMan);
                }
                foreach (IVisualObject vo in _lstVisusToUpdate)
                {
                    lstObjects.Add(vo);
                }
                foreach (IObject obj in _lstObjectsToUpdate)
                {
                    lstObjects.Add(obj);
                }

                // return them
                foreach (IObject obj in lstObjects)
                {
                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject, bSave, null);
                }
            }

            #endregion // Non-public

            #region Accessors

            #endregion // Accessors
        }

        /// <summary>
        /// Pairs one change description with the update information it came from and the direction
        /// it runs in. bToNewer is true for changes from the new profile's description and false
        /// for those from the old one.
        /// </summary>
        private class ProfileUpdateInformation
        {
            private ProfileSwitchUpdateInformation _updateInfo;
            private ProfileSwitchChangeDescriptionBase _singleUpdate;
            private bool _bToNewer;
            private bool _bAffectsLibraries;

            public ProfileUpdateInformation(ProfileSwitchUpdateInformation updateInfo, ProfileSwitchChangeDescriptionBase singleUpdate, bool bToNewer)
            {
                Debug.Assert(updateInfo != null);
                Debug.Assert(singleUpdate != null);

                _updateInfo = updateInfo;
                _singleUpdate = singleUpdate;
                _bToNewer = bToNewer;
                // Captured once at construction. The split between library updates and
                // visualization updates therefore stays fixed for the whole run.
                _bAffectsLibraries = _singleUpdate.AffectsLibraries;
            }

            public bool AffectsLibraries
            {
                get
                {
                    return _bAffectsLibraries;
                }
            }

            public void Execute(IObject obj)
            {
                Debug.Assert(obj != null);

                // The description receives its owning update information, the object and the
                // direction. The same instance runs on library managers or on visualizations,
                // depending on AffectsLibraries.
                _singleUpdate.Execute(_updateInfo, obj, _bToNewer);
            }
        }

        private enum ObjectUpdateTask
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 matches neither task.
            /// UpdateOtherObjects leaves objects with any other value unchanged.
            /// </summary>
            VisuMgr_AssignDefaultStyle = 1,
            VisuMgr_RemoveDefaultStyle,
        }
        #endregion // Types
    }

}
