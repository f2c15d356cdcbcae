/*
 * Connection states for running a generated visualization inside the editor, plus a simple message
 * type. Connect in the offline state checks whether the application references a
 * VisuGlobalClientManager library. If it does, the next state watches a registration call
 * expression to obtain a client id; otherwise the next state builds the visualization at once. The
 * initializing state creates the managers, the generated instance and its data, and registers all
 * referenced visualizations and dialogs. It then passes on to the online state, or to an error
 * state if anything throws. Each Connect reports its successor through followUp. The online state,
 * while connected, posts events to the instance's queue and runs at most one visualization cycle
 * per 50 ms interval to produce paint commands. On disconnect it disposes what the initializing
 * state created, reading it back from the shared connection object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.VisualEditor.Styles;
using System.Diagnostics;
using PELTELOR.ElreVia.ConvertedIECCode;
using Messages = PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
    namespace IntegratedVisu
    {
        #region ---------- Offline state ----------

        /// <summary>
        /// Starting state: reports Offline and UInt32.MaxValue as its extern client id, and only
        /// decides which state comes next.
        /// </summary>
        public class IntegratedVisuOfflineState : IntegratedVisuRuntimeConnectionStateBase
        {
            public IntegratedVisuOfflineState(IntegratedVisuRuntimeConnection connection)
                : base(connection)
            {
            }
            #region Private Methods

            // returns the referenced lib with the same name and vendor as the one to load,
            // bExactMatch tells whether its version matches as well
            private String FindCorrelatingLibIf(ILibraryLoader3 loader, String stLibtoLoad,
                                                String[] stsCurrentLibs, out bool bExactMatch)
            {
                Debug.Assert(loader != null);
                Debug.Assert(stLibtoLoad != null);
                Debug.Assert(stsCurrentLibs != null);

                bExactMatch = false;
                String stRetIf = null;

                String vendor, version, name;
                // If the requested name can't be parsed, returns null without scanning the list,
                // and bExactMatch stays false.
                if (!loader.ParseDisplayName(stLibtoLoad, out vendor, out version, out name))
                    return null;

                String pubId;
                String csVer;
                String stIfName;
                foreach (String stIf in stsCurrentLibs)
                {
                    if (loader.ParseDisplayName(stIf, out pubId, out csVer, out stIfName))
                    {
                        if (stIfName == name && pubId == vendor)
                        {
                            bExactMatch = csVer == version;
                            stRetIf = stIf;
                            break;
                        }
                    }
                }

                return stRetIf;
            }


            /// <summary>
            /// Collects the libraries the application references in the primary project and looks
            /// for VisuGlobalClientManager by name and vendor only; the exact-version flag is
            /// ignored. Returns false when the registered loader does not implement
            /// ILibraryLoader8.
            /// </summary>
            private bool HasVisuGlobalClientManagerLib(Guid appGuid)
            {
                ILibraryLoader loaderBase = (ILibraryLoader)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILibraryLoader).FullName);
                ILibraryLoader8 loader = loaderBase as ILibraryLoader8;
                if (loader != null)
                {
                    int prjHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    String [] stsLibs = loader.GetReferencedLibraries(prjHandle, appGuid, null, null, false, true);

                    String stLibLookingFor = "VisuGlobalClientManager, 3.5.0.0 (System)";
                    
                    bool bExMatch;
                    String match = FindCorrelatingLibIf(loader, stLibLookingFor, stsLibs, out bExMatch);
                    if (match != null)
                    {
                        // if a match is found, we will assume that the .net-device can be loaded
                        // appropriately, that makes for easier versioning which easily can be expanded.
                        // if no match is found, we will connect with the generated approach
                        return true;
                    }
                }
                return false;
            }
            #endregion
            /// <summary>
            /// Both arguments are ignored; returns true in either case, with followUp chosen by
            /// whether the library is referenced.
            /// </summary>
            public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
            {
                if (HasVisuGlobalClientManagerLib(Connection.ApplicationGuid))
                {
                    followUp = new IntegratedVisuGettingClientIdState(Connection as IntegratedVisuRuntimeConnection);
                }
                else
                {
                    followUp = new IntegratedVisuInitializingIECVisuState(Connection as IntegratedVisuRuntimeConnection);
                }
                return true;
            }

            public override uint ExternClientId
            {
                get { return UInt32.MaxValue; }
            }
            public override RuntimeConnectionState ConnectionState
            {
                get { return RuntimeConnectionState.Offline; }
            }
        }

        /// <summary>
        /// Obtains a client id by watching the call expression VisuRegisterOrUpdateClient and
        /// treating its reported value as the id, then moves to the initializing state. A value of
        /// -1 means failure.
        /// </summary>
        public class IntegratedVisuGettingClientIdState : IntegratedVisuRuntimeConnectionStateBase
        {
            /// <summary>
            /// Passed as the second argument of every watched registration expression.
            /// </summary>
            const int PROGRAMMING_SYSTEM = 1;
            /// <summary>
            /// Set by the change handler; ends the wait loop in Connect.
            /// </summary>
            private bool _bfinished = false;
            /// <summary>
            /// Set by the change handler when the reported id is -1.
            /// </summary>
            private bool _bError = false;
            public IntegratedVisuGettingClientIdState(IntegratedVisuRuntimeConnection connection)
                : base(connection)
            {
            }

            #region Private Methods

            /// <summary>
            /// Formats the expression with the given id and PROGRAMMING_SYSTEM, e.g. id 7 gives
            /// "VisuRegisterOrUpdateClient(7,1)". It uses the three-argument GetVarReference with
            /// true when the language model manager implements ILanguageModelManager9, otherwise
            /// the two-argument form, and returns a new online watch on the reference.
            /// </summary>
            private IOnlineVarRef CreateWatchForClientID(int iClientID)
            {
                IVarRef varRef = null;
                ILanguageModelManager9 lmgr9 = SystemInstances.LanguageModelMgr as ILanguageModelManager9;
                if (lmgr9 == null)
                {
                    varRef = SystemInstances.LanguageModelMgr.GetVarReference(
                            Connection.ApplicationGuid,
                            String.Format("VisuRegisterOrUpdateClient({0},{1})", iClientID, PROGRAMMING_SYSTEM));
                }
                else
                {
                    varRef = lmgr9.GetVarReference(
                            Connection.ApplicationGuid,
                            String.Format("VisuRegisterOrUpdateClient({0},{1})", iClientID, PROGRAMMING_SYSTEM),
                            true);
                }

                return SystemInstances.OnlineMgr.CreateWatch(varRef);
            }
            #endregion
            /// <summary>
            /// Starts with the watch for id -1, then blocks. The loop pumps the Windows message
            /// queue and sleeps 5 ms per pass, so work queued as messages still runs while Connect
            /// waits. Timeout or an error flag yields a RegistrationFailed error state and false;
            /// otherwise it returns true with the initializing state.
            /// </summary>
            public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
            {
                IOnlineVarRef varRef = CreateWatchForClientID(-1);
                varRef.Changed += new OnlineVarRefEventHandler(pollingVar_Changed);

                // DoEvents loop for 10 s
                DateTime start = DateTime.UtcNow;
                // 10 * TicksPerSecond is 100,000,000 ticks, so the wait ends 10 seconds after
                // start at the latest.
                while (!_bfinished && DateTime.UtcNow.Ticks < start.Ticks + (10 * TimeSpan.TicksPerSecond))
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(5);
                }

                if (!_bfinished || _bError)
                {
                    followUp = new RuntimeConnectionErrorState(Connection,
                                                               RuntimeConnnectionErrorStates.RegistrationFailed,
                                                               "Bla");

                    return false;
                }

                followUp = new IntegratedVisuInitializingIECVisuState(Connection as IntegratedVisuRuntimeConnection);
                return true;
            }

            /// <summary>
            /// Sets _bfinished before anything else, so the wait loop ends even when the id is
            /// invalid. The -1 watch is released. A valid id gets a new watch, and the id and watch
            /// are stored on the connection, where the initializing state reads CurrentClientID.
            /// </summary>
            void pollingVar_Changed(IOnlineVarRef varRef)
            {
                _bfinished = true;
                int iClientID = -1;
                // A boxed short can only be unboxed as short, hence the type test; any value that
                // is neither short nor int makes the int cast throw.
                if (varRef.Value is short)
                    iClientID = (short)varRef.Value;
                else
                    iClientID = (int)varRef.Value;
                varRef.Release();
                if (iClientID == -1)
                    _bError = true;
                else
                {
                    IOnlineVarRef newVarRef = CreateWatchForClientID(iClientID);
                    Connection.CurrentClientID = iClientID;
                    Connection.VarRefClientID = newVarRef;
                }
            }

            public override uint ExternClientId
            {
                get { return UInt32.MaxValue; }
            }
            public override RuntimeConnectionState ConnectionState
            {
                get { return RuntimeConnectionState.Offline; }
            }
        }

        /// <summary>
        /// Represents the state for the integrated visu when the IEC visu is generated
        /// into cs-code and integrated into the debug assembly which has to be loaded first.
        /// </summary>
        public class IntegratedVisuInitializingIECVisuState : IntegratedVisuRuntimeConnectionStateBase
        {
            public IntegratedVisuInitializingIECVisuState(IntegratedVisuRuntimeConnection connection)
                : base(connection)
            {
            }

            /// <summary>
            /// Needs a visualization manager in the primary project; without one it switches to a
            /// MissingVisualizationManager error state. Every path returns false: success shows
            /// only as followUp being an IntegratedVisuOnlineState.
            /// </summary>
            public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
            {
                int nPrimaryProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

                Guid visuManagerGuid = Utilities.FindVisualManager(nPrimaryProjectHandle, Connection.ApplicationGuid);
                if (visuManagerGuid == Guid.Empty)
                {
                    followUp = new RuntimeConnectionErrorState(Connection, RuntimeConnnectionErrorStates.MissingVisualizationManager, Strings.NoVisualizationManagerFound);
                    return false;
                }

                try
                {
                    VisuSettingsManager settings = new VisuSettingsManager(nPrimaryProjectHandle, visuManagerGuid);

                    // The online and message managers are created by Guid through the component
                    // manager; the message manager is initialized for the start visualization's
                    // project and object.
                    IVisuOnlineManager visuOnlineManager = (IVisuOnlineManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedOnlineManager);
                    IVisuMessageManager visuMessageManager = (IVisuMessageManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedMessageManager);
                    visuMessageManager.Initialize(nProjectHandle, gdStartVisuObject);
                    RequiredExternalMethods externalMethods = new RequiredExternalMethods(visuOnlineManager, visuMessageManager, Connection.ApplicationGuid);

                    // One styles wrapper is built from the generated access's object factory; it
                    // serves both instance creation and, below, the data's visualization style.
                    VisuStylesWrapper stylesWrapper = VisuStylesWrapper.CreateForOnlineMode(nPrimaryProjectHandle, visuManagerGuid, IntegratedVisuConnection.GeneratedAccess.GetObjectFactory());
                    Debug.Assert(stylesWrapper != null, "stylesWrapper != null");
                    IGeneratedVisualizationInstance instance = IntegratedVisuConnection.GeneratedAccess.CreateVisualizationInstance(settings, externalMethods, visuOnlineManager, stylesWrapper);

                    IVisualizationData3 visuData = (IVisualizationData3)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedVisualizationData);
                    instance.VisualizationData = visuData;

                    // The newer data interfaces are optional; style and client id are set only
                    // when the data object implements them.
                    IVisualizationData4 visuData4 = visuData as IVisualizationData4;
                    if (visuData4 != null)
                    {
                        visuData4.VisualizationStyle = stylesWrapper;
                    }

                    IVisualizationData5 visuData5 = visuData as IVisualizationData5;
                    if(visuData5 != null)
                    {
                        visuData5.CurrentClientID = Connection.CurrentClientID;
                    }

                    IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgsFactory = (IOnlineVarRefCreateArgumentsFactory)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedOnlineVarRefCreateArgumentsFactory);
                    onlineVarRefCreateArgsFactory.Initialize(Connection.ApplicationGuid);
                    visuData.SetOnlineVarRefCreateArgumentsFactory(onlineVarRefCreateArgsFactory);

                    // The online state reads the instance and external methods back from the
                    // connection, so they must be stored here before handing over.
                    externalMethods.VisualizationInstance = instance;
                    IntegratedVisuConnection.VisualizationInstance = instance;
                    IntegratedVisuConnection.ExternalMethods = externalMethods;

                    // The cast requires the online manager to implement
                    // IVisuOnlineManagerInitialized; otherwise it throws and the general catch
                    // turns that into an error state. It is initialized before any visualization
                    // object is created.
                    IVisuOnlineManagerInitialized visuOnlineManagerInit = (IVisuOnlineManagerInitialized)visuOnlineManager;
                    visuOnlineManagerInit.Initialize(Connection.ApplicationGuid, instance, visuMessageManager);
                    IEnumerable<IVisualisationIEC> allVisualizations = GetAllReferencedVisualizatons(nProjectHandle, gdStartVisuObject, nPrimaryProjectHandle, Connection.ApplicationGuid, instance, visuOnlineManager, visuMessageManager);
                    // Each visualization is registered with the instance's visu manager and also
                    // kept in AllVisualizations, which the online state disposes on disconnect.
                    foreach (IVisualisationIEC vis in allVisualizations)
                    {
                        instance.VisuManager.RegisterVisu(vis, instance.GlobalContext);
                        IntegratedVisuConnection.AllVisualizations.Add(vis);
                    }
                    //CyclicCall regenrates the access list with visualizations;
                    //since all visualizations are registered we have to call it
                    instance.CyclicCall();

                    followUp = new IntegratedVisuOnlineState(IntegratedVisuConnection, visuOnlineManagerInit);
                }
                catch (GeneratedAssemblyLoadingFailedException e)
                {
                    followUp = new RuntimeConnectionErrorState(Connection, new Exception(String.Format(Strings.IntegratedVisuNotPossible_Error, e.Message), e));
                }
                catch (Exception e)
                {
                    followUp = new RuntimeConnectionErrorState(Connection, e);
                }
                return false;
            }

            public override uint ExternClientId
            {
                get { return UInt32.MaxValue; }
            }
            public override RuntimeConnectionState ConnectionState
            {
                get { return RuntimeConnectionState.Offline; }
            }

            #region ---- Visualization construction ----

            /// <summary>
            /// The start visualization is created first and is always the first element of the
            /// result. Collector entries with the same project handle and Guid as the start
            /// visualization are skipped, so it is not created twice. Dialogs are not returned:
            /// they are registered directly with the dialog manager. A missing dialog manager or a
            /// dialog that cannot be created is recorded as an error on the message manager rather
            /// than thrown.
            /// </summary>
            private IEnumerable<IVisualisationIEC> GetAllReferencedVisualizatons(int nProjectHandleStartVisu, Guid gdStartVisu, int nPrimaryProjectHandle, Guid gdApplication, IGeneratedVisualizationInstance instance, IVisuOnlineManager visuOnlineManager, IVisuMessageManager visuMessageManager)
            {
                List<IVisualisationIEC> retval = new List<IVisualisationIEC>();

                IVisualisationIEC startVisu = CreateVisualizationObject(instance, nPrimaryProjectHandle, nProjectHandleStartVisu, gdStartVisu, visuOnlineManager, visuMessageManager);
                retval.Add(startVisu);

                IVisualizationCollector collector = (IVisualizationCollector)ComponentManager.Singleton.CreateInstance(Guids.VisualizationCollector);
                collector.Initialize(nProjectHandleStartVisu, gdApplication, true, true);
                IVisualObjectId[] otherVisus = collector.VisualizationsToInstantiate;
                IVisualisationIEC vis = null;

                if (otherVisus != null && otherVisus.Length > 0)
                {
                    for (int i = 0; i < otherVisus.Length; i++)
                    {
                        if (otherVisus[i].ProjectHandle == nProjectHandleStartVisu && otherVisus[i].VisualObject.Equals(gdStartVisu))
                            continue;

                        vis = CreateVisualizationObject(instance, nPrimaryProjectHandle, otherVisus[i].ProjectHandle, otherVisus[i].VisualObject, visuOnlineManager, visuMessageManager);
                        retval.Add(vis);
                    }
                }

                IVisualObjectId[] dialogVisus = collector.DialogsToInstantiate;
                if (dialogVisus != null && dialogVisus.Length > 0)
                {
                    IGlobalContext globalContext = instance.GlobalContext;
                    IDialogManagerBase dialogManager = instance.VisuManager.GetDialogManagerBase(globalContext);
                    if (dialogManager == null)
                    {
                        visuMessageManager.AddError("Unable to retrieve dialog manager", 0);
                    }
                    else
                    {
                        for (int i = 0; i < dialogVisus.Length; i++)
                        {
                            IVisualisationDialogIEC dialogVis = CreateVisualizationDialogObject(instance, nPrimaryProjectHandle, dialogVisus[i].ProjectHandle, dialogVisus[i].VisualObject, visuOnlineManager, visuMessageManager);
                            if (dialogVis == null)
                            {
                                visuMessageManager.AddError(String.Format("Unable to create dialog"), 0);
                            }
                            else
                            {
                                dialogManager.RegisterDialog(dialogVis, globalContext);
                            }
                        }
                    }
                }

                return retval;
            }

            /// <summary>
            /// Pulls the factories and enum lookup from the connection and passes the application's
            /// project handle and the visualization's own project handle separately; the
            /// application Guid fills two argument slots.
            /// </summary>
            private IVisualisationIEC CreateVisualizationObject(IGeneratedVisualizationInstance instance, int nProjectHandleApp, int nProjectHandleVisu, Guid gdVisu, IVisuOnlineManager visuOnlineManager, IVisuMessageManager visuMessageManager)
            {
                Debug.Assert(instance != null);
                IGeneratedAssemblyObjectFactory objectFactory = IntegratedVisuConnection.ObjectFactory;
                IGeneratedElementObjectFactory elementFactory = IntegratedVisuConnection.ElementFactory;
                IEnumValueLookup enumLookup = IntegratedVisuConnection.EnumLookupTable;
                VisualisationFactoryCreateArguments args = new VisualisationFactoryCreateArguments(
                    nProjectHandleApp,
                    nProjectHandleVisu,
                    gdVisu, IntegratedVisuConnection.ApplicationGuid, IntegratedVisuConnection.ApplicationGuid, instance, elementFactory, objectFactory,
                    enumLookup, instance.GlobalContext, visuOnlineManager, visuMessageManager);
                IVisualisationIEC vis = VisualizationIECFactory.CreateVisualization(args);
                return vis;
            }

            /// <summary>
            /// Builds the same arguments as CreateVisualizationObject but asks the factory for a
            /// dialog; the caller handles a null result.
            /// </summary>
            private IVisualisationDialogIEC CreateVisualizationDialogObject(IGeneratedVisualizationInstance instance, int nProjectHandleApp, int nProjectHandleDialog, Guid gdVisu, IVisuOnlineManager visuOnlineManager, IVisuMessageManager visuMessageManager)
            {
                Debug.Assert(instance != null);
                IGeneratedAssemblyObjectFactory objectFactory = IntegratedVisuConnection.ObjectFactory;
                IGeneratedElementObjectFactory elementFactory = IntegratedVisuConnection.ElementFactory;
                IEnumValueLookup enumLookup = IntegratedVisuConnection.EnumLookupTable;
                VisualisationFactoryCreateArguments args = new VisualisationFactoryCreateArguments(
                    nProjectHandleApp,
                    nProjectHandleDialog,
                    gdVisu, IntegratedVisuConnection.ApplicationGuid, IntegratedVisuConnection.ApplicationGuid, instance, elementFactory, objectFactory,
                    enumLookup, instance.GlobalContext, visuOnlineManager, visuMessageManager);
                IVisualisationDialogIEC dialog = VisualizationIECFactory.CreateVisualizationDialog(args);
                return dialog;
            }
            #endregion ---- Visualization construction ----
        }

        /// <summary>
        /// Active state once the visualization is built. Connect is not allowed here, and Connected
        /// and RunningConnection are always true.
        /// </summary>
        public class IntegratedVisuOnlineState : IntegratedVisuRuntimeConnectionStateBase
        {
            private IVisuOnlineManagerInitialized _visuOnlineManager;
            public IntegratedVisuOnlineState(IntegratedVisuRuntimeConnection connection, IVisuOnlineManagerInitialized visuOnlineManager)
                : base(connection)
            {
                _visuOnlineManager = visuOnlineManager;
            }

            public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
            {
                throw new InvalidOperationException("Calling Connect on the IntegratedVisuOnlineState is not allowed");
            }

            /// <summary>
            /// Disposes each visualization that implements IDisposable, then the online manager,
            /// then the external methods, and only then lets the base class pick the follow-up
            /// state.
            /// </summary>
            public override void Disconnected(out RuntimeConnectionStateBase followUp)
            {
                foreach (IVisualisationIEC vis in IntegratedVisuConnection.AllVisualizations)
                {
                    if (vis is IDisposable)
                        ((IDisposable)vis).Dispose();
                }
                _visuOnlineManager.Dispose();
                IntegratedVisuConnection.ExternalMethods.Dispose();
                base.Disconnected(out followUp);
            }

            public override uint ExternClientId
            {
                // Unlike the earlier states, the client id comes from the live instance.
                get { return IntegratedVisuConnection.VisualizationInstance.ClientId; }
            }
            public override RuntimeConnectionState ConnectionState
            {
                get { return RuntimeConnectionState.RegisteredInVisualization; }
            }

            public override bool Connected
            {
                get 
                { 
                    return true; 
                }
            }
            public override bool RunningConnection
            {
                get { return true; }
            }

            /// <summary>
            /// UTC ticks of the last call that ran a cycle.
            /// </summary>
            private long _lLastCallTickCount = 0;
            /// <summary>
            /// Stays true until a cycle finds valid paint information; until then every call runs a
            /// cycle regardless of the interval.
            /// </summary>
            private bool _bNotYetPainted = true;

            /// <summary>
            /// Every call posts the event, handles a pending full invalidation and releases the
            /// previous paint information. A cycle runs only when nothing has been painted yet or
            /// the interval has passed; otherwise it returns null and stays in this state. Any
            /// exception moves to an error state and returns null.
            /// </summary>
            public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
            {
                try
                {
                    IGeneratedVisualizationInstance instance;
                    DoPostEvent(ed, out instance);
                    Debug.Assert(instance != null);

                    InvalidateAllIfNecessary();

                    IGeneratedPaintResult paintResult = instance.PaintResult;
                    Debug.Assert(paintResult != null);
                    paintResult.ReleasePaintInformation();

                    InputCommandBuffer commands = null;
                    long currentCallTime = DateTime.UtcNow.Ticks;
                    // Math.Max(50, 30) is 50, and 10,000 ticks are one millisecond, so the
                    // interval is 500,000 ticks, i.e. 50 ms. Example: after a cycle at 0, calls 20
                    // ms apart skip at 20 and 40 and run at 60.
                    long requestedInterval = (10000L * (long)(Math.Max(50, 30)));
              
                    if (_bNotYetPainted || ((currentCallTime - _lLastCallTickCount) > requestedInterval))
                    {
                        _lLastCallTickCount = currentCallTime;
                        commands = ExecuteVisuCycle(instance, paintResult, ed);
                    }
                
                    followUp = this;
                    return commands;
                }
                catch (Exception e)
                {
                    followUp = new RuntimeConnectionErrorState(Connection, e);
                    return null;
                }
            }

            public override bool PostEventSupported
            {
                get { return true; }
            }

            /// <summary>
            /// Posts the event without running a cycle or producing paint commands.
            /// </summary>
            public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
            {
                try
                {
                    IGeneratedVisualizationInstance instance;
                    DoPostEvent(ed, out instance);
                    followUp = this;
                }
                catch (Exception e)
                {
                    followUp = new RuntimeConnectionErrorState(Connection, e);
                }
            }

            #region Private Methods
            /// <summary>
            /// When the external methods request it, posts an Invalidating event covering
            /// InvalidationSize and then clears the request, so each request causes one such event.
            /// </summary>
            private void InvalidateAllIfNecessary()
            {
                if (IntegratedVisuConnection.ExternalMethods.HaveToInvalidateAll)
                {
                    EventDescription ed = EventDescription.Invalidating;
                    ed.rOptInvalidRect = new VisuSimpleRect(IntegratedVisuConnection.InvalidationSize);

                    IGeneratedVisualizationInstance instance;
                    DoPostEvent(ed, out instance);

                    IntegratedVisuConnection.ExternalMethods.ResetInvalidateAll();
                }
            }
            

            /// <summary>
            /// The cyclic call runs before the variables are written. A command buffer is built
            /// only when the paint information is valid and the event is not InputExtendedUpdate.
            /// In that second case it returns null but still clears _bNotYetPainted.
            /// </summary>
            private InputCommandBuffer ExecuteVisuCycle(IGeneratedVisualizationInstance instance, IGeneratedPaintResult paintResult, EventDescription currentEvent)
            {
                Debug.Assert(instance != null);
                Debug.Assert(paintResult != null);
                Debug.Assert(currentEvent != null);

                instance.CyclicCall();
                _visuOnlineManager.WriteVariables();

                InputCommandBuffer commandBuffer = null;
                if (paintResult.IsPaintInformationValid)
                {
                    if (currentEvent.dwTag != (uint)VisuEvent.InputExtendedUpdate)
                    {
                        commandBuffer = new InputCommandBuffer(paintResult.AvailableCommandCount, paintResult.PaintInformation, paintResult.IsIntelByteOrder);
                    }
                    _bNotYetPainted = false;
                }
                return commandBuffer;
            }
            

            /// <summary>
            /// Always passes a rectangle: the event's optional rectangle, or one built from an
            /// empty Size when none is given. The extra data and its length come from helpers that
            /// agree on the empty case.
            /// </summary>
            private void DoPostEvent(EventDescription ed, out IGeneratedVisualizationInstance instance)
            {
                instance = IntegratedVisuConnection.VisualizationInstance;
                Debug.Assert(instance != null);

                IVisuStructSimpleRectangle rect = null;
                if (ed.rOptInvalidRect != null)
                {
                    rect = CreateVisuRectangle(ed.rOptInvalidRect, IntegratedVisuConnection.ObjectFactory, instance);
                }
                else
                {
                    rect = CreateVisuRectangle(new VisuSimpleRect(new System.Drawing.Size()), IntegratedVisuConnection.ObjectFactory, instance);
                }
                short[] additionalData = GetAdditionalData(ed.addData);
                int size = GetAdditionalDataSize(ed.addData);

                instance.EventQueue.PostEvent(ed.dwTag, ed.dwParam1, ed.dwParam2, ed.dwClientId, rect, additionalData, size, instance.GlobalContext);
            }

            /// <summary>
            /// Returns null for missing or empty data, otherwise a new copy; GetAdditionalDataSize
            /// returns 0 in exactly those cases.
            /// </summary>
            private static short[] GetAdditionalData(AdditionalEventData data)
            {
                if (data == null || !data.HasData)
                {
                    return null;
                }
                short[] array = new short[data.Data.Length];
                for (int i = 0; i < data.Data.Length; i++)
                {
                    array[i] = data.Data[i];
                }
                return array;
            }

            private static int GetAdditionalDataSize(AdditionalEventData data)
            {
                if (data == null || !data.HasData)
                {
                    return 0;
                }
                return data.Data.Length;
            }

            /// <summary>
            /// The factory must implement IVisuGeneratedAssemblyObjectFactory or the cast throws.
            /// The corner coordinates are cast to short before both points and the rectangle are
            /// created in the instance's global context.
            /// </summary>
            private static IVisuStructSimpleRectangle CreateVisuRectangle(VisuSimpleRect rect, IGeneratedAssemblyObjectFactory factory, IGeneratedVisualizationInstance instance)
            {
                Debug.Assert(rect != null);
                Debug.Assert(factory != null);
                Debug.Assert(instance != null);

                IGlobalContext gc = instance.GlobalContext;
                IVisuStructPoint pointTl = ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructPoint((short)rect.ptTlX, (short)rect.ptTlY, gc);
                IVisuStructPoint pointBr = ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructPoint((short)rect.ptBrX, (short)rect.ptBrY, gc);

                return ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructSimpleRectangle(pointTl, pointBr, gc);
            }
            #endregion
        }

        #endregion ---------- Offline state ----------

        #region ---------- Messages ----------

        /// <summary>
        /// Message that carries only text and severity; every location property returns a fixed
        /// value (project handle -1, empty Guid, zero position, offset and length).
        /// </summary>
        public class IntegratedVisuMessage : Messages.IMessage
        {
            private String _stMsg;
            private Messages.Severity _sev;
            public IntegratedVisuMessage(String stMsg, Messages.Severity sev)
            {
                // A null text is stored as "<null>", so Text never returns null.
                if (stMsg == null)
                    stMsg = "<null>";

                _stMsg = stMsg;
                _sev = sev;
            }

            #region IMessage Members

            public int ProjectHandle
            {
                get { return -1; }
            }

            public Guid ObjectGuid
            {
                get { return Guid.Empty; }
            }

            public long Position
            {
                get { return 0; }
            }

            public short PositionOffset
            {
                get { return 0; }
            }

            public short Length
            {
                get { return 0; }
            }

            public string Text
            {
                get { return _stMsg; }
            }

            public Messages.Severity Severity
            {
                get { return _sev; }
            }

            #endregion
        }

        #endregion ---------- Messages ----------
    }
}
