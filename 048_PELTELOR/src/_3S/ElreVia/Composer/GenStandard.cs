/*
 * Generates the project objects that run a configured module tree: applications, GVLs with FB
 * instances, derived FBs, init and online-change functions, task entry points, I/O mappings and
 * network variable lists for communication between applications. Do checks the settings and hands
 * off to DoInternal. DoInternal groups the top-level instances by home location and builds a
 * communication graph in Pass1. For each application it then creates instances, proxies, init
 * code, sender NVLs, I/O and tasks, and finally writes module infos and receiver NVLs. Most
 * created objects add a cleanup action to one list, which is returned reversed as a CleanupList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Composer;
using TS = System.TimeSpan;
using System.Globalization;

namespace PELTELOR.ElreVia.Composer
{

    /// <summary>
    /// The generator holds no state. Check and Do are the IGenerator entry points, and every other
    /// method is static. Data moves between steps through the cleanup list, the IGeneratorArgs and
    /// the communication graph built in Pass1.
    /// </summary>
    class GenStandard : IGenerator
    {

        #region public methods

        /// <summary>
        /// Hands validation to a GenChecker built from the arguments; storedData is not consulted.
        /// Exceptions thrown by the checker become logged errors and a false result instead of
        /// reaching the caller.
        /// </summary>
        public bool Check(IGeneratorArgs args,
                            IEnumerable<IModuleInstance> toplevel,
                            IGenericObject storedData)
        {
            try
            {
                GenChecker gc = GenChecker.Create(args);
                return gc.Check(args, toplevel);
            }
            catch (GeneratorException ge)
            {
                // A GeneratorException carries its own source position, so the error is reported
                // where it arose.
                args.Logger.Log(ELogSeverity.Error, ge.Position, ge.Message);
                return false;
            }
            catch (Exception e)
            {
                // Other exceptions have no position of their own, so they are logged against the
                // primary project with an empty object guid and offset -1.
                args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1, 0), e.Message);
                return false;
            }
        }
        ///<summary>Perform generation</summary>
        ///<remarks>
        ///args.Settings must point to a GenStandardSettings object
        ///</remarks>
        public bool Do(IGeneratorArgs args,
                        IEnumerable<IModuleInstance> toplevel,
                        ref IGenericObject storedData,
                        out ICleanupAction cleanup)
        {
            // global generator settings
            if (args.Settings == null || !(args.Settings is GenStandardSettings))
                throw new ArgumentException("Incompatible generator settings");
            // reset cleanup action
            cleanup = new ActionNOP();
            // generate
            try
            {
                // DoInternal replaces cleanup only after its last step. If it throws, the caller
                // receives the no-op action set above, and no cleanup actions from the failed run
                // are handed back.
                return DoInternal(args, toplevel, ref storedData, out cleanup);
            }
            catch (GeneratorException ge)
            {
                // Errors are mapped the same way as in Check: generator errors at their own
                // position, anything else at project level, and both give false.
                args.Logger.Log(ELogSeverity.Error, ge.Position, ge.Message);
                return false;
            }
            catch (Exception e)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1, 0), e.Message);
                return false;
            }
        }

        #endregion


        /// <summary>
        /// Runs the whole generation in a fixed order. Later steps read what earlier ones stored on
        /// the communication graph: addresses, proxy instances, sender NVL guids and RMP app infos.
        /// The order of the calls inside the partition loop and the receiver pass after it must
        /// therefore be kept.
        /// </summary>
        static bool DoInternal(IGeneratorArgs args,
                                IEnumerable<IModuleInstance> toplevel,
                                ref IGenericObject storedData,
                                out ICleanupAction cleanup)
        {
            // Out parameters must be assigned on every path. This no-op is replaced by the real
            // CleanupList only when the method reaches its end.
            cleanup = new ActionNOP();
            // Each created object adds its cleanup action here in creation order; the list is
            // reversed at the end so removal runs newest first.
            List<ICleanupAction> cleanupActions = new List<ICleanupAction>();

            IModuleRepository mrep = args.Repository;
            int nPrimaryProject = args.ProjectHandle;
            // Fun.Partition groups the top-level instances by the GenH.SameApp relation. Each
            // group is treated as one application, or as the pool, and its home location is read
            // from its first member.
            IList<IList<IModuleInstance>> partitions = Fun.Partition(GenH.SameApp(mrep), toplevel);
            // Finds the pool partition, if there is one, by testing only the first member of each
            // partition with GenH.IsInPoolTL.
            IList<IModuleInstance> tlPool = Fun.Find(mis =>
            {
                IModule mi = mrep.Find(mis[0].ModulePath);
                return GenH.IsInPoolTL(mi, mis[0]);
            }, partitions);
            // Step count for progress reporting. Example without a pool and 3 partitions: 2 + 7 *
            // 3 = 23. With a pool among 3 partitions: 2 + 7 * 2 + 2 = 18.
            int nTests = (tlPool != null)
                // all but pool x 7 + all
                ? 2 + (7 * (partitions.Count - 1)) + 2
                : 2 + (7 * partitions.Count);
            // Registers the step budget before any TaskProgress call reports a step of it.
            args.ProgressCB.NextTask(Strings.Gen_Std_Task, nTests, "");

            // From here on tlPool is not null. An empty sequence lets the Fun.Join calls below add
            // nothing when there is no pool.
            if (tlPool == null)
                tlPool = Fun.Tuple<IModuleInstance>();

            TaskProgress(args, Strings.Gen_Std_TaskP_AssignComAddresses);
            // The namespace of the module base library prefixes every generated ModuleTree, MNode,
            // MEnv, ModuleInfo and RMP type. If it is missing, generation stops with an error
            // before any object is created.
            string stModuleBaseNamespace = GenH.GetModuleBaseLibNamespace(nPrimaryProject, args.CompileInfo);
            if (stModuleBaseNamespace == null)
            {
                string s = Strings.Err_Check_ACModuleBaseNotFoundInPool;
                args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(nPrimaryProject, Guid.Empty, -1, 0), s);
                return false;
            }

            //
            // create com edges
            //
            IComGraph comGraph = null;
            // Pass1 assigns com addresses and builds the edges between applications. It must run
            // before any partition is generated, because proxies, init code and NVLs read from the
            // graph.
            Pass1(args,
                    toplevel,
                    partitions,
                    tlPool,
                    out comGraph);

            // Collected once here and then added to each application's library manager at the end
            // of that application's partition.
            ICollection<ILibManItem> allModuleLibItems = LibH.GetAllModuleLibItems(args.ProjectHandle,
                                                                                   args.CompileInfo, args.Repository);
            // Receives the folder for MODULE_INFOS. That is the pool's AC_Std folder if a pool
            // partition exists, otherwise a folder made after the loop.
            Guid gdLibMgrManuellToInsert = Guid.Empty;
            Random rand = new Random();
            // Random starting id for network variable lists, in the range [128, 0x7fff -
            // partitions.Count). CreateNVLSenderGVLs advances it by one per outgoing edge, so ids
            // increase across the whole run.
            int iNetVarListId = rand.Next(128, 0x7fff - partitions.Count);
            foreach (IList<IModuleInstance> mis in partitions)
            {

                IModule md = mrep.Find(mis[0].ModulePath);
                Guid gdApp = Guid.Empty;
                // The home location of the partition, taken from its first member. It serves as
                // the application path and as the key into the communication graph.
                string stAppPath = GenH.GetHomeLocationTL(md, mis[0]);

                // create stuff
                if (GenH.IsInPoolTL(md, mis[0]))
                {
                    TaskProgress(args, Strings.Gen_Std_TaskP_POUPool);
                }
                else
                {
                    TaskProgress(args, Strings.Gen_Std_TaskP_App_1, stAppPath);
                    // An existing application at that path is reused; only a missing one is
                    // created.
                    gdApp = GenH.FindAppByPath(nPrimaryProject, stAppPath);
                    if (gdApp == Guid.Empty)
                        gdApp = CreateApplication(cleanupActions,
                                                    nPrimaryProject,
                                                    stAppPath);
                }
                TaskProgress(args, Strings.Gen_Std_TaskP_InstanceDecls_1, stAppPath);
                Guid gdFolderStd;
                Guid gdFolderFBs;
                // The pool partition passes an empty application guid, so its folders are made at
                // project level rather than inside an application.
                CreateFoldersForApp(cleanupActions, args.ProjectHandle, gdApp, out gdFolderStd, out gdFolderFBs, true);
                //if first enty is app guid is 0 then all entries are empty because of
                //partioning
                if (gdApp == Guid.Empty)
                    gdLibMgrManuellToInsert = gdFolderStd;

                // Every top-level of the partition gets its GVL and FB hierarchy here. This runs
                // before CreateProxyInstances, because InstantiateProxyFB declares proxies into
                // those GVLs.
                foreach (IModuleInstance mi in mis)
                {
                    CreateInstances(cleanupActions,
                                    args,
                                    toplevel,
                                    gdApp,
                                    mi,
                                    gdFolderStd,
                                    gdFolderFBs);
                }

                // The pool has no application of its own. Its top-levels are joined into each
                // application's init code and tasks through tlPool, so these steps run only for
                // application partitions.
                if (gdApp != Guid.Empty)
                {
                    // Makes sure the application has a task configuration before any tasks are
                    // looked up or created under it.
                    CreateTaskConfigIfMissing(cleanupActions, args, gdApp);

                    TaskProgress(args, Strings.Gen_Std_TaskP_ProxyInstances_1, stAppPath);
                    // Must run before CreateInitialization and CreateNVLReceivers, which read the
                    // proxy map stored on the application's com node.
                    CreateProxyInstances(cleanupActions,
                                          args,
                                          gdApp,
                                          stAppPath,
                                          mis,
                                          comGraph,
                                          gdFolderStd);

                    TaskProgress(args, Strings.Gen_Std_TaskP_InitCode_1, stAppPath);
                    CreateInitialization(cleanupActions,
                                            args,
                                            stAppPath,
                                            gdApp,
                                            mis,
                                            tlPool,
                                            gdFolderStd,
                                            comGraph,
                                            stModuleBaseNamespace);
                    
                    TaskProgress(args, Strings.Gen_Std_TaskP_NVLSenders_1, stAppPath);
                    // Runs once per application. This makes sure every application's sender NVLs
                    // and its RMPAppInfo exist before CreateNVLReceivers runs after the loop.
                    CreateNVLSenderGVLs(cleanupActions,
                                        args,
                                        stAppPath,
                                        gdApp,
                                        mis,
                                        tlPool,
                                        comGraph,
                                        stModuleBaseNamespace, 
                                        ref iNetVarListId);

                    TaskProgress(args, Strings.Gen_Std_TaskP_Io_1, stAppPath);
                    IDictionary<ModuleTaskRefAbs, IoTempData> diTaskIoData;
                    // Collects I/O assignment text keyed by top-level and task reference, which
                    // CreateTasks then places into the entry-point programs.
                    CreateIo(cleanupActions,
                              args,
                              gdApp,
                              toplevel,
                              mis,
                              tlPool,
                              gdFolderStd,
                              comGraph,
                              out diTaskIoData);

                    TaskProgress(args, Strings.Gen_Std_TaskP_EntryPoints_1, stAppPath);
                    CreateTasks(cleanupActions,
                                 args,
                                 gdApp,
                                 mis,
                                 tlPool,
                                 gdFolderStd,
                                 diTaskIoData
                                 );
                    //add automodule libs to app because it has been initialized by the creation of
                    //: application, we have to add this libs manually because the app has already 
                    //been added to appool
                    AddModuleLibsToApp(args, toplevel, gdApp, allModuleLibItems);
                }
            }

            TaskProgress(args, Strings.Gen_Std_TaskP_ModuleInfos);
            {
                Guid tmpDummy;
                if (gdLibMgrManuellToInsert == Guid.Empty)
                {
                    //if logical app node is Guid.Empty then all groups are together in the pool 
                    //folder
                    //no code will be generated but modules infos are inserted, we need a useful
                    //folder here
                    CreateFoldersForApp(cleanupActions, args.ProjectHandle, Guid.Empty,
                        out gdLibMgrManuellToInsert, out tmpDummy, false);
                }
                // MODULE_INFOS covers the module types of all partitions, so it is created once
                // after the loop rather than once per application.
                CreateModuleInfos(cleanupActions,
                                  args,
                                  toplevel,
                                  gdLibMgrManuellToInsert,
                                  stModuleBaseNamespace
                                  );
                
                TaskProgress(args, Strings.Gen_Std_TaskP_NVLReceivers);
                // Runs after the loop because each receiver binds to a sender NVL guid that
                // another application's partition stored on an edge.
                CreateNVLReceivers(cleanupActions,
                                   args,
                                   partitions,
                                   comGraph,
                                   stModuleBaseNamespace
                                   );

                // Reversed so that cleanup removes objects newest first, for example declarations
                // before the GVL that holds them and objects before their folders.
                cleanup = new CleanupList(Fun.Reversed(cleanupActions));
                return true;

            }
        }

        /// <summary>
        /// Makes sure the application has its own library manager, creating one if needed. It then
        /// adds every collected module library plus a placeholder for AC_ModuleBase, skipping any
        /// whose title and company are already present. Each addition goes through the undo
        /// manager, but no cleanup action is recorded for it.
        /// </summary>
        static void AddModuleLibsToApp(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, Guid gdApp, IEnumerable<ILibManItem> moduleLibItems)
        {
            int nPrimaryProject = args.ProjectHandle;
            Guid gdAppLibMan = LibH.GetAppLibManGuid(nPrimaryProject, gdApp);
            if (gdAppLibMan == Guid.Empty)
            {
                gdAppLibMan = LibH.CreateLibManObject(nPrimaryProject, gdApp);
            }
            ILibManObject3 libMgr = OH.Resolve<ILibManObject3>(nPrimaryProject, gdAppLibMan);
            ILibManItem acBase = libMgr.CreatePlaceholderLibManItem("AC_ModuleBase", 
                                                            LibH.GetResolutionString("AC_ModuleBase", "*", "PELTELOR - Smart Software Solutions GmbH"),
                                                            -1);
            foreach (ILibManItem newItem in Fun.Join<ILibManItem>(moduleLibItems, Fun.Tuple(acBase)))
            {
                IManagedLibrary newManagedItem = LibH.GetManagedLibFromLibManItem(newItem);
                // Library identity here is title plus company, so a library already present under
                // the same title and company is not added a second time.
                if (!LibH.ContainsLibByTitleAndCompany(nPrimaryProject, gdAppLibMan, newManagedItem.Title, newManagedItem.Company))
                    DoAndRecord(args.UndoManager,
                        LibH.AddLibItemAction(nPrimaryProject,
                                               gdAppLibMan,
                                               (ILibManItem)newItem.Clone()),
                        null,
                        null
                        );
            }
        }

        /// <summary>
        /// Creates a task configuration under the application only when none is found. The guid of
        /// a new configuration is neither returned nor recorded for cleanup.
        /// </summary>
        static void CreateTaskConfigIfMissing(
                                            List<ICleanupAction> cleanupActions,
                                            IGeneratorArgs args,
                                            Guid gdApp)
        {
            int nPrimaryProject = args.ProjectHandle;
            Guid gdTaskConfig = ObjHelper.FindTaskConfig(nPrimaryProject, gdApp);
            if (gdTaskConfig == Guid.Empty)
            {
                gdTaskConfig = ObjHelper.CreateTaskConfig(nPrimaryProject, gdApp);
            }
        }

        /// <summary>
        /// Builds the communication graph. It has one node per non-pool application, holding the
        /// app number, an address allocator and a map from instance guid to com address. Edges are
        /// added for slot references and direct I/O that cross applications. Pool top-levels are
        /// walked inside every application, so each application allocates its own addresses for
        /// pool instances.
        /// </summary>
        static void Pass1(
                IGeneratorArgs args,
                IEnumerable<IModuleInstance> tlAll,
                IList<IList<IModuleInstance>> ps,
                IEnumerable<IModuleInstance> tlPool,
                out IComGraph comGraph)
        {
            ComGraph cg = new ComGraph();
            //app #1 gets com address 1.1, app #2 gets 2.1, ...
            UInt16 uiAppNumber = 1;
            foreach (IList<IModuleInstance> tls in ps)
            {
                IModule mdTL = args.Repository.Find(tls[0].ModulePath);
                if (GenH.IsInPoolTL(mdTL, tls[0]))
                    continue;
                string stAppPath = GenH.GetHomeLocationTL(mdTL, tls[0]);
                // high 16bits: app address, low 16bits: address counter
                uint uiAddressAllocatorBase = (((uint)uiAppNumber) << 16) | 1;
                IComAddrAllocator caa = new ComAddrAllocator(uiAddressAllocatorBase);

                ComNode cn = cg.GetNodeForAppW(stAppPath);
                // The app number also serves as the application id that the RMP service and its
                // connection initializers use.
                cn.SetComAddress(uiAppNumber);
                cn.SetAddressAllocator(caa);
                Dictionary<Guid, uint> diaAddresses = new Dictionary<Guid, uint>();
                foreach (IModuleInstance miTL in Fun.Join<IModuleInstance>(tls, tlPool))
                {
                    foreach (IModuleInstance mi in GenH.SubTree(miTL))
                    {
                        // allocate communication addresses
                        {
                            // Each instance in the walked subtrees takes the next address from
                            // this application's allocator. If the same instance guid occurred
                            // twice within one application, Dictionary.Add would throw.
                            diaAddresses.Add(mi.InstanceGuid, caa.Allocate());
                            // create com edges for daisy chain for each slot
                            foreach (ISlotInstance si in mi.Slots)
                            {
                                foreach (IModuleConnection mc in si.Modules)
                                {
                                    // Only referenced slot connections can cross applications;
                                    // inline children always live in their parent's FB.
                                    if (mc.Ownership == ESlotOwnership.Reference)
                                    {
                                        IModuleInstance miTL1 = GenH.GetToplevelInst(mc.Target);
                                        IModule mdTL1 = args.Repository.Find(miTL1.ModulePath);
                                        string stAppPath1 = GenH.GetHomeLocationTL(mdTL1, miTL1);
                                        // Edges are made only when the referenced module's
                                        // top-level lives in another application that is not the
                                        // pool. Home paths are compared case-insensitively.
                                        if ((false == GenH.StrEqCI("POU Pool", stAppPath1)) &&
                                            false == GenH.StrEqCI(stAppPath, stAppPath1))
                                        {
                                            ComNode cn1 = cg.GetNodeForAppW(stAppPath1);
                                            IModule md1 = args.Repository.Find(mc.Target.ModulePath);
                                            // Only the first proxy declaration of the target
                                            // module is considered. Without a version-2
                                            // declaration, the edges carry no mirror infos.
                                            IModuleProxyDecl2 mpd2 = Fun.First(md1.ProxyDecls) as IModuleProxyDecl2;
                                            DirectProxyMirrorInfo dpmi = null;
                                            DirectProxyMirrorInfo dpmiRevInfo = null;
                                            if (mpd2 != null)
                                            {
                                                // Two mirror infos are built from the same
                                                // declaration, flagged true and false, one for each
                                                // direction of the edge pair below.
                                                dpmi = new DirectProxyMirrorInfo(
                                                                            mc.Target,
                                                                            mpd2,
                                                                            true
                                                                            );
                                                dpmiRevInfo = new DirectProxyMirrorInfo(
                                                                            mc.Target,
                                                                            mpd2,
                                                                            false
                                                                            );
                                            }
                                            // create inedge at parent location
                                            ComEdge ceInPar = new ComEdge(ComEdge.EFlags.RMP, cn1, Fun.Tuple<DirectIoInfo>(),
                                                dpmiRevInfo != null ? Fun.Tuple(dpmiRevInfo) : Fun.Tuple<DirectProxyMirrorInfo>());
                                            // Each reference yields four RMP edges. The
                                            // referencing application (cn) gets an in-edge and an
                                            // out-edge whose target is the referenced application
                                            // (cn1), and cn1 gets the mirror pair pointing back.
                                            // The in-edge at cn carries the false-flagged mirror
                                            // info, and the out-edge at cn1 carries the
                                            // true-flagged one.
                                            ComEdge ceOutPar = new ComEdge(ComEdge.EFlags.RMP, cn1);
                                            // create outedge at own location
                                            ComEdge ceInChd = new ComEdge(ComEdge.EFlags.RMP, cn);
                                            ComEdge ceOutChd = new ComEdge(ComEdge.EFlags.RMP, cn, Fun.Tuple<DirectIoInfo>(),
                                                dpmi != null ? Fun.Tuple(dpmi) : Fun.Tuple<DirectProxyMirrorInfo>());
                                            // incoming edge at parent
                                            cn.AddInEdge(ceInPar);
                                            cn.AddOutEdge(ceOutPar);
                                            cn1.AddInEdge(ceInChd);
                                            cn1.AddOutEdge(ceOutChd);
                                        }
                                    }
                                }
                            }
                            IModule mdIo = args.Repository.Find(mi.ModulePath);
                            foreach (IoMapping iom in mi.IoMapping)
                            {
                                IModuleIoDecl2 iod = ModuleRepository.FindIo(mdIo, iom.DeclId) as IModuleIoDecl2;
                                Fun1<IIoMapping, bool> fpdFind = null;
                                // Only direct connections create edges here; channel and variable
                                // mappings stay within the application.
                                if (iom.Connection is IIoDirectConnection iocD)
                                {
                                    IModuleInstance miTarget = IOH.GetDirectTarget(tlAll, mi, iocD);
                                    IModuleInstance miTopTarget = GenH.GetToplevelInst(miTarget);
                                    IModule mdTopTarget = args.Repository.Find(miTopTarget.ModulePath);
                                    string stLocationOfIo = GenH.GetHomeLocationTL(mdTopTarget, miTopTarget);

                                    // As with references, only a direct I/O partner in another
                                    // application that is not the pool needs an edge.
                                    if (false == GenH.StrEqCI("POU Pool", stLocationOfIo) &&
                                        false == GenH.StrEqCI(stAppPath, stLocationOfIo))
                                    {
                                        //create direct edge at both input and output
                                        IModule md1 = args.Repository.Find(miTarget.ModulePath);
                                        IModuleIoDecl2 iod1 = ModuleRepository.FindIo(md1, iocD.OtherIoId) as IModuleIoDecl2;
                                        // Finds the partner's mapping for the other end of the
                                        // connection by declaration id, compared
                                        // case-insensitively.
                                        if (fpdFind == null)
                                            fpdFind = iom_ => GenH.StrEqCI(iocD.OtherIoId, iom_.DeclId);
                                        IIoMapping iomTarget = Fun.Find(fpdFind, miTarget.IoMapping); //erwarteter input
                                        DirectIoInfo dioi = null;
                                        // The argument order puts this instance first when its I/O
                                        // is an input, and the partner first otherwise.
                                        if (iod.Dir == EModuleIo.Input)
                                            dioi = new DirectIoInfo(mi, iom, iod, miTarget, iomTarget, iod1);
                                        else
                                            dioi = new DirectIoInfo(miTarget, iomTarget, iod1, mi, iom, iod);

                                        // The partner application's node is looked up by its path.
                                        // The single direct edge is stored as an in-edge for
                                        // inputs of this application and as an out-edge for its
                                        // outputs.
                                        IComNode nIo = cg[stLocationOfIo];
                                        ComEdge ceDirect = new ComEdge(ComEdge.EFlags.DirectIo, nIo, Fun.Tuple(dioi), Fun.Tuple<DirectProxyMirrorInfo>());
                                        if (iod.Dir == EModuleIo.Input)
                                            cn.AddInEdge(ceDirect);
                                        else
                                            cn.AddOutEdge(ceDirect);
                                    }
                                }
                            }
                        }
                    }
                }
                // The per-application address map is stored after all subtrees are walked.
                // CreateTreeInitCode and CreateInstanceInitCode read it by instance guid.
                cn.SetComAdresses(diaAddresses);

                // naechste app
                uiAppNumber++;
            }
            comGraph = cg;
        }

        /// <summary>
        /// Uses string.Format, so literal braces in a resource format string must be doubled.
        /// </summary>
        static private void TaskProgress(IGeneratorArgs args, string stFormat, params object[] os)
        {
            string st = string.Format(stFormat, os);
            args.ProgressCB.TaskProgress(st);
        }

        /// <summary>
        /// Creates the MODULE_INFOS GVL at project level in the given folder, with global init slot
        /// 40000 and init on online change. It declares one ModuleInfo per distinct module path
        /// found in any top-level subtree.
        /// </summary>
        static void CreateModuleInfos(
                                    List<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    IEnumerable<IModuleInstance> toplevel,
                                    Guid gdFolderStd,
                                    string stModuleBaseNamespace)
        {
            int nPrimaryProject = args.ProjectHandle;
            GenStandardSettings gss = (GenStandardSettings)args.Settings;
            // Fun.Unique runs over the module paths of every instance in every subtree, so all
            // instances of the same module share one info.
            IEnumerable<string> stModuleFBNames =
                Fun.Unique(
                    Fun.Map<IModuleInstance, string>(mi => mi.ModulePath, "",
                        Fun.Join(
                            Fun.Map<IModuleInstance, IEnumerable<IModuleInstance>>(GenH.SubTree, toplevel))));
            Guid gdGVL = GVLH.Create(
                                    nPrimaryProject,
                                    Guid.Empty,
                                    gdFolderStd,
                                    "MODULE_INFOS",
                                    gss.GetGVLPragmas(),
                                    new Pair<string, string>[]{
						                Fun.Pair( CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, "40000"),
						                Fun.Pair( CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE, "")
						            }
                                    );
            cleanupActions.Add(new CleanupAddObject(nPrimaryProject, gdGVL));
            foreach (string stModulePath in stModuleFBNames)
            {
                IModule md = args.Repository.Find(stModulePath);
                // The info name must match what AddChild passes to SetIdentification; both go
                // through GetInfoName.
                string stInstanceName = GetInfoName(nPrimaryProject, md);
                CreateModuleInfoInstance(cleanupActions, gdGVL, args, md, stInstanceName, stModuleBaseNamespace);
            }
        }

        /// <summary>
        /// Creates one proxy FB instance for each referenced module instance that lives in another
        /// application outside the pool, reached from this application's own top-levels. The map
        /// from remote instance to proxy is then stored on the application's com node.
        /// </summary>
        static void CreateProxyInstances(
                                        List<ICleanupAction> cleanupActions,
                                        IGeneratorArgs args,
                                        Guid gdApp,
                                        string stAppPath,
                                        IList<IModuleInstance> tlApp,
                                        IComGraph comGraph,
                                        Guid gdFolderStd)
        {
            Dictionary<IModuleInstance, ProxyInstance> diProxyInstances = new Dictionary<IModuleInstance, ProxyInstance>();
            IComNode cn = comGraph[stAppPath];
            foreach (IModuleInstance miTL in tlApp)
            {
                IModule md = args.Repository.Find(miTL.ModulePath);
                foreach (IModuleInstance mi in GenH.SubTree(miTL))
                {
                    foreach (ISlotInstance si in mi.Slots)
                    {
                        foreach (IModuleConnection mc in si.Modules)
                        {
                            // The ContainsKey check lets the first reference create the proxy;
                            // later references to the same target reuse it.
                            if (mc.Ownership == ESlotOwnership.Reference &&
                                false == diProxyInstances.ContainsKey(mc.Target) &&
                                IsInRemoteApp(args.Repository, mc.Target, stAppPath))
                            {
                                // create proxy instance if it does not yet exist   
                                IModule mdRemote = 
                                    args.Repository.Find(mc.Target.ModulePath);
                                // As in Pass1, only the first proxy declaration of the remote
                                // module is used, and its FB declaration names the proxy's type.
                                IModuleProxyDecl mpd = Fun.First(mdRemote.ProxyDecls);
                                string stProxyFBInstanceName = InstantiateProxyFB(
                                                                cleanupActions,
                                                                args,
                                                                gdApp,
                                                                md,
                                                                mpd,
                                                                miTL,
                                                                mc.Target);
                                // The local address comes from the allocator that Pass1 attached
                                // to this application's node.
                                uint uiLocalComAddr = cn.AddressAllocator.Allocate();
                                ProxyInstance pi = new ProxyInstance(
                                                                stProxyFBInstanceName,
                                                                uiLocalComAddr,
                                                                mpd as IModuleProxyDecl2,
                                                                mc.Target
                                                                );
                                diProxyInstances.Add(mc.Target, pi);
                            }
                        }
                    }
                }
            }
            cn.ProxyInstances = diProxyInstances;
        }

        /// <returns>Instance Path of generated proxy instance, relative to mdTL</returns>
        static string InstantiateProxyFB(
                                    List<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    Guid gdApp,
                                    IModule mdTL,
                                    IModuleProxyDecl mpd,
                                    IModuleInstance tl,
                                    IModuleInstance miRemote)
        {
            int nPrimaryProject = args.ProjectHandle;
            string stGVLName = GenH.GetGVLName(mdTL, tl);
            // Looks up the GVL that CreateInstances created for this top-level; the proxy
            // declaration goes into it.
            Guid gdGVL = GenH.FindObjByName<IGVLObject>(nPrimaryProject, gdApp, stGVLName);
            // The proxy variable name is AC_PROXY_ followed by the remote instance path formatted
            // with "_".
            string stAcPxy = "AC_PROXY_" + GenH.GetInstancePath(miRemote).ToString("_");
            DeclareGlobal(cleanupActions, args, gdGVL, stAcPxy, mpd.FBDecl.Name, null);
            return stGVLName + "." + stAcPxy;
        }

        /// <summary>
        /// True when mi's top-level is outside the pool and its home differs, case-insensitively,
        /// from stAppPath.
        /// </summary>
        static bool IsInRemoteApp(IModuleRepository mrep, IModuleInstance mi, string stAppPath)
        {
            IModuleInstance miTL = GenH.GetToplevelInst(mi);
            IModule mdTL = mrep.Find(miTL.ModulePath);
            return (false == GenH.IsInPoolTL(mdTL, miTL)) &&
                    (false == GenH.StrEqCI(stAppPath, GenH.GetHomeLocationTL(mdTL, miTL)));
        }

        /// <summary>
        /// Builds three functions in the application's AC_Std folder. AC_InitInternal holds the
        /// tree and instance init code. AC_Init calls it with FALSE after the module init slot.
        /// AC_OnlineChange wraps AC_InitInternal(TRUE) between the before and after hooks.
        /// </summary>
        static void CreateInitialization(
                                        List<ICleanupAction> cleanupActions,
                                        IGeneratorArgs args,
                                        string stAppPath,
                                        Guid gdApp,
                                        IEnumerable<IModuleInstance> tlApp,
                                        IEnumerable<IModuleInstance> tlPool,
                                        Guid gdFolderStd,
                                        IComGraph comGraph,
                                        string stModuleBaseNamespace)
        {
            StringBuilder sb = new StringBuilder();


            IComNode cn = comGraph[stAppPath];
            string stMEnvName;
            // The order in sb is the order of the generated function body: tree setup, then
            // parameters, slots and arrays, then the Init calls.
            CreateTreeInitCode(cleanupActions,
                               args,
                               Fun.Join(tlApp, tlPool),
                               gdApp,
                               gdFolderStd,
                               sb,
                               cn.ComAddresses,
                               stModuleBaseNamespace,
                               out stMEnvName);

            CreateInstanceInitCode(
                                    Fun.Join(tlApp, tlPool),
                                    args,
                                    stAppPath,
                                    sb,
                                    comGraph,
                                    cn.ProxyInstances,
                                    stMEnvName
                                    );

            StringBuilder sbOnlineChangeBefore = new StringBuilder();
            StringBuilder sbOnlineChangeAfter = new StringBuilder();

            CreateOnlineChangeCode(
                                    args,
                                  Fun.Join(tlApp, tlPool),
                                  sbOnlineChangeBefore,
                                  sbOnlineChangeAfter,
                                  cn.ProxyInstances
                                  );

            //create AC_InitInternal(bool bOnlineChange)
            CreateFun(cleanupActions,
                       args,
                       gdApp,
                       gdFolderStd,
                       "AC_InitInternal",
                       "VAR_INPUT\n  bOnlineChange : BOOL ;\nEND_VAR\nVAR\n  hnd : " + stModuleBaseNamespace + ".ModuleHandle ;\nEND_VAR",
                       sb.ToString()
                       );

            //create AC_Init
            CreateFun(cleanupActions,
                        args,
                        gdApp,
                        gdFolderStd,
                        "AC_Init",
                        "",
                        "AC_InitInternal(FALSE);",
                        new string[] { ExtST.AttrLinkAlways(), ExtST.AttrCallAfterGlobalInitSlot(Common.GLOBAL_MODULE_INIT_SLOT) }
                        );

            //create AC_OnlineChange
            StringBuilder sbOnlineChange = new StringBuilder();
            // An online change runs the before hooks, then re-initialisation with bOnlineChange
            // TRUE, which also re-applies default parameters, then the after hooks.
            sbOnlineChange.Append(sbOnlineChangeBefore);
            sbOnlineChange.Append("AC_InitInternal(TRUE);\n");
            sbOnlineChange.Append(sbOnlineChangeAfter);
            CreateFun(cleanupActions,
                        args,
                        gdApp,
                        gdFolderStd,
                        "AC_OnlineChange",
                        "",
                        sbOnlineChange.ToString(),
                        new string[] { ExtST.AttrLinkAlways(), ExtST.AttrCallAfterOnlineChangeSlot(Common.GLOBAL_MODULE_INIT_SLOT) }
                        );
        }

        /// <summary>
        /// Creates GVL_MODULE_TREE in the application with the tree, its node array and the MEnv.
        /// It emits init lines that link the environment to the tree and to the RMP service, size
        /// the tree, and then add every instance with its com address.
        /// </summary>
        static void CreateTreeInitCode(
                                        List<ICleanupAction> cleanupActions,
                                        IGeneratorArgs args,
                                        IEnumerable<IModuleInstance> toplevel,
                                        Guid gdApp,
                                        Guid gdFolder,
                                        StringBuilder sb,
                                        IDictionary<Guid, uint> diAppComAddresses,
                                        string stModuleBaseNamespace,
                                        out string stMEnvName)
        {
            GenStandardSettings gss = ((GenStandardSettings)args.Settings);

            
            Guid gdGVL =
                GVLH.Create(args.ProjectHandle,
                                    gdApp,
                                    gdFolder,
                                    "GVL_MODULE_TREE",
                                    gss.GetGVLPragmas(),
                                    new Pair<string, string>[] { }
                                    );
            cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdGVL));


            // One node per instance in all subtrees plus one more. Example: top-levels with 3 and
            // 1 instances give 4 + 1 = 5, used for both the array declaration and the Init call.
            int iCount = GetCount(toplevel) + 1;
            string stModuleTreeName = "Module_Tree";
            DeclareGlobal(cleanupActions,
                            args,
                            gdGVL,
                            stModuleTreeName,
                            stModuleBaseNamespace + ".ModuleTree",
                            null
                            );

            string stNodesArrayName = "aNodes";
            DeclareGlobal(cleanupActions,
                            args,
                            gdGVL,
                            stNodesArrayName,
                            ExtST.GetArrayDecl(iCount, stModuleBaseNamespace + ".MNode"),
                            null
                            );

            stMEnvName = "AC_Environment";
            DeclareGlobal(cleanupActions,
                            args,
                            gdGVL,
                            stMEnvName,
                            stModuleBaseNamespace + ".MEnv",
                            null
                            );


            sb.AppendFormat("{0}.mtree := {1} ;\n", stMEnvName, stModuleTreeName);
            // RMP_SERVICE_NAME is declared later by InstantiateRMPService in the AC_RMP GVL; this
            // line only refers to it by name.
            sb.AppendFormat("{0}.rmps := {1} ;\n", stMEnvName, RMP_SERVICE_NAME);

            sb.AppendFormat("{0}.Init(ADR({1}), {2});\n",
                            stModuleTreeName,
                            stNodesArrayName,
                            iCount
                            );
            // Every parent is added before its children: all top-levels first, then each subtree
            // breadth-first.
            foreach (IModuleInstance miTop in Fun.Reversed(toplevel)) //reveresed because we have to insert entry points to task first
            {
                // The addresses come from Pass1, which walked the same application and pool
                // subtrees.
                uint uiComAddr = diAppComAddresses[miTop.InstanceGuid];
                AddChild(args.ProjectHandle, args.Repository, sb, stModuleTreeName, miTop, uiComAddr, stMEnvName);
            }
            foreach (IModuleInstance miTop in toplevel)
            {
                // SubTreeBFS includes the root, and DropN(1, ...) skips it because the top-level
                // was already added above.
                foreach (IModuleInstance miChild in Fun.DropN(1, GenH.SubTreeBFS(miTop, true)))
                {
                    uint uiComAddr = diAppComAddresses[miChild.InstanceGuid];
                    AddChild(args.ProjectHandle, args.Repository, sb, stModuleTreeName, miChild, uiComAddr, stMEnvName);
                }
            }
        }

        /// <summary>
        /// Sums the subtree sizes of the given top-levels; CreateTreeInitCode adds one to the
        /// result.
        /// </summary>
        static int GetCount(IEnumerable<IModuleInstance> mis)
        {
            int iCount = 0;
            //just count FB instances that are required
            foreach (IModuleInstance mi in mis)
            {
                iCount += Fun.Count(GenH.SubTree(mi));
            }
            return iCount;
        }

        /// <summary>
        /// Emits two lines per instance. First, AddChild with the parent's FB path, or 0 for a
        /// top-level, storing the node handle in hnd. Second, SetIdentification on the instance's
        /// FB with its name, its module info, its hex com address, that handle and the environment.
        /// hnd is the VAR declared in AC_InitInternal.
        /// </summary>
        static void AddChild(
                            int nPrimaryProject,
                            IModuleRepository mrep,
                            StringBuilder sb,
                            string stModuleTreeName,
                            IModuleInstance miChild,
                            uint uiComAddr,
                            string stMEnvName)
        {
            string stParent = miChild.Parent == null ? "0" : GenH.GetInstFBPath(mrep, miChild.Parent).ToString();
            string stChild = GenH.GetInstFBPath(mrep, miChild).ToString();
                                    
            sb.AppendFormat("hnd := {0}.AddChild({1}, {2});\n", stModuleTreeName, stParent, stChild);
            DPath dpath = GenH.GetInstFBPath(mrep, miChild);
            IModule md = mrep.Find(miChild.ModulePath);
            sb.AppendFormat("{0}.SetIdentification(ADR('{1}'), ADR({2}), {3}, hnd, ADR({4})) ;\n",
                            dpath,
                            miChild.InstanceName,
                            GetInfoName(nPrimaryProject, md),
                            ToIECHexLiteral(uiComAddr),
                            stMEnvName);
        }

        /// <summary>
        /// Emits the parameter, slot, array and reference assignments for every instance, then
        /// identification for each proxy. Init(bOnlineChange) calls for top-levels and proxies are
        /// collected separately, so they come after all assignments and after the block of default
        /// parameters.
        /// </summary>
        static void CreateInstanceInitCode(IEnumerable<IModuleInstance> toplevel, IGeneratorArgs args,
                                            string stAppPath,
                                            StringBuilder sb,
                                            IComGraph comGraph,
                                            IDictionary<IModuleInstance, ProxyInstance> diProxyInstances,
                                            string stMEnvName)
        {

            StringBuilder sbInitCallsAfterDefParams = new StringBuilder();
            StringBuilder sbDefParams = new StringBuilder();
            foreach (IModuleInstance miTop in toplevel)
            {
                foreach (IModuleInstance mi in GenH.SubTree(miTop))
                {
                    IModule md = args.Repository.Find(mi.ModulePath);

                    CreateInitCode(mi, md, args, sb, sbDefParams, diProxyInstances);
                }
                // Only top-levels, not their descendants, get an Init call here.
                sbInitCallsAfterDefParams.AppendFormat("{0}.Init(bOnlineChange);\n",
                                GenH.GetInstFBPath(args.Repository, miTop));


            }
            foreach (KeyValuePair<IModuleInstance, ProxyInstance> kvpProxyInstances in diProxyInstances)
            {
                IModuleInstance miRemote = kvpProxyInstances.Key;
                ProxyInstance pi = kvpProxyInstances.Value;
                IModuleInstance miRemoteTL = GenH.GetToplevelInst(miRemote);
                IModule mdRemoteTL = args.Repository.Find(miRemoteTL.ModulePath);
                string stOtherAppPath = GenH.GetHomeLocationTL(mdRemoteTL, miRemoteTL);
                // The proxy needs the remote instance's address as allocated in the remote
                // application's own node, together with the local address given to the proxy.
                uint uiOtherAppComAddr = comGraph[stOtherAppPath].ComAddresses[miRemote.InstanceGuid];
                sb.AppendFormat("{0}.SetProxyIdentification(ADR('{1}'), {2}, {3}, ADR({4})) ;\n",
                                pi.FBInstancePath,
                                miRemote.InstanceName,
                                ToIECHexLiteral(uiOtherAppComAddr),
                                ToIECHexLiteral(pi.LocalComAddress),
                                stMEnvName);
                sbInitCallsAfterDefParams.AppendFormat("{0}.Init(bOnlineChange);\n",
                    pi.FBInstancePath);
            }


            // Defaults that are not overridden are wrapped in IF bOnlineChange, so they run on an
            // online change but not from AC_Init.
            if (sbDefParams.Length != 0)
            {
                sb.Append("IF bOnlineChange THEN\n");
                sb.Append(sbDefParams);
                sb.Append("END_IF\n");
            }
            sb.Append(sbInitCallsAfterDefParams);
        }

        /// <summary>
        /// Emits the init assignments for one instance's FB. A parameter's value comes from the
        /// instance's explicit value, else an overridden default, else the plain default. Enum
        /// values are rewritten to qualified names. Explicit and overridden values go into sb, and
        /// plain defaults go into sbDefParams with four leading blanks.
        /// </summary>
        static void CreateInitCode(IModuleInstance mi,
                                        IModule md,
                                        IGeneratorArgs args,
                                        StringBuilder sb,
                                        StringBuilder sbDefParams,
                                        IDictionary<IModuleInstance, ProxyInstance> diProxyInstances)
        {
            DPath dpath = GenH.GetInstFBPath(args.Repository, mi);
            Dictionary<string, string> parameters = GenH.ParamValueDict(mi);
            foreach (IModuleParamDecl mpd in md.Params)
            {
                // The lookup uses the upper-cased declaration id.
                string id = mpd.Id.ToUpperInvariant();
                string expr;
                StringBuilder sbTarget;
                string tailBlanks;
                ICompileInfo ci = args.CompileInfo;
                    
                if (parameters.ContainsKey(id))
                {
                    if (ci.IsEnumType(md.FBDeclaration, mpd.Type))
                        expr = GetQualifiedEnumName(mi, md.FBDeclaration, parameters[id], mpd.Type);
                    else
                        expr = parameters[id];
                    sbTarget = sb;
                    tailBlanks = "";
                }
                else if (mpd.DefaultOverridden)
                {
                    if (ci.IsEnumType(md.FBDeclaration, mpd.Type))
                        expr = GetQualifiedEnumName(mi, md.FBDeclaration, mpd.InitialValue, mpd.Type);
                    else
                        expr = mpd.InitialValue;
                    sbTarget = sb;
                    tailBlanks = "";
                }
                else
                {
                    if (ci.IsEnumType(md.FBDeclaration, mpd.Type))
                        expr = GetQualifiedEnumName(mi, md.FBDeclaration, mpd.InitialValue, mpd.Type);
                    else
                        expr = mpd.InitialValue;
                    sbTarget = sbDefParams;
                    tailBlanks = "    ";
                }

                sbTarget.AppendFormat(
                    "{0}{1}.{2} := {3};\n",
                    tailBlanks,
                    dpath,
                    mpd.VarPath,
                    expr);

            }
            foreach (ISlotInstance si in mi.Slots)
            {
                IModuleSlotDecl slot = ModuleRepository.FindSlot(md, si.SlotId);
                // A multi slot gets a count variable, one array element per connected module
                // indexed from 0, and the array's address, or 0 when empty. Example: two modules
                // give count 2, elements [0] and [1], then ADR of the array.
                if (slot.SlotType == ESlotType.Multi)
                {
                    sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                        slot.ArraySizeVarPath, si.Modules.Count);
                    string addrArrayOrNull = "0";

                    if (si.Modules.Count > 0)
                    {
                        string arrayPath = GetArrayPath(args.Repository, md, mi,
                            slot).ToString();
                        addrArrayOrNull = "ADR(" + arrayPath + ")";

                        int iNo = 0;
                        foreach (IModuleConnection c in si.Modules)
                        {
                            sb.AppendFormat("{0}[{1}] := {2};\n",
                                arrayPath,
                                iNo,
                                GetConnectedFBInstance(args.Repository, c, diProxyInstances));
                            iNo++;
                        }
                    }

                    sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                        slot.VarPath, addrArrayOrNull);
                }
                else
                {
                    // A single slot assigns only its first connection; an empty slot emits
                    // nothing.
                    if (si.Modules.Count > 0)
                        sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                            slot.VarPath, GetConnectedFBInstance(args.Repository, si.Modules[0], diProxyInstances));
                }
            }
            foreach (IModuleVarArray2 mva in md.VarArrays)
            {
                string arrayPath = GetArrayPath(args.Repository, md, mi,
                    mva).ToString();

                // GetVarSizeCount is unwrapped with .Value, so an array whose size cannot be
                // resolved throws InvalidOperationException here.
                Int64 iCount = GetVarSizeCount(args.CompileInfo, md, mi, mva).Value;

                string addrArrayOrNull = "0";
                // A count of 0 passes 0 instead of an address.
                if (0 < iCount)
                    addrArrayOrNull = "ADR(" + arrayPath + ")";


                sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                    mva.VarPath, addrArrayOrNull);
            }
            foreach (IModuleInstRef ir in mi.InstReferences)
            {
                IModuleInstRefDecl ird =
                    ModuleRepository.FindInstRef(md, ir.DeclId);
                // Interface types are stored as values and other types through ADR, matching the
                // element types that CreateRefInstArrays declares.
                bool inheritsfromIEC_BASE_2_4 = args.CompileInfo.IsInterfaceType(ird.Type);
                if (ird.InstRefType == EInstRefType.Multi)
                {
                    sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                        ird.ArraySizeVarPath, ir.Instances.Count);

                    string addrArrayOrNull = "0";
                    if (ir.Instances.Count > 0)
                    {
                        string arrayPath = GetArrayPath(args.Repository, md, mi,
                                                        ird).ToString();
                        addrArrayOrNull = "ADR(" + arrayPath + ")";

                        int iNo = 0;
                        foreach (string st in ir.Instances)
                        {
                            string value = inheritsfromIEC_BASE_2_4 ? st : string.Format("ADR({0})", st);
                            sb.AppendFormat("{0}[{1}] := {2};\n",
                                arrayPath,
                                iNo,
                                value);
                            iNo++;
                        }
                    }

                    sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                        ird.VarPath, addrArrayOrNull);
                }
                else if (ird.InstRefType == EInstRefType.Single)
                {
                    // A single reference emits only the first listed instance, or nothing when the
                    // list is empty.
                    if (ir.Instances.Count > 0)
                    {
                        string st = ir.Instances[0];
                        string choosenValueOrAdrValue = ird.IsInterfaceType ? st : "ADR(" + st + ")";
                        sb.AppendFormat("{0}.{1} := {2};\n", dpath,
                            ird.VarPath, choosenValueOrAdrValue);
                    }
                }
            }
        }//CreateInitCode

        /// <summary>
        /// Turns an enum value text into a qualified name. Only the part after the last dot is
        /// kept, and it is matched case-insensitively against the enum's constants. The declared
        /// spelling is returned, prefixed by the enum name and, when the library has one in the
        /// target application, its namespace. Example: "E.Run" yields stName "Run". Throws
        /// ArgumentException when the enum or the value is not found.
        /// </summary>
        static string GetQualifiedEnumName(IModuleInstance mi, IDecl decl, string stValue, string stType)
        {
            string[] stParts = stValue.Split('.');
            string stName = stParts[stParts.Length - 1];
            ISourcePos pos = decl.Pos;
            ISignature2 sig = CompileInfo.GetEnumSig(pos.ProjectHandle, pos.ObjectGuid, stType);
            if (sig == null)
                throw new ArgumentException("Enum not found");
            // The project handle comes from Common.PrimaryProject, not from args. The top-level's
            // home decides which application's library namespace applies, with Guid.Empty for the
            // pool.
            int nPrimaryProject = Common.PrimaryProject().Handle;
            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(nPrimaryProject, GenH.GetToplevelInst(mi).InstanceGuid);
            string stAppPath = GenH.GetHomeLocationTL(mio);
            Guid gdApp = Guid.Empty;
            if (stAppPath != "POU Pool")
                gdApp = GenH.FindAppByPath(nPrimaryProject, stAppPath);
            IProject libProject = LibH.GetProjectById(((ISignature)sig).LibraryPath);
            DPath dpNamespace = LibH.GetNamespaceFromLibProject(nPrimaryProject, gdApp, libProject);
            IVariable variable = Fun.Find<IVariable>(v => GenH.StrEqCI(stName, v.OrgName), ((ISignature)sig).Constant);
            if (variable == null)
                throw new ArgumentException("Enum Value not found");
            if (dpNamespace != DPath.Empty)
                return dpNamespace.ToString() + "." + sig.NameExpression.ToString() + "." + variable.OrgName;
            return sig.NameExpression.ToString() + "." + variable.OrgName;
        }

        /// <summary>
        /// A reference to a target that has a proxy in this application resolves to the proxy's
        /// path. Inline children and local targets use their own instance FB path.
        /// </summary>
        static string GetConnectedFBInstance(IModuleRepository mrep, IModuleConnection c, IDictionary<IModuleInstance, ProxyInstance> diProxyInstances)
        {
            ProxyInstance pi;
            if (c.Ownership == ESlotOwnership.Reference &&
                diProxyInstances.TryGetValue(c.Target, out pi))
                return pi.FBInstancePath;
            else
                return GenH.GetInstFBPath(mrep, c.Target).ToString();
        }
        #region lclike methods

        /// <summary>
        /// Collects OnBeforeOnlineChange and OnAfterOnlineChange calls for each given top-level and
        /// each proxy; descendants get no calls here.
        /// </summary>
        static void CreateOnlineChangeCode(
                            IGeneratorArgs args,
                            IEnumerable<IModuleInstance> toplevel,
                            StringBuilder sbBefore,
                            StringBuilder sbAfter,
                            IDictionary<IModuleInstance, ProxyInstance> diProxyInstances)
        {
            foreach (IModuleInstance mi in toplevel)
            {
                DPath dpath = GenH.GetInstFBPath(args.Repository, mi);
                sbBefore.AppendFormat("{0}.OnBeforeOnlineChange();\n", dpath);
                sbAfter.AppendFormat("{0}.OnAfterOnlineChange();\n", dpath);
            }
            foreach (ProxyInstance pi in diProxyInstances.Values)
            {
                sbBefore.AppendFormat("{0}.OnBeforeOnlineChange();\n", pi.FBInstancePath);
                sbAfter.AppendFormat("{0}.OnAfterOnlineChange();\n", pi.FBInstancePath);
            }
        }
        #endregion
        #region IEC compile helper functions

        
        /// <summary>Convert an unsigned 32bit integer to a hexadecimal integer literal</summary>
        static string ToIECHexLiteral(uint uiComAddr)
        {
            // Uses the language model's IEC converter in hex display mode and formats the value as
            // UDINT.
            ILanguageModelManager lmm = PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr;
            IConverterToIEC lmtoIEC = lmm.GetConverterToIEC(true, true, DisplayMode.Hex);

            return lmtoIEC.GetInteger(uiComAddr, TypeClass.UDInt);
        }

        #endregion


        #region instancing

        static void CreateInstances(List<ICleanupAction> cleanupActions,
                                     IGeneratorArgs args,
                                     IEnumerable<IModuleInstance> tlAll,
                                     Guid gdParent,
                                     IModuleInstance tl,
                                     Guid gdFolderStd,
                                     Guid gdFolderFBs)
        {
            GenStandardSettings gss = ((GenStandardSettings)args.Settings);

            IModule md = args.Repository.Find(tl.ModulePath);

            int nPrimaryProject = args.ProjectHandle;
            string stGVLName = GenH.GetGVLName(md, tl);

            // An existing GVL is reused and gets no new cleanup action.
            Guid gdGVL = GenH.FindObjByName<IGVLObject>(nPrimaryProject, gdParent, stGVLName);
            // create VarGroup as GVL
            if (gdGVL == Guid.Empty)
            {
                gdGVL =
                    GVLH.Create(nPrimaryProject,
                                        gdParent,
                                        gdFolderStd,
                                        stGVLName,
                                        gss.GetGVLPragmas(),
                                        new Pair<string, string>[] { }
                                        );
                if (gdGVL == Guid.Empty)
                    throw new Exception(Strings.Gen_Std_CouldNotCreateGVL);
                cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdGVL));
            }

            // create hierarchy of FBs
            string stFBName = CreateInstanceFBs(cleanupActions,
                                        args,
                                        tlAll,
                                        gdParent,
                                        gdFolderFBs,
                                        tl);

            // daktuelle gvl instanz eintragen
            DeclareGlobal(
                            cleanupActions,
                            args,
                            gdGVL,
                            GenH.GetInstFBName(args.Repository, tl),
                            stFBName,
                            null,
                            Fun.ToArr(md.ToplevelInfo.Pragmas)
                            );
        }

        /// <summary>
        /// Creates AC_Std and, when requested, AC_FBs under gdApp, or at project level when gdApp
        /// is Guid.Empty. Each folder gets a cleanup action, and gdFolderFBs is Guid.Empty when
        /// that folder is not made.
        /// </summary>
        static void CreateFoldersForApp(
                                        List<ICleanupAction> cleanupActions,
                                        int nProj,
                                        Guid gdApp,
                                        out Guid gdFolderStd,
                                        out Guid gdFolderFBs,
                                        bool bCreateFolderFBs)
        {
            gdFolderStd = ObjHelper.CreateFolder(nProj, "AC_Std", gdApp, false);
            cleanupActions.Add(new CleanupAddFolder(nProj, gdFolderStd));
            if (bCreateFolderFBs)
            {
                gdFolderFBs = ObjHelper.CreateFolder(nProj, "AC_FBs", gdApp, false);
                cleanupActions.Add(new CleanupAddFolder(nProj, gdFolderFBs));
            }
            else
                gdFolderFBs = Guid.Empty;
        }

        /// <summary>
        /// Creates one derived FB per instance that needs extra members. The subtree is visited in
        /// post-order, so each child's FB name is in diFBName before its parent's declaration looks
        /// it up. Instances without extra members use the module's library FB directly. Returns the
        /// FB type name of the top-level.
        /// </summary>
        static string CreateInstanceFBs(List<ICleanupAction> cleanupActions,
                                        IGeneratorArgs args,
                                        IEnumerable<IModuleInstance> tlAll,
                                        Guid gdParent,
                                        Guid gdFolder,
                                        IModuleInstance tl
                                        )
        {
            GenStandardSettings gss = ((GenStandardSettings)args.Settings);

            int nPrimaryProject = args.ProjectHandle;

            Dictionary<IModuleInstance, string> diFBName = new Dictionary<IModuleInstance, string>();
            foreach (IModuleInstance mi in GenH.SubTreeDFS(tl, Fun.DFSOrder.Postorder))
            {
                string stFBName0 = "AC_" + GenH.GetInstancePath(mi).ToString("_");
                // The name is made unique among the application's POUs, so a clash yields a name
                // other than the plain AC_ path.
                string stFBName = ObjHelper.GetUniquePOUName(nPrimaryProject, gdParent, stFBName0);

                IModule md = args.Repository.Find(mi.ModulePath);
                string stD = CreateInstFBDecl(args, tlAll, md, mi, stFBName, diFBName);
                if (stD != "")
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string st in gss.GetFBPragmas())
                        sb.AppendFormat("{0}\n", st);
                    sb.Append(stD);
                    // The body only calls the base implementation; the generated FB adds members
                    // but no behaviour.
                    Guid gdPou = ObjHelper.CreatePOU(
                                            nPrimaryProject,
                                            gdParent,
                                            gdFolder,
                                            stFBName,
                                            sb.ToString(),
                                            "SUPER^();",
                                            false);

                    cleanupActions.Add(new CleanupAddObject(nPrimaryProject, gdPou));
                    diFBName.Add(mi, stFBName);
                }
                else
                {
                    diFBName.Add(mi, GenH.GetQualifiedFBName(args.ProjectHandle, md.FBDeclaration));
                }
            }

            return diFBName[tl];
        }

        //returns empty string if there is no internal variable array or slot declaration
        static string CreateInstFBDecl(
                                        IGeneratorArgs args,
                                        IEnumerable<IModuleInstance> tlAll,
                                        IModule md,
                                        IModuleInstance mi,
                                        string stFBName,
                                        IDictionary<IModuleInstance, string> diFBName)
        {
            StringBuilder sbDecls = new StringBuilder();
            foreach (ISlotInstance si in mi.Slots)
            {
                IModuleSlotDecl slot = ModuleRepository.FindSlot(md, si.SlotId);
                foreach (IModuleConnection mc in si.Modules)
                {
                    // Referenced connections are not members; CreateInitCode assigns them instead.
                    if (mc.Ownership == ESlotOwnership.Inline)
                    {
                        IModuleInstance miChild = mc.Target;
                        foreach (string st in slot.Pragmas)
                            sbDecls.AppendFormat("{0}\n", st);
                        // diFBName[miChild] is already filled because post-order visits every
                        // child before its parent.
                        sbDecls.AppendFormat("    {0} : {1};\n", GenH.GetInstFBName(args.Repository, miChild), diFBName[miChild]);
                    }
                }
            }
            CreateMultiSlotArrays(sbDecls, args, md, mi);
            CreateVarSizeArrays(sbDecls, args, md, mi);
            CreateRefInstArrays(sbDecls, args, md, mi);
            CreateDirectIoBufferVars(sbDecls, args, tlAll, md, mi);
            if (0 == sbDecls.Length)
                return "";
            StringBuilder sbFBDecl = new StringBuilder();
            sbFBDecl.Append(GVLH.GEN_CODE_COMMENT);
            sbFBDecl.AppendFormat("FUNCTION_BLOCK {0} EXTENDS {1}\n", stFBName, GenH.GetQualifiedFBName(args.ProjectHandle, md.FBDeclaration));
            sbFBDecl.AppendFormat("VAR_INPUT\n");
            sbFBDecl.Append(sbDecls);
            sbFBDecl.Append("END_VAR\n");
            return sbFBDecl.ToString();
        }

        static void CreateMultiSlotArrays(StringBuilder sb, IGeneratorArgs args, IModule md, IModuleInstance mi)
        {
            foreach (ISlotInstance si in mi.Slots)
            {
                IModuleSlotDecl slot = ModuleRepository.FindSlot(md, si.SlotId);
                // Only non-empty multi slots get an array, matching CreateInitCode, which assigns
                // 0 instead of an address when the slot is empty.
                if (slot.SlotType == ESlotType.Multi && si.Modules.Count > 0)
                {
                    string stArrayVarName = GetArrayVarName(md, slot);
                    string stArrayDecl = ExtST.GetArrayDecl(si.Modules.Count, slot.Type.GetQualifiedName(args.ProjectHandle, Guid.Empty));
                    sb.AppendFormat("    {0} : {1};\n", stArrayVarName, stArrayDecl);
                }
            }
        }

        static void CreateVarSizeArrays(StringBuilder sb, IGeneratorArgs args, IModule md,
            IModuleInstance mi)
        {
            foreach (IModuleVarArray2 va in md.VarArrays)
            {
                string stArrayVarName = GetVarSizeArrayVarName(md, va);
                Int64 iCount = GetVarSizeCount(args.CompileInfo, md, mi, va).Value;
                string stType = va.Type.GetQualifiedName(args.ProjectHandle, Guid.Empty);
                string stArrayDecl = ExtST.GetArrayDecl(iCount,
                    stType);
                foreach (string st in ((IModuleVarArray)va).Pragmas)
                    sb.AppendFormat("{0}\n", st);
                sb.AppendFormat("    {0} : {1};\n", stArrayVarName, stArrayDecl);
            }
        }

        static void CreateRefInstArrays(StringBuilder sb, IGeneratorArgs args,
            IModule md, IModuleInstance mi)
        {
            ICompileInfo ci = args.CompileInfo;
            foreach (IModuleInstRef ir in mi.InstReferences)
            {
                IModuleInstRefDecl ird =
                    ModuleRepository.FindInstRef(md, ir.DeclId);
                // Only non-empty multi references get an array. The element type is the reference
                // type itself for interfaces and POINTER TO that type otherwise.
                if (ird.InstRefType == EInstRefType.Multi && ir.Instances.Count > 0)
                { 
                    bool inheritsfromIEC_BASE_2_4 = ci.IsInterfaceType(ird.Type);
                    string stArrayVarName = GetArrayVarName(md, ird);
                    string stType = ird.Type.GetQualifiedName(args.ProjectHandle, Guid.Empty);
                    string stDataType =
                        inheritsfromIEC_BASE_2_4 ?
                            stType :
                            string.Format("POINTER TO {0}", stType);
                    string stArrayDecl = ExtST.GetArrayDecl(ir.Instances.Count,
                        stDataType);
                    sb.AppendFormat("    {0} : {1};\n", stArrayVarName, stArrayDecl);
                }
            }
        }

        /// <summary>
        /// Declares a buffer member for each input whose direct partner lies in the same
        /// application or the pool. Inputs fed from another application read an AC_RemoteIo_Buffer
        /// global instead. The member type is the I/O declaration's type text.
        /// </summary>
        static void CreateDirectIoBufferVars(StringBuilder sbDecls,
            IGeneratorArgs args, IEnumerable<IModuleInstance> tlAll, IModule md, IModuleInstance mi)
        {
            foreach (IIoMapping iom in mi.IoMapping)
            {
                IModuleIoDecl iod = ModuleRepository.FindIo(md, iom.DeclId);
                IIoConnection ioc = iom.Connection;
                if (iod.Dir == EModuleIo.Input && ioc.ConnectionType == EIoConnectionType.Direct
                        &&
                        false == IsRemoteDirectConnection(args.Repository, tlAll, mi, iom)
                    )
                    sbDecls.AppendFormat("    {0} : {1};\n",
                                            GetIoBufferVarName(iod),
                                            iod.Type
                                            );
            }
        }

        static bool IsRemoteDirectConnection(IModuleRepository mrep,
            IEnumerable<IModuleInstance> tlAll, IModuleInstance mi, IIoMapping iom)
        {
            // Non-direct connections give false; direct ones give InRemoteApps between this
            // instance and its partner.
            if (iom.Connection.ConnectionType == EIoConnectionType.Direct)
            {
                IIoDirectConnection iocD = (IIoDirectConnection) iom.Connection;
                IModuleInstance miOther = IOH.GetDirectTarget(tlAll, mi, iocD);
                return InRemoteApps(mrep, mi, miOther);
            }
            return false;

        }

        /// <summary>
        /// The name is derived from the I/O variable path alone. CreateDirectIoAssignment prefixes
        /// it with the owning instance's FB path.
        /// </summary>
        static string GetIoBufferVarName(IModuleIoDecl iod)
        {
            return "AC_Io_Buffer_" + GenH.ReplaceDotsBracketsEtc(iod.VarPath);
        }

        /// <summary>
        /// Resolves a variable-size array's length from the variable named by ArraySizeVarPath.
        /// Sources are checked in order, a later hit overriding an earlier one. A matching
        /// parameter gives the instance value or its initial value. A slot with that size variable
        /// gives its connection count, and an instance reference gives its instance count. Only
        /// when none matched is the initial value from the FB declaration used. Example: 3 modules
        /// in the slot give "3" and then 3; null means no source gave a value.
        /// </summary>
        public static Int64? GetVarSizeCount(ICompileInfo ci, IModule md, IModuleInstance mi,
            IModuleVarArray2 vsa)
        {
            string stValue = null;

            IModuleParamDecl pd = Fun.Find(
                                        pd_ => GenH.StrEqCI(pd_.VarPath, vsa.ArraySizeVarPath),
                                        md.Params
                                        );
            if (pd != null)
            {
                IParamValue pv = Fun.Find(
                                        pv_ => GenH.StrEqCI(pv_.DeclId, pd.Id),
                                        mi.ParameterValues
                                        );
                if (pv != null)
                    stValue = pv.Value;
                else
                    stValue = pd.InitialValue;
            }

            IModuleSlotDecl sd = Fun.Find(
                                     sd_ => GenH.StrEqCI(sd_.ArraySizeVarPath, vsa.ArraySizeVarPath),
                                     md.Slots
                                     );
            if (sd != null)
            {
                ISlotInstance si = Fun.Find(
                                         si_ => GenH.StrEqCI(si_.SlotId, sd.Id),
                                         mi.Slots
                                         );
                if (si != null)
                    stValue = si.Modules.Count.ToString();
            }

            IModuleInstRefDecl ird = Fun.Find(
                                       ird_ => GenH.StrEqCI(ird_.ArraySizeVarPath, vsa.ArraySizeVarPath),
                                       md.InstanceRefs
                                       );
            if (ird != null)
            {
                IModuleInstRef iri = Fun.Find(
                                           iri_ => GenH.StrEqCI(iri_.DeclId, ird.Id),
                                           mi.InstReferences
                                           );
                if (iri != null)
                    stValue = iri.Instances.Count.ToString();
            }

            if (stValue == null)
            {
                IList<Pair<IDecl, IVar>> decls = MDH.FindInputVarP(
                                                                    ci,
                                                                    md.FBDeclaration,
                                                                    vsa.ArraySizeVarInstancePath);
                string stInfo;
                stValue = CompileInfo.GetInitialValueLit(
                                                        md.FBDeclaration,
                                                        vsa.ArraySizeVarPath,
                                                        Fun.Last(decls), 
                                                        out stInfo);
            }
            if (stValue != null)
            {
                // The IEC literal is converted to a primitive whose text uint.Parse then reads. A
                // negative or non-integer value makes Parse throw.
                object o = CompileInfo.PrimitiveFromIECLiteral(stValue, out TypeClass _);
                return uint.Parse(o.ToString());
            }
            return null;
        }

        /// <summary>
        /// Uses the array's own instance name format, or DEFAULT_ARRAY_INST_NAME when that is
        /// empty.
        /// </summary>
        static string GetVarSizeArrayVarName(IModule md, IModuleVarArray vsa)
        {
            string stInstanceName = vsa.InstanceName != "" ?
                        vsa.InstanceName
                        :
                        DEFAULT_ARRAY_INST_NAME;
            return GetArrayVarName(stInstanceName, md.ModuleName, vsa.VarPath);
        }

        static string GetArrayVarName(IModule md, IModuleSlotDecl slot)
        {
            string stInstanceName = DEFAULT_ARRAY_INST_NAME;
            return GetArrayVarName(stInstanceName, md.ModuleName, slot.VarPath);
        }

        static string GetArrayVarName(IModule md, IModuleInstRefDecl rid)
        {
            string stInstanceName = DEFAULT_ARRAY_INST_NAME;
            return GetArrayVarName(stInstanceName, md.ModuleName, rid.VarPath);
        }

        /// <summary>
        /// Upper-cases the whole format, then replaces %INSTANCENAME% with the module name and
        /// %VARIABLEPATH% with the variable path passed through GenH.ReplaceDotsBracketsEtc.
        /// Because of the upper-casing, mixed-case placeholders still match, and any literal text
        /// in a custom format ends up upper-case too.
        /// </summary>
        static string GetArrayVarName(string stFormat, string stModuleName, string stVarPath)
        {
            string stArrayVarName = stFormat.ToUpperInvariant().Replace("%INSTANCENAME%", stModuleName);
            return stArrayVarName.Replace("%VARIABLEPATH%", GenH.ReplaceDotsBracketsEtc(stVarPath));
        }

        static DPath GetArrayPath(IModuleRepository mrep,
                                    IModule md,
                                    IModuleInstance mi,
                                    IModuleVarArray vsa)
        {
            return GetArrayPath(mrep, mi, GetVarSizeArrayVarName(md, vsa));
        }

        static DPath GetArrayPath(IModuleRepository mrep,
                                    IModule md,
                                    IModuleInstance mi,
                                    IModuleSlotDecl slot)
        {
            return GetArrayPath(mrep, mi, GetArrayVarName(md, slot));
        }

        static DPath GetArrayPath(IModuleRepository mrep,
                                    IModule md,
                                    IModuleInstance mi,
                                    IModuleInstRefDecl rid)
        {
            return GetArrayPath(mrep, mi, GetArrayVarName(md, rid));
        }

        static DPath GetArrayPath(IModuleRepository mrep, IModuleInstance mi, string stArrayName)
        {
            // The array is a member of the instance's FB, so its path is the instance FB path plus
            // the array name.
            return GenH.GetInstFBPath(mrep, mi) + stArrayName;
        }

        static void CreateModuleInfoInstance(List<ICleanupAction> cleanupActions,
                                         Guid gdGVL,
                                         IGeneratorArgs args,
                                         IModule md,
                                         string stInstanceName,
                                         string stModuleBaseNamespace)
        {
            // The ModuleInfo's init passes the address of a string holding the module's qualified
            // FB name, e.g. (pbyModuleType := ADR('<qualified FB>')), and it is re-initialised on
            // online change.
            string stTypeParamValue = GenH.GetQualifiedFBName(args.ProjectHandle, md.FBDeclaration);
            string stParam = string.Format("(pbyModuleType := ADR('{0}'))", stTypeParamValue);
            DeclareGlobal(cleanupActions,
                            args,
                            gdGVL,
                            stInstanceName,
                            stModuleBaseNamespace + ".ModuleInfo",
                            stParam,
                            new[] { ExtST.AttrInitOnOnlChange() }
                            );
        }


        static string GetInfoName(int nPrimaryProject, IModule md)
        {
            // Both CreateModuleInfos and AddChild use this name, so the declared info and the
            // referenced info agree.
            string stpath = GenH.GetQualifiedModulePath(nPrimaryProject, md);
            return GenH.ReplaceDots(stpath) + "_INFO";
        }

        #endregion

        #region tasks, io and communiocation

        // category generation functions: Std, Io and Communication
        //
        // Std category:
        //   - entry points for std tasks in applications
        //
        // Io category:
        //   - Io mappings in entry points
        //   - entry points for io mappings
        //
        // Communication category:
        //   - entry points for rmp

        static Guid CreateApplication(
                                    List<ICleanupAction> cleanupActions,
                                    int nProj,
                                    string stAppPath)
        {
            // create automatic application
            DPath dpath = new DPath(stAppPath.Trim());
            // The first path element names the device. The application is created under that
            // device's PLC logic child and named after the second element, and the new application
            // gets no cleanup action.
            Guid gdDevice = OH.FindObjByPath<IDeviceObject>(nProj, DPath.SubPath(dpath, 0, 1));
            IMetaObjectStub plc = Fun.Find<IMetaObjectStub>(OH.HasObjType<IPlcLogicObject>, OH.EnumChildren(nProj, gdDevice));
            Guid gdAppl = ObjHelper.CreateAppl(nProj, plc.ObjectGuid, dpath[1]);
            return gdAppl;
        }

        /// <summary>
        /// Resolves tasks for the custom and standard entry points of the application's and pool's
        /// top-levels, recording the task for each top-level and task reference pair. It then
        /// merges the I/O data of pairs that share a task and creates the entry-point programs,
        /// custom tasks first.
        /// </summary>
        static void CreateTasks(
            List<ICleanupAction> cleanupActions,
            IGeneratorArgs args,
            Guid gdApp,
            IEnumerable<IModuleInstance> tlApp,
            IEnumerable<IModuleInstance> tlPool,
            Guid gdFolderStd,
            IDictionary<ModuleTaskRefAbs, IoTempData> diTaskIoData
            )
        {
            IDictionary<ModuleTaskRefAbs, Guid> diTaskMap = new Dictionary<ModuleTaskRefAbs, Guid>();
            IList<EPInfo> cyclicAll = ProcessCustomTasks(
                                    cleanupActions,
                                    args,
                                    gdApp,
                                    diTaskMap,
                                    Fun.Join(tlApp, tlPool));

            IList<EPInfo> stdAll = ProcessStdTasks(
                                    cleanupActions,
                                    args,
                                    gdApp,
                                    diTaskMap,
                                    Fun.Join(tlApp, tlPool));

            // Re-keys the I/O data by task guid through diTaskMap. Data for two references on the
            // same task is concatenated, and the first value is kept as is. Example: two
            // top-levels whose I/O tasks resolve to one task give one IoTempData with both sets of
            // assignments.
            IDictionary<Guid, IoTempData> diTaskIoDataMerged =
                PartitionDict(diTaskIoData,
                              mtr =>
                              {
                                  return diTaskMap[mtr];
                              },
                              (tiod1, tiod2) =>
                              {
                                  return MergeIoTempData(tiod1, tiod2);
                              },
                              Fun.Id<IoTempData>
            );

            CreateEntryPoints(cleanupActions, args, gdApp, gdFolderStd, cyclicAll, diTaskIoDataMerged);
            CreateEntryPoints(cleanupActions, args, gdApp, gdFolderStd, stdAll, diTaskIoDataMerged);
        }

        static IoTempData MergeIoTempData(IoTempData tiod1, IoTempData tiod2)
        {
            // Builds a new IoTempData with tiod1's text before tiod2's and the channel variable
            // lists joined; both inputs are only read.
            return new IoTempData()
            {
                sbInAssignments = AddStringBuilders(tiod1.sbInAssignments, tiod2.sbInAssignments),
                sbOutAssignments = AddStringBuilders(tiod1.sbOutAssignments, tiod2.sbOutAssignments),
                channelVars = ListH.Create(Fun.Join<string>(tiod1.channelVars, tiod2.channelVars))
            };
        }

        static StringBuilder AddStringBuilders(StringBuilder sb1, StringBuilder sb2)
        {
            StringBuilder sbOut = new StringBuilder(sb1.Length + sb2.Length);
            sbOut.Append(sb1);
            sbOut.Append(sb2);
            return sbOut;
        }

        /// <summary>
        /// Groups a dictionary under new keys. The first value for each new key goes through
        /// fConstruct, and later ones are folded in with fCombine in enumeration order.
        /// </summary>
        static IDictionary<K2, V2> PartitionDict<K1, V1, K2, V2>(IDictionary<K1, V1> di, Func<K1, K2> fKey, Func<V2, V1, V2> fCombine, Func<V1, V2> fConstruct)
        {
            Dictionary<K2, V2> diOut = new Dictionary<K2, V2>();

            foreach (KeyValuePair<K1, V1> kvp in di)
            {
                K2 k2 = fKey(kvp.Key);
                V2 v2;
                if (diOut.TryGetValue(k2, out v2))
                {
                    diOut[k2] = fCombine(v2, kvp.Value);
                }
                else
                {
                    diOut.Add(k2, fConstruct(kvp.Value));
                }
            }
            return diOut;
        }

        /// <summary>
        /// For each custom task of each top-level, a matching user task is used when the module
        /// marks the task as embedded. Otherwise TASK_&lt;instance&gt;_&lt;method&gt; is found or
        /// created with the declared priority and interval. Each entry point calls only the custom
        /// method, at the start of the task.
        /// </summary>
        static IList<EPInfo> ProcessCustomTasks(
                                                List<ICleanupAction> cleanupActions,
                                                IGeneratorArgs args,
                                                Guid gdApp,
                                                IDictionary<ModuleTaskRefAbs, Guid> diTaskMap,
                                                IEnumerable<IModuleInstance> tls
                                                )
        {
            IModuleRepository mrep = args.Repository;
            List<EPInfo> ret = new List<EPInfo>();
            foreach (IModuleInstance tl in tls)
            {
                IModule md = mrep.Find(tl.ModulePath);
                foreach (IModuleCustomTaskInfo mcti in md.ToplevelInfo.CustomTasks)
                {
                    //create different task for each instance, because prio can be overridden by taskconfig
                    Guid gdTask = Guid.Empty;

                    if((mcti.Flags & EModuleCustomTaskFlags.HasEmbeddedTask) != 0)
                    {
                        gdTask = FindMatchingTask(args.ProjectHandle, gdApp, mcti);
                    }
                    // If no matching task is found, a new one will be created.
                    if (gdTask == Guid.Empty)
                    {
                        string stTaskName = string.Format("TASK_{0}_{1}", tl.InstanceName, mcti.MethodName);
                        gdTask = FindOrCreateTask(args.ProjectHandle, gdApp, stTaskName, 
                            mcti.Priority, mcti.Interval, true);
                    }
                    ModuleTaskRefAbs mtra = new ModuleTaskRefAbs(tl, GenH.GetRefForCustomTask(mcti));
                    // Add throws if the same top-level and custom task reference are recorded
                    // twice.
                    diTaskMap.Add(mtra, gdTask);
                    ret.Add(new EPInfo(tl,
                                        gdTask,
                                        mcti.MethodName,
                                        ""));
                }
            }
            return ret;
        }

        static IList<EPInfo> ProcessStdTasks(
                                            List<ICleanupAction> cleanupActions,
                                            IGeneratorArgs args,
                                            Guid gdApp,
                                            IDictionary<ModuleTaskRefAbs, Guid> diTaskMap,
                                            IEnumerable<IModuleInstance> tls
                                            )
        {
            IModuleRepository mrep = args.Repository;

            GenStandardSettings gss = (GenStandardSettings)args.Settings;
            List<EPInfo> ret = new List<EPInfo>();
            foreach (IModuleInstance tl in tls)
            {
                IModule md_ = mrep.Find(tl.ModulePath);
                IModuleToplevelInfo ti = md_.ToplevelInfo;
                foreach (EStandardTask mst in GenH.StandardTasks)
                {
                    string stTaskName = GenH.GetTaskName(md_, tl, mst);
                    IModuleStandardTaskInfo stdTaskInfo = ti.GetStandardTaskinfo(mst);
                    if (null != stdTaskInfo)
                    {
                        // The flag is tested on the raw bits; MissingCreateIfRequired set means
                        // the task may be created.
                        Boolean bCreateIfMissing = (((uint)stdTaskInfo.Flags) & ((uint)EModuleStandardTaskInfoFlags.MissingCreateIfRequired)) != 0;

                        Guid gdTask = FindOrCreateTask(args.ProjectHandle, gdApp,
                                                        stTaskName, gss.GetDefaultPrio(mst),
                                                        gss.GetDefaultTaskInterval(mst),
                                                        bCreateIfMissing);
                        SetTaskProperties(
                                args,
                                gdTask,
                                gss.GetDefaultPrio(mst), 
                                gss.GetDefaultTaskInterval(mst));
                        ModuleTaskRefAbs mtra = new ModuleTaskRefAbs(tl, GenH.GetRefForStandardTask(mst));
                        diTaskMap.Add(mtra, gdTask);
                        ret.Add(StdEPInfo(tl, gdTask, StdTaskName(mst)));
                    }
                }
            }
            return ret;
        }

        public static void SetTaskProperties(
                                            IGeneratorArgs args,
                                            Guid gdTask,
                                            byte prio,
                                            TimeSpan interval)
        {
            IMetaObjectStub moTask = OH.GetStub(args.ProjectHandle, gdTask);
            if (false == GenH.IsAutoGen(moTask))
                return;
            ITaskObject to = OH.Resolve<ITaskObject>(args.ProjectHandle, gdTask);
            KindOfTask oldKind = to.KindOf;
            string oldPriority = to.Priority;
            string oldInterval = to.Interval;
            string oldUnit = to.IntervalUnit;
            IUndoableAction ua = new GenericObjAction<ITaskObject>(
                args.ProjectHandle,
                gdTask,
                delegate(ITaskObject tObj)
                {
                    tObj.KindOf = KindOfTask.Cyclic;
                    tObj.Priority = prio.ToString();
                    tObj.Interval = ObjHelper.TimespanToMsLiteral(interval);
                    tObj.IntervalUnit = "ms";
                },
                delegate(ITaskObject tObj)
                {
                    tObj.KindOf = oldKind;
                    tObj.Priority = oldPriority;
                    tObj.Interval = oldInterval;
                    tObj.IntervalUnit = oldUnit;
                },
                "Set Task",
                "Undo Set Task");
            args.UndoManager.AddAction(ua);
            ua.Redo();
        }

        static Guid FindMatchingTask(int nProj, Guid gdApp, IModuleCustomTaskInfo imcti)
        {
            // Searches the whole object tree under the application for the first task that Matches
            // accepts.
            ITaskObject to = Fun.Find(to_ => Matches(imcti, to_),
                                            OH.EnumTreeT<ITaskObject>(
                                                                    OH.GetStub(nProj, gdApp)
                                                                    )
                                            );
            if (to != null)
                return to.MetaObject.ObjectGuid;
            return Guid.Empty;
        }

        static bool Matches(IModuleCustomTaskInfo imcti, ITaskObject to)
        {
            if (false == GenH.IsAutoGen(to) &&
                KindOfTask.Cyclic == to.KindOf &&
                TH.IntervalMatches(to.Interval, to.IntervalUnit, imcti.Interval) &&
                TH.PriorityMatches(to.Priority, imcti.Priority))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the upper-case suffix for the CallPrio method names; an unknown value gives an
        /// empty suffix.
        /// </summary>
        static string StdTaskName(EStandardTask task)
        {
            switch (task)
            {
                case EStandardTask.High: return "HIGH";
                case EStandardTask.Medium: return "MEDIUM";
                case EStandardTask.Low: return "LOW";
                default: return "";
            }
        }

        /// <summary>
        /// Rejects a priority above 31 or a non-positive interval before looking anything up. A
        /// task with the given name is returned as found, whatever its settings. Otherwise it is
        /// created when bCreateIfMissing is set, and a GeneratorException positioned at the
        /// application is thrown when it is not. Created tasks get no cleanup action here.
        /// </summary>
        public static Guid FindOrCreateTask(
                                        int nProj,
                                        Guid gdApp,
                                        string stTaskName,
                                        byte byPrio,
                                        TS tsInterval,
                                        bool bCreateIfMissing
                                        )
        {
            if (byPrio > 31 ||
                tsInterval <= TS.Zero)
                throw new ArgumentOutOfRangeException("FindOrCreateTask");

            // find
            Guid gdTask = GenH.FindTaskByName(nProj, gdApp, stTaskName);
            if (gdTask != Guid.Empty)
                return gdTask;

            if (bCreateIfMissing)
            {
                Guid gdTask1 = ObjHelper.CreateTask(nProj, gdApp, stTaskName, byPrio, tsInterval);
                return gdTask1;
            }
            else
                throw new GeneratorException("Task not found", new LoggerPosObject(nProj, gdApp, -1, 0));
        }

        static EPInfo StdEPInfo(IModuleInstance tl, Guid gdTask, string stPrio)
        {
            // Example: stPrio HIGH gives the methods CallPrioHIGHStart and CallPrioHIGHEnd.
            return new EPInfo(tl,
                              gdTask,
                              "CallPrio" + stPrio + "Start",
                              "CallPrio" + stPrio + "End");
        }

        static void CreateEntryPoints(List<ICleanupAction> cleanupActions,
            IGeneratorArgs args, Guid gdApp, Guid gdFolder,
            IList<EPInfo> instances, IDictionary<Guid, IoTempData> diTaskIoDataMerged)
        {
            // Groups the entry points by task guid and builds one pair of programs per task,
            // passing that task's merged I/O data if there is any.
            IList<IList<EPInfo>> ps =
                Fun.Partition((p1, p2) => { return p1.gdTask == p2.gdTask; }, instances);

            foreach (IList<EPInfo> epis in ps)
            {
                IoTempData iotd = null;
                if (false == diTaskIoDataMerged.TryGetValue(epis[0].gdTask, out iotd))
                    iotd = null;
                string stTaskname = OH.GetObjName(args.ProjectHandle, epis[0].gdTask);
                CreateEntryPointPOU(cleanupActions, args, gdApp, gdFolder,
                                      epis, iotd, stTaskname);
            }
        }

        /// <summary>
        /// Builds the code for one task. The start program calls the input assignment function, the
        /// channel reference function, then each instance's start method, and the end program calls
        /// each end method. Output assignments go at the end of the end program, or of the start
        /// program when no instance has an end method, as with custom tasks. A program is created
        /// only when its code is non-empty.
        /// </summary>
        static void CreateEntryPointPOU(List<ICleanupAction> cleanupActions,
            IGeneratorArgs args, Guid gdApp, Guid gdFolder, IList<EPInfo> instances,
            IoTempData iotd,
            string stTaskname
            )
        {
            StringBuilder sbStart = new StringBuilder();
            StringBuilder sbEnd = new StringBuilder();

            //Set inputs
            if (null != iotd && iotd.sbInAssignments.Length != 0)
            {
                string stName = CreateSpecialIoTaskFun(cleanupActions,
                                                        args,
                                                        gdApp,
                                                        gdFolder,
                                                        "AC_Io_SetInputs",
                                                        stTaskname,
                                                        iotd.sbInAssignments.ToString());
                sbStart.AppendFormat("{0}() ;\n", stName);
            }

            //Channel reference functions
            if (null != iotd && iotd.channelVars.Count != 0)
            {
                string stName = CreateReferenceFunForChannelVars(cleanupActions,
                                                                    args,
                                                                    gdApp,
                                                                    gdFolder,
                                                                    stTaskname,
                                                                    iotd.channelVars
                                                                    );
                sbStart.AppendFormat("{0}() ;\n", stName);
            }
            foreach (EPInfo epi in instances)
            {
                DPath dpath = GenH.GetInstFBPath(args.Repository, epi.tl);

                if (epi.stMethodStart != "")
                    sbStart.AppendFormat("{0}.{1}() ;\n", dpath, epi.stMethodStart);
                if (epi.stMethodEnd != "")
                    sbEnd.AppendFormat("{0}.{1}() ;\n", dpath, epi.stMethodEnd);
            }
            //Set outputs
            if (null != iotd && iotd.sbOutAssignments.Length != 0)
            {
                StringBuilder sb = sbEnd.Length != 0 ? sbEnd : sbStart;
                string st = CreateSpecialIoTaskFun(cleanupActions,
                                                    args,
                                                    gdApp,
                                                    gdFolder,
                                                    "AC_Io_SetOutputs",
                                                    stTaskname,
                                                    iotd.sbOutAssignments.ToString());
                sb.AppendFormat("{0}() ;\n", st);
            }
            
            Guid gdTask = instances[0].gdTask;

            if (sbStart.Length > 0)

                ObjHelper.CreatePrgAndAddToTask(
                               cleanupActions,
                               args,
                               gdApp,
                               gdFolder,
                               gdTask,
                               "AC_CALL_" + stTaskname + "_START",
                               "",
                               sbStart.ToString(),
                               false);

            if (sbEnd.Length > 0)
                ObjHelper.CreatePrgAndAddToTask(
                       cleanupActions,
                       args,
                       gdApp,
                       gdFolder,
                       gdTask,
                       "AC_CALL_" + stTaskname + "_END",
                       "",
                       sbEnd.ToString(),
                       true);

        }

        static string CreateSpecialIoTaskFun(List<ICleanupAction> cleanupActions,
            IGeneratorArgs args,
            Guid gdApp,
            Guid gdFolder,
            string stBaseName, string stTaskName, string stCode)
        {
            // The function is named <base>_<task>, made unique in the application and created
            // without variables. The final name is returned for the caller to call.
            string stName = string.Format("{0}_{1}", stBaseName,
                stTaskName);
            
            string stTmpUniqueName = ObjHelper.GetUniquePOUName(args.ProjectHandle, gdApp,
                stName);
            CreateFun(cleanupActions, args, gdApp, gdFolder,
                stTmpUniqueName, "", stCode);
            return stTmpUniqueName;
        }

        static string CreateReferenceFunForChannelVars(List<ICleanupAction> cleanupActions,
            IGeneratorArgs args, Guid gdApp, Guid gdFolder, string stTaskName,
            List<string> channelVars)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n//Special code to make sure mapped I/O variables are updated in the correct task\n\n");
            sb.Append("{IF ");
            string stDefines = Fun.Foldl1(
                Fun.Map(
                        stVar => "defined(variable:" + stVar + ")",
                        channelVars
                        ),
                         (st1, st2) => st1 + " AND " + st2
                        );
            sb.Append(stDefines);
            sb.Append("}\n ;\n{END_IF}\n");
            return CreateSpecialIoTaskFun(cleanupActions, args, gdApp, gdFolder,
                "AC_Io_ChannelRefCode", stTaskName, sb.ToString());
        }

        /// <summary>
        /// Walks every instance below the application's own top-levels and sorts their I/O mappings
        /// into per-task IoTempData. Init lines for local output buffers are collected and become
        /// one function if there are any.
        /// </summary>
        static void CreateIo(
                                List<ICleanupAction> cleanupActions,
                                IGeneratorArgs args,
                                Guid gdApp,
                                IEnumerable<IModuleInstance> tlAll,
                                IEnumerable<IModuleInstance> tlApp,
                                IEnumerable<IModuleInstance> tlPool,
                                Guid gdFolderStd,
                                IComGraph comGraph,
                                out IDictionary<ModuleTaskRefAbs, IoTempData> diTaskIoData
                             )
        {
            diTaskIoData = new Dictionary<ModuleTaskRefAbs, IoTempData>();
            int nPrimaryProject = args.ProjectHandle;
            string stAppName = OH.GetObjName(nPrimaryProject, gdApp);

            StringBuilder sbDirectBufferInit = new StringBuilder();
            foreach (IModuleInstance tlA in tlApp)
            {
                IModule mdA = args.Repository.Find(tlA.ModulePath);
                // The default I/O task, taken from the top-level module, applies to mappings whose
                // declaration names no task.
                IModuleTaskRef iodtDefault = GenH.CreateDefaultIoTaskRef(mdA.ToplevelInfo);
                foreach (IModuleInstance mi in GenH.SubTree(tlA))
                {
                    IModule md = args.Repository.Find(mi.ModulePath);
                    CreateIoMappings(cleanupActions, args, tlAll, tlA, stAppName, md, mi, comGraph,
                        iodtDefault, diTaskIoData, sbDirectBufferInit);
                }
            }

            CreateDirectBufferInit(cleanupActions, args, gdApp, gdFolderStd, sbDirectBufferInit);
        }

        static void CreateDirectBufferInit(List<ICleanupAction> cleanupActions, IGeneratorArgs args,
            Guid gdApp, Guid gdFolder, StringBuilder sb)
        {
            // The function is created only when there are lines. It carries the link-always
            // attribute and runs after the module init slot.
            if (sb.Length != 0)
            {
                CreateFun(cleanupActions, args, gdApp, gdFolder,
                    "AC_Io_InitDirectBufferVars" , "", sb.ToString(), new string[] { ExtST.AttrLinkAlways(), ExtST.AttrCallAfterGlobalInitSlot(Common.GLOBAL_MODULE_INIT_SLOT) });
            }
        }

        static Guid CreateFun(List<ICleanupAction> cleanupActions, IGeneratorArgs args,
            Guid gdParent, Guid gdFolder,
            string stName, string stVars,
            string stImpl, params string[] pragmas)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GVLH.GEN_CODE_COMMENT);
            foreach (string st in pragmas)
                sb.AppendFormat("{0}\n", st);
            sb.AppendFormat("FUNCTION {0}\n{1}", stName, stVars);

            Guid gdEif = ObjHelper.CreatePOU(
                                            args.ProjectHandle,
                                            gdParent,
                                            gdFolder,
                                            stName,
                                            sb.ToString(),
                                            stImpl, false);
            cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdEif));
            return gdEif;
        }

        static void CreateIoMappings(
                                    List<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    IEnumerable<IModuleInstance> tlAll,
                                    IModuleInstance tl,
                                    string stAppName,
                                    IModule md,
                                    IModuleInstance mi,
                                    IComGraph comGraph,
                                    IModuleTaskRef trIoDefault,
                                    IDictionary<ModuleTaskRefAbs, IoTempData> diTaskData,
                                    StringBuilder sbDirectBufferInit
                                    )
        {
            // Puts each I/O mapping of one instance into the IoTempData of its top-level and task
            // reference pair, creating that entry on first use. Dispatch is by connection type,
            // and other types are skipped.
            foreach (IIoMapping iom in mi.IoMapping)
            {
                IModuleIoDecl2 iod = ModuleRepository.FindIo(md, iom.DeclId);
                IModuleTaskRef tr = iod.IoTask != null ? iod.IoTask : trIoDefault;
                ModuleTaskRefAbs mtra = new ModuleTaskRefAbs(tl, tr);
                IoTempData iotm = null;
                if (false == diTaskData.TryGetValue(mtra, out iotm))
                {
                    iotm = new IoTempData();
                    diTaskData.Add(mtra, iotm);
                }

                switch (iom.Connection.ConnectionType)
                {
                    case EIoConnectionType.Channel:
                        string stChannelVar = CreateIoChannelMapping(cleanupActions, args, stAppName, mi, iod, iom);
                        iotm.channelVars.Add(stChannelVar);
                        break;

                    case EIoConnectionType.Variable:
                        CreateIoAssignment(
                                            args,
                                            md,
                                            mi,
                                            iod,
                                            iom,
                                            iotm.sbInAssignments,
                                            iotm.sbOutAssignments
                                           );
                        break;

                    case EIoConnectionType.Direct:
                        CreateDirectIoAssignment(args,
                                                tlAll,
                                                md,
                                                mi,
                                                iod,
                                                iom,
                                                comGraph,
                                                iotm.sbInAssignments,
                                                iotm.sbOutAssignments,
                                                sbDirectBufferInit
                                                );
                        break;
                    default:
                        break;
                }
            }
        }

        static string CreateIoChannelMapping(List<ICleanupAction> cleanupActions, IGeneratorArgs args, string stAppName, IModuleInstance mi, IModuleIoDecl iod, IIoMapping iom)
        {
            // Maps the channel to <application>.<instance FB path><var path> with an undoable
            // action and records a cleanup that unmaps it. Returns the path without the
            // application prefix for the defined(...) check.
            ParamLoc dest = IOH.LocFromIoConnection(((IIoChannel)iom.Connection));
            string stInstName = GetIoInstName(args, mi, iod);
            string stInstancePath = stAppName + "." + stInstName;

            DoAndRecord(args.UndoManager,
                        IOH.MapIoAction(args.ProjectHandle, dest, stInstancePath),
                        cleanupActions,
                        new CleanupMapIoChannel(dest, stInstancePath)
                        );

            return stInstName;
        }

        public static string GetIoInstName(IGeneratorArgs args, IModuleInstance mi, IModuleIoDecl iod)
        {
            // The instance's FB path plus the I/O variable path, joined as a DPath.
            DPath dpath = GenH.GetInstFBPath(args.Repository, mi);
            return (dpath + iod.VarPath).ToString();
        }

        static void CreateIoAssignment(
                                        IGeneratorArgs args,
                                        IModule md,
                                        IModuleInstance mi,
                                        IModuleIoDecl iod,
                                        IIoMapping iom,
                                        StringBuilder sbInAssignments,
                                        StringBuilder sbOutAssignments
                                        )
        {
            IIoConnection ioc = iom.Connection;
            // Variable connections use the serialised connection text as the expression.
            CreateIoAssignment(
                                            args,
                                            md,
                                            mi,
                                            iod,
                                            ioc.Serialize(),
                                            sbInAssignments,
                                            sbOutAssignments
                                            );
        }

        static void CreateDirectIoAssignment(
                                            IGeneratorArgs args,
                                            IEnumerable<IModuleInstance> tlAll,
                                            IModule md,
                                            IModuleInstance mi,
                                            IModuleIoDecl iod,
                                            IIoMapping iom,
                                            IComGraph comGraph,
                                            StringBuilder sbInAssignments,
                                            StringBuilder sbOutAssignments,
                                            StringBuilder sbDirectBufferInit
                                            )
        {
            // Picks the buffer variable that carries a direct connection, then emits this end's
            // assignment. For an input, the iTo pair is the partner; for an output, it is this
            // instance. Across applications the buffer is the AC_RemoteIo_Buffer global named from
            // that pair and declared in the sender NVL. Otherwise it is the AC_Io_Buffer member
            // inside the iFrom FB: this instance for an input, the partner for an output.
            IIoConnection ioc = iom.Connection;
            IIoDirectConnection iocD = (IIoDirectConnection)ioc;
            IModuleInstance iFrom = mi;
            IModuleIoDecl iodFrom = iod;
            IModuleInstance iTo = mi;
            IModuleIoDecl iodTo = iod;
            IModuleInstance miOther = IOH.GetDirectTarget(tlAll, mi, iocD);
            IModule mdOther = args.Repository.Find(miOther.ModulePath);
            IModuleIoDecl iodOther = ModuleRepository.FindIo(mdOther, iocD.OtherIoId);
            if (iod.Dir == EModuleIo.Input)
            {
                iTo = miOther;
                iodTo = iodOther;
            }
            else
            {
                iFrom = miOther;
                iodFrom = iodOther;
            }
            bool bRemote = InRemoteApps(args.Repository, mi, miOther);
            string stVarName = null;
            if (bRemote)
            {
                stVarName = GetDirectIoBufferVarName(iTo, iodTo);
            }
            else
            {
                string stVarName_ = GetIoBufferVarName(iodFrom);
                stVarName = (GenH.GetInstFBPath(args.Repository, iFrom) + stVarName_).ToString();
            }

            if (iod.Dir == EModuleIo.Output && false == bRemote)
            {
                string stTo = (GenH.GetInstFBPath(args.Repository, mi) + iod.VarPath).ToString();
                // A local output also adds a line buffer := <instance path><output var>, collected
                // into AC_Io_InitDirectBufferVars.
                sbDirectBufferInit.AppendFormat("{0} := {1};\n", stVarName, stTo);
            }


            CreateIoAssignment(
                                            args,
                                            md,
                                            mi,
                                            iod,
                                            stVarName,
                                            sbInAssignments,
                                            sbOutAssignments
                                            );
        }

        static bool InRemoteApps(IModuleRepository mrep,
                                    IModuleInstance mi1,
                                    IModuleInstance mi2)
        {
            // True only when both top-levels are outside the pool and their homes differ, compared
            // case-insensitively.
            IModuleInstance mi1TL = GenH.GetToplevelInst(mi1);
            IModuleInstance mi2TL = GenH.GetToplevelInst(mi2);
            IModule mdTLI = mrep.Find(mi1TL.ModulePath);
            IModule mdTLO = mrep.Find(mi2TL.ModulePath);
            string stPathI = GenH.GetHomeLocationTL(mdTLI, mi1TL);
            string stPathO = GenH.GetHomeLocationTL(mdTLO, mi2TL);
            return
                false == GenH.StrEqCI("POU Pool", stPathI) &&
                false == GenH.StrEqCI("POU Pool", stPathO) &&
                false == GenH.StrEqCI(stPathI, stPathO);
        }

        static string GetDirectIoBufferVarName(IModuleInstance miOutput, IModuleIoDecl iodOutput)
        {
            // The sender GVL declaration and every assignment go through this method, so they
            // produce the same name for the same instance and variable path.
            return string.Format(
                "AC_RemoteIo_Buffer_{0}_{1}",
                GenH.GetInstancePath(miOutput).ToString("_"),
                GenH.ReplaceDotsBracketsEtc(iodOutput.VarPath));
        }
        static string GetDirectIoBufferVarName(DirectIoInfo dioi)
        {
            return GetDirectIoBufferVarName(dioi.miOutput, dioi.iodOutput);
        }

        static void CreateIoAssignment(
                                            IGeneratorArgs args,
                                            IModule md,
                                            IModuleInstance mi,
                                            IModuleIoDecl iod,
                                            string stExpression,
                                            StringBuilder sbInAssignments,
                                            StringBuilder sbOutAssignments
                                            )
        {
            string stPath = (GenH.GetInstFBPath(args.Repository, mi) + iod.VarPath).ToString();
            StringBuilder sb;
            string stVar;
            string stExpr;
            if (iod.Dir == EModuleIo.Input)
            {
                sb = sbInAssignments;
                stVar = stPath;
                stExpr = "(" + stExpression + ")";
            }
            else
            {
                sb = sbOutAssignments;
                stVar = stExpression;
                stExpr = stPath;
            }

            //{message "instguids"}{message "varpath"}third part identifies element in ModuleIo-Array which is then searched for by filtering the corresponding element in the ModuleIo-Array, therefore we need the index of the filtered element

            Guid uid = IoEditorFactory.TheGuid;
            int iIoDeclIx = Fun.FindFirstIdx((IModuleIoDecl iod_) => { return GenH.StrEqCI(iod.Id, iod_.Id); }, md.Ios);
            MIPosition mip = new MIPosition(uid, (uint)(iIoDeclIx == -1 ? 0 : iIoDeclIx));


            sb.AppendFormat("{0}\n{1}{2} := {3} ;\n",
                                PragmaMessageGuid(mi.InstanceGuid),
                                PragmaPos(mip.ToPosition()),
                                stVar,
                                stExpr
                                );

        }
        #endregion

        #region data traffic
        /// <summary>
        /// Creates the application's RMP task and AC_RMP folder, then one sender NVL GVL per
        /// outgoing edge. Each GVL gets network properties with the next list id, the exchange and
        /// mirror variables for RMP edges, and a buffer variable per direct I/O pair. The GVL guid
        /// and exchange variable name are stored on the edge and on the remote node's matching
        /// in-edge for the receiver pass.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        static void CreateNVLSenderGVLs(
                                    List<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    string stAppPath,
                                    Guid gdApp,
                                    IList<IModuleInstance> tlApp,
                                    IList<IModuleInstance> tlPool,
                                    IComGraph comGraph,
                                    string stModuleBaseNamespace,
                                    ref int iNetVarListId)
        {
            GenStandardSettings gss = (GenStandardSettings)args.Settings;
            int nPrimaryProject = args.ProjectHandle;
            // The NVL properties and RMPAppInfo refer to the communication task by this fixed
            // name.
            string stCommunicationTaskName = "AC_RMP_Task";

            Guid gdCommunicationTask = FindOrCreateTask(nPrimaryProject, gdApp,
                stCommunicationTaskName, gss.GetComTaskPrio(),
                gss.GetComTaskInterval(), true);
            
            SetTaskProperties(args, gdCommunicationTask, gss.GetComTaskPrio(), gss.GetComTaskInterval());

            Guid gdRMPFolder = ObjHelper.CreateFolder(nPrimaryProject, "AC_RMP", gdApp, false);
            cleanupActions.Add(new CleanupAddFolder(nPrimaryProject, gdRMPFolder));

            IComNode c = comGraph[stAppPath];
            foreach (ComEdge e in c.Outgoing)
            {
                string stRemoteAppName = e.Target.AppPath;
                string stRemoteAppGVLName = string.Format("AC_NVL_TO_{0}", GenH.ReplaceDots(stRemoteAppName));

                Guid gdGVL =
                    GVLH.Create(nPrimaryProject,
                                        gdApp,
                                        gdRMPFolder,
                                        stRemoteAppGVLName,
                                        new string[] { },
                                        new Pair<string, string>[] { }
                                        );
                cleanupActions.Add(new CleanupAddObject(nPrimaryProject, gdGVL));

                var undoobj = NVLH.SetNetVarPropertiesAction(
                                                            nPrimaryProject,
                                                            gdGVL,
                                                            gss.GetComTaskInterval(),
                                                            iNetVarListId,
                                                            stCommunicationTaskName
                                                            );
                DoAndRecord(args.UndoManager, undoobj, cleanupActions, null);

                // define connection xvar
                string stXVarName = null;
                if (IsRMPEdge(e))
                {
                    //additionally rebuild the structure that contains macro variables for 
                    //each Module.proxydecl that indicates that their values are transported to remote
                    //plcs
                    stXVarName = string.Format("AC_RMP_X_{0}_TO_{1}",
                        GenH.ReplaceDots(stAppPath), GenH.ReplaceDots(stRemoteAppName)
                        );
                    DeclareGlobal(cleanupActions,
                                    args,
                                    gdGVL,
                                    stXVarName,
                                    stModuleBaseNamespace + ".RMPExchangeData",
                                    ""
                                    );

                    // Only mirror infos flagged bRemote are transmitted. Each contributes one
                    // global per mirror variable, typed and initialised like the FB variable it
                    // mirrors.
                    IEnumerable<DirectProxyMirrorInfo> diprmsTransmit = Fun.Filter(
                        dpmifilt => dpmifilt.bRemote,
                        e.DirectProxyMirrorInfos);
                    foreach (DirectProxyMirrorInfo mi in diprmsTransmit)
                    {
                        foreach (string mirrorvar in mi.mdProxyDecl.mirrorVariables.Keys)
                        {
                            IInstanceAccess ia = mi.mdProxyDecl.mirrorVariables[mirrorvar];
                            IVar varmacro = MDH.FindAnyVar(args.CompileInfo, mi.mdProxyDecl.FBDecl, ia);
                            string stVarMacroName = GetMirrorVarName(mi.miRemote, mirrorvar);
                            string stXInitValue = varmacro.GetInitialValueLit(out _);
                            DeclareGlobal(cleanupActions,
                                args,
                                gdGVL,
                                stVarMacroName,
                                varmacro.Type.Name,
                                stXInitValue ?? "");
                        }
                    }  
                }
                else
                {
                    // Non-RMP edges get an empty exchange variable name.
                    stXVarName = "";
                }


                foreach (DirectIoInfo dioi in e.DirectIoInfos)
                {
                    IModule mdDirectIoInfo = args.Repository.Find(dioi.miOutput.ModulePath);
                    string stInitValue = GetInitExpr(args.CompileInfo, mdDirectIoInfo, dioi.iodOutput);
                    DeclareGlobal(cleanupActions, args, gdGVL,
                        GetDirectIoBufferVarName(dioi),
                        dioi.iodOutput.Type, stInitValue);
                }

                IComNode cIn = comGraph[stRemoteAppName];
                // Finds the remote node's edge that points back here, so the receiver pass can
                // read the sender guid from the in-edge.
                ComEdge eIn = cIn.FindInEdge(c);

                e.SenderNVL = gdGVL;
                e.RMPExchangeVar = stXVarName;
                eIn.SenderNVL = gdGVL;
                eIn.RMPExchangeVar = stXVarName;

                // One list id per edge; the ref parameter carries the counter on to the next
                // application.
                ++iNetVarListId;
            }

            // store rmp infos
            c.AppInfo = new RMPAppInfo(gdApp, stCommunicationTaskName, gdCommunicationTask, gdRMPFolder);
        }

        static string GetMirrorVarName(IModuleInstance miRemote, string accId)
        {
            // The global name is AC_RMP_MirrorVar_ plus the remote instance path formatted with
            // "_" and the access id. It is used both where the value is written and where it is
            // read.
            return string.Format("AC_RMP_MirrorVar_{0}_{1}", GenH.GetInstancePath(miRemote).ToString("_"), accId);
        }

        static string GetInitExpr(ICompileInfo ci, IModule md, IModuleIoDecl2 iod)
        {
            // Finds the I/O variable in the FB's input or output section and returns its initial
            // value literal. No value and no info gives "", while no value with info returns null.
            IList<Pair<IDecl, IVar>> decls = CompileInfo.FindVarP(ci, md.FBDeclaration,
                (iod.Dir == EModuleIo.Input) ? CompileInfo.EVarSection.Input :
                    CompileInfo.EVarSection.Output,
                iod.VarInstancePath);
            Pair<IDecl, IVar> p = Fun.Last(decls);
            string stInfo;
            string stValueOrNull = CompileInfo.GetInitialValueLit(md.FBDeclaration, iod.VarPath, p, out stInfo);
            if (stValueOrNull == null && stInfo == "")
                return "";
            else
                return stValueOrNull;
        }
        

        /// <summary>
        /// Second pass, run after every sender exists. For each application and each incoming edge
        /// it creates AC_NVL_FROM_&lt;sender&gt; as a receiver bound to that edge's sender NVL and
        /// run by the RMP task, then instantiates the RMP service.
        /// </summary>
        static void CreateNVLReceivers(
                                    List<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    IList<IList<IModuleInstance>> ps,
                                    IComGraph comGraph,
                                    string stModuleBaseNamespace)
        {
            int nPrimaryProject = args.ProjectHandle;
            foreach (IList<IModuleInstance> tls in ps)
            {
                IModule md = args.Repository.Find(tls[0].ModulePath);
                string stAppPath = GenH.GetHomeLocationTL(md, tls[0]);
                if (false == GenH.IsInPoolTL(md, tls[0]))
                {
                    IComNode c = comGraph[stAppPath];

                    // AppInfo was set by CreateNVLSenderGVLs for every application partition
                    // during the main loop.
                    RMPAppInfo ai = c.AppInfo;

                    foreach (ComEdge e in c.Incoming)
                    {
                        string sendingAppName = e.Target.AppPath;
                        string stRemoteAppGVLName_ = string.Format("AC_NVL_FROM_{0}", GenH.ReplaceDots(sendingAppName));
                        Guid gdAppNVLSender =
                            NVLH.Create(nPrimaryProject, ai.AppGuid, ai.RMPFolderGuid, stRemoteAppGVLName_);
                        cleanupActions.Add(new CleanupAddObject(nPrimaryProject, gdAppNVLSender));
                        var undoobj = NVLH.SetNNVLReceiverAction(
                                                                nPrimaryProject,
                                                                gdAppNVLSender,
                                                                e.SenderNVL,
                                                                ai.RMPTaskName
                                                                );

                        DoAndRecord(args.UndoManager, undoobj, cleanupActions, null);
                    }



                    // create rmp instance
                    InstantiateRMPService(cleanupActions, args, stAppPath,
                        ai, comGraph, c.ProxyInstances.Values, stModuleBaseNamespace);
                }
            }
        }

        /// <summary>
        /// Creates the AC_RMP GVL with the connection arrays and the RMP service instance. It also
        /// creates a program in the RMP task that calls the service, copies received mirror values
        /// into proxies, calls each proxy's Main, then copies local values into outgoing mirror
        /// variables.
        /// </summary>
        static void InstantiateRMPService(
                                        List<ICleanupAction> cleanupActions,
                                        IGeneratorArgs args,
                                        string stAppPath,
                                        RMPAppInfo ai,
                                        IComGraph comGraph,
                                        IEnumerable<ProxyInstance> proxyInstances,
                                        string stModuleBaseNamespace)
        {
            int nPrimaryProject = args.ProjectHandle;
            string stRsvcGVLName = "AC_RMP";

            //in order to get in the initialization function after module initialization
            Guid gdRsvcGVL = GVLH.Create(nPrimaryProject, ai.AppGuid, ai.RMPFolderGuid, stRsvcGVLName, new string[] { }, new Pair<string, string>[]
						{
						Fun.Pair( CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, "60000"),
                        Fun.Pair( CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE, "")
						});
            cleanupActions.Add(new CleanupAddObject(nPrimaryProject, gdRsvcGVL));

            IComNode c = comGraph[stAppPath];
            // These stay 0 when there is no incoming RMP edge, so the service gets no connection
            // arrays.
            string str_send = "0";
            string str_recv = "0";

            List<ComEdge> inRMPEdges = ListH.Create(Fun.Filter<ComEdge>(IsRMPEdge, c.Incoming));
            List<ComEdge> outRMPEdges = ListH.Create(Fun.Filter<ComEdge>(IsRMPEdge, c.Outgoing));

            if (inRMPEdges.Count != 0)
            {

                string connectionDecl = ExtST.GetArrayDecl(inRMPEdges.Count,
                    stModuleBaseNamespace + ".RMPConnection");

                // declare and init recv_connections
                string recv_gvl_name = "AC_RMP_Recv_Connections";

                // Each element is a GetRMPConnInit initializer for the edge's remote app id and
                // exchange variable, with FALSE for receive and TRUE for send. The elements are
                // joined with ", " through GenH.Intersperse and wrapped in brackets as an array
                // initializer.
                string recv_init = Fun.Foldl1(
                                          Fun.Map<ComEdge, string>(edge => GetRMPConnInit(
                                                                edge.Target.ComAddress,
                                                                edge.RMPExchangeVar,
                                                                false),
                                          "", inRMPEdges),
                                          GenH.Intersperse(", "));

                DeclareGlobal(cleanupActions,
                                args,
                                gdRsvcGVL,
                                recv_gvl_name,
                                connectionDecl,
                                "[" + recv_init + "]",
                                new[] { ExtST.AttrInitOnOnlChange() }
            );

                str_recv = "ADR(" + recv_gvl_name + ")";

                // declare and init send_connections
                string send_gvl_name = "AC_RMP_Send_Connections";
                string send_init = Fun.Foldl1(
                                          Fun.Map<ComEdge, string>(edge => GetRMPConnInit(
                                                                edge.Target.ComAddress,
                                                                edge.RMPExchangeVar,
                                                                true),
                                          "", outRMPEdges),
                                          GenH.Intersperse(", "));

                DeclareGlobal(cleanupActions,
                                args,
                                gdRsvcGVL,
                                send_gvl_name,
                                connectionDecl,
                                "[" + send_init + "]",
                                new[] { ExtST.AttrInitOnOnlChange() }
                                );

                str_send = "ADR(" + send_gvl_name + ")";
                }

            // Formatted with the invariant culture. Example: (uiLocalAppID:=1,
            // uiNumberOfConnections:=2, pSendConnection:=ADR(AC_RMP_Send_Connections),
            // pReceiveConnection:=ADR(AC_RMP_Recv_Connections)).
            string service_init = string.Format(
                                                        System.Globalization.NumberFormatInfo.InvariantInfo,
                                                        "(uiLocalAppID:={0}, uiNumberOfConnections:={1}, pSendConnection:={2}, pReceiveConnection:={3})",
                                                        c.ComAddress,
                                                        inRMPEdges.Count,
                                                        str_send,
                                                        str_recv);
            DeclareGlobal(
                        cleanupActions,
                        args,
                        gdRsvcGVL,
                        RMP_SERVICE_NAME,
                        stModuleBaseNamespace + ".RMPService",
                        service_init,
                        new[] { ExtST.AttrInitOnOnlChange() }
                        );

            // generate connect code
            StringBuilder sbRMPCode = new StringBuilder();
            sbRMPCode.AppendFormat("{0}.CyclicCall() ;\n", RMP_SERVICE_NAME);
            foreach (ProxyInstance pi in proxyInstances)
            {
                // Proxies without a version-2 declaration or without mirror variables only get the
                // Main call.
                if (null != pi.ProxyDecl && pi.ProxyDecl.mirrorVariables.Count > 0)
                {
                    sbRMPCode.Append("//Get received proxy variables\n{implicit on}\n");
                    foreach (string accId in pi.ProxyDecl.mirrorVariables.Keys)
                    {
                        IInstanceAccess ia = pi.ProxyDecl.mirrorVariables[accId];
                        string stMirrorVarName = GetMirrorVarName(pi.RemoteInstance, accId);
                        sbRMPCode.AppendFormat("{0}.{1} := {2};\n",
                                                pi.FBInstancePath,
                                                ia.ToString(),
                                                stMirrorVarName);
                    }
                    sbRMPCode.Append("{implicit off}\n");
                }
                //first do all reads
                sbRMPCode.AppendFormat("//Call proxy method\n{0}.Main() ;\n",
                    pi.FBInstancePath);
            }

            // The sending side reads each mirrored variable from the real instance's path and
            // writes the global that travels in the NVL.
            if (c.Outgoing.Count > 0)
            {
                sbRMPCode.AppendFormat("//Set transmitted proxy variables\n");
                foreach (ComEdge ce in c.Outgoing)
                {
                    foreach (DirectProxyMirrorInfo dpmi in ce.DirectProxyMirrorInfos)
                    {
                        if (null != dpmi.mdProxyDecl)
                        {
                            foreach (string accId in dpmi.mdProxyDecl.mirrorVariables.Keys)
                            {
                                IInstanceAccess ia = dpmi.mdProxyDecl.mirrorVariables[accId];
                                string stMirrorVarName = GetMirrorVarName(dpmi.miRemote, accId);
                                sbRMPCode.AppendFormat("{0} := {1}.{2};\n",
                                                        stMirrorVarName,
                                                        GenH.GetInstFBPath(args.Repository, dpmi.miRemote, true),
                                                        ia.ToString());
                            }
                        }
                    }
                }
            }

            ObjHelper.CreatePrgAndAddToTask(
                                    cleanupActions,
                                    args,
                                    ai.AppGuid,
                                    ai.RMPFolderGuid,
                                    ai.RMPTaskGuid,
                                    "AC_PRG_RMP",
                                    "",
                                    sbRMPCode.ToString(),
                                    true);
        }

        /// <summary>
        /// An edge may carry several flags; each of these tests checks for one of them.
        /// </summary>
        static bool IsRMPEdge(ComEdge e)
        {
            return (e.Flags & ComEdge.EFlags.RMP) == ComEdge.EFlags.RMP;
        }

        static bool IsDirectIoEdge(ComEdge e)
        {
            return (e.Flags & ComEdge.EFlags.DirectIo) == ComEdge.EFlags.DirectIo;
        }

        static string GetRMPConnInit(
                                        uint uiRemoteAppAddr,
                                        string stXVarName,
                                        bool bTransmit)
        {
            // Example: address 2, exchange variable X and transmit give (uiRemoteAppID:=2,
            // pMessage:=ADR(X), xTransmitConnection:=TRUE).
            return string.Format(
                                    "(uiRemoteAppID:={0}, pMessage:=ADR({1}), xTransmitConnection:={2})",
                                    uiRemoteAppAddr.ToString(System.Globalization.NumberFormatInfo.InvariantInfo),
                                    stXVarName,
                                    bTransmit ? "TRUE" : "FALSE"
                                    );
        }

        #endregion

        #region GVL/VDECL helper functions

        static string PragmaMessageGuid(Guid gdObj)
        {
            // The doubled braces in the format produce single braces: {messageguid '<guid>'}, with
            // the guid in its default hyphenated form.
            return string.Format("{{messageguid '{0}'}}", gdObj);
        }

        static string PragmaPos(Int64 lPosId)
        {
            // Example: 42 gives {p 42}.
            return "{p " + lPosId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "}";
        }


        static void DeclareGlobal(IList<ICleanupAction> cleanupActions,
                                    IGeneratorArgs args,
                                    Guid gdGVL,
                                    string stName,
                                    string stType,
                                    string stInitVal,
                                    params string[] pragmas)
        {
            // The declaration goes through an undoable action, and a cleanup action that removes
            // the same declaration is recorded with it.
            DoAndRecord(args.UndoManager,
                            GVLH.DeclareGlobalAction(
                                                    args.ProjectHandle,
                                                    gdGVL,
                                                    stName,
                                                    stType,
                                                    stInitVal,
                                                    pragmas),
                            cleanupActions,
                            GVLH.DeclareGlobalCleanup(
                                                    args.ProjectHandle,
                                                    gdGVL,
                                                    stName,
                                                    stType,
                                                    stInitVal,
                                                    pragmas)
                            );
        }

        static void DoAndRecord(IUndoManager um, IUndoableAction a,
            IList<ICleanupAction> cleanupActions, ICleanupAction ca)
        {
            // Forwards to ObjHelper.DoAndRecord; callers pass null for ca when no cleanup action
            // is recorded.
            ObjHelper.DoAndRecord(um, a, cleanupActions, ca);
        }

        #endregion

        #region nested types

        /// <summary>
        /// One entry-point call: the top-level whose FB is called, its task, and the methods called
        /// at the start and end of the task. An empty method name means no call.
        /// </summary>
        struct EPInfo
        {
            public IModuleInstance tl;
            public Guid gdTask;
            public string stMethodStart;
            public string stMethodEnd;

            public EPInfo(
                        IModuleInstance tl_,
                        Guid gdTask_,
                        string stMethodStart_,
                        string stMethodEnd_)
            {
                tl = tl_;
                gdTask = gdTask_;
                stMethodStart = stMethodStart_;
                stMethodEnd = stMethodEnd_;
            }
        }

        /// <summary>
        /// Dictionary key pairing a top-level with a task reference. As a struct without its own
        /// Equals, it compares both fields through ValueType.Equals.
        /// </summary>
        struct ModuleTaskRefAbs
        {
            public IModuleInstance tl;
            public IModuleTaskRef tr;

            public ModuleTaskRefAbs(IModuleInstance tl_, IModuleTaskRef tr_)
            {
                tl = tl_;
                tr = tr_;
            }
        }

        /// <summary>
        /// Per-task I/O text. Input assignments run before the task's start calls, output
        /// assignments after its calls, and the channel variables feed the defined(...) check.
        /// </summary>
        class IoTempData
        {
            public StringBuilder sbInAssignments = new StringBuilder();
            public StringBuilder sbOutAssignments = new StringBuilder();
            public List<string> channelVars = new List<string>();
        }

        #endregion

        /// <summary>
        /// Placeholders are matched after upper-casing, so their mixed case here does not matter;
        /// this format has no %InstanceName% part.
        /// </summary>
        static readonly string DEFAULT_ARRAY_INST_NAME = "AC_ARRAY_%VariablePath%";
        /// <summary>
        /// InstantiateRMPService declares this name, and the tree init code and the RMP program
        /// refer to it.
        /// </summary>
        static readonly string RMP_SERVICE_NAME = "AC_RMP_Service";
    }
}
