using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using System.Text;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{18EF5579-8207-4afe-AB64-A397A3D53BF9}")]
    [SystemInterface("_3S.ElreVia.Breakpoints.IBPManager")]
    public partial class BPManager: 
        IBPManager7, 
        ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// unsorted list of all set breakpoints
        /// </summary>
        private System.Collections.ArrayList  _breakpoints = new System.Collections.ArrayList();
        /// <summary>
        /// Set for the whole of ReloadBreakpoints, so that the ClearBreakpoint calls it makes do
        /// not write an empty list over the stored one before that list is read back.
        /// SaveBreakpoints checks it.
        /// </summary>
        private bool _bDoNotSaveBreakpoints = false;
        /// <summary>
        /// True only while SaveBreakpoints writes the list to the options, so that the
        /// OptionChanged and OptionCreated handlers raised by that very write do not reload the
        /// breakpoints from it.
        /// </summary>
        private bool _bSelfie = false;
        /// <summary>
        /// Arms the reclaiming of watchpoints still active in the controller. It is set before
        /// login and after logout, and RestoreActiveWatchPointsFromSPS clears it once the
        /// controller reports a real operating state without the force-unactive flag.
        /// </summary>
        private bool _bLoadActiveWatchPointsFromSPS = true;

        /// <summary>
        /// Breakpoint positions per project handle and object guid, each stamped with the compiled
        /// POU's time stamp. GetBreakpointPositionList drops an entry when the POU is gone or
        /// newer. The key holds no application guid, so lists built for different applications of
        /// the same object share one slot.
        /// </summary>
        private LDictionary<ObjectId, BreakpointPositionList> _cachedBreakpointPositions = new LDictionary<ObjectId, BreakpointPositionList>();
        /// <summary>
        /// Location of the call stack entry that the views show. OnCurrentPositionChanged resets it
        /// to the top frame, SetCurrentCallstackEntry sets it directly, and
        /// GetBreakpointByActiveCallstackEntry reads it.
        /// </summary>
        private IDataLocationInformation _currentCallstackEntry = null;

        // Ereignis Handle
        private WeakMulticastDelegate               _ehBreakpointSet = null;              // Breakpoint gesetzt
        private WeakMulticastDelegate               _ehBreakpointCleared = null;          // Breakpoint geloescht
        private WeakMulticastDelegate               _ehBreakpointChanged = null;          // Breakpoint geändert
        private WeakMulticastDelegate               _ehCurrentStatementChanged = null;    // Anwendungsposition geändert
        /// <summary>
        /// ActiveExecutionpointsRestored is raised only when a restore re-enabled at least one
        /// watchpoint. ExecutionpointsRestored is raised at the end of every
        /// RestoreActiveWatchPointsFromSPS run, whatever the outcome.
        /// </summary>
        private WeakMulticastDelegate               _ehActiveExecutionpointsRestored = null;    // executionpoint restored
        private WeakMulticastDelegate               _ehExecutionpointsRestored = null;    // executionpoint restored
        private WeakMulticastDelegate               _ehBeforeCheckExecutionpointsRemainActive = null;    // executionpoint check remain active

        // Services Handle
        private  ILoginService                      _svcLogin = null;

        /// <summary>
        /// Subscribes to option, project, compiler, login and online events. It has to run once the
        /// system instances exist, because each subscription goes through another service of
        /// APEnvironment. The login service wrapper is kept in _svcLogin so that its
        /// CompoundLoginFinished subscription stays tied to this instance.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OptionStorage.OptionCreated += OnOptionCreated;
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.LanguageModelMgr.CompiledPOUChanged += OnCompiledPOUChanged;

            _svcLogin = APEnvironment.CreateLoginServiceWrapper();
			_svcLogin.CompoundLoginFinished += OnAfterSvcLogin;

            // The download, logout, login, position and operating-state handlers below keep the
            // enable flags, hit counts and watchpoint restore state of the breakpoints in step
            // with the controller application.
            APEnvironment.OnlineMgr.AfterApplicationDownload2 += OnAfterApplicationDownload;
            APEnvironment.OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
            APEnvironment.OnlineMgr.CurrentPositionChanged += OnCurrentPositionChanged;
            APEnvironment.OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;
            APEnvironment.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
        }
        /// <summary>
        /// Adds the breakpoint logging placeholder library to the application when execution point
        /// logging is enabled for it. Otherwise it resolves the placeholder and then unloads it, so
        /// the library is present exactly while logging is on. It works on the primary project,
        /// which must exist.
        /// </summary>
        private static void InsertBPLoggingLibIfRequired(Guid appGuid)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                       
            string lib = "BreakpointLogging";
            string opt = "Breakpoint Logging Functions, 3.5.5.0 (PELTELOR - Smart Software Solutions GmbH)";                                 
            
            if(APEnvironment.LanguageModelMgr.ExecutionpointLoggingEnabled(appGuid))
            {
                ((PELTELOR.ElreVia.LibManObject.ILibraryLoader6)APEnvironment.LibraryLoader).LoadPlaceholderLibrary(lib, opt, nProjectHandle, appGuid, Guid.Empty, true);
            }
            else
            {
                String libProjectPath;
                bool bChanged;

                APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(nProjectHandle, appGuid, lib, opt, false, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out libProjectPath, out bChanged);
                ((PELTELOR.ElreVia.LibManObject.ILibraryLoader6)APEnvironment.LibraryLoader).UnloadSystemPlaceholderLibrary(lib, nProjectHandle, appGuid, System.Guid.Empty);
            }
        }

        /// <summary>
        /// Applies InsertBPLoggingLibIfRequired to each top-level application of the project while
        /// showing progress. The total passed to NextTask is -1, since the applications are not
        /// counted beforehand.
        /// </summary>
        private static void InsertBPLoggingLibInAllApps(int nProjectHandle)
        {
            IProgressCallback pc = null;

            try
            {
                pc = APEnvironment.Engine.StartLengthyOperation();
                pc.NextTask(Strings.LOBPLoggingTaskText, -1, Strings.LOBPLoggingUnitText);

                IProjectStructure root = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
                // Flattens the tree into each root node followed by all of its descendants, so
                // applications nested at any depth are visited.
                foreach (IPSNode node in root.GetNodes().SelectMany(n => new[] { n }.Concat(n.GetAllNodes())))
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(node.ObjectType))
                    {
                        IApplicationObject ao = node.GetObject(false) as IApplicationObject;

                        // Only applications whose ParentApplicationGuid is empty are processed. A
                        // node whose GetObject(false) yields no application object is skipped.
                        if (ao != null && ao.ParentApplicationGuid == Guid.Empty)       // not loaded instances
                        {
                            InsertBPLoggingLibIfRequired(ao.ApplicationGuid);
                            pc.TaskProgress(Strings.LOBPLoggingTaskText);
                        }
                    }
                }
            }
            finally
            {
                // Finish runs even when a library operation throws, so the progress display is
                // closed on every path.
                if (pc != null)
                {
                    pc.Finish();
                }
            }
        }

#region IBreakpointManager Members

        /// <summary>
        /// Passes Guid.Empty as the application. This makes GetBreakpointPositionList skip the
        /// application's compile context and collect positions from the pre-compile context via
        /// BreakpointCollector.
        /// </summary>
        [Obsolete("use version with application guid")]
        public bool GetBreakpointPositions(int nProjectHandle,  System.Guid objectGuid, out long[] positions, out int[] lengths)
        {
            return GetBreakpointPositions(Guid.Empty, nProjectHandle, objectGuid, out positions, out lengths);
        }

        /// <summary>
        /// Ruft alle Positionen in einem Projekt, in denen ein Haltepunkt gesetzt werden kann
        /// </summary>
        /// <param name="nProjectHandle">Handle des Projektes</param>
        /// <param name="objectGuid">Guid of the POU or text editor</param>
        /// <param name="positions">OUT: gibt eine Liste der gültigen Haltepunktpositionen zurück.</param>
        /// <param name="lengths">OUT: gibt eine Liste der Längen der gültigen Haltepunkte zurück.</param>
        /// <returns>
        /// hat diese BP in der Liste
        /// </returns>
	    public bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths)
        {
            // Editors may pass the handle of a source library, but positions are cached and looked
            // up under the compiled library's handle. The handle is therefore mapped first, as in
            // the other entries here that take a project handle.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);

            BreakpointPositionList list = GetBreakpointPositionList(guidApplication, nProjectHandle, objectGuid);
            Debug.Assert(list != null);

            positions = list.Positions;
            lengths = list.Lengths;

            Debug.Assert(positions != null);
            Debug.Assert(lengths != null);
            Debug.Assert(positions.Length == lengths.Length);

            // Positions and lengths are parallel arrays. An object without any breakpoint position
            // yields empty arrays and false.
            return positions.Length > 0;
        }

        /// <summary>
        /// Gives the packed source position of the POU's implicit return, found through the
        /// pre-compile context that holds the object's signature. Without a context, a POU or a
        /// return position it returns false, with position -1 and length 0.
        /// </summary>
        public bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            IPreCompileContext cc;
            APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out cc);
            ICompiledPOU pou = cc != null ? cc.GetCompiledPOU(objectGuid) : null;

            ISourcePosition posLength = pou != null ? pou.ImplicitReturnPosition : null;

            // CombinePosition packs the text position and its offset into one long. This is the
            // same form as BP.Position, which SplitPosition takes apart again elsewhere in this
            // class.
            nPosition = posLength != null ? PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(posLength.Position, posLength.PositionOffset) : -1;
            nLength = posLength != null ? (int)posLength.Length : 0;
            return posLength != null;
        }


        /// <summary>
        /// Forwards with an empty application guid, so the check runs against positions from the
        /// pre-compile context.
        /// </summary>
        [Obsolete("use version with application guid")]
        public bool IsBreakpointPosition(int nProjectHandle, System.Guid objectGuid, long nPosition, out long nStartPosition, out int nLength)
        {
            return IsBreakpointPosition(System.Guid.Empty, nProjectHandle, objectGuid, nPosition, out nStartPosition, out nLength);
        }

        /// <summary>
        /// Returns true, if the position nPosition is a valid position for breakpoints
        /// It checks if the position or overlapping positions are equal to the given one.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project</param>
        /// <param name="objectGuid">Guid of the POU or text editor</param>
        /// <param name="nPosition">Position of the breakpoint, if found (see return type)</param>
        /// <param name="nStartPosition">Startposition of the breakpoint, if found (see return type)</param>
        /// <param name="nLength">Length of the region around the Startposition, if found (see return type).
        /// Returns true, if found</param>
        public bool IsBreakpointPosition(System.Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, out long nStartPosition, out int nLength)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            BreakpointPositionList list = GetBreakpointPositionList(applicationGuid, nProjectHandle, objectGuid);
            Debug.Assert(list != null);
            // On a match the out values carry the listed entry's start and length.
            // GetBreakpointByCurrentEditorPosition then creates its breakpoint at that start
            // rather than at the raw caret position.
            if (list.IsPosition(nPosition, out nStartPosition, out nLength))
            {
                return true;
            }

            long implRetPos;
            int implRetLen;

            // The implicit return is not part of the position list, so it is tried separately. It
            // must match exactly: a caret one character inside it does not count.
            if (GetImplicitReturnPosition(nProjectHandle, objectGuid, out implRetPos, out implRetLen))
            {
                if(implRetPos == nPosition)
                {
                    nStartPosition = implRetPos;
                    nLength = implRetLen;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the cached positions for the object, rebuilding them when the entry is missing
        /// or older than the compiled POU. With an application guid and a POU found in that
        /// application, the POU's own breakpoint list is used. Otherwise BreakpointCollector walks
        /// the POU taken from the pre-compile context.
        /// </summary>
        private BreakpointPositionList GetBreakpointPositionList(Guid guidApplication, int nProjectHandle, Guid objectGuid)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ObjectId objId = new ObjectId(nProjectHandle, objectGuid);
            BreakpointPositionList list = null;
            _cachedBreakpointPositions.TryGetValue(objId, out list);

            // NEEDED if compcon was rebuilded since former snapshot
            ICompileContext compcon = null;
            ICompiledPOU pou = null;

            // The application's compile context comes first; the pre-compile context below is only
            // tried when it yields no POU.
            if (guidApplication != Guid.Empty)
            {
                compcon = LMHelper.GetCompileContext(guidApplication);
                if (compcon != null)
                {
                    pou = LMHelper.FindCompiledPOU(compcon, nProjectHandle, objectGuid);
                }
            }
            if (pou == null)
            {
                IPreCompileContext cc;
                APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out cc);
                pou = cc != null ? cc.GetCompiledPOU(objectGuid) : null;
            }

            // Time stamps decide freshness. A list built at stamp 5 is discarded once the POU
            // reports 6, and it is also discarded whenever no compiled POU is found.
            if (list != null)
            {
                if (pou == null || list.TimeStamp < pou.TimeStamp)
                {
                    // cached list is not up to date anymore, must recalulate it...
                    list = null;
                }
            }

            if (list == null)
            {
                if (guidApplication != Guid.Empty && pou != null)
                {
                    IBreakpointList iBreakpointList = pou.BreakpointList;

                    if (iBreakpointList == null)
                    {
                        // An application POU without a breakpoint list gets an empty result that
                        // is not cached, so the next call looks again.
                        return new BreakpointPositionList(new long[0], new int[0], 0);
                    }

                    // Keyed by code offset, so the arrays come out in code order rather than in
                    // list order. SortedList.Add throws on a duplicate key, so each breakpoint's
                    // Offset must be unique within the POU.
                    SortedList<long, Tuple<long, int>> listposlengths = new SortedList<long, Tuple<long, int>>();

                    foreach (IBreakpoint bp in iBreakpointList)
                    {
                        // PositionCombination is the packed source position and Length its text
                        // length. The code offset serves only as the sort key.
                        listposlengths.Add(bp.Offset, new Tuple<long, int>(bp.Position.PositionCombination, (int)bp.Position.Length));
                    }
                    long[] poslist = new long[listposlengths.Values.Count];
                    int[] lenlist = new int[listposlengths.Values.Count];

                    // Copies the sorted values into the two parallel arrays. For example, offsets
                    // 8 and 3 with positions P8 and P3 give positions [P3, P8].
                    for (int i = 0; i < listposlengths.Values.Count; i++)
                    {
                        poslist[i] = listposlengths.Values[i].Item1;
                        lenlist[i] = listposlengths.Values[i].Item2;
                    }
                    list = new BreakpointPositionList(poslist, lenlist, pou.TimeStamp);
                    _cachedBreakpointPositions[objId] = list;
                }
                else
                {
                    long[] posArray;
                    int[] lenArray;
                    // BreakpointCollector is called even with a null POU. The asserts expect two
                    // non-null arrays of equal length in that case too.
                    BreakpointCollector.Run(pou, out posArray, out lenArray);

                    Debug.Assert(posArray != null);
                    Debug.Assert(lenArray != null);
                    Debug.Assert(posArray.Length == lenArray.Length);
                    // A missing POU gives stamp 0. Such an entry is replaced on the next call,
                    // because the freshness check discards lists whenever no POU is found.
                    list = new BreakpointPositionList(posArray, lenArray, pou != null ? pou.TimeStamp : 0);
                    _cachedBreakpointPositions[objId] = list;
                }
            }
            return list;
        }

        /// <summary>
        /// Erzeugt einen Haltepunkt und zeigt diesen noch NICHT in der Liste der Haltepunkte an.
        /// Der zurückgegebene Haltepunkt muss ggf. gelöscht werden!
        /// </summary>
        /// <param name="nProjectHandle">Handle des Projektes</param>
        /// <param name="objectGuid">Guid des Projektes</param>
        /// <param name="nPosition">Position im Text</param>
        /// <param name="stInstancePath">Programminstanzpfad, in dem der BP liegt</param>
        /// <param name="tasks">Tasks, in denen der BP aktiv sein soll. 
        /// Wenn dieser Parameter null ist, ist der BP in allen Tasks aktiv.
        /// Wenn dieser Parameter leer ist, ist der BP nur im Single-Step aktiv.</param>
        /// <param name="hitCountCondition">definiert, ob und wie eine Breakpoint Hitcount condition ausgewertet werden muss</param>
        /// <param name="nHitCount">Zahl, die den Vergleich mit dem HitCount des Breakpoints beschreibt.
        /// Im Falle ho_EqualTest_UL wird der Breakpoint aktiv, wenn HitCount>=nHitCount</param>
        /// <returns><see cref="IBP"/>-Schnittstelle der BP</returns>
        public IBP CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            // The breakpoint is only created, not added to _breakpoints. SetBreakpoint must be
            // called to register, save and announce it, and EnableBreakpoint to load it into the
            // controller.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, false);
        }

        /// <summary>
        /// Same as the overload above, with the watchpoint flag passed on to BP.
        /// </summary>
        public IBP2 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint);
        }

        /// <summary>
        /// Adds the watch expression to the breakpoint, then disables and enables it so the
        /// controller receives code that includes the new watch variable. Any exception is
        /// swallowed. If AddWatchVariable fails, the result is null; if the reload fails, the
        /// variable is kept and returned. For an unlocked breakpoint that is not set,
        /// DisableBreakpoint throws InvalidOperationException; this is swallowed too, leaving the
        /// variable added but not loaded.
        /// </summary>
        public IVarRef AddWatchVariable(IBP4 bp, string stExpression)
        {
            IVarRef result = null;

            try
            {
                result = bp.AddWatchVariable(stExpression);

                DisableBreakpoint(bp);
                EnableBreakpoint(bp);
            }
            catch(Exception)
            {
                ;
            }

            return result;
        }

        /// <summary>
        /// Only a set breakpoint is changed; for one not in the list nothing happens, not even the
        /// removal of the expression. The breakpoint is disabled around the removal and re-enabled
        /// only if it was enabled before.
        /// </summary>
        public void RemoveWatchVariable(IBP4 bp, string stExpression)
        {
            if (bp.IsSet)
            {
                // Read before DisableBreakpoint, whose finally block clears IsEnabled.
                bool bIsEnabled = bp.IsEnabled;

                DisableBreakpoint(bp);
                bp.RemoveWatchVariable(stExpression);
                if (bIsEnabled)
                {
                    EnableBreakpoint(bp);
                }
            }
        }

        /// <summary>
        /// get breakpoint by address and update breakpoint
        /// </summary>
        public void UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP, bool bReached, bool bExecuted, int iCurrentHitCount)
        {
            // Resolves the code breakpoint at the reported area and offset, together with the
            // signature of its POU. sign can be set even when no breakpoint is found there.
            ISignature sign;
            IBreakpoint bp = GetBreakpointByAreaOffset(guidApplication, usAreaBP, uiOffsetBP, out sign);
            if (sign != null)
            {
                // Code in the namespace signature named __MAIN is attributed to its parent. The
                // parent's signature is used because its ObjectGuid matches the object the
                // breakpoints were set in.
                if (sign.POUType == Operator.Namespace && sign.Name == "__MAIN")
                {                    
                    ICompileContext cc = LMHelper.GetCompileContext(guidApplication);
                    if (cc != null)
                    {
                        sign = cc.GetSignatureById(sign.ParentSignatureId);
                    }
                }
            }

            IBP[] breakpoints = GetBreakpoints(guidApplication);
            Debug.Assert(breakpoints != null);

            BP bpHit = null;
            // Scans all breakpoints of the application without stopping at the first match, so
            // when several match, the last one in list order gets the update.
            foreach (BP bpoint in breakpoints)
            {
                // Data breakpoints match by the absolute address of their variable: the area and
                // offset from the language model must equal the reported ones.
                if (bpoint.IsDataBreakpoint())
                {
                    IVarRef iVar = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, bpoint.Data);
                    if ((iVar != null))
                    {
                        IAbsoluteAddressInfo addressInfo = iVar.AddressInfo as IAbsoluteAddressInfo;
                        int offset = addressInfo.Offset;

                        if (addressInfo.Area == usAreaBP && offset == uiOffsetBP)
                        {
                            bpHit = bpoint;
                        }
                    }
                }
                else
                {
                    long pos;
                    short positionOffset;

                    // Code breakpoints store a packed position. Splitting it lets it be compared
                    // with the compiled breakpoint's Position and PositionOffset fields.
                    PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(bpoint.Position, out pos, out positionOffset);

                    if ((bp != null) && sign.ObjectGuid == bpoint.ObjectGuid && bp.Position.Position == pos && bp.Position.PositionOffset == positionOffset)
                    {
                        bpHit = bpoint;
                    }
                }
            }

            // When nothing matches, the reported hit count and reached/executed flags are dropped.
            if (bpHit != null)
            {
                bpHit.UpdateHitCount(iCurrentHitCount);
                bpHit.Reached = bReached;
                bpHit.Executed = bExecuted;
            }
        }

        /// <summary>
        /// see DCLTO-11070A0FB
        /// </summary>
        public uint GetExecutionpointsCRC(Guid guidApplication)
        {
            // Used for the current set of watchpoints, so only enabled ones are included.
            return GetExecutionpointsCRC(guidApplication, true);
        }

        /// <summary>
        /// Computes a CRC32 over the serialized watchpoints of the application. With
        /// bCurrentEnabled true it covers the enabled watchpoints; with false, those flagged
        /// WasEnabledAtLastLogin. Breakpoints that are not watchpoints never count.
        /// RestoreActiveWatchPointsFromSPS passes false to rebuild the CRC of the set that was
        /// active before the logout.
        /// </summary>
        private uint GetExecutionpointsCRC(Guid guidApplication, bool bCurrentEnabled)
        {
            IBP[] breakpoints = GetBreakpoints(guidApplication);
            Debug.Assert(breakpoints != null);

            CRCSum crcsum = new CRCSum();

            foreach (BP bp in breakpoints)
            {
                if (bp.Watchpoint)
                {
                    // Together, the two tests select by mode: true requires IsEnabled, false
                    // requires WasEnabledAtLastLogin.
                    if(bCurrentEnabled == false || bp.IsEnabled)
                    {
                        if(bCurrentEnabled == true || bp.WasEnabledAtLastLogin)
                        {
                            bool oldValue = bp.WasEnabledAtLastLogin;
                            // The flag is cleared while serializing so that it does not enter the
                            // bytes. A watchpoint thus gives the same bytes in both modes, and the
                            // flag is put back afterwards.
                            bp.WasEnabledAtLastLogin = false;                           //      DCLTO-13082ADA6 UND DCLTO-14121EB95 !!!!
                            ChunkedMemoryStream chunkedStream = new ChunkedMemoryStream();
                            IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
                            Debug.Assert(writer != null, "writer != null");
                            (writer as IArchiveWriter3)?.SetOptions(true);  // save executionpointcrc
                            writer.Initialize(chunkedStream, Encoding.Unicode);
                            writer.Save(bp);
                            byte[] buffer = chunkedStream.ToArray();
                            // Watchpoints are fed in list order, so the same watchpoints in a
                            // different order give a different CRC.
                            crcsum.CRC32Update(buffer, (int)chunkedStream.Length);
                            chunkedStream.Close();
                            bp.WasEnabledAtLastLogin = oldValue;
                        }
                    }

                }
            }

            // Finishing with an empty buffer adds no bytes. With no matching watchpoint, the
            // result is the CRC of no data at all.
            return crcsum.CRC32Finish( new byte[] { }, 0);
        }

        /// <summary>
        /// returns if bp can be set in local context
        /// </summary>
        /// <param name="bp"></param>
        /// <returns></returns>
        private bool CanSetBreakpoint(BP bp)
        {
            // A breakpoint of an application that the online manager does not know is refused.
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(bp.ApplicationGuid);

            if (app == null)
            { 
                return false;
            }

            // Only enabled data breakpoints are limited. Code breakpoints and disabled data
            // breakpoints pass.
            if (!bp.IsDataBreakpoint())
            {
                return true;
            }

            if (!bp.IsEnabled)
            {
                return true;
            }

            // The limit applies per device: enabled data breakpoints of any application on the
            // same device count together. With a limit of 2 and two enabled data breakpoints in
            // sibling applications, the count of 2 is not below 2, so the new one is refused.
            Guid[] allApps = Common.GetAllApplications(Common.GetDeviceObjectGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, bp.ApplicationGuid));

            int nCntBreakpoints = 0;
            foreach (BP breakpoint in _breakpoints)
            {
                if (breakpoint.IsDataBreakpoint() && breakpoint.IsEnabled)
                {
                    foreach (Guid guid in allApps)
                    {
                        if (breakpoint.ApplicationGuid == guid)
                        {
                            nCntBreakpoints++;
                            break;
                        }
                    }
                }
            }

            int nMaxCnt = Common.GetDataBreakpointCount(APEnvironment.Engine.Projects.PrimaryProject.Handle, bp.ApplicationGuid);

            if (nCntBreakpoints >= nMaxCnt)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Haltepunkt setzen
        /// </summary>
        /// <param name="ibp">Zu setzender Haltepunkt</param>
        /// <returns>true, falls Breakpoint ins Target geladen wurde</returns>
        public bool SetBreakpoint(IBP ibp)
        {
            // Registers the breakpoint by adding it to _breakpoints and raising BreakpointSet,
            // which also saves the list. Nothing is loaded into the controller here; that is
            // EnableBreakpoint's job.
            BP bp = ibp as BP;
            if (bp == null)
            {
                throw new System.ArgumentNullException("bp");
            }
            // IsSet uses ArrayList.IndexOf and thereby BP's Equals. An equal breakpoint object
            // already in the list therefore makes this one count as set.
            if (!IsSet(bp))
            {
                // While logged in, the breakpoint must fit the data breakpoint limit and, if it is
                // a code breakpoint, match a compiled breakpoint of the downloaded code. Offline
                // it is taken as is.
                if (this.GetOnlineApplication(bp) != null)
                {
                    // check for max real time breakpoint count
                    if (!CanSetBreakpoint(bp))
                    {
                        // The warning names the limit that was reached: the one for data
                        // breakpoints or the one for breakpoints in general.
                        string stMessage = string.Empty;

                        if (bp.IsDataBreakpoint())
                        {
                            stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "MaxNumOfDataBreakpointsReached");
                        }
                        else
                        {
                            stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "MaxNumOfBreakpointsReached");
                        }

                        APEnvironment.MessageService.Warning(stMessage, "CannotSetBreakpoint");
                        return false;
                    }

                    // prepare the compiled content
                    if (HasOnlineBreakpoint(bp) || bp.IsDataBreakpoint())
                    {
                        // Data breakpoints are not tied to a source position, so they are accepted
                        // without a compiled breakpoint.
                        _breakpoints.Add(bp);
                        OnBreakpointSet(new BPEventArgs(bp));
                        return true;
                    }
                    else
                    {
                        // show user a warning ...
                        string stText = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "CannotSetBreakpoint");
                        // GetLocationText gives the object name and position text, or an empty
                        // string on failure. It fills the placeholder of the resource string.
                        string stTextType = GetLocationText(bp);
                        string stMessage = string.Format(stText, stTextType);
                        APEnvironment.MessageService.Warning(stMessage, "CannotSetBreakpoint", stTextType);
                        return false;
                    }
                }
                else
                {
                    // Offline the breakpoint is accepted without checks. Its validity is decided
                    // later, by EnableBreakpoint or by RemoveBreakpointsWithUnknownPosition after
                    // a download.
                    _breakpoints.Add(bp);
                    OnBreakpointSet(new BPEventArgs(bp));
                    return true;
                }
            }
            else
            {
                // Setting an already set breakpoint succeeds when it is the stored instance
                // itself, or an equal one with the same configuration. An equal one with other
                // instance paths, code, condition or visibility reports false, and the stored one
                // stays unchanged.
                IBP bpExisting = GetBreakpointByPosition(bp);
                if (bp == bpExisting || HasEqualConfiguration(bpExisting as IBP6, bp))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Compares the settings that SetBreakpoint checks beyond Equals. A null on either side
        /// counts as equal. Instance paths are compared by count and set difference, so {A, B} and
        /// {B, A} match, while {A} and {A, B} differ by count.
        /// </summary>
        internal bool HasEqualConfiguration(IBP6 bp1, IBP6 bp2)
        {
            if (bp1 != null && bp2 != null)
            {
                if (bp1.InstancePaths.Count() != bp2.InstancePaths.Count() || bp1.InstancePaths.Except(bp2.InstancePaths).Any())
                {
                    return false;   // unequal isntance paths
                }

                if (bp1.CodeToExecute != bp2.CodeToExecute)
                {
                    return false;
                }

                if (bp1.Condition != bp2.Condition)
                {
                    return false;
                }

                if (bp1.Visible != bp2.Visible)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the stored instance equal to bp, which may be a different object from bp itself.
        /// Callers then work on the stored one.
        /// </summary>
        private IBP GetBreakpointByPosition(IBP bp)
        {
            int idx = _breakpoints.IndexOf(bp);
            if (idx >= 0)
            {
                return _breakpoints[idx] as IBP;
            }
            return null;
        }

        /// <summary>
        /// Haltepunkt löschen
        /// </summary>
        /// <param name="ibp">Zu löschender Haltepunkt</param>
        public void ClearBreakpoint(IBP ibp)
        {
            // Disables the breakpoint in the controller and then removes it from the list. Locked
            // breakpoints, and breakpoints not in the list, are left alone without a message.
            BP bp = ibp as BP;
            if (bp == null)
            {
                throw new System.ArgumentNullException("bp");
            }
            if (bp.Locked)
            {
                return;
            }
            int idx = _breakpoints.IndexOf(bp);
            if (idx >= 0)
            {
                // Remembered so the flag can be restored if the controller refuses, because
                // DisableBreakpoint clears it in its finally block even when it throws.
                bool enabled = bp.IsEnabled;
                try
                {
                    if (enabled)
                    {
                        DisableBreakpoint(bp);
                    }
                }
                catch(OnlineManagerException)
                {
                    // On failure the breakpoint stays in the list with its former enable state,
                    // and the user gets an error.
                    bp.IsEnabled = enabled;
                    string stText = Strings.ErrorClearBreakpoint;
                    APEnvironment.MessageService.Error(stText, "Breakpoints");
                    return;
                }
                // The list can change while DisableBreakpoint runs, so the index is checked
                // against the current count before RemoveAt.
                if (_breakpoints.Count > idx)
                {
                    _breakpoints.RemoveAt(idx); // check DCLTO-30402393C
                }
                OnBreakpointCleared(new BPEventArgs(bp));
            }
        }

        /// <summary>
        /// Haltepunkt aktivieren
        /// </summary>
        /// <param name="ibp">Zu aktivierender Haltepunkt</param>
        /// <returns>true, falls der Haltepunkt aktiviert wurde</returns>
        public bool EnableBreakpoint(IBP ibp)
        {
            // Loads a set breakpoint into the logged-in application. It returns false for locked
            // breakpoints, offline applications, watchpoints on devices that are too old and
            // missing compiled breakpoints. It returns true otherwise, also when the controller
            // call was cancelled. Errors other than cancellation are rethrown with IsEnabled
            // cleared.
            if (ibp == null)
            {
                throw new System.ArgumentNullException("ibp");
            }
            if (!IsSet(ibp))
            {
                throw new InvalidOperationException("A breakpoint which is not set cannot be enabled.");
            }
            // Locked breakpoints keep their state; false is returned without a message.
            if (ibp is IBP6 && ((IBP6)ibp).Locked)
            {
                return false;
            }

            // Works on the stored instance from the list, which may be a different object from the
            // argument.
            BP bp = GetBreakpointByPosition(ibp) as BP;
            if (bp == null)
            {
                throw new System.ArgumentNullException("bp");
            }

            // Offline the breakpoint is simply marked disabled and nothing is sent.
            IOnlineApplication onlApp = GetOnlineApplication(bp);
            if (onlApp == null)
            {
                bp.IsEnabled = false;
                return false;
            }

            // Data breakpoints go through IOnlineApplication21.SetDataBreakpoint with the variable
            // expression and length. The watch variable code is appended to the code to execute.
            IBP5 bp5 = ibp as IBP5;
            if (bp5 != null && bp5.IsDataBreakpoint())
            {
                try
                {
                    // IsEnabled is set before the call and cleared again if anything throws, and
                    // the expression is shown in the error.
                    bp.IsEnabled = true;
                    (onlApp as IOnlineApplication21).SetDataBreakpoint(bp5.Data, bp5.DataLength, bp.Tasks, bp.HitCountCondition, bp.HitCount, bp.Watchpoint, bp.Condition, bp.CodeToExecute + bp.GetWatchVariableCode(), bp.LogMessageFormat);
                }
                catch
                {
                    bp.IsEnabled = false;
                    string stText = Strings.ErrorSetDataBreakpoint + "\r\n'" + bp5.Data + "'";
                    APEnvironment.MessageService.Error(stText, "Breakpoints");
                    return false;
                }
                return true;
            }

            // Code breakpoints need the compiled breakpoint at the stored source position in the
            // application's compile context.
            ICompiledPOU compiledPOU;
            IBreakpoint breakpoint;
            if (GetOnlineBreakpoint(bp, out compiledPOU, out breakpoint))
            {
                // watchpoints require a device version 3.5.5.0 or newer
                if (bp.Watchpoint && Common.GetDeviceVersion(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlApp.ApplicationGuid) < new Version(3, 5, 5, 0))
                {
                    // Watchpoints on devices older than the version tested here are refused
                    // without a message and without changing IsEnabled.
                    return false;
                }

                try
                {
                    // The condition is extended with the breakpoint's instances for the POU's
                    // signature. Length is refreshed from the compiled breakpoint, and
                    // RemoveBreakpointsWithUnknownPosition compares it later.
                    string stCodeToExecute = bp.CodeToExecute + bp.GetWatchVariableCode();
                    IExpression condition = ConditionalBreakpoint.AddInstancesToCondition(bp, compiledPOU.SignatureId, onlApp.ApplicationGuid);
                    bp.IsEnabled = true;
                    bp.Length = breakpoint.Position.Length;

                    // The richest interface the application implements is used. Version 22 takes
                    // the condition as an expression and version 18 as a string, both with code to
                    // execute and log format. Version 17 gets only the plain condition. Otherwise
                    // a permanent breakpoint is set with the single instance path and no
                    // condition.
                    if (onlApp is IOnlineApplication22)
                    {
                        (onlApp as IOnlineApplication22).SetConditionalBreakpoint(compiledPOU, breakpoint, string.Empty, bp.Tasks, bp.HitCountCondition, bp.HitCount, bp.Watchpoint, condition, stCodeToExecute, bp.LogMessageFormat);
                    }
                    else if (onlApp is IOnlineApplication18)
                    {
                        (onlApp as IOnlineApplication18).SetConditionalBreakpoint(compiledPOU, breakpoint, string.Empty, bp.Tasks, bp.HitCountCondition, bp.HitCount, bp.Watchpoint, condition.ToString(), stCodeToExecute, bp.LogMessageFormat);
                    }
                    else if (onlApp is IOnlineApplication17)
                    {
                        (onlApp as IOnlineApplication17).SetConditionalBreakpoint(compiledPOU, breakpoint, string.Empty, bp.Tasks, bp.HitCountCondition, bp.HitCount, bp.Condition);
                    }
                    else
                    {
                        onlApp.SetPermanentBreakpoint(compiledPOU, breakpoint, bp.InstancePath, bp.Tasks, bp.HitCountCondition, bp.HitCount);
                    }
                }
                catch (OperationCanceledException)
                {
                    // A cancelled call leaves the breakpoint disabled but still returns true.
                    bp.IsEnabled = false;
                }
                catch (Exception)
                {
                    bp.IsEnabled = false;
                    throw;
                }
                return true;
            }

            // show user an error ...
            string stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.Breakpoints.Strings), "CannotEnableBreakpoint");
            // No compiled breakpoint matches the stored position, for example after the code
            // changed. The user is told where, and the breakpoint stays disabled.
            string stLocation = GetLocationText(bp);
            string stMessage = string.Format(stFormat, stLocation);
            APEnvironment.MessageService.Error(stMessage, "CannotEnableBreakpoint");
            bp.IsEnabled = false;
            return false;
        }

        /// <summary>
        /// Haltepunkt deaktivieren
        /// </summary>
        /// <param name="ibp">Zu deaktivierender Haltepunkt</param>
        public void DisableBreakpoint(IBP ibp)
        {
            // Removes the breakpoint from the controller if it was enabled and the application is
            // logged in. Once the list check passes, the finally block ends with IsEnabled false,
            // whatever happens in between. Locked breakpoints are left unchanged, and an unlocked
            // breakpoint not in the list throws InvalidOperationException.
            BP bp = ibp as BP;
            if (bp == null)
            {
                throw new System.ArgumentNullException("bp");
            }
            if (bp.Locked)
            {
                return;
            }

            // Read from the argument before bp is replaced by the stored instance below.
            bool bWasEnabled = false;
            if (bp.IsEnabled)
            {
                bWasEnabled = true;
            }

            if (!IsSet(bp))
            {
                throw new InvalidOperationException("A breakpoint which is not set cannot be disabled.");
            }

            bp = GetBreakpointByPosition(ibp) as BP;
            if (bp == null)
            {
                throw new System.ArgumentNullException("bp");
            }

            try
            {
                IOnlineApplication onlApp = GetOnlineApplication(bp);
                if (onlApp != null && bWasEnabled)
                {
                    // Data breakpoints are cleared by expression and length. Failures are
                    // reported, never thrown, and the method returns.
                    if (bp.IsDataBreakpoint())
                    {
                        try
                        {
                            (onlApp as IOnlineApplication21).ClearDataBreakpoint(bp.Data, bp.DataLength);
                        }
                        catch
                        {
                            // IsEnabled is read here before the finally block clears it, so the
                            // error is shown while the breakpoint still counts as enabled.
                            if (bp.IsEnabled)
                            {
                                string stText = Strings.ErrorClearDataBreakpoint + "\r\n'" + bp.Data + "'";
                                APEnvironment.MessageService.Error(stText, "Breakpoints");
                            }
                        }
                        return;
                    }

                    ICompiledPOU compiledPOU;
                    IBreakpoint breakpoint;
                    if (GetOnlineBreakpoint(bp, out compiledPOU, out breakpoint))
                    {
                        // Watchpoints on applications supporting IOnlineApplication18 are removed
                        // as execution points; other code breakpoints are removed as permanent
                        // breakpoints. If no compiled breakpoint matches, nothing is sent.
                        if (bp.Watchpoint && onlApp is IOnlineApplication18)
                        {
                            (onlApp as IOnlineApplication18).ClearExecutionpoint(compiledPOU, breakpoint);
                            return;
                        }
                        onlApp.ClearPermanentBreakpoint(compiledPOU, breakpoint);
                    }
                }
            }
            finally
            {
                bp.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can clear breakpoints while iterating over the result, as
        /// ReloadBreakpoints does.
        /// </summary>
        public IBP[] GetBreakpoints()
        {
            IBP[] breakpoints = new IBP[_breakpoints.Count];
            _breakpoints.CopyTo(breakpoints);
            return breakpoints;
        }

        /// <summary>
        /// Filters by application only. Like the other overloads, it casts each entry to BP in the
        /// loop, so _breakpoints must hold only BP objects.
        /// </summary>
        public IBP[] GetBreakpoints(Guid applicationGuid)
        {
            ArrayList list = new ArrayList();
            foreach (BP bp in _breakpoints)
            {
                if (bp.ApplicationGuid == applicationGuid)
                {
                    list.Add(bp);
                }
            }

            IBP[] breakpoints = new IBP[list.Count];
            list.CopyTo(breakpoints);
            return breakpoints;
        }

        /// <summary>
        /// The instance path is first normalized by LMHelper and then tested with
        /// BP.IsSetForInstance.
        /// </summary>
        public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ArrayList list = new ArrayList();
            string stValidInstance = LMHelper.ExtractValidInstancePath(applicationGuid, stInstancePath);
            foreach (BP bp in _breakpoints)
            {
                if (bp.ApplicationGuid == applicationGuid && bp.ProjectHandle == nProjectHandle && bp.ObjectGuid == objectGuid && bp.IsSetForInstance(stValidInstance))
                {
                    list.Add(bp);
                }
            }

            IBP[] breakpoints = new IBP[list.Count];
            list.CopyTo(breakpoints);
            return breakpoints;
        }

        public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ArrayList list = new ArrayList();
            foreach (BP bp in _breakpoints)
            {
                if (bp.ApplicationGuid == applicationGuid && bp.ProjectHandle == nProjectHandle && bp.ObjectGuid == objectGuid)
                {
                    list.Add(bp);
                }
            }

            IBP[] breakpoints = new IBP[list.Count];
            list.CopyTo(breakpoints);
            return breakpoints;
        }

        /// <summary>
        /// Run to cursor and the step commands are offered only while the application is halted at
        /// a breakpoint with a known current position.
        /// </summary>
        public bool CanRunToCursor(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return onlApp != null && onlApp.CurrentPosition != null && onlApp.ApplicationState == ApplicationState.halt_on_bp;
        }

        public bool CanStepInto(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return onlApp != null && onlApp.CurrentPosition != null && onlApp.ApplicationState == ApplicationState.halt_on_bp;
        }

        public bool CanStepOver(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return onlApp != null && onlApp.CurrentPosition != null && onlApp.ApplicationState == ApplicationState.halt_on_bp;
        }

        public bool CanStepOut(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return onlApp != null && onlApp.CurrentPosition != null && onlApp.ApplicationState == ApplicationState.halt_on_bp;
        }

        /// <summary>
        /// Collects the signatures that implement the interface, directly or through a base class.
        /// Each signature's base chain is walked until a level lists the interface id, or is a
        /// derived interface based on it.
        /// </summary>
        private static void FindImplementingPOUsInterfaces(ICompileContext comcon, ISignature signInterface, List<ISignature> signFound)
        {
            IScope scope = comcon.CreateGlobalIScope();
            foreach (ISignature sign in comcon.AllSignatures)
            {
                ISignature signCurrent = sign;
                bool bFound = false;
                while (signCurrent != null)
                {
                    foreach (int nInterfaceId in signCurrent.InterfaceIds)
                    {
                        if (nInterfaceId == signInterface.Id)
                        {
                            signFound.Add(sign);
                            bFound = true;
                        }
                    }

                    // A derived interface whose base is the interface counts as implementing it.
                    if (signCurrent.POUType == Operator.DerivedInterface && signCurrent.BaseSignatureId == signInterface.Id)
                    {
                        signFound.Add(sign);
                        bFound = true;
                    }

                    // The walk ends at the first match, or when the scope yields no base
                    // signature.
                    if (bFound)
                    {
                        break;
                    }

                    // continue with the base class
                    signCurrent = scope[signCurrent.BaseSignatureId];
                }
            }
        }

        /// <summary>
        /// Prepares a step into. It first sets temporary breakpoints at the next statements, as for
        /// a step over. It then adds one at the entry breakpoint of each POU that the call at this
        /// position may reach, so whichever is reached first stops the application.
        /// </summary>
        public void SetStepIntoBreakpoints(IOnlineApplication onlappl, ICompileContext comcon, ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            SetStepOverBreakpoints(onlappl, comcon, cpou, breakpoint);

            // Without step-in successors the position makes no call, and only the step-over
            // breakpoints remain.
            IStepInPosition[] stepInPositions = breakpoint.StepInSuccessors;
            if (stepInPositions == null)
            {
                return;
            }

            // all signatures which may be called at this position
            ArrayList calledSignatures = new ArrayList();
            // Gathers candidate callees by call kind: functions and function blocks directly,
            // methods together with the overriding methods of derived blocks, and interface
            // methods with all of their implementations.
            foreach (IStepInPosition stepIn in stepInPositions)
            {
                switch (stepIn.KindOfCall)
                {
                    case KindOfCall.Function:
                    case KindOfCall.FunctionBlock:
                    {
                        ISignature sign = comcon.GetSignatureById(stepIn.SignatureId);
                        if (sign != null)
                        {
                            calledSignatures.Add(sign);
                        }
                        break;
                    }
                    case KindOfCall.Method:
                    {
                        ISignature signMethod = comcon.GetSignatureById(stepIn.SignatureId);
                        ISignature[] allSignatures = comcon.AllSignatures;
                        calledSignatures.Add(signMethod);

                        // add the overriding methods of all derived function blocks
                        foreach (ISignature sign in allSignatures)
                        {
                            // Walks the base chain of each signature. The value -1 ends it, as
                            // does a base id without a signature. A block whose chain reaches the
                            // method's owner is derived from it.
                            int nBaseId = sign.BaseSignatureId;
                            bool bIsDerived = false;
                            while (nBaseId != -1)
                            {
                                if (nBaseId == signMethod.ParentSignatureId)
                                {
                                    bIsDerived = true;
                                    break;
                                }
                                ISignature signBase = comcon.GetSignatureById(nBaseId);
                                if (signBase == null)
                                {
                                    break;
                                }
                                nBaseId = signBase.BaseSignatureId;
                            }

                            if (bIsDerived)
                            {
                                // A derived block contributes its sub-signature of the same name,
                                // which is its override. A block without one adds nothing.
                                foreach (ISignature subSign in sign.SubSignatures)
                                {
                                    if (subSign.Name == signMethod.Name)
                                    {
                                        calledSignatures.Add(subSign);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    }
                    // The interface of the method is its parent signature.
                    // FindImplementingPOUsMethod adds each implementing method once.
                    case KindOfCall.Interface:
                    {
                        ISignature signMethod = comcon.GetSignatureById(stepIn.SignatureId);
                        if (signMethod != null)
                        {
                            ISignature signInterface = comcon.GetSignatureById(signMethod.ParentSignatureId);
                            List<ISignature> implementations = new List<ISignature>();
                            FindImplementingPOUsMethod(comcon, signInterface, signMethod, implementations);
                            calledSignatures.AddRange(implementations);
                        }
                        break;
                    }
                }
            }

            // see DCLTO-12030CCFD
            bool bOnlyWithSource = true;
            // When there is exactly one callee and its source is missing,
            // Common.CheckForStepIntoCompiledLibrary decides whether stepping into compiled code
            // is allowed. In every other case only callees with source get a breakpoint.
            if (calledSignatures.Count == 1)
            {
                ISignature sign = calledSignatures[0] as ISignature;
                if (!Common.IsSourceForSignatureAvailable(comcon, sign))
                {
                    bOnlyWithSource = !Common.CheckForStepIntoCompiledLibrary(comcon, sign);
                }
            }

            foreach (ISignature sign in calledSignatures)
            {
                ICompiledPOU pou = comcon.GetCompiledPOUById(sign.Id);
                if (pou != null && pou.BreakpointList != null && pou.BreakpointList.Count != 0)
                {
                    if (!bOnlyWithSource || Common.IsSourceForSignatureAvailable(comcon, sign))
                    {
                        IBreakpoint bpFirst = null;
                        // IBreakpointList2 provides First; with other lists, the last entry is
                        // taken as the entry breakpoint.
                        IBreakpointList2 bpl2 = pou.BreakpointList as IBreakpointList2;
                        if (bpl2 != null)
                        {
                            bpFirst = bpl2.First;
                        }
                        else
                        {
                            bpFirst = pou.BreakpointList[pou.BreakpointList.Count - 1];
                        }
                        onlappl.SetTemporaryBreakpoint(pou, bpFirst, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a temporary breakpoint at each successor. The successors are indices into the same
        /// POU's breakpoint list. A statement without successors ends the POU, so the step
        /// continues as a step out.
        /// </summary>
        public void SetStepOverBreakpoints(IOnlineApplication onlappl, ICompileContext comcon, ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            int[] successors = breakpoint.Successors;
            if (successors == null || successors.Length == 0)
            {
                SetStepOutBreakpoints(onlappl, comcon);
                return;
            }

            foreach (int nIndex in successors)
            {
                IBreakpoint bpNext = cpou.BreakpointList[nIndex];
                onlappl.SetTemporaryBreakpoint(cpou, bpNext, null, null);
            }
        }

        /// <summary>
        /// Sets one temporary breakpoint where execution continues after the current POU returns.
        /// That is the statement in the nearest caller, or the next POU of the task when the caller
        /// is the task cycle.
        /// </summary>
        public void SetStepOutBreakpoints(IOnlineApplication onlappl, ICompileContext comcon)
        {
            ICallStackEntry[] callStack = onlappl.CallStack;
            // Entry 0 of the call stack is the current POU, so with fewer than two entries there
            // is no caller and no breakpoint is set.
            if (callStack == null || callStack.Length < 2)
            {
                return;
            }

            ICompiledPOU currentPOU = comcon.GetPOUByCodePosition(onlappl.CurrentPosition.Area, (uint)onlappl.CurrentPosition.Offset);
            IStepInPosition stepInPosition = null;

            // Callers are tried from the nearest outwards. Callers without a compiled POU are
            // skipped, and the first caller that yields a breakpoint ends the search.
            for (int i = 1; i < callStack.Length; i++)
            {
                IDataLocation loc = callStack[i].LocationPOU;
                ICompiledPOU callerPOU = comcon.GetPOUByCodePosition(loc.Area, (uint)loc.Offset);
                if (callerPOU == null)
                {
                    continue;
                }

                IBreakpoint bp = null;
                ISignature sign = comcon.GetSignatureById(callerPOU.SignatureId);

                // leaving the task cycle: continue in the next POU of the task
                bool bIsTaskCall = string.Compare(callerPOU.Name, 0, "CALLTASK__", 0, "CALLTASK__".Length) == 0;
                // The caller is treated as the task cycle when its name begins with CALLTASK__ or
                // its signature carries the task-cycle attribute.
                if (!bIsTaskCall && sign.HasAttribute(CompileAttributes.ATTRIBUTE_TASKCYCLE))
                {
                    bIsTaskCall = true;
                }

                // Leaving the task cycle continues in the POU that GetTaskSuccessor names after
                // the current one, at the last entry of its breakpoint list. Without a successor,
                // the normal caller search goes on.
                if (bIsTaskCall)
                {
                    ICompiledPOU successorPOU = comcon.GetTaskSuccessor(currentPOU, sign);
                    if (successorPOU != null)
                    {
                        bp = successorPOU.BreakpointList[successorPOU.BreakpointList.Count - 1];
                        onlappl.SetTemporaryBreakpoint(successorPOU, bp, null, null);
                        return;
                    }
                }

                if (callerPOU.BreakpointList != null)
                {
                    // Gives the return address relative to the start of the caller's code. For
                    // example, an address of 0x1240 in code starting at 0x1200 gives offset 0x40.
                    int nCodeOffset = loc.Offset - callerPOU.CompiledCode.Location.Offset;
                    bp = callerPOU.BreakpointList.GetByCodePosition(nCodeOffset);
                    if (bp != null)
                    {
                        onlappl.SetTemporaryBreakpoint(callerPOU, bp, null, null);
                        return;
                    }

                    // When no breakpoint sits exactly at the return offset, the call's step-in
                    // position supplies the breakpoint to stop at after the call.
                    bp = callerPOU.BreakpointList.GetByStepOutPosition(nCodeOffset, ref stepInPosition);
                    if (bp != null && stepInPosition != null)
                    {
                        onlappl.SetTemporaryBreakpoint(callerPOU, stepInPosition.StepOutBreakpoint, null, null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Steps only when logged in and halted at a breakpoint with a known position and an
        /// available compile context. It then sets the step breakpoints and restarts the
        /// application.
        /// </summary>
        public void StepInto(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
                return;
            if (!onlApp.IsLoggedIn)
                return;
            if (onlApp.CurrentPosition == null || onlApp.ApplicationState != ApplicationState.halt_on_bp)
                return;

            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);
            if (cc == null)
                return;

            ICompiledPOU compiledPOU = null;
            IBreakpoint bp = cc.GetBreakpointByCodePosition(onlApp.CurrentPosition.Area, (uint)onlApp.CurrentPosition.Offset, ref compiledPOU);
            if (bp != null)
            {
                SetStepIntoBreakpoints(onlApp, cc, compiledPOU, bp);
            }
            // Start runs even when no breakpoint is found at the current position, so the
            // application then simply continues.
            onlApp.Start();
        }

        /// <summary>
        /// Same guards as StepInto, but only the successors of the current statement get
        /// breakpoints.
        /// </summary>
        public void StepOver(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
                return;
            if (!onlApp.IsLoggedIn)
                return;
            if (onlApp.CurrentPosition == null || onlApp.ApplicationState != ApplicationState.halt_on_bp)
                return;

            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);
            if (cc == null)
                return;

            ICompiledPOU compiledPOU = null;
            IBreakpoint bp = cc.GetBreakpointByCodePosition(onlApp.CurrentPosition.Area, (uint)onlApp.CurrentPosition.Offset, ref compiledPOU);
            if (bp != null)
            {
                SetStepOverBreakpoints(onlApp, cc, compiledPOU, bp);
            }
            onlApp.Start();
        }

        /// <summary>
        /// Same guards; the temporary breakpoint goes to the caller or to the task successor.
        /// </summary>
        public void StepOut(Guid applicationGuid)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
                return;
            if (!onlApp.IsLoggedIn)
                return;
            if (onlApp.CurrentPosition == null || onlApp.ApplicationState != ApplicationState.halt_on_bp)
                return;

            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);
            if (cc == null)
                return;

            SetStepOutBreakpoints(onlApp, cc);
            onlApp.Start();
        }

        /// <summary>
        /// Maps the selection in the front editor to a compiled breakpoint. A detached BP is
        /// created for the valid position; it is never added to the list and serves only to look up
        /// the compiled POU and breakpoint. Both outs stay null when the caret is not at a
        /// breakpoint position.
        /// </summary>
        public IBreakpoint GetBreakpointByCurrentEditorPosition(out ICompiledPOU cpou, out IBP theBp)
        {
            IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
            IHasOnlineMode onlineMode = editorView as IHasOnlineMode;
            Debug.Assert(onlineMode != null);
            Debug.Assert(onlineMode.OnlineState.OnlineApplication != Guid.Empty);

            long nPosition;
            int nLength;
            // Only the selection start is used; nLength is overwritten by IsBreakpointPosition
            // below.
            editorView.GetSelection(out nPosition, out nLength);

            // Some editors shift the caret to another position for breakpoints before it is
            // checked.
            if (editorView is IHasModifiableBreakpoints)
            {
                nPosition = (editorView as IHasModifiableBreakpoints).ModifyPositionForBreakpoint(nPosition);
            }

            cpou = null;
            theBp = null;

            long nStartPosition;
            if (IsBreakpointPosition(onlineMode.OnlineState.OnlineApplication, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, nPosition, out nStartPosition, out nLength))
            {
                // Uses the start of the matched position, the editor's current instance path,
                // tasks set to null, and no hit count condition.
                theBp = CreateBreakpoint(onlineMode.OnlineState.OnlineApplication, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, nStartPosition, onlineMode.OnlineState.InstancePath, null, HitCountCondition.None, -1);
            }

            IBreakpoint breakpoint;
            if (theBp != null && GetOnlineBreakpoint(theBp as BP, out cpou, out breakpoint))
            {
                return breakpoint;
            }

            return null;
        }

        /// <summary>
        /// Sets a temporary breakpoint at the caret and restarts the application named by
        /// Common.ActiveApplicationGuid. Nothing happens when the caret is not at a breakpoint
        /// position.
        /// </summary>
        public void RunToCursor(Guid guidApplication)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            ICompiledPOU cpou;
            IBP ibp;
            IBreakpoint breakpoint = GetBreakpointByCurrentEditorPosition(out cpou, out ibp);
            IBP6 bp6 = ibp as IBP6;

            if (breakpoint != null && cpou != null && bp6 != null)
            {
                IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
                string stInstancePath = string.Empty;
                // Only the first instance path is passed, or an empty string when the breakpoint
                // has none.
                if (bp6.InstancePaths.Count() > 0)
                {
                    stInstancePath = bp6.InstancePaths.First();
                }

                onlApp.SetTemporaryBreakpoint(cpou, breakpoint, stInstancePath, ibp.Tasks);
                onlApp.Start();
            }
        }

        /// <summary>
        /// Adds instance paths and reloads the breakpoint so the controller gets the new instance
        /// condition. The breakpoint must be set, or DisableBreakpoint throws. EnableBreakpoint
        /// runs even if the breakpoint was disabled before.
        /// </summary>
        internal void AddInstancePaths(BP bp, string[] instancePaths)
        {
            bp.AddInstancePaths(instancePaths);
            DisableBreakpoint(bp);
            EnableBreakpoint(bp);
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        internal void RemoveInstancePaths(BP bp, string[] instancePaths)
        {
            bp.RemoveInstancePaths(instancePaths);
            DisableBreakpoint(bp);
            // After removal the breakpoint is re-enabled only when paths remain, so removing the
            // last path leaves it disabled.
            if (bp.InstancePaths.Count() > 0)
            {
                EnableBreakpoint(bp);
            }
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Only replaces the paths and raises the change event; nothing is sent to the controller.
        /// </summary>
        internal void SetInstancePaths(BP bp, string[] instancePaths)
        {
            bp.InstancePaths = instancePaths;
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Returns the current statement of the application: the topmost call stack frame with
        /// available source, turned into project handle, object, position and length. stTask is
        /// null on every path.
        /// </summary>
        public bool GetCurrentStatement(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount)
        {
            ISignature signature;
            IBreakpoint breakpoint = GetBreakpointByCurrentStatement(applicationGuid, out signature, out nCurrentHitCount, out stInstancePath);
            return GetStatementByBreakpoint(applicationGuid, breakpoint, signature, out nProjectHandle, out objectGuid, out nPosition, out nLength, out stTask);
        }

        /// <summary>
        /// Same result for the call stack entry selected in the views; bIsOnStackTop tells whether
        /// it is the top frame.
        /// </summary>
        public bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop)
        {
            ISignature signature;
            IBreakpoint breakpoint = GetBreakpointByActiveCallstackEntry(applicationGuid, out signature, out nCurrentHitCount, out stInstancePath, out bIsOnStackTop);
            return GetStatementByBreakpoint(applicationGuid, breakpoint, signature, out nProjectHandle, out objectGuid, out nPosition, out nLength, out stTask);
        }

        /// <summary>
        /// Turns a compiled breakpoint and its signature into a source location. Without a
        /// breakpoint, signature or compiled POU it returns false, with handle -1, an empty guid,
        /// position -1 and length 0.
        /// </summary>
        private bool GetStatementByBreakpoint(Guid applicationGuid, IBreakpoint breakpoint, ISignature signature, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stTask)
        {
            nProjectHandle = -1;
            objectGuid = Guid.Empty;
            nPosition = -1;
            nLength = 0;
            stTask = null;

            if (breakpoint != null && signature != null)
            {
                ICompiledPOU compiledPOU = LMHelper.GetCompileContext(applicationGuid).GetCompiledPOUById(signature.Id);
                if (compiledPOU == null)
                {
                    return false;
                }

                ISourcePosition sourcePos = compiledPOU.GetSourcePositionOfBreakpoint(breakpoint);
                // Maps the compiled library handle back to the source library handle, the reverse
                // of the mapping done on input, so editors receive the project they opened.
                nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandle(sourcePos.ProjectHandle);
                objectGuid = sourcePos.ObjectGuid;
                nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(sourcePos.Position, sourcePos.PositionOffset);
                nLength = sourcePos.Length;
                stTask = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// These events keep their handlers in WeakMulticastDelegate fields through CombineUnique
        /// and Remove. The On methods below invoke them with the sender and arguments passed as an
        /// object array.
        /// </summary>
        public event BPEventHandler BreakpointSet
        {
            add { _ehBreakpointSet = WeakMulticastDelegate.CombineUnique(_ehBreakpointSet, value); }
            remove { _ehBreakpointSet = WeakMulticastDelegate.Remove(_ehBreakpointSet, value); }
        }

        public event BPEventHandler BreakpointCleared
        {
            add { _ehBreakpointCleared = WeakMulticastDelegate.CombineUnique(_ehBreakpointCleared, value); }
            remove { _ehBreakpointCleared = WeakMulticastDelegate.Remove(_ehBreakpointCleared, value); }
        }

        public event BPEventHandler BreakpointChanged
        {
            add { _ehBreakpointChanged = WeakMulticastDelegate.CombineUnique(_ehBreakpointChanged, value); }
            remove { _ehBreakpointChanged = WeakMulticastDelegate.Remove(_ehBreakpointChanged, value); }
        }

        public event EventHandler CurrentStatementChanged
        {
            add { _ehCurrentStatementChanged = WeakMulticastDelegate.CombineUnique(_ehCurrentStatementChanged, value); }
            remove { _ehCurrentStatementChanged = WeakMulticastDelegate.Remove(_ehCurrentStatementChanged, value); }
        }

        public event EventHandler ActiveExecutionpointsRestored
        {
            add { _ehActiveExecutionpointsRestored = WeakMulticastDelegate.CombineUnique(_ehActiveExecutionpointsRestored, value); }
            remove { _ehActiveExecutionpointsRestored = WeakMulticastDelegate.Remove(_ehActiveExecutionpointsRestored, value); }
        }

        public event EventHandler<OnlineEventArgs> ExecutionpointsRestored
        {
            add { _ehExecutionpointsRestored = WeakMulticastDelegate.CombineUnique(_ehExecutionpointsRestored, value); }
            remove { _ehExecutionpointsRestored = WeakMulticastDelegate.Remove(_ehExecutionpointsRestored, value); }
        }

        public event EventHandler<OnlineEventArgs> BeforeCheckExecutionpointsRemainActive
        {
            add { _ehBeforeCheckExecutionpointsRemainActive = WeakMulticastDelegate.CombineUnique(_ehBeforeCheckExecutionpointsRemainActive, value); }
            remove { _ehBeforeCheckExecutionpointsRemainActive = WeakMulticastDelegate.Remove(_ehBeforeCheckExecutionpointsRemainActive, value); }
        }

        /// <summary>
        /// Set, cleared and changed save the list first, so handlers already see the stored state.
        /// </summary>
        protected virtual void OnBreakpointSet(BPEventArgs e)
        {
            SaveBreakpoints();
            if (_ehBreakpointSet != null)
            {
                _ehBreakpointSet.Invoke(new object[] { this, e });
            }
        }

        protected virtual void OnBreakpointCleared(BPEventArgs e)
        {
            SaveBreakpoints();
            if (_ehBreakpointCleared != null)
            {
                _ehBreakpointCleared.Invoke(new object[] { this, e });
            }
        }

        protected virtual void OnBreakpointChanged(BPEventArgs e)
        {
            SaveBreakpoints();
            if (_ehBreakpointChanged != null)
            {
                _ehBreakpointChanged.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// The current-statement and restore events do not save, since they do not change the list.
        /// </summary>
        protected virtual void OnCurrentStatementChanged(EventArgs e)
        {
            if (_ehCurrentStatementChanged != null)
            {
                _ehCurrentStatementChanged.Invoke(new object[] { this, e });
            }
        }

        protected virtual void OnActiveExecutionpointsRestored(EventArgs e)
        {
            if (_ehActiveExecutionpointsRestored != null)
            {
                _ehActiveExecutionpointsRestored.Invoke(new object[] { this, e });
            }
        }

        protected virtual void OnExecutionpointsRestored(OnlineEventArgs e)
        {
            if (_ehExecutionpointsRestored != null)
            {
                _ehExecutionpointsRestored.Invoke(new object[] { this, e });
            }
        }

        protected virtual void OnBeforeCheckExecutionpointsRemainActive(OnlineEventArgs e)
        {
            if (_ehBeforeCheckExecutionpointsRemainActive != null)
            {
                _ehBeforeCheckExecutionpointsRemainActive.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// A recompiled POU may have moved its code positions: each breakpoint is reported as
        /// changed, so the views and editors read them anew.
        /// </summary>
        private void OnCompiledPOUChanged(object sender, EventArgs e)
        {
            foreach (IBP bp in GetBreakpoints())
                RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Adds the method of each POU of the compile context that implements the interface (or an
        /// interface extending it) and has a method of the interface method's name.
        /// </summary>
        private static void FindImplementingPOUsMethod(ICompileContext comcon, ISignature signInterface, ISignature signMethod, List<ISignature> implementations)
        {
            if (signInterface == null || signMethod == null)
                return;
            foreach (ISignature sign in comcon.AllSignatures)
            {
                // A null signature or a null interface id list is skipped.
                if (sign == null || sign.InterfaceIds == null || !sign.InterfaceIds.Contains(signInterface.Id))
                    continue;
                // The implementation is the sub-signature of the same name; Contains keeps each
                // one only once in the result.
                ISignature impl = sign.GetSubSignature(signMethod.Name);
                if (impl != null && !implementations.Contains(impl))
                    implementations.Add(impl);
            }
        }

        internal void RaiseBreakpointChanged(BPEventArgs e)
        {
            OnBreakpointChanged(e);
        }

        /// <summary>
        /// Membership is decided by ArrayList.IndexOf, that is by Equals, not by reference.
        /// </summary>
        internal bool IsSet(IBP bp)
        {
            return _breakpoints.IndexOf(bp) >= 0;
        }

        /// <summary>
        /// Finds the compiled POU and the compiled breakpoint at the breakpoint's stored source
        /// position in the application's compile context. Any exception, and any missing link in
        /// that chain, gives false; compiledPOU may then still be set while breakpoint stays null.
        /// </summary>
        private bool GetOnlineBreakpoint(BP bp, out ICompiledPOU compiledPOU, out IBreakpoint breakpoint)
        {
            Debug.Assert(bp != null);

            compiledPOU = null;
            breakpoint = null;
            try
            {
                ICompileContext compileCon = LMHelper.GetCompileContext(bp.ApplicationGuid);
                if (compileCon == null)
                    return false;

                compiledPOU = LMHelper.FindCompiledPOU(compileCon, bp.ProjectHandle, bp.ObjectGuid);
                if (compiledPOU == null)
                    return false;

                IBreakpointList ibl = compiledPOU.BreakpointList;

                if (ibl == null)
                {
                    return false;
                }

                // The position passed is the packed BP.Position, wrapped together with the project
                // handle and object guid.
                breakpoint = ibl.FindBySourcePosition(
                    new MySourcePosition(bp.ProjectHandle, bp.ObjectGuid, bp.Position));

                return breakpoint != null;
            }
            catch
            {
                return false;
            }
        }

        private bool HasOnlineBreakpoint(BP bp)
        {
            ICompiledPOU compiledPOU;
            IBreakpoint breakpoint;
            return GetOnlineBreakpoint(bp, out compiledPOU, out breakpoint);
        }

        /// <summary>
        /// Returns the application only while it is logged in. Unknown applications, and exceptions
        /// from the online manager, give null.
        /// </summary>
        private IOnlineApplication GetOnlineApplication(IBP bp)
        {
            Debug.Assert(bp != null);

            try
            {
                IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(bp.ApplicationGuid);
                if (onlApp != null && onlApp.IsLoggedIn)
                    return onlApp;
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// Looks up the compiled breakpoint at a code address. sign receives the POU's signature
        /// whenever a POU is found, even if no breakpoint is.
        /// </summary>
        private IBreakpoint GetBreakpointByAreaOffset(Guid applicationGuid, ushort usAreaBP, uint uiOffsetBP, out ISignature sign)
        {
            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);
            ICompiledPOU compiledPOU = null;
            sign = null;
            if (cc != null)
            {
                IBreakpoint bp = cc.GetBreakpointByCodePosition(usAreaBP, uiOffsetBP, ref compiledPOU);
                if (compiledPOU != null)
                {
                    sign = cc.GetSignatureById(compiledPOU.SignatureId);
                }

                return bp;
            }
            return null;
        }

        /// <summary>
        /// Get the breakpoint by an address of an IL file
        /// </summary>
        /// <param name="dataLoc"></param>
        /// <param name="onlineApp"></param>
        /// <param name="cc"></param>
        /// <returns></returns>
        private IBreakpoint GetBreakpointByLocation(IDataLocation dataLoc, IOnlineApplication onlineApp,  ICompileContext cc, out ISignature signature, out string stInstancePath)
        {
            // Resolves a code address to a breakpoint, its signature and an instance path for
            // display, prefixed with the application name. Without a current instance path, the
            // path is built from the signature. For application App: function block FB_A gives
            // App.FB_A, or App.NS.FB_A with library namespace NS; method M of FB_A gives
            // App.FB_A.M. A current path PLC_PRG.inst gives App.PLC_PRG.inst.
            signature = null;
            stInstancePath = null;
            
            if (dataLoc != null && cc != null)
            {
                ICompiledPOU compiledPOU = null;
                IBreakpoint bp = null;

                // While code monitoring is active, ICompileContext2.FindBreakpointByCodePosition
                // is used with its flag set. A context without that interface finds nothing.
                if ((onlineApp.OperatingState & OperatingState.WithIsCodeMonitoring) != 0)
                {
                     ICompileContext2 cc2 = cc as ICompileContext2;

                     if (cc2 != null)
                     {
                         bp = cc2.FindBreakpointByCodePosition(dataLoc.Area, (uint)dataLoc.Offset, true, ref compiledPOU);
                     }
                }
                else
                {
                    bp = cc.GetBreakpointByCodePosition(dataLoc.Area, (uint)dataLoc.Offset, ref compiledPOU);
                }

                if (bp != null && compiledPOU != null)
                {
                    signature = cc.GetSignatureById(compiledPOU.SignatureId);

                    // get the instance path:
                    // if instance path is null: 
                    //  use the parent name or the project name and append the own name
                    // otherwise prepend project name
                    stInstancePath = onlineApp.CurrentInstancePath;
                    string stAppName = Common.GetApplicationName(onlineApp.ApplicationGuid);
                    if (stInstancePath == null)
                    {
                        stInstancePath = stAppName;
                       
                        if (signature.POUType == Operator.FunctionBlock || signature.POUType == Operator.Program)
                        {
                            if (cc is ICompileContext8 && !string.IsNullOrEmpty(signature.LibraryPath))
                            {                              
                                stInstancePath += "." + (cc as ICompileContext8).GetLibraryNamespace(signature.LibraryPath) + "." + signature.OrgName;
                            }
                            else
                            {
                                stInstancePath += "." + signature.OrgName;
                            }
                        }
                        else if ((signature.POUType == Operator.Method || signature.POUType == Operator.Namespace))
                        {
                            ISignature parent = cc.GetSignatureById(signature.ParentSignatureId);
                            if (parent != null)
                                stInstancePath += "." + parent.OrgName;

                            if (parent.POUType != Operator.Interface)
                                stInstancePath += "." + signature.OrgName;
                        }
                    }
                    else
                    {
                        stInstancePath = stAppName + "." + stInstancePath;
                    }

                    return bp;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the breakpoint of the current statement. It takes the first call stack entry, from
        /// the top, whose source position lies in a project with available source, so frames of
        /// compiled libraries are passed over. The hit count comes from the application. Without a
        /// current position, or when no frame qualifies, null is returned.
        /// </summary>
        private IBreakpoint GetBreakpointByCurrentStatement(Guid applicationGuid, out ISignature signature,
            out int nCurrentHitCount, out string stInstancePath)
        {
            stInstancePath = null;
            signature = null;
            nCurrentHitCount = -1;

            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
                return null;

            nCurrentHitCount = onlApp.CurrentHitCount;

            stInstancePath = null;

            // Statement oberhalb der aktuellen Position ermitteln
            ICallStackEntry[] arrCallStack = onlApp != null ? onlApp.CallStack : new ICallStackEntry[0];

            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);

            if (onlApp.CurrentPosition != null)
            {
                foreach (ICallStackEntry cde in arrCallStack)
                {
                    IDataLocation loc = null;
                    IDataLocationInformation mtInfo = null;

                    if (cde is ICallStackEntry2)
                    {
                        loc = (((ICallStackEntry2)cde).LocationPOU);
                        mtInfo = (((ICallStackEntry2)cde).LocationInformation);
                    }

                    if(mtInfo != null && mtInfo.SourcePosition != null && Common.IsSourceForProjectAvailable(mtInfo.SourcePosition.ProjectHandle))
                    {
                        return GetBreakpointByLocation(loc, onlApp, cc, out signature, out stInstancePath);
                    }
                }
            }
            signature = null;
            return null;
        }

        /// <summary>
        /// Same lookup for _currentCallstackEntry, the entry selected in the views. An entry that
        /// belongs to another application, as IDataLocationInformation3 reveals, is ignored.
        /// </summary>
        private IBreakpoint GetBreakpointByActiveCallstackEntry(Guid applicationGuid, out ISignature signature,
            out int nCurrentHitCount, out string stInstancePath, out bool bIsOnStackTop)
        {
            nCurrentHitCount = -1;
            stInstancePath = null;
            signature = null;
            bIsOnStackTop = false;
            if (_currentCallstackEntry == null)
                return null;
            if (_currentCallstackEntry is IDataLocationInformation3 && ((IDataLocationInformation3)_currentCallstackEntry).ApplicationGuid != applicationGuid)
                return null;

            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
                return null;
            ICompileContext cc = LMHelper.GetCompileContext(applicationGuid);
            if (cc == null)
                return null;

            stInstancePath = _currentCallstackEntry.EditorInstancePath;
            signature = cc.GetSignatureById(_currentCallstackEntry.CompiledPOU.SignatureId);

            // The hit count and the top flag apply only when the selected entry equals the
            // location of the top call stack frame.
            if (onlApp.CallStack.Length > 0 && ((ICallStackEntry2)onlApp.CallStack[0]).LocationInformation.Equals(_currentCallstackEntry))
            {
                // für diese Programminstanz gibt es die aktuelle Position:
                // DataBreakpoint berücksichtigen
                nCurrentHitCount = onlApp.CurrentHitCount;
                bIsOnStackTop = true;
            }
            return _currentCallstackEntry.Breakpoint;
        }

        /// <summary>
        /// Ermittelt den Text einer IBP
        /// </summary>
        /// <param name="bp">Haltepunkt, dessen Text ermittelt werden soll</param>
        /// <returns>Text des Haltepunktes</returns>
        private static string GetLocationText(IBP bp)
        {
            Debug.Assert(bp != null);

            try
            {                
                // Any failure in the object lookup or the position text yields an empty string
                // instead of an exception.
                string stObjName = APEnvironment.ObjectMgr.GetFullName(bp.ProjectHandle, bp.ObjectGuid);
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(bp.ProjectHandle, bp.ObjectGuid);
                Debug.Assert(meta != null);

                string stPosition = meta.Object.GetPositionText(bp.Position);

                return string.Format("{0} - {1}", stObjName, stPosition);
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the list to the option storage unless a reload is running. _bSelfie marks the
        /// write, so the option events it triggers do not reload.
        /// </summary>
        private void SaveBreakpoints()
        {
            if (!_bDoNotSaveBreakpoints)
            {
                _bSelfie = true;
                OptionsHelper.BreakpointList = this._breakpoints;
                _bSelfie = false;
            }
        }

        /// <summary>
        /// Reloads the breakpoints when their option key changes from outside. A change of the
        /// logging option to the value below updates the logging library in the project's
        /// applications.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            string enablePermBP = "EnableBreakpointLogging";
            string optLoggingBP = "{E709B08B-B6E4-4966-8EED-D793A13114C6}";

            // Optionsänderung der Breakpoints
            if (e.OptionKey.Name == OptionsHelper.SUB_KEY && 
                APEnvironment.Engine.Projects.PrimaryProject != null &&
                !_bSelfie)
            {
                ReloadBreakpoints(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
            else if(e.OptionKey.Name == optLoggingBP && 
                    e.Value == enablePermBP && 
                    APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                InsertBPLoggingLibInAllApps(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
        }

        /// <summary>
        /// A newly created breakpoint option key also triggers a reload, unless SaveBreakpoints
        /// created it.
        /// </summary>
        private void OnOptionCreated(object sender, OptionEventArgs e)
        {
            if (e.OptionKey.Name == OptionsHelper.SUB_KEY && 
                APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if (!_bSelfie)
                    ReloadBreakpoints(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
        }

        /// <summary>
        /// On a project switch the breakpoints are replaced by those stored for the new project. A
        /// switch to no project keeps the current ones.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
                ReloadBreakpoints(newProject.Handle);
        }

        /// <summary>
        /// Replaces the list with the stored one. It clears each current breakpoint, then sets each
        /// stored breakpoint whose application exists in the project. Saving is suppressed
        /// throughout, because clearing would otherwise overwrite the stored list before it is
        /// read. Locked breakpoints survive the clearing, since ClearBreakpoint skips them.
        /// </summary>
        private void ReloadBreakpoints(int nProjectHandle)
        {
            IProgressCallback pc = null;

            try
            {
                _bDoNotSaveBreakpoints = true;

                IBP[] bpts = this.GetBreakpoints();
                Debug.Assert(bpts != null);
                foreach (IBP bpt in bpts)
                {
                    ClearBreakpoint(bpt);
                }

                ArrayList al = OptionsHelper.BreakpointList;
                Debug.Assert(al != null);
                // The progress display is opened only when there is something to restore.
                if (al.Count > 0)
                {
                    pc = APEnvironment.Engine.StartLengthyOperation();
                    pc.NextTask(Strings.LOBreakpointsTaskText, al.Count, Strings.LOBreakpointsUnitText);
                }

                // gespeicherte Breakpoints wiederherstellen
                foreach (BP bp in al)
                {
                    // Stored breakpoints are bound to the current project handle; null entries and
                    // those of unknown applications are skipped. SetBreakpoint may still refuse
                    // one while its application is logged in.
                    if (bp != null && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, bp.ApplicationGuid))
                    {
                        bp.ProjectHandle = nProjectHandle;
                        SetBreakpoint(bp);
                    }
                    if (pc != null)
                    {
                        pc.TaskProgress(Strings.LOBreakpointsTaskText);
                    }
                }
            }
            finally
            {
                _bDoNotSaveBreakpoints = false;
                if (pc != null)
                {
                    pc.Finish();
                }
            }
        }

        #region online events

        /// <summary>
        /// After a download the breakpoints of this application are marked disabled. A device reset
        /// leaves them untouched. A normal download also clears the watchpoints' login flag and
        /// their watch variables; other kinds only disable and reset hit counts. Breakpoints
        /// without a valid position are then removed.
        /// </summary>
        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            bool bDownload = true;
            OnlineDownloadEventArgs dea = e as OnlineDownloadEventArgs;
            if (dea != null)
            {
                if (dea.KindOf == KindOfDownloadCommand.DeviceReset)
                    return; // reset don't change the executionpoint's

                bDownload = (dea.KindOf == KindOfDownloadCommand.NormalDownload);
            }

            DisableAllBreakpointsForApplication(e.GuidObject, bDownload);
            RemoveBreakpointsWithUnknownPosition(e.GuidObject);
        }

        /// <summary>
        /// Marks the breakpoints disabled and zeroes their hit counts without contacting the
        /// controller.
        /// </summary>
        private void DisableAllBreakpointsForApplication(Guid appGuid, bool bDownload)
        {
            IBP[] breakpoints = GetBreakpoints(appGuid);
            Debug.Assert(breakpoints != null);

            foreach (BP bp in breakpoints)
            {
                bp.IsEnabled = false;
                bp.UpdateHitCount(0);
                if (bDownload)
                {
                    bp.WasEnabledAtLastLogin = false;
                    bp.ClearWatchVariables();
                }
            }
        }

        /// <summary>
        /// all breakpoints which have an unknown position (after a program change) will be removed after a online change
        /// </summary>
        /// <param name="appGuid"></param>
        private void RemoveBreakpointsWithUnknownPosition(Guid appGuid)
        {
            // Collects first and clears afterwards. A breakpoint stays only if its position and
            // length both equal an entry of the fresh position list; for example, one at P with
            // length 5 is removed when P is now listed with length 7.
            List<IBP5> bpRemove = new List<IBP5>();

            IBP[] breakpoints = GetBreakpoints(appGuid);
            Debug.Assert(breakpoints != null);

            foreach (IBP5 bp in breakpoints)
            {
                BreakpointPositionList bpl = GetBreakpointPositionList(appGuid, bp.ProjectHandle, bp.ObjectGuid);
                bool bFound = false;
                for (int i = 0; i < bpl.Positions.Length; ++i)
                {
                    if (bpl.Positions[i] == bp.Position && bpl.Lengths[i] == bp.Length)
                    {
                        bFound = true;
                        break;
                    }
                }

                if (bFound == false)
                {
                    bpRemove.Add(bp);
                }
            }

            foreach(IBP5 bp in bpRemove)
            {
                ClearBreakpoint(bp);
            }
        }

        /// <summary>
        /// Before login, on applications supporting IOnlineApplication18, watchpoints are assumed
        /// to remain active and the reclaiming is armed.
        /// </summary>
        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            IOnlineApplication18 app = APEnvironment.OnlineMgr.GetApplication(e.ObjectGuid) as IOnlineApplication18;

            if(app != null)
            {
                app.ExecutionpointsRemainActive = true;
                _bLoadActiveWatchPointsFromSPS = true;
            }
        }

        /// <summary>
        /// After a compound login, the active watchpoints are reclaimed for each logged-in
        /// application while the single shared flag is still armed.
        /// </summary>
        private void OnAfterSvcLogin(object sender, PELTELOR.ElreVia.OnlineCommands.LoginServiceEventArgs e)
        {
            foreach(Guid appGuid in e.ApplicationObjectGuids)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appGuid);

                if(app != null)
                {
                    if(app.IsLoggedIn == true && _bLoadActiveWatchPointsFromSPS == true)        // reload watch points only if a
                    {
                        RestoreActiveWatchPointsFromSPS(appGuid);                               // real reset was done before
                    }
                }
            }
        }

        /// <summary>
        /// Lets listeners act first, then asks whether watchpoints stay active in the controller.
        /// </summary>
        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            OnBeforeCheckExecutionpointsRemainActive(new OnlineEventArgs(e.ObjectGuid));

            if (!CheckExecutionpointsRemainActive(e.ObjectGuid))
            {
                e.Cancel(new ApplicationException("Logout aborted"));
            }
        }

        /// <summary>
        /// For each enabled watchpoint, records whether it stays active past the logout; if not,
        /// its watch variables are dropped. All breakpoints of the application then count as
        /// disabled with hit count 0, and the reclaiming is armed for the next login.
        /// </summary>
        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            IBP[] breakpoints = GetBreakpoints(e.GuidObject);
            Debug.Assert(breakpoints != null);

            bool bValue = false;
            IOnlineApplication18 app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject) as IOnlineApplication18; ;
            if (app != null)
            {
                bValue = app.ExecutionpointsRemainActive;
            }

            foreach (BP bp in breakpoints)
            {
                if (bp.Watchpoint)
                {
                    if(bp.IsEnabled)
                    {
                        if (bValue == true)
                        {
                            bp.WasEnabledAtLastLogin = true;
                        }
                        else
                        {
                            bp.WasEnabledAtLastLogin = false;
                            bp.ClearWatchVariables();
                        }
                    }
                }

                bp.IsEnabled = false;
                bp.UpdateHitCount(0);
            }

            // remove IEC watch variables during program change (requires a tempoarily catched compcontext)
            ICompileContext13 cc = APEnvironment.LanguageModelMgr.GetCompileContext(e.GuidObject) as ICompileContext13;

            // The watch variables are also removed from the application's compile context, when it
            // supports ICompileContext13.
            if(cc != null)
            {
                cc.RemoveWatchVariables();
            }

            _bLoadActiveWatchPointsFromSPS = true;
        }

        /// <summary>
        /// A state change after a reset disables the breakpoints. While armed, each state change
        /// also tries to reclaim active watchpoints.
        /// </summary>
        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            DisableBreakpointsOnReset(e.GuidObject);

            if(_bLoadActiveWatchPointsFromSPS == true)
            {
                RestoreActiveWatchPointsFromSPS(e.GuidObject);
            }
        }

        /// <summary>
        /// All breakpoint are disabled after a reset CR0042
        /// </summary>
        /// <param name="appGuid"></param>
        private void DisableBreakpointsOnReset(Guid appGuid)
        {
            IOnlineApplication18 app = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;

            if(app != null)
            {
                // AfterReset is a flag within OperatingState. Unlike after a normal download, the
                // watchpoints' login flag is kept.
                if ((app.OperatingState & OperatingState.AfterReset) > 0)
                {
                    DisableAllBreakpointsForApplication(appGuid, false);
                }
            }
        }

        /// <summary>
        /// Decides, while logged in and when the controller reports ForceUnactiveExecutionpoints,
        /// whether watchpoints stay active after logout. Without an enabled watchpoint they stay
        /// active without asking; otherwise the user is asked, with Yes as the default. A result
        /// other than Yes or No leaves the current setting.
        /// </summary>
        private bool CheckExecutionpointsRemainActive(Guid appGuid)
        {
            IOnlineApplication18 app = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;

            if(app != null)
            {
                if (app.IsLoggedIn && (app.OperatingState & OperatingState.ForceUnactiveExecutionpoints) > 0)
                {                   
                    bool bEnabledBreakpointAvailable = false;

                    foreach (IBP bp in GetBreakpoints(appGuid))
                    {
                        if ((bp.IsEnabled == true) && (bp is IBP4) && ((IBP4)bp).Watchpoint)
                        {
                            bEnabledBreakpointAvailable = true;
                            break;
                        }
                    }

                    if (bEnabledBreakpointAvailable == false)
                    {
                        app.ExecutionpointsRemainActive = true;         // no active watches
                        return true;
                    }

                    IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);

                    PromptResult pr = APEnvironment.MessageService.Prompt(String.Format(Strings.LeaveExecutionpointsActive, meta.Name), PromptChoice.YesNo, PromptResult.Yes, "LeaveExecutionpointsActive");

                    if (pr == PromptResult.Yes)
                    {
                        app.ExecutionpointsRemainActive = true;
                    }
                    else if (pr == PromptResult.No)
                    {
                        app.ExecutionpointsRemainActive = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reclaims watchpoints still active in the controller after a login or reset. The claim
        /// carries the CRC of the watchpoints flagged WasEnabledAtLastLogin. If the claim succeeds,
        /// those watchpoints are enabled again; otherwise they are marked failed and the watch
        /// variables are removed.
        /// </summary>
        private void RestoreActiveWatchPointsFromSPS(Guid appGuid)
        {
            IOnlineApplication18 app = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;

            if (app == null)
                return;

            if ((app.OperatingState & OperatingState.ForceUnactiveExecutionpoints) > 0)
            {
                bool bResult = false;
                try
                {
                    // An exception while computing or claiming counts as a refused claim.
                    uint crc = GetExecutionpointsCRC(app.ApplicationGuid, false);
                    bResult = app.ClaimExecutionpoints(crc);
                }
                catch (Exception)
                {
                }

                IBP[] breakpoints = GetBreakpoints(app.ApplicationGuid);
                Debug.Assert(breakpoints != null);

                if (bResult == true)
                {
                    // restore watchpoints
                    int nWatchpointsUsed = 0;
                    foreach (BP bp in breakpoints)
                    {
                        if (bp.Watchpoint)
                        {
                            // Counts the watchpoints that were re-enabled; the event is raised
                            // only if there is at least one.
                            if (bp.EnableActiveExecutionpoint())    // enables only watchpoints in list
                            {
                                nWatchpointsUsed++;
                            }
                        }
                    }

                    if (nWatchpointsUsed > 0)
                    {
                        OnActiveExecutionpointsRestored(EventArgs.Empty);
                    }
                }
                else
                {
                    // austragen des watchpoints...
                    foreach (BP bp in breakpoints)
                    {
                        if (bp.Watchpoint)
                        {
                            bp.EnablingActiveExecutionpointFailed();
                        }
                    }

                    {
                        // remove old IEC watch variables from static array (remove watchpoints)
                        ICompileContext13 cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext13;

                        if (cc != null)
                        {
                            cc.RemoveWatchVariables();
                        }
                    }
                }
            }

            // Once the controller reports a real state without ForceUnactiveExecutionpoints, the
            // reclaiming is disarmed so that later state changes do not retry it.
            if ((app.OperatingState & OperatingState.ForceUnactiveExecutionpoints) == 0 && app.OperatingState != OperatingState.Nothing)
            {
                _bLoadActiveWatchPointsFromSPS = false;
            }

            OnExecutionpointsRestored(new OnlineEventArgs(appGuid));
        }

        #endregion

        /// <summary>
        /// call the PositionChanged event of the breakpoint under the current position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
        {
            // Moves the hit mark. It finds the breakpoint at the new position, unmarks the
            // previously hit one if it differs, and marks the new one with the current hit count.
            // It then refreshes the selected call stack entry and announces the new statement.
            if (e == null)
                throw new ArgumentNullException("e");

            // virtuellen Haltepunkt suchen
            ISignature sign;
            int nHitCount;
            string stInstancePath;

            // The virtual breakpoint is the compiled breakpoint of the current statement, not an
            // entry of the list.
            IBreakpoint virtualBP = GetBreakpointByCurrentStatement(e.GuidObject, out sign, out nHitCount, out stInstancePath);

            // tatsächlichen Haltepunkt in der Liste raussuchen
            BP bPointHit = null;
            BP bPointNext = null;
            IBP[] breakpoints = GetBreakpoints(e.GuidObject);
            Debug.Assert(breakpoints != null);

            // retrieve Main instead of program instance
            if (sign != null && sign.POUType == Operator.Namespace && sign.Name == "__MAIN" )
            {
                ICompileContext cc = LMHelper.GetCompileContext(e.GuidObject);
                if (cc != null)
                {
                    sign = cc.GetSignatureById(sign.ParentSignatureId);
                }
            }

            foreach (BP bp in breakpoints)
            {
                // At most one breakpoint is expected to carry the hit mark.
                if (bp.IsHit)
                {
                    Debug.Assert(bPointHit == null);
                    bPointHit = bp;
                }

                if (bp.IsDataBreakpoint())
                {
                    IVarRef iVar = APEnvironment.LanguageModelMgr.GetVarReference(e.GuidObject, bp.Data);
                    if ((iVar != null))
                    {
                        BreakpointEventArgs dea = e as BreakpointEventArgs;
                        if (dea != null)
                        {
                            IAbsoluteAddressInfo addressInfo = iVar.AddressInfo as IAbsoluteAddressInfo;
                            int offset = addressInfo.Offset;

                            // A data breakpoint is hit when its variable's absolute address equals
                            // the one carried by BreakpointEventArgs. Other event args never match
                            // data breakpoints.
                            if (dea.AreaDataBP == addressInfo.Area && dea.OffsetDataBP == offset)
                            {
                                bPointNext = bp;
                            }
                        }
                    }
                }
                else
                {
                    long pos;
                    short positionOffset;

                    PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(bp.Position, out pos, out positionOffset);

                    // Code breakpoints match by object guid and split position, as in
                    // UpdateBreakpointHitCount.
                    if ((virtualBP != null) && sign.ObjectGuid == bp.ObjectGuid && virtualBP.Position.Position == pos && virtualBP.Position.PositionOffset == positionOffset)
                    {
                        bPointNext = bp;
                    }
                }
            }

            // The mark is kept when the same breakpoint is hit again; Hit below still updates its
            // hit count.
            if (bPointHit != bPointNext)
            {
                if (bPointHit != null)
                {
                    bPointHit.Unhit();
                }
            }

            if (bPointNext != null)
            {
                bPointNext.Hit(nHitCount);
            }

            // The selected call stack entry is reset to the top frame, or to null when there is
            // none.
            _currentCallstackEntry = null;
            IOnlineApplication onlapp = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (onlapp != null && onlapp.CurrentPosition != null && onlapp.CallStack.Length > 0 && typeof(ICallStackEntry2).IsAssignableFrom(onlapp.CallStack[0].GetType()))
            {
                _currentCallstackEntry = ((ICallStackEntry2)onlapp.CallStack[0]).LocationInformation;
            }
            OnCurrentStatementChanged(EventArgs.Empty);

            // For a data breakpoint, the event args receive a message naming the variable.
            if (bPointNext != null && bPointNext.IsDataBreakpoint())
            {
                BreakpointEventArgs dea = e as BreakpointEventArgs;
                if (dea != null)
                {
                    dea.Message = String.Format(Strings.DataBreakpointHit, bPointNext.Data);
                }
            }
        }

        /// <summary>
        /// Thin wrappers over ReloadedSourceLibraries for other classes of the assembly.
        /// </summary>
        internal bool HasSourceLibrary(int nCompiledProjectHandle)
        {
            return APEnvironment.ReloadedSourceLibraries.HasSourceLibrary(nCompiledProjectHandle);
        }

        internal int GetSourceLibraryProjectHandle( int nCompiledProjectHandle)
        {
            return APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandle(nCompiledProjectHandle);
        }

        #endregion        

        /// <summary>
        /// Erzeugt einen Haltepunkt und zeigt diesen noch NICHT in der Liste der Haltepunkte an.
        /// Der zurückgegebene Haltepunkt muss ggf. gelöscht werden!
        /// </summary>
        /// <param name="nProjectHandle">Handle des Projektes</param>
        /// <param name="objectGuid">Guid des Projektes</param>
        /// <param name="nPosition">Position im Text</param>
        /// <param name="stInstancePath">Programminstanzpfad, in dem der BP liegt</param>
        /// <param name="tasks">Tasks, in denen der BP aktiv sein soll. 
        /// Wenn dieser Parameter null ist, ist der BP in allen Tasks aktiv.
        /// Wenn dieser Parameter leer ist, ist der BP nur im Single-Step aktiv.</param>
        /// <param name="hitCountCondition">definiert, ob und wie eine Breakpoint Hitcount condition ausgewertet werden muss</param>
        /// <param name="nHitCount">Zahl, die den Vergleich mit dem HitCount des Breakpoints beschreibt.
        /// Im Falle ho_EqualTest_UL wird der Breakpoint aktiv, wenn HitCount>=nHitCount</param>
        /// <param name="stCondition">Boolescher Ausdruck als Breakpoint Kondition</param>
        /// <returns><see cref="IBP"/>-Schnittstelle der BP</returns>        
        public IBP3 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition)
        {
            // Also sets a condition on the created breakpoint; the breakpoint is still not in the
            // list.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint) { Condition = stCondition };
        }

        /// <summary>
        /// Also sets code to execute and a log message format.
        /// </summary>
        public IBP4 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, 
                                     HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint) { Condition = stCondition, CodeToExecute = stCodeToExecute, LogMessageFormat = stLogMessageFormat };
        }

        /// <summary>
        /// Data breakpoints are created from a variable expression and length instead of an object
        /// and position.
        /// </summary>
        public IBP5 CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, 
                                         int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, stData, nDataLength, tasks, hitCountCondition, nHitCount, bWatchpoint) { Condition = stCondition, CodeToExecute = stCodeToExecute, LogMessageFormat = stLogMessageFormat };
        }

        /// <summary>
        /// Creates one breakpoint for several instance paths. Blank entries are skipped, and each
        /// other path is normalized by LMHelper before it is added. instancePaths must not be null,
        /// since the loop enumerates it.
        /// </summary>
        public IBP6 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, IEnumerable<string> instancePaths, string[] tasks,
                                     HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            BP bp = new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, null, tasks, hitCountCondition, nHitCount, bWatchpoint) { Condition = stCondition, CodeToExecute = stCodeToExecute, LogMessageFormat = stLogMessageFormat };

            foreach (string stInstancePath in instancePaths)
            {
                if (!string.IsNullOrWhiteSpace(stInstancePath))
                {
                    string stValidInstance = LMHelper.ExtractValidInstancePath(applicationGuid, stInstancePath);
                    bp.AddInstancePath(stValidInstance);
                }
            }

            return bp;
        }


        /// <summary>
        /// Each call returns a new BreakpointHelper.
        /// </summary>
        public IBPHelper CreateBreakpointHelper()
        {
            return new BreakpointHelper();
        }


        /// <summary>
        /// Selects a call stack entry for the views and announces it as the current statement.
        /// </summary>
        internal void SetCurrentCallstackEntry(IDataLocationInformation info)
        {
            _currentCallstackEntry = info;
            OnCurrentStatementChanged(EventArgs.Empty);
        }

    }
}
