/*
 * Runs cross-reference searches on a background task and turns the references it finds into a tree
 * of root nodes for the view. Search picks one of four strategies from the input: a fully
 * qualified access path, a "%" address, a wildcard pattern or a plain symbol name. Each strategy
 * builds SearchEntry items, and FindCrossReferences resolves them through the precompile
 * cross-reference service into _nodesFound. A continuation then runs FinishSearch, which groups
 * _nodesFound into _rootNodes by signature and variable and raises Done on the primary thread.
 * Every new search first calls CancelSearch, which stops the previous task, waits for it, clears
 * the shared node lists and raises Cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Owns at most one running search at a time; the worker task writes _nodesFound, and the
    /// continuation reads it to build _rootNodes.
    /// </summary>
    class CrossReferenceSearchAgent
    {
        #region internal

        /// <summary>
        /// Source for the running search's token; null means no search is active, which
        /// CancellationRequested treats as cancelled.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// Background task that runs the chosen Find method and fills _nodesFound.
        /// </summary>
        private Task _task;

        /// <summary>
        /// Continuation of _task that runs FinishSearch; CancelSearch compares its Id with
        /// Task.CurrentId to avoid waiting on itself.
        /// </summary>
        private Task _finishTask;

        /// <summary>
        /// Handlers raised through Signal on the primary thread right after a search task has been
        /// started.
        /// </summary>
        private WeakMulticastDelegate _searchStarted;

        /// <summary>
        /// Handlers raised by FinishSearch once _rootNodes has been rebuilt.
        /// </summary>
        private WeakMulticastDelegate _searchDone;

        /// <summary>
        /// Handlers raised at the end of every CancelSearch call, including the one at the start of
        /// each new search.
        /// </summary>
        private WeakMulticastDelegate _searchCancelled;

        private Progress _progress = new Progress();

        /// <summary>
        /// Text of the current search; it is assigned after CancelSearch, because CancelSearch
        /// resets it to empty.
        /// </summary>
        private string _searchString = String.Empty;

        /// <summary>
        /// Raw nodes collected by the worker task; UpdateRootNodes drains this list into
        /// _rootNodes.
        /// </summary>
        private LList<ICrossReferenceNode> _nodesFound = new LList<ICrossReferenceNode>();

        /// <summary>
        /// Grouped result tree. It is replaced only when a search finishes without cancellation,
        /// and cleared by CancelSearch.
        /// </summary>
        private LList<CrossRefNode> _rootNodes = new LList<CrossRefNode>();

        #endregion

        #region c'tor

        public CrossReferenceSearchAgent() { }

        #endregion

        #region properties

        /// <summary>
        /// Returns the current root nodes as an array, so callers do not enumerate the list that
        /// FinishSearch replaces.
        /// </summary>
        internal CrossRefNode[] RootNodes => _rootNodes.ToArray();

        /// <summary>
        /// The progress of the search process.
        /// </summary>
        internal Progress Progress => _progress;

        #endregion

        #region helper methods

        /// <summary>
        /// Search work runs on pool threads, so handlers and message-storage updates are routed
        /// through the engine onto the primary thread.
        /// </summary>
        private static void DoInPrimaryThread(Action a)
        {
            APEnvironment.Engine.InvokeInPrimaryThread(a, null, false);
        }

        /// <summary>
        /// Does nothing when no handler has been added; otherwise it invokes all handlers with an
        /// empty argument list on the primary thread.
        /// </summary>
        private static void Signal(WeakMulticastDelegate d)
        {
            if (null != d)
            {
                DoInPrimaryThread(()
                    => d.Invoke(new object[0]));
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Each event keeps its handlers in a WeakMulticastDelegate field rather than in a normal
        /// delegate, and Signal reads that field.
        /// </summary>
        public event SearchStarted Started
        {
            add
            {
                _searchStarted = WeakMulticastDelegate.CombineUnique(_searchStarted, value);
            }
            remove
            {
                _searchStarted = WeakMulticastDelegate.Remove(_searchStarted, value);
            }
        }

        public event SearchDone Done
        {
            add
            {
                _searchDone = WeakMulticastDelegate.CombineUnique(_searchDone, value);
            }
            remove
            {
                _searchDone = WeakMulticastDelegate.Remove(_searchDone, value);
            }
        }

        public event SearchCancelled Cancelled
        {
            add
            {
                _searchCancelled = WeakMulticastDelegate.CombineUnique(_searchCancelled, value);
            }
            remove
            {
                _searchCancelled = WeakMulticastDelegate.Remove(_searchCancelled, value);
            }
        }

        #endregion

        #region async

        /// <summary>
        /// Callers run CancelSearch before this as well; the call here also covers
        /// SearchCrossReferencesForSymbols, which starts the task directly.
        /// </summary>
        private void StartSearch(Action a)
        {
            CancelSearch();

            _nodesFound.Clear();
            // A fresh token source per search, so a token cancelled for an older search does not
            // stop the new one.
            _cts = new CancellationTokenSource();
            _task = Task.Factory.StartNew(() =>
            {
                // Pool threads do not take over the component manager's culture, so it is set
                // explicitly, and messages built during the search use the effective language.
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ComponentManager.Singleton.EffectiveCulture;
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                a();
            }, _cts.Token);

            // Started is raised after the task has been queued, so handlers may see the search
            // already running.
            Signal(_searchStarted);

            // The continuation has no TaskContinuationOptions, so it runs whether the search
            // finished, faulted or was cancelled. It carries the same token, though, so it is
            // skipped if cancellation is requested before it starts.
            _finishTask = _task.ContinueWith((tt) =>
            {
                // The continuation can run on a different pool thread from the search, so culture
                // and priority are set again.
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ComponentManager.Singleton.EffectiveCulture;
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                FinishSearch();
            }, _cts.Token);
        }

        /// <summary>
        /// Builds the tree, then notifies listeners and stops progress. An
        /// InvalidOperationException thrown on the way is turned into a full cancel, which clears
        /// the partial results and raises Cancelled instead of Done.
        /// </summary>
        private void FinishSearch()
        {
            try
            {
                UpdateRootNodes();
                Signal(_searchDone);
                _progress.Stop();
            }
            catch (InvalidOperationException)
            {
                CancelSearch();
            }
        }

        /// <summary>
        /// Stops the active search and resets all shared state. Afterwards _cts is null, both node
        /// lists are empty, _searchString is empty and progress is stopped, whether or not a search
        /// was running.
        /// </summary>
        internal void CancelSearch()
        {
            if (null != _cts)
            {
                // Cancel only sets the token; worker loops notice it through
                // CancellationRequested, so the task still has to be waited for below.
                _cts.Cancel();
                if (null != _task)
                {
                    // A faulted task is not waited on; its first error message is reported to the
                    // message storage on the primary thread instead.
                    if (TaskStatus.Faulted == _task.Status)
                    {
                        DoInPrimaryThread(() =>
                        {
                            APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, _task.Exception.Message)));
                        });
                    }
                    else
                    {
                        try
                        {
                            // Waits at most five seconds. If the task is still running after that,
                            // cleanup continues anyway while the task may still be working.
                            _task.Wait(5 * 1000 /*milliseconds*/);
                        }
                        catch (AggregateException ae)
                        {
                            // Handle swallows cancellation exceptions and rethrows any other inner
                            // exception inside a new AggregateException.
                            ae.Handle((inner) => inner is OperationCanceledException);
                        }
                    }
                }
                // When FinishSearch calls this from inside _finishTask, Task.CurrentId equals its
                // Id; skipping the wait keeps the continuation from blocking on itself for five
                // seconds.
                if (null != _finishTask && _finishTask.Id != Task.CurrentId)
                {
                    Task.WaitAny(new Task[] { _finishTask }, 5 * 1000 /*milliseconds*/);
                }
            }
            // Setting this to null makes CancellationRequested return true for any work still
            // running from the old search.
            _cts = null;

            _rootNodes.Clear();
            _nodesFound.Clear();
            Signal(_searchCancelled);
            _searchString = String.Empty;
            _progress.Stop();
        }

        /// <summary>
        /// True when no search exists or cancellation was requested; all loops in the Find methods
        /// and UpdateRootNodes poll this.
        /// </summary>
        public bool CancellationRequested => (null == _cts) || _cts.IsCancellationRequested;

        #endregion

        #region search helper

        /// <summary>
        /// returns a list of all MetaObjects with the given handle, object type and name, as a possible performance improvement;
        /// if name is null, no such restriction exists
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="T"></param>
        /// <param name="name"></param>
        /// <returns>all objects with the current handle, type and (optionally) name</returns>
        private IEnumerable<IMetaObjectStub> GetObjectsOfType(int handle, Type T, string name = null)
        {
            // The result is produced lazily by yield, so every enumeration by a caller repeats the
            // ObjectMgr queries.
            Guid[] guids;
            // A null or whitespace name fetches every object under the handle; otherwise only
            // objects with that name are fetched, and the type filter below then applies to both.
            if (String.IsNullOrWhiteSpace(name))
                guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            else
                guids = APEnvironment.ObjectMgr.GetAllObjects(handle, name);

            foreach (Guid guid in guids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
                // IsAssignableFrom keeps objects whose type implements or derives from T; for
                // example, a stub whose type implements IDeviceObject passes for
                // typeof(IDeviceObject).
                if (T.IsAssignableFrom(mos.ObjectType))
                    yield return mos;
            }
        }

        /// <summary>
        /// Parses expression as a single statement and asks VariableVisitor for instance pairs, but
        /// only when the statement is a component access expression such as "GVL.x". Otherwise it
        /// returns null, which callers treat as no instance path.
        /// </summary>
        private static Tuple<int, int>[] GetInstancePath(IPreCompileContext9 precom, string expression, ISignature sign)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(expression, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            ISequenceStatement stmt = parser.ParseStatement();
            if (stmt != null && stmt.Statements != null && stmt.Statements.Length != 0)
            {
                IExpressionStatement es = stmt.Statements[0] as IExpressionStatement;
                if (es != null && es.Expr is ICompoAccessExpression)
                {
                    ISignature6 s = sign as ISignature6;
                    // Signatures that are not ISignature6, or whose POUType is
                    // Operator.GetPointer, also yield null.
                    if (s != null && s.POUType != Operator.GetPointer)
                    {
                        return Common.VariableVisitor.GetInstances(s, es.Expr, precom, true, true).ToArray();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a path "Device.App[.SubApp...].rest" to the deepest application object it names.
        /// The names after that application come back in remainingParts, and Guid.Empty is returned
        /// when no application matches.
        /// </summary>
        private Guid GetAppGuidForPath(string stAccessPath, out IEnumerable<string> remainingParts)
        {
            // Set up front so every early return leaves callers with an empty sequence instead of
            // an unassigned out value.
            remainingParts = new string[0];

            Guid appGuid = Guid.Empty;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || String.IsNullOrWhiteSpace(stAccessPath))
            {
                return appGuid;
            }

            string[] parts = stAccessPath.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return appGuid;
            }

            // parts[0] must name exactly one device in the primary project. Zero or several
            // matches return Guid.Empty, and each Any, Count and First call re-runs the lazy
            // query.
            IEnumerable<IMetaObjectStub> devs = GetObjectsOfType(project.Handle, typeof(IDeviceObject), parts[0]);
            if (!devs.Any())
            {
                return appGuid;
            }

            if (devs.Count() != 1)
            {
                return appGuid;
            }

            IMetaObjectStub dev = devs.First();

            Guid expectedParent = dev.ObjectGuid;

            // If the device has a PLC logic child, applications hang below that child, so it
            // becomes the parent to match; otherwise applications are looked up directly below the
            // device.
            IEnumerable<IMetaObjectStub> logics = GetObjectsOfType(project.Handle, typeof(IPlcLogicObject), null).Where(
                (mos) => mos.ParentObjectGuid == expectedParent);
            if (logics.Any())
            {
                Debug.Assert(logics.Count() == 1);

                // since we really need the program host (child of device, not library) I believe this safe
                expectedParent = logics.First().ObjectGuid;
            }

            // Walks down one level per part. For "Dev.App.GVL.x": at i=1 "App" is an application
            // under Dev, so appGuid becomes App and remainingParts becomes ["GVL","x"]. At i=2 no
            // application named "GVL" sits under App, so the loop stops.
            for (int i = 1; i < parts.Length; i++)
            {
                IEnumerable<IMetaObjectStub> modSubMods = GetObjectsOfType(project.Handle, typeof(IApplicationObject), parts[i]);

                bool bHasFound = false;
                foreach (IMetaObjectStub mod in modSubMods)
                {
                    // If several applications with the same name share the parent, the last one
                    // enumerated wins, because the loop does not break.
                    if (mod.ParentObjectGuid == expectedParent)
                    {
                        bHasFound = true;
                        appGuid = mod.ObjectGuid;
                        remainingParts = parts.Skip(i + 1);
                        expectedParent = mod.ObjectGuid;
                    }
                }

                if (!bHasFound)
                {
                    break;
                }
            }

            return appGuid;
        }

        #endregion

        /// <summary>
        /// For "__POOL.GVL.x", "+app_obj.GVL.x" or "resource_obj.GVL.x" we can instantly start the search.
        /// </summary>
        /// <param name="stAccessPath"></param>
        /// <returns></returns>
        private SearchEntry TryGetSingleMatchingEntry(string stAccessPath)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject || String.IsNullOrWhiteSpace(stAccessPath))
            {
                return null;
            }

            string[] parts = stAccessPath.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            IEnumerable<string> remainingParts;

            IPreCompileContext context = null;
            // "__POOL", in any letter case, selects the context with no application and an empty
            // library path; the rest of the path starts right after it.
            if (parts[0].Equals("__POOL", StringComparison.InvariantCultureIgnoreCase))
            {
                context = APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, false).Where(
                    p => p.ApplicationGuid == Guid.Empty && p.LibraryPath == String.Empty).FirstOrDefault();
                remainingParts = parts.Skip(1);
            }
            else
            {
                // Any other first part is treated as a device name, and the context of the
                // resolved application is used.
                Guid appGuid = GetAppGuidForPath(stAccessPath, out remainingParts);
                if (appGuid != Guid.Empty)
                {
                    context = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false).Where(
                        p => p.ApplicationGuid == appGuid).FirstOrDefault();
                }
            }

            if (null == context)
            {
                return null;
            }

            IPreCompileContext9 preCom = context as IPreCompileContext9;
            if (null == preCom)
            {
                return null;
            }
            string searchStr = String.Join(".", remainingParts);

            string firstPart = remainingParts.FirstOrDefault();

            // The first remaining part, for example a GVL or POU name, must resolve to a signature
            // in the chosen context. With no remaining parts firstPart is null, and the lookup
            // then decides the outcome.
            ISignature6 sign = context.GetSignature(firstPart) as ISignature6;
            if (null == sign)
            {
                return null;
            }

            // The first part, for example a GVL or POU, has already been resolved to sign. If the
            // next part names one of its sub-signatures, that sub-signature replaces it.
            remainingParts = remainingParts.Skip(1);
            if (remainingParts.Any())
            {
                string searchPart = remainingParts.First();
                ISignature6 subSign = sign.SubSignatures.FirstOrDefault((sub) => sub.Name.Equals(searchPart)) as ISignature6;
                if (subSign != null)
                {
                    sign = subSign;
                    remainingParts = remainingParts.Skip(1);
                }
            }

            // A path that ends at a signature or sub-signature, such as "__POOL.GVL", searches the
            // signature itself, with no variable and no instance path.
            if (remainingParts.Count() == 0)
            {
                return new SearchEntry(sign, null);
            }

            // Example: "__POOL.GVL.x" leaves ["x"] here, so "x" is looked up inside the GVL
            // signature.
            searchStr = String.Join(".", remainingParts);

            // use actual signature guid, local vars are not registered in the context singleton, instances always return "None". . .
            IIdentifierInfo[] iis2 = preCom.GetIdentifierInfo(sign.ObjectGuid, searchStr);
            if (iis2 == null || !iis2.Any())
            {
                return null;
            }

            // Only the first identifier info is used, even when several are returned; an info
            // whose signature is not ISignature6 rejects the whole path.
            IIdentifierInfo iis2first = iis2.First();
            ISignature6 s6 = iis2first.Signature as ISignature6;
            IVariable4 vr = iis2first.Variable as IVariable4;
            if (null == s6)
            {
                return null;
            }

            // The instance path is computed from the leftover text, so for "__POOL.GVL.x" it is
            // parsed from "x".
            return new SearchEntry(s6, vr) { InstancePath = GetInstancePath(preCom, searchStr, s6) };
        }

        /// <summary>
        /// Searches for cross references specified by the user.
        /// </summary>
        /// <param name="searchString">The symbol to search for</param>
        internal void Search(string searchString)
        {
            // Cancelling first also clears _searchString, so the new value must be assigned
            // afterwards.
            CancelSearch();

            _searchString = searchString;

            // The contexts are obtained on the calling thread and handed to the worker lambdas,
            // which are used by the wildcard and symbol strategies.
            IEnumerable<IPreCompileContext> precompileContexts = Common.GetPrecompileContexts();

            // Priority order: a resolvable qualified path wins, then a leading "%" as an address,
            // then "*" or "?" as wildcards, and otherwise a plain symbol lookup. So "__POOL.GVL.x"
            // never reaches the symbol search.
            SearchEntry stAccessPathEntry = TryGetSingleMatchingEntry(searchString);
            var e = new SearchEntry[] { stAccessPathEntry };
            if (stAccessPathEntry != null)
            {
                StartSearch(() => FindCrossReferences(e));
            }
            // Address search
            else if (searchString.StartsWith("%"))
            {
                StartSearch(() => FindCrossReferencesForAddress(searchString));
            }
            // Wildcard search
            else if (searchString.Contains('*') || searchString.Contains('?'))
            {
                StartSearch(() => FindCrossReferencesWithWildcards(searchString, precompileContexts));
            }
            // Symbol search
            else
            {
                StartSearch(() => FindCrossReferencesForSymbol(searchString, precompileContexts));
            }
        }

        /// <summary>
        /// Analyzes the collected cross reference nodes (_nodesFound) and fills the list of root nodes.
        /// </summary>
        private void UpdateRootNodes()
        {
            _rootNodes.Clear();
            LList<CrossRefNode> rootNodes = new LList<CrossRefNode>();
            ICrossReferenceNode[] nodesSource = _nodesFound.ToArray();
            // _nodesFound is drained here so a later search starts empty, even if this pass is
            // then cancelled.
            _nodesFound.Clear();

            if (nodesSource.Count() > 0)
            {
                LDictionary<Tuple<ISignature, IVariable>, LList<CrossRefNode>> dictOfChildNodes = new LDictionary<Tuple<ISignature, IVariable>, LList<CrossRefNode>>();
                LList<CrossRefNode> accessNodes = new LList<CrossRefNode>();

                Progress.Add(nodesSource.Count());
                foreach (ICrossReferenceNode node in nodesSource)
                {
                    if (CancellationRequested)
                    {
                        break;
                    }
                    bool isPreCN = node is IPrecompileCrossReferenceNode;
                    bool isCRN = node.IdentifierInfo != null && (node.IdentifierInfo.Signature != null || node.IdentifierInfo is IIdentifierInfo2);
                    // Nodes that are neither precompile nodes nor carry resolvable identifier info
                    // cannot be grouped; "%"-named ones are set aside as address nodes, and the
                    // rest become roots directly.
                    if (!isPreCN && !isCRN)
                    {
                        CrossRefNode currentChildNode = new CrossRefNode(node);
                        if (node.Name.StartsWith("%"))
                        {
                            accessNodes.Add(currentChildNode);
                        }
                        else
                        {
                            rootNodes.Add(currentChildNode);
                        }
                        Progress.Increment();
                        continue;
                    }

                    Tuple<ISignature, IVariable> key = null;

                    // The grouping key prefers the precompile node's referenced signature and
                    // variable. Next come the containing signature and variable from identifier
                    // info, then the identifier's signature alone, then the node's own signature
                    // and variable.
                    if (node is IPrecompileCrossReferenceNode2)
                    {
                        var psN = ((IPrecompileCrossReferenceNode2)node);
                        key = new Tuple<ISignature, IVariable>(psN.ReferencedSignature, psN.Variable);
                    }
                    else if (null != node.IdentifierInfo.Variable)
                    {
                        IIdentifierInfo2 ii = node.IdentifierInfo as IIdentifierInfo2;
                        key = new Tuple<ISignature, IVariable>(ii.ContainingSignature, ii.Variable);
                    }
                    else if (null != node.IdentifierInfo.Signature)
                    {
                        key = new Tuple<ISignature, IVariable>(node.IdentifierInfo.Signature, null);
                    }
                    else if (null != node.Signature)
                    {
                        key = new Tuple<ISignature, IVariable>(node.Signature, node.Variable);
                    }

                    // Tuple equality compares its components with Equals, so nodes whose signature
                    // and variable are equal land in the same list.
                    if (!dictOfChildNodes.ContainsKey(key))
                    {
                        dictOfChildNodes[key] = new LList<CrossRefNode>();
                    }

                    CrossRefNode currentNode = new CrossRefNode(node);
                    // Write accesses are inserted after the existing pure-write nodes and ahead of
                    // other accesses. Starting from [R1], W1 sees 0 writes and goes to index 0,
                    // giving [W1,R1]; W2 sees 1 write and goes to index 1, giving [W1,W2,R1]. So a
                    // write usually becomes the group's main node.
                    if (node.AccessInfo.Access.HasFlag(AccessFlag.Write))
                    {
                        int numberOfWriteAccesses = dictOfChildNodes[key].Count(n => n.Node.AccessInfo.Access == AccessFlag.Write);
                        dictOfChildNodes[key].Insert(numberOfWriteAccesses, currentNode);
                    }
                    else
                    {
                        dictOfChildNodes[key].Add(currentNode);
                    }
                    Progress.Increment();
                }

                Progress.Add(dictOfChildNodes.Count);

                foreach (LList<CrossRefNode> childNodes in dictOfChildNodes.Values)
                {
                    if (CancellationRequested)
                    {
                        break;
                    }
                    // Every list holds at least one node, because a list is created only when a
                    // node is added to it; its first node becomes the visible root and the rest
                    // its children.
                    CrossRefNode mainNode = childNodes[0];
                    for (int i = 1; i < childNodes.Count; ++i)
                    {
                        mainNode.AddChildNode(childNodes[i]);
                    }
                    rootNodes.Add(mainNode);
                    Progress.Increment();
                }

                // With no grouped roots, address nodes are shown as roots themselves; otherwise
                // every address node is added as a child under each root.
                if (accessNodes.Count > 0)
                {
                    if (rootNodes.Count == 0)
                    {
                        rootNodes.AddRange(accessNodes);
                    }
                    else
                    {
                        Progress.Add(rootNodes.Count);
                        foreach (CrossRefNode messNode in rootNodes)
                        {
                            if (CancellationRequested)
                            {
                                break;
                            }
                            foreach (CrossRefNode cMNode in accessNodes)
                            {
                                messNode.AddChildNode(cMNode);
                            }
                            Progress.Increment();
                        }
                    }
                }
                // A cancelled pass never replaces _rootNodes, so the view does not receive a
                // partial tree.
                if (!CancellationRequested)
                {
                    _rootNodes = rootNodes;
                }
            }
        }

        #region previously in other plugins

        /// <summary>
        /// Removes nodes according to directory view's filter.
        /// </summary>
        /// <param name="nodes">Nodes to be filtered</param>
        /// <returns>Filtered collection of cross reference nodes</returns>
        private IEnumerable<ICrossReferenceNode> ApplyFilters(IEnumerable<ICrossReferenceNode> nodes)
        {
            IEnumerable<ICrossReferenceViewFilterProvider> filterProviders = APEnvironment.Filter;
            bool hasFilters = filterProviders != null && filterProviders.Count() > 0;

            foreach (ICrossReferenceNode node in nodes)
            {
                if (hasFilters && filterProviders.Any(provider => provider.IsNodeToRemove(node)))
                {
                    continue;
                }
                yield return node;
            }
        }

        /// <summary>
        /// Creates a string from a list of instance paths.
        /// </summary>
        /// <param name="instances">The instance paths to be converted to a string</param>
        /// <returns>A string specifying the instance paths</returns>
        private static string BuildInstancePathString(Tuple<int, int>[] instances)
        {
            if (instances == null || instances.Length < 1)
                return string.Empty;
            return string.Join(", ", instances.Select((t) => string.Format("{0}, {1}", t.Item1, t.Item2)));
        }

        /// <summary>
        /// Checks if the cross reference node Node matches the given instance path.
        /// </summary>
        /// <param name="node">The cross reference node to be checked</param>
        /// <param name="entry">The search entry to be checked</param>
        private bool CheckMatchesInstance(ICrossReferenceNode node, SearchEntry entry)
        {
            if (!entry.HasInstancePath)
                return true;

            IPreCompileContext precom;
            IExprement exp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.Expression, out precom);
            if (exp == null)
                return true;

            IPreCompileContext9 precom9 = precom as IPreCompileContext9;
            if (precom9 == null)
                return true;

            ISignature4 sign = node.Signature as ISignature4;
            if (sign == null)
                return true;

            Tuple<int, int>[] instances = Common.VariableVisitor.GetInstances(sign, exp, precom9, node is IPrecompileCrossReferenceNode, true);
            if (instances == null || instances.Length == 0)
                return true;

            string precompileInstancePath = BuildInstancePathString(entry.InstancePath);
            string sourceInstancePath = BuildInstancePathString(instances);
            // Matching is by substring. With entry pairs [(3,7)] and source pairs [(1,2),(3,7)],
            // "1, 2, 3, 7" contains "3, 7", so the node is kept.
            return sourceInstancePath.Contains(precompileInstancePath);
        }

        #region find functions

        /// <summary>
        /// Search for cross references using a collection of search entries.
        /// </summary>
        /// <param name="symbols"></param>
        internal void FindCrossReferences(IEnumerable<SearchEntry> symbols)
        {
            LHashSet<SearchEntry> signOnly = new LHashSet<SearchEntry>();
            LHashSet<SearchEntry> varEntries = new LHashSet<SearchEntry>();

            Progress.Add(symbols.Count());

            foreach (SearchEntry entry in symbols)
            {
                if (CancellationRequested)
                {
                    break;
                }
                // Entries without a signature are skipped. Those without a variable, or whose
                // variable is the implicit return variable of the signature, are searched as
                // references to the signature.
                if (entry.Signature != null)
                {
                    if (entry.Variable == null || Common.IsImplicitReturnVariable(entry.Signature, entry.Variable))
                    {
                        // A new entry is built from the signature alone, so the variable and any
                        // instance path of the original entry are not carried over.
                        signOnly.Add(new SearchEntry(entry.Signature, null));

                    }
                    else
                    {
                        varEntries.Add(entry);
                    }
                }
                Progress.Increment();
            }

            LList<ICrossReferenceNode> nodesTmp = new LList<ICrossReferenceNode>();

            Progress.Add(signOnly.Count());
            foreach (SearchEntry entry in signOnly)
            {
                if (CancellationRequested)
                {
                    break;
                }
                foreach (ICrossReferenceNode node in APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(entry.SignaturePrecompileId))
                {
                    if (CheckMatchesInstance(node, entry))
                        nodesTmp.Add(node);
                }
                Progress.Increment();
            }

            Progress.Add(varEntries.Count());
            foreach (SearchEntry entry in varEntries)
            {
                if (CancellationRequested)
                {
                    break;
                }
                foreach (ICrossReferenceNode node in APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(entry.SignaturePrecompileId, entry.VariablePrecompileId))
                {
                    if (CheckMatchesInstance(node, entry))
                        nodesTmp.Add(node);
                }
                Progress.Increment();
            }
            // On cancellation _nodesFound is left untouched, because CancelSearch has cleared it
            // or will clear it.
            if (CancellationRequested)
            {
                return;
            }

            _nodesFound = ApplyFilters(nodesTmp).ToLList();
        }

        /// <summary>
        /// Search for cross references which names match the specified wildcard pattern.
        /// </summary>
        /// <param name="searchString">The search entry</param>
        /// <param name="precompileContexts">Collection of pre-compile contexts</param>
        private void FindCrossReferencesWithWildcards(string searchString, IEnumerable<IPreCompileContext> precompileContexts)
        {
            try
            {
                ILanguageModelManager22 lmm = APEnvironment.LanguageModelMgr;
                Debug.Assert(null != lmm);

                Progress.Start(1);
                // The query is lazy, so Count below and the foreach each enumerate all contexts'
                // signatures again; hidden signatures are left out.
                IEnumerable<ISignature6> signatures = precompileContexts
                    .SelectMany(context => context.AllValidSignatures, (context, sign) => new { context, sign })
                    .Where(a => a.sign != null && !lmm.IsHiddenSignature(a.sign, GUIHidingFlags.Editor))
                    .Select((a) => a.sign as ISignature6);
                Progress.Add(signatures.Count());
                Progress.Increment();
                // Regex.Escape turns "*" into "\*" and "?" into "\?", which are then replaced. For
                // example "Mo*r?" becomes "^Mo.*r.$", which matches "Motor1" but not "Motor12".
                Regex regex = new Regex("^" + Regex.Escape(searchString).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                LList<SearchEntry> entries = new LList<SearchEntry>();
                foreach (ISignature6 sign in signatures)
                {
                    if (regex.Match(sign.Name).Success)
                    {
                        entries.Add(new SearchEntry(sign, null));
                    }
                    // Variables are checked even when the signature name itself matched, so both a
                    // POU and its members can become entries.
                    foreach (IVariable variable in sign.All)
                    {
                        if (CancellationRequested)
                        {
                            return;
                        }
                        if (!lmm.IsHiddenVariable(sign, variable, GUIHidingFlags.Editor) && regex.Match(variable.Name).Success)
                        {
                            SearchEntry entry = new SearchEntry(sign, variable as IVariable4);
                            entries.Add(entry);
                        }
                    }
                    Progress.Increment();
                }
                FindCrossReferences(entries.Distinct());
            }
            catch (Exception e)
            {
                DoInPrimaryThread(() =>
                {
                    APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, e.Message)));
                });
            }
        }

        /// <summary>
        /// Get all cross reference nodes with the specified access address.
        /// </summary>
        /// <param name="address">The access address</param>
        private void FindCrossReferencesForAddress(string address)
        {
            try
            {
                Progress.Start(1);
                IEnumerable<ICrossReferenceNode> nodes = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(
                    address, string.Empty, Guid.Empty,
                    CrossRefSearchType.Access,
                    CrossRefOccurence.Read | CrossRefOccurence.Write | CrossRefOccurence.Address,
                    CrossReferenceMatchType.WholeLine,
                    APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);

                Progress.Add(nodes.Count());
                Progress.Increment();


                LList<SearchEntry> entries = new LList<SearchEntry>();
                LList<ICrossReferenceNode> others = new LList<ICrossReferenceNode>();
                foreach (ICrossReferenceNode node in nodes)
                {
                    if (CancellationRequested)
                    {
                        return;
                    }
                    ISignature6 s = node.Signature as ISignature6;
                    IVariable4 v = node.Variable as IVariable4;
                    if (null == v)
                    {
                        others.Add(node);
                    }
                    else if (node.AccessInfo.Access.HasFlag(AccessFlag.Write))
                    {
                        entries.Add(new SearchEntry(s, v));
                    }
                    Progress.Increment();
                }
                nodes = null;
                // FindCrossReferences replaces _nodesFound, so the variable-less nodes have to be
                // appended afterwards, not before.
                FindCrossReferences(entries.Distinct());
                if (CancellationRequested)
                {
                    return;
                }

                _nodesFound.AddRange(ApplyFilters(others.Distinct()));
            }
            catch (Exception e)
            {
                DoInPrimaryThread(() =>
                {
                    APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, e.Message)));
                });
            }
        }

        /// <summary>
        /// Search for cross references using a collection of search entries and apply a caption for the view.
        /// </summary>
        /// <param name="searchCaption"></param>
        /// <param name="symbols"></param>
        internal void SearchCrossReferencesForSymbols(string searchCaption, IEnumerable<SearchEntry> symbols)
        {
            CancelSearch();

            _searchString = searchCaption;
            Progress.Start(1);
            StartSearch(() => FindCrossReferences(symbols.Distinct()));
            Progress.Increment();
        }

        /// <summary>
        /// Search for any cross references which names are equal to the specified symbol name.
        /// </summary>
        /// <param name="symbol">The name of the symbol</param>
        /// <param name="precompileContexts">Collection of pre-compile contexts</param>
        private void FindCrossReferencesForSymbol(string symbol, IEnumerable<IPreCompileContext> precompileContexts)
        {
            try
            {
                // The range starts at one unit per context, is extended by each context's
                // signature count, and advances once per signature and once per context.
                Progress.Start(precompileContexts.Count());
                LList<SearchEntry> entries = new LList<SearchEntry>();

                foreach (IPreCompileContext12 precompileContext in precompileContexts.Where(p => p is IPreCompileContext12))
                {
                    IEnumerable<ISignature> signs = (precompileContext as IPreCompileContext12).GetAllSignaturesFlat();
                    Progress.Add(signs.Count());
                    foreach (ISignature sign in signs)
                    {
                        if (CancellationRequested)
                        {
                            return;
                        }
                        if (APEnvironment.LanguageModelMgr.IsHiddenSignature(sign, GUIHidingFlags.Editor))
                        {
                            Progress.Increment();
                            continue;
                        }
                        // The name is resolved within the scope of this signature, so a local "x"
                        // in one POU and a global "x" give separate entries.
                        IEnumerable<IIdentifierInfo> idInfos = precompileContext.GetIdentifierInfoFast(sign.ObjectGuid, symbol);
                        if (null != idInfos)
                        {
                            foreach (var idInfo in idInfos)
                            {
                                // Identifier infos without a signature that implements ISignature4
                                // are skipped.
                                if (null == idInfo || null == idInfo.Signature || !(idInfo.Signature is ISignature4))
                                {
                                    continue;
                                }

                                IVariable variable = idInfo.Variable;
                                bool isVariable4 = variable as IVariable4 != null;
                                // Hidden variables are skipped only when the variable implements
                                // IVariable4; other variables still produce an entry.
                                if (isVariable4 && APEnvironment.LanguageModelMgr.IsHiddenVariable(idInfo.Signature as ISignature6, variable, GUIHidingFlags.Editor))
                                {
                                    continue;
                                }

                                SearchEntry entry = new SearchEntry(idInfo.Signature as ISignature6, variable as IVariable4);
                                // The instance path is parsed from the identifier's own name, so a
                                // plain name like "x" yields null and the entry is not limited to
                                // any instance.
                                entry.InstancePath = GetInstancePath(precompileContext, idInfo.Name, idInfo.Signature);
                                entries.Add(entry);
                            }
                        }
                        Progress.Increment();
                    }
                    Progress.Increment();
                }
                // Distinct removes repeated entries found through several contexts before the
                // service is queried.
                FindCrossReferences(entries.Distinct());
            }
            catch (Exception e)
            {
                DoInPrimaryThread(() =>
                {
                    APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, e.Message)));
                });
            }
        }
        #endregion
        #endregion
    }
}
