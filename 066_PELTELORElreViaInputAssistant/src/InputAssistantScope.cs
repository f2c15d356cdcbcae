/*
 * Builds, for one project handle and object guid, the set of precompile contexts, library items
 * and library scopes used to resolve signatures, types, tree nodes and icons for input assistance.
 * Both constructors run Inialize, which fills the context maps and library scopes up front. The
 * public lookups then fill their own caches, keyed by library path, item id, precompile id or
 * guid, and nothing in this class removes entries again. Type resolution runs from the type-based
 * FindSignature, which unwraps reference, pointer and array types down to a user-defined type. It
 * then calls the string-based FindSignature, which walks LibraryScope namespaces or searches the
 * contexts directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class InputAssistantScope
    {
        #region fields
        /// <summary>
        /// Starts at -1, the same value GetProjectHandle returns when no project matches.
        /// </summary>
        int _nProjectHandle = -1;
        Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Inialize replaces this list with the caller's argument, so it is null after the
        /// two-argument constructor.
        /// </summary>
        IList<Guid> _liAppGuids = new LList<Guid>();
        /// <summary>
        /// Only the contexts chosen by InputAssistantDialog.GetPreCompileContexs. _htAllPccs,
        /// filled in Inialize, holds every context the language model reports, each wrapped once.
        /// </summary>
        LDictionary<IPreCompileContext, IAPreCompileContext> _htRelevantPccs;
        LDictionary<IPreCompileContext, IAPreCompileContext> _htAllPccs;
        /// <summary>
        /// Keyed by library path; each key gets at most one LibraryScope in _htLibScopes.
        /// </summary>
        LDictionary<string, ILibManItem> _htLibManItems;
        LDictionary<string, LibraryScope> _htLibScopes = new LDictionary<string, LibraryScope>();
        ITargetSettings _targetSettings;

        /// <summary>
        /// Keyed by the signature's PrecompileId. The stored list may be null when
        /// GetAllSubSignatures kept no method, and that null is cached too.
        /// </summary>
        LDictionary<int, List<ISignature>> _htSubSignatures = new LDictionary<int, List<ISignature>>();
        /// <summary>
        /// The key pairs the project found from the signature's library id with the object guid, so
        /// equal guids in different projects stay apart.
        /// </summary>
        LDictionary<Tuple<int, Guid>, IVariable2[]> _htAllVariables = new LDictionary<Tuple<int, Guid>, IVariable2[]>();
        /// <summary>
        /// Library path to project handle; a path that matched no project is cached as -1.
        /// </summary>
        LDictionary<string, int> _htProjectHandles = new LDictionary<string, int>();
        /// <summary>
        /// Keyed by Common.GetKey of the type text and context; only successful lookups are stored,
        /// with the context where the signature was found.
        /// </summary>
        LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>> _htSignatures = new LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>>();
        /// <summary>
        /// Library item id to upper-case library path; empty paths are not stored, so they are
        /// resolved again on the next call.
        /// </summary>
        LDictionary<long, string> _htResolvedLibraries = new LDictionary<long, string>();
        LDictionary<ILibManItem, ILibManItem[]> _htLibDependencies = new LDictionary<ILibManItem, ILibManItem[]>();
        /// <summary>
        /// Upper-case library path to the first context seen with that path; contexts with an empty
        /// path are not stored.
        /// </summary>
        Dictionary<string, IPreCompileContext> _htPccLibs = new Dictionary<string, IPreCompileContext>();
        /// <summary>
        /// Holds only the devices structured view per project handle; the POU view is fetched on
        /// every GetSVNode call.
        /// </summary>
        Dictionary<int, IStructuredView> _structuredViews = new Dictionary<int,IStructuredView>();

        #endregion
        public InputAssistantScope(int nProjectHandle, Guid objectGuid)
        {
            Inialize(nProjectHandle, objectGuid, null);
        }

        public InputAssistantScope(int nProjectHandle, Guid objectGuid, IList<Guid> appGuids)
        {
            Inialize(nProjectHandle, objectGuid, appGuids);
        }

        /// <summary>
        /// The handle, guid and application list are assigned before `this` is passed to the
        /// helpers below. Any of them that reads the scope's properties therefore sees the new
        /// values. Calling this again replaces the context, library item and target settings
        /// fields, but adds to the path and scope maps.
        /// </summary>
        internal void Inialize(int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _liAppGuids = liAppGuids;
            _targetSettings = Common.GetTargetSettings(nProjectHandle, objectGuid);
            _htRelevantPccs = InputAssistantDialog.GetPreCompileContexs(this);
            _htLibManItems = Common.GetLibManItems(this, true);

            IPreCompileContext[] pccs = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AllPreCompileContexts(true, true);
            _htAllPccs = new LDictionary<IPreCompileContext, IAPreCompileContext>();
            foreach (IPreCompileContext pccProject in pccs)
            {
                // A context reported twice keeps its first wrapper.
                if (!_htAllPccs.ContainsKey(pccProject))
                {
                    _htAllPccs[pccProject] = new IAPreCompileContext(pccProject);
                }
                
                // Keys are upper-cased here, so GetPCCByLibraryPath matches only upper-case paths.
                string libraryPath = pccProject.LibraryPath.ToUpperInvariant();
                if (!string.IsNullOrEmpty(libraryPath) && !_htPccLibs.ContainsKey(libraryPath))
                    _htPccLibs.Add(libraryPath, pccProject);
          
            }
            // Cleared before each new LibraryScope, so every library starts from an empty shared
            // dictionary instead of a fresh allocation.
            LDictionary<string, object> htLibrariesFlat = new LDictionary<string, object>();
            foreach (string libraryPath in _htLibManItems.Keys)
            {
                if (!_htLibScopes.ContainsKey(libraryPath))
                {
                    htLibrariesFlat.Clear();
                    LibraryScope libScope = new LibraryScope(_htLibManItems[libraryPath], this, htLibrariesFlat);
                    // Libraries whose scope has no context are dropped, so FindLibraryScope and
                    // the string-based FindSignature return null for them.
                    if (libScope.PCC != null)
                        _htLibScopes.Add(libraryPath, libScope);
                }
            }
        }
        #region properties
        public int ProjectHandle { get { return _nProjectHandle; } }
        public Guid ObjectGuid { get { return _objectGuid; } }
        public IList<Guid> AppGuids { get { return _liAppGuids; } }
        public LDictionary<IPreCompileContext, IAPreCompileContext> RelevantPreCompileContexts { get { return _htRelevantPccs; } }
        public LDictionary<IPreCompileContext, IAPreCompileContext> AllPreCompileContexts { get { return _htAllPccs; } }

        /// <summary>
        /// The lookup uses the default ordinal string comparison against the upper-case keys built
        /// in Inialize, so callers pass an upper-case path.
        /// </summary>
        public IPreCompileContext GetPCCByLibraryPath(string stLibraryPath)
        {
            if (_htPccLibs.ContainsKey(stLibraryPath))
            {
                return _htPccLibs[stLibraryPath];
            }
            return null;
        }
        /// <summary>
        /// Dependencies are fetched once per item and kept, including a null result.
        /// </summary>
        public ILibManItem[] GetDependencies(ILibManItem libManItem)
        {
            if (_htLibDependencies.ContainsKey(libManItem))
                return _htLibDependencies[libManItem];
            ILibManItem[] dependencies = libManItem.GetDependencies();
            _htLibDependencies[libManItem] = dependencies;
            return dependencies;
        }
        /// <summary>
        /// A signature marked "show-toplevel" gets a fresh SVNode, optionally under a node for
        /// signParent. No structured view is consulted for it. Other signatures are resolved
        /// through their project handle, first by object guid and then by message guid. Null is
        /// returned when the project cannot be found.
        /// </summary>
        public ISVNode GetSVNode(ISignature signature, ISignature signParent)
        {
            Debug.Assert(signature != null);
            ISVNode retNode = null;
            if (signature.HasAttribute("show-toplevel"))
            {
                ISVNode node = null;
                if (signParent != null)
                {
                    node = new SVNode(signParent.OrgName, signParent.ObjectGuid, null);
                }
                retNode = new SVNode(signature.OrgName, signature.ObjectGuid, node as SVNode);
            }
            else
            {
                int nProjectHandle = GetProjectHandle(signature);
                if (nProjectHandle == -1)
                    return null;
                retNode = GetSVNode(nProjectHandle, signature.ObjectGuid);
                if (retNode == null)
                    retNode = GetSVNode(nProjectHandle, signature.MessageGuid);
            }
            return retNode;
        }
        /// <summary>
        /// Prefers a node that has a folder among its ancestors, checking the devices view before
        /// the POU view. For example, a device node with no folder ancestor loses to a POU node
        /// that has one. When neither has a folder ancestor, the device node wins if it exists,
        /// otherwise the POU node or null.
        /// </summary>
        ISVNode GetSVNode(int nProjectHandle, Guid objectGuid)
        {
            IStructuredView sv = null;
            if (_structuredViews.ContainsKey(nProjectHandle))
            {
                sv = _structuredViews[nProjectHandle];
            }
            else
            {
                sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVDEVICES);
                // The view is cached even if the object manager returned null; the assert below
                // only fires in debug builds.
                _structuredViews.Add(nProjectHandle, sv);
            }
            Debug.Assert(sv != null);
            ISVNode retDevNode = sv.GetNode(objectGuid);
            if (retDevNode != null)
            {
                ISVNode parent = retDevNode;
                while ((parent = parent.Parent) != null)
                {
                    if (parent.IsFolder)
                        return retDevNode;
                }
            }

            // This view is not cached, unlike the devices view above.
            sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVPOUS);
            Debug.Assert(sv != null);
            ISVNode retPouNode = sv.GetNode(objectGuid);
            if (retPouNode != null)
            {
                ISVNode parent = retPouNode;
                while ((parent = parent.Parent) != null)
                {
                    if (parent.IsFolder)
                        return retPouNode;
                }
            }
            if (retDevNode == null)
                return retPouNode;
            return retDevNode;
        }

        public Icon GetIcon(ISignature sign)
        {
            return GetIcon(GetProjectHandle(sign), sign.ObjectGuid);
        }
        public Icon GetIcon(ISVNode svNode)
        {
            return GetIcon(svNode.ProjectHandle, svNode.ObjectGuid);
        }

        /// <summary>
        /// Any exception from the object manager or frame is swallowed and yields null. A second
        /// icon lookup with the flag set to true runs only when the first returns null.
        /// </summary>
        Icon GetIcon(int nProjectHandle,  Guid objectGuid)
        {
            Icon icon = null;
            try
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                    return null;

                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Debug.Assert(metaObject != null);
                icon = APEnvironment.Engine.Frame.GetIconForObject(metaObject, false);
                if (icon == null)
                    icon = APEnvironment.Engine.Frame.GetIconForObject(metaObject, true);
            }
            catch
            {
                return null;
            }
            return icon;
        }

        /// <summary>
        /// Results are cached per library path. An empty path maps to the primary project.
        /// Otherwise the projects are scanned without a break, so the last project whose Id matches
        /// case-insensitively wins. A path with no match is cached as -1, and callers such as
        /// GetSVNode treat -1 as not found.
        /// </summary>
        public int GetProjectHandle(ISignature sign)
        {
            if (sign == null) 
                throw new System.ArgumentNullException("sign");
            if (_htProjectHandles.ContainsKey(sign.LibraryPath))
                return _htProjectHandles[sign.LibraryPath];

            int nProjectHandle = -1;
            string libraryPath = sign.LibraryPath;
            if (string.IsNullOrEmpty(libraryPath))
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    if (string.Compare(project.Id, libraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                        nProjectHandle = project.Handle;
                }
                
            }
            _htProjectHandles[libraryPath] = nProjectHandle;
            return nProjectHandle;
        }

        /// <summary>
        /// Searches the wrapped contexts in dictionary order and returns the first hit; only when
        /// none has the guid does it ask the language model, whose found context is discarded.
        /// </summary>
        public ISignature GetSignature(Guid objectGuid)
        {
            foreach (IAPreCompileContext pcc in _htAllPccs.Values)
            {
                ISignature sign = pcc.PCC.GetSignature(objectGuid);
                if (sign != null)
                    return sign;
            }
            IPreCompileContext pccFound;
            return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(objectGuid, out pccFound);
        }

        /// <summary>
        /// Returns true when both signatures are the same object. Otherwise both move up to their
        /// parent signatures, and the base-type chain of signCurrent's parent is walked looking for
        /// signatureParam's parent. Example: method M of A against method M of B, where B's base is
        /// A. Parents A and B, base of B is A, so the result is true. signatureParam without a
        /// parent yields false.
        /// </summary>
        public bool IsInherited(IPreCompileContext pcc, ISignature signatureParam, ISignature signCurrentParam)
        {
            if (signatureParam == null || signCurrentParam == null)
                return false;
            ISignature2 signatureInstance = signatureParam as ISignature2;
            ISignature2 signCurrent = signCurrentParam as ISignature2;
            if (signatureInstance == null || signCurrent == null)
                return false;
            if (signatureInstance.ObjectGuid == signCurrent.ObjectGuid)
                return true;

            if (signatureInstance.ParentObjectGuid != Guid.Empty)
            {
                signatureInstance = GetSignature(signatureInstance.ParentObjectGuid) as ISignature2;
            }
            else
            {
                return false;
            }
            if (signCurrent.ParentObjectGuid != Guid.Empty)
            {
                signCurrent = GetSignature(signCurrent.ParentObjectGuid) as ISignature2;
            }
            // Only the first base lookup is scoped to the context's application guid; the later
            // steps of the chain use the overload without it.
            ISignature2 signBase = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetBaseSignature(signCurrent, pcc.ApplicationGuid);
            while (signBase != null)
            {
                if (signBase.ObjectGuid == signatureInstance.ObjectGuid)
                    return true;
                signBase = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetBaseSignature(signBase);
            }
            return false;
        }

        /// <summary>
        /// True for the same object, for signCurrent being a direct child of signature, or for both
        /// sharing a non-empty parent. Inheritance is checked only when bWithChilds is set.
        /// </summary>
        public bool IsTopLevel(IPreCompileContext pcc, ISignature signature, ISignature signCurrent, bool bWithChilds)
        {
            if (signature == null || signCurrent == null)
                return false;
            if (signature.ObjectGuid == signCurrent.ObjectGuid)
                return true;
            if (signCurrent.ParentObjectGuid == signature.ObjectGuid)
                return true;

            if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
                return true;

            return bWithChilds && IsInherited(pcc, signature, signCurrent);
        }
        /// <summary>
        /// The cache key does not depend on guidApplication; the first computed array for a project
        /// and object pair is returned afterwards.
        /// </summary>
        public IVariable2[] GetAllVariables(ISignature sign, Guid guidApplication)
        {
            Tuple<int, Guid> tupleKey = Tuple.Create<int, Guid>(PreCompileContextWalker.GetProjectByLibraryId(sign.LibraryPath), sign.ObjectGuid);
            if (_htAllVariables.ContainsKey(tupleKey))
                return _htAllVariables[tupleKey];
            IVariable2[] varAll = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetAllVariables(sign as ISignature2, guidApplication);
            _htAllVariables.Add(tupleKey, varAll);
            return varAll;
        }

        /// <summary>
        /// pccFound starts as the given context and is changed only by the UDT branch or the
        /// recursive calls. Reference, pointer and array types recurse into their base until a UDT
        /// is reached. For example, POINTER TO ARRAY OF a structure goes pointer, then array, then
        /// UDT. A base of any other class ends the search with null.
        /// </summary>
        public ISignature FindSignature(IPreCompileContext pcc, IType type, out IPreCompileContext pccFound)
        {
            pccFound = pcc;
            switch (type.Class)
            {
                    case TypeClass.UDT:
                    {
                        IUserdefType2 typeUdt = type as IUserdefType2;
                        string stType = typeUdt.ToString();
                        string stkey = Common.GetKey(stType, pcc);
                        if (_htSignatures.ContainsKey(stkey))
                        {
                            KeyValuePair<ISignature, IPreCompileContext> valuePair = _htSignatures[stkey];
                            pccFound = valuePair.Value;
                            return valuePair.Key;
                        }

                        // Misses are not cached, so an unresolved type is searched again on every
                        // call.
                        ISignature sing = FindSignature(pcc, stType, typeUdt, out pccFound);
                        if (sing != null)
                        {
                            _htSignatures[stkey] = new KeyValuePair<ISignature, IPreCompileContext>(sing, pccFound);
                        }
                        return sing;
                    }
                    case TypeClass.Reference:
                    {
                        IReferenceType tp = type as IReferenceType;
                        switch (tp.Base.Class)
                        {
                            case TypeClass.POINTER:
                            case TypeClass.ARRAY:
                            case TypeClass.UDT:
                                return FindSignature(pcc, tp.Base , out pccFound);
                            default:
                                return null;
                        }
                    }
                    case TypeClass.POINTER:
                    {
                        IPointerType tp = type as IPointerType;
                        switch (tp.Base.Class)
                        {
                            case TypeClass.POINTER:
                            case TypeClass.ARRAY:
                            case TypeClass.UDT:
                                return FindSignature(pcc, tp.Base , out pccFound);
                            default:
                                return null;
                        }
                    }
                    case TypeClass.ARRAY:
                    {
                        IArrayType arrType = type as IArrayType;
                        switch (arrType.Base.Class)
                        {
                            case TypeClass.POINTER:
                            case TypeClass.ARRAY:
                            case TypeClass.UDT:
                                return FindSignature(pcc, arrType.Base, out pccFound);
                            default:
                                return null;
                        }
                    }
                    default:
                        return null;
            }
        }
        /// <summary>
        /// For the project context (empty library path), the namespace is matched against every
        /// top-level library scope. For a library context, it is looked up inside that library's
        /// own scope. A library without a scope yields null.
        /// </summary>
        LibraryScope FindLibraryScope(IPreCompileContext pcc, string stNamespace)
        {
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                foreach (LibraryScope scope in _htLibScopes.Values)
                {
                    if (scope.Namespace == stNamespace)
                        return scope;
                }
            }
            else
            {
                LibraryScope scopePCC = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out scopePCC);
                if (scopePCC != null)
                    return scopePCC.GetLibScopeByNamespace(stNamespace);
            }
            return null;
        }
        /// <summary>
        /// A dotted name such as "Lib.Sub.T" resolves "LIB" as a library scope, then descends
        /// through "SUB". The descent stops at the first namespace that is missing, and "T" is
        /// looked up in the deepest scope reached. Namespace parts are upper-cased but the final
        /// type name is not. Unqualified names are handled by the context-based search below.
        /// </summary>
        ISignature FindSignature(IPreCompileContext pcc, string stType, IUserdefType2 typeUdt, out IPreCompileContext pccFound)
        {
            pccFound = null;
            if (stType.Contains("."))
            {
                string[] parts = stType.Split(new char[] { '.' });
                if (parts.Length == 0)
                    return null;
                if (parts.Length == 1)
                {
                    stType = parts[0];
                }
                else
                {
                    LibraryScope scope = FindLibraryScope(pcc, parts[0].ToUpperInvariant());
                    if (scope == null)
                        return null;
                    for (int i = 1; i < parts.Length - 1; i++)
                    {
                        LibraryScope scopeNamespace = scope.GetLibScopeByNamespace(parts[i].ToUpperInvariant());
                        if (scopeNamespace == null)
                            break;
                        scope = scopeNamespace;
                    }
                    return scope.FindSignature(parts[parts.Length - 1], out pccFound);
                }
            }

            // For the project context, its own signatures are tried first, then every other
            // context in dictionary order; the first hit sets pccFound.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                ISignature sign = pcc.GetSignature(stType);
                if (sign != null)
                {
                    pccFound = pcc;
                    return sign;
                }
                foreach(IPreCompileContext pccKey in _htAllPccs.Keys)
                {
                    if (object.ReferenceEquals(pccKey, pcc))
                        continue;
                    sign = pccKey.GetSignature(stType);
                    if (sign != null)
                    {
                        pccFound = pccKey;
                        return sign;
                    }
                }
            }
            else
            {
                // For a library context, its scope is searched first. On a miss, the type-based
                // overload is retried on each context with a non-empty application guid, and the
                // first hit is kept. That retry goes through the _htSignatures cache.
                LibraryScope scopePCC = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out scopePCC);
                if (scopePCC != null)
                {
                    ISignature sing = scopePCC.FindSignature(stType, out pccFound);
                    if (sing == null)
                    {
                        foreach (IPreCompileContext pc in _htAllPccs.Keys)
                        {
                            if (pc.ApplicationGuid == Guid.Empty)
                                continue;
                            ISignature signFallback = FindSignature(pc, typeUdt, out pccFound);
                            if (signFallback != null)
                            {
                                sing = signFallback;
                                break;
                            }
                        }
                    }
                    return sing;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by comparing each item's resolved upper-case path with the context's upper-cased
        /// library path; no match asserts in debug builds and returns an empty string.
        /// </summary>
        public string GetNamespaceOfLibrary(IPreCompileContext pccLib)
        {
            foreach (ILibManItem item in _htLibManItems.Values)
            {
                if (GetLibraryPath(item) == pccLib.LibraryPath.ToUpperInvariant())
                    return item.Namespace;
            }
            Debug.Assert(false, "Namespace not found");
            return string.Empty;
        }
        /// <summary>
        /// Managed items use the library's display name, placeholders try to load and use their
        /// effective resolution, and both fall back to the item name. Every exception is swallowed,
        /// leaving the path empty. The result is upper-cased so it matches the keys of _htLibScopes
        /// and _htPccLibs.
        /// </summary>
        public string GetLibraryPath(ILibManItem item)
        {
            if (_htResolvedLibraries.ContainsKey(item.Id))
                return _htResolvedLibraries[item.Id];
            string path = string.Empty;
            try
            {
                if (item is IManagedLibManItem)
                {
                    IManagedLibrary libManaged = (item as IManagedLibManItem).ManagedLibrary;
                    if (libManaged != null)
                        path = libManaged.DisplayName;
                    else
                        path = item.Name;
                }
                else if (item is IPlaceholderLibManItem)
                {
                    ILibManItem2 ITm = item as ILibManItem2;
                    if (ITm != null)
                    {
                        try
                        {
                            // Load errors are ignored; EffectiveResolution below is read either
                            // way.
                            ITm.TryLoad();
                        }
                        catch
                        { }
                    }
                    IManagedLibrary libManaged = (item as IPlaceholderLibManItem).EffectiveResolution;
                    if (libManaged != null)
                        path = libManaged.DisplayName;
                    else
                        path = item.Name;
                }
                else
                    path = item.Name;
            }
            catch
            { }
            path = path.ToUpperInvariant();
            if (!string.IsNullOrEmpty(path))
            {
                _htResolvedLibraries[item.Id] = path;
            }

            return path;
        }

        /// <summary>
        /// Only ISignature6 signatures are handled, because the cache needs PrecompileId. A method
        /// is dropped when a direct sub-signature has the same name but a different parent.
        /// Example: if methodsAll holds A.M (parent A) and B.M (parent B) and subAll holds B.M, A.M
        /// is dropped and B.M kept. The cache key ignores pcc.
        /// </summary>
        public List<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc)
        {
            if (sign == null)
                return null;
            ISignature6 signature = sign as ISignature6;
            if (signature == null)
                return null;
            if (_htSubSignatures.ContainsKey(signature.PrecompileId))
                return _htSubSignatures[signature.PrecompileId];

            ISignature2[] methodsAll = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetAllMethods(signature, pcc.ApplicationGuid);   
            ISignature[] subAll = pcc.GetSubSignatures(sign.ObjectGuid);

            List<ISignature> ret = null;

            foreach (ISignature2 sub in methodsAll)
            {
                bool bFound = false;
                string stName = sub.Name;
                Guid gParent = sub.ParentObjectGuid;

                foreach (ISignature child in subAll)
                {
                    if (child.ParentObjectGuid != gParent && child.Name == stName)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    // The list is created on the first kept method, so the result is null rather
                    // than empty when nothing is kept.
                    if (ret == null)
                        ret = new List<ISignature>();
                    ret.Add(sub);
                }
            }
            
            _htSubSignatures[signature.PrecompileId] = ret;

            return ret;
        }

        /// <summary>
        /// True as soon as the callback accepts one sub-signature; a null callback or no
        /// sub-signatures gives false.
        /// </summary>
        public bool HasSubSignatures(IPreCompileContext pcc, ISignature sign, Common.CollectSubSignaturesCallback callbackSubSignature)
        {
            List<ISignature> allSubSignatures = GetAllSubSignatures(sign, pcc);
            if (allSubSignatures == null || allSubSignatures.Count == 0)
                return false;
            foreach (ISignature subSign in allSubSignatures)
            {
                if (callbackSubSignature != null && callbackSubSignature(pcc, sign, subSign)) 
                    return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Returns the wrapper built in Inialize, or null for a context the language model did not
        /// report then.
        /// </summary>
        public IAPreCompileContext FindIAPCC(IPreCompileContext pcc)
        {
            if(_htAllPccs.ContainsKey(pcc))
            {
                return _htAllPccs[pcc];
            }
            return null;
        }
    }
}
