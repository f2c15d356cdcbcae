/*
 * Keeps a project's generator pipeline, per-instance generation hashes, stored device tree and one
 * flag, and offers static helpers around them. Composer extensions are found through the plug-in
 * cache, and their generator factories feed CreateCurrentPipeline. That method merges the stored
 * generators with one new instance per missing factory, then orders them by dependency through
 * OrderGenerators, MarkCycles and ComputeLevelNumbers. The hash helpers reduce module instances,
 * slots, references, data trees and generator settings to MD5 byte arrays through one shared
 * static hasher. SetGeneratorHash and GetGeneratorHash store and read such arrays keyed by
 * instance Guid.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
    [StorageVersion("3.5.0.0"), TypeGuid("{FE540A69-2B28-469c-8097-BDF846BD4B6C}")]
    internal class GeneratorData : SimpleBaseObject, IGeneratorData, IHiddenObject {
        [StorageVersion("3.5.0.0"), DefaultSerialization("GeneratorPipeline")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IGeneratorPipeline m_genPipe;

        [StorageVersion("3.5.1.0"), DefaultSerialization("GeneratorHashes")]
        [DefaultDuplication(DuplicationMethod.Deep), StorageIgnorable]
        Dictionary<Guid, byte[]> m_GenHashes;

        // cache of MD5 hashing processor for speed.
        static MD5 s_md5Hasher;


        [StorageVersion("3.5.2.0"), DefaultSerialization("StoredDevTree")]
        [DefaultDuplication(DuplicationMethod.Deep), StorageIgnorable]
        private GenDevStoredDevices m_StoredDevTree = new GenDevStoredDevices();

        [StorageVersion("3.5.3.0"), DefaultSerialization("IgnorePreviouslyUnknownModulesGenerators")]
        [DefaultDuplication(DuplicationMethod.Deep), StorageIgnorable]
        private bool m_bIgnorePreviouslyUnknownModulesGenerators;

        public bool IgnorePreviouslyUnknownModulesGenerators {
            get { return m_bIgnorePreviouslyUnknownModulesGenerators; }
            set { m_bIgnorePreviouslyUnknownModulesGenerators = value; }
        }
        
        /// <summary>
        /// A null parent type and no child types mean the inherited relationship checks accept only
        /// a null parent and no children. Both data fields start null, and GeneratorPipeline and
        /// GeneratorHashes both handle that.
        /// </summary>
        public GeneratorData()
            : base(null, new Type[0]) {
            this.m_genPipe = null;
            m_GenHashes = null;
        }

        #region Extensions

        /// <summary>
        /// Rebuilt on every read: each IComposerExtension type from the plug-in cache is
        /// instantiated anew, so callers that need the same instances across calls must keep the
        /// returned array.
        /// </summary>
        public static IComposerExtension[] Extensions {
            get {
                IDictionary<string, IComposerExtension> ret = new Dictionary<string, IComposerExtension>();
                IList<Guid> fastTypes = (ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IComposerExtension).ToString(), null)) as IList<Guid>;
                foreach (Guid extGd in fastTypes) {
                    IComposerExtension ce = ComponentManager.Singleton.CreateInstance(extGd) as IComposerExtension;
                    // Prefixes act as unique keys: the first extension with a given prefix wins,
                    // and any later one is reported through the message service and skipped.
                    if (ret.Keys.Contains(ce.ExtensionPrefix)) {
                        Engine.MessageService.Error(string.Format(Strings.Err_LoadPlugins_IdenticalPrefixes, ce.ExtensionPrefix, ce.GetType().ToString()));
                        continue;
                    }
                    // Only IComposerExtension2 implementations receive a ComposerHelper, and they
                    // get it before being added to the result.
                    if (ce is IComposerExtension2) {
                        (ce as IComposerExtension2).SetComposerHelperClass(new ComposerHelper());
                    }
                    ret.Add(ce.ExtensionPrefix, ce);
                }
                return Fun.ToArr(ret.Values);
            }
        }

        public static IComposerExtension FindExtension(string stPrefix) {
            if(stPrefix == null)
                throw new ArgumentNullException("stPrefix");
            // Reads Extensions, so each lookup creates fresh extension instances and returns the
            // first one whose prefix matches according to GenH.StrEqCI.
            return Fun.Find(delegate(IComposerExtension ext) { return (GenH.StrEqCI(ext.ExtensionPrefix, stPrefix)); }, Extensions);
        }

        public static IEnumerable<IGeneratorFactory> GeneratorFactories {
            get {
                // Flattens the factories of all extensions into one sequence, following the order
                // of the extensions.
                return Fun.Join<IGeneratorFactory>(
                    Fun.Map(delegate(IComposerExtension ext) { return ext.GeneratorFactories; }, Extensions));
            }
        }
        
        public static IEnumerable<IModuleInstanceSubeditorFactory> SubeditorFactories {
            get {
                return Fun.Join<IModuleInstanceSubeditorFactory>(Fun.Map(delegate(IComposerExtension ext) { return ext.SubeditorFactories; }, Extensions));
            }
        }

        #endregion

        #region IGeneratorData Members

        public IGeneratorPipeline GeneratorPipeline {
            get { 
                // Every read returns a new pipeline built from the stored one, so factories
                // registered since it was stored show up without m_genPipe changing.
                return CreateCurrentPipeline(this.m_genPipe); 
            }
            set {
                this.m_genPipe = value;
            }
        }

        static IGeneratorPipeline CreateCurrentPipeline(IGeneratorPipeline gp) {
            var gis = new List<IGeneratorInst>();
            if (gp != null) {
                // Stored generators come first and keep their settings; a null pipeline simply
                // starts from an empty list.
                gis.AddRange(gp.Generators);
            }
            foreach (var gf in GeneratorFactories) {
                // Adds an instance only for factories not yet present; the third argument is true
                // only for the standard and persistence factories.
                if (!Fun.Exists(gis, InstGuidEquals(gf.Guid))) {
                    var gi = new GeneratorInst(gf.Guid, null, (gf.Guid == GenStandardFactory.TheGuid || gf.Guid == GenPersistenceFactory.TheGuid));
                    gis.Add(gi);
                }
            }
            // Ordering can disable generators and drop generators caught in cycles, so the
            // pipeline receives the sorted and possibly shorter list.
            OrderGenerators(gis);
            return new GeneratorPipeline(gis);
        }

        /// <summary>
        /// Graph vertex for one generator. iTag is reused: it holds a colour while MarkCycles runs,
        /// and later a level number once ComputeLevelNumbers assigns one.
        /// </summary>
        private class Node {
            public List<Node> edges;        // generator -> dependants
            public int inDegree;            // number of dependencies of a generator
            public Guid gdGenerator;        // the generator guid
            public int iTag;

            public Node(Guid gdGenerator_) {
                this.edges = new List<Node>();
                this.inDegree = 0;
                this.gdGenerator = gdGenerator_;
                this.iTag = -1;
            }

            public static int InDegree(Node nd) { return nd.inDegree; }
            public static bool Eq(Node nd1, Node nd2) { return (nd1.gdGenerator == nd2.gdGenerator); }
        }

        static void OrderGenerators(List<IGeneratorInst> gis) {
            // build a directed graph of the generators, where (gfType -> depend) is an edge
            List<Node> nodes = new List<Node>();
            for (int i = 0; i != gis.Count; i++) {
                nodes.Add(new Node(gis[i].GeneratorGuid));
            }
            Dictionary<Guid, Node> gdToNode = Fun.DictFromPairs(Fun.Map(delegate(Node n) { return PairH.Create(n.gdGenerator, n); }, nodes));
            // Edges point from a dependency to its dependant, and inDegree counts only the
            // dependencies present in the list. A generator whose factory or whose dependency is
            // missing stays in the list, disabled.
            for (int i = 0; i != gis.Count; i++) {
                IGeneratorFactory gf = FindFactory(gis[i].GeneratorGuid);
                if (gf == null) {
                    // generator not found, disable it
                    gis[i].Enabled = false;
                    continue;
                }
                Guid[] gdDepends = gf.DependsOn;
                foreach (Guid gdNeedGen in gdDepends) {
                    Node ndNeeded;
                    if (gdToNode.TryGetValue(gdNeedGen, out ndNeeded)) {
                        ndNeeded.edges.Add(nodes[i]);
                        nodes[i].inDegree++;
                    }
                    else {
                        // generator not found, disable it
                        gis[i].Enabled = false;
                    }
                }
            }
            // detect cycles and mark them in the generator nodes
            MarkCycles(nodes);
            // remove marked nodes and update the graph structure
            for (int i = nodes.Count - 1; i >= 0; i--) {
                // Removal runs backwards, so RemoveAt on nodes and gis does not shift entries
                // still to be visited, and only nodes tagged -1 are removed. Example: B depends on
                // A and C, and C depends on B. The search from root A reaches B, then C, finds B
                // still gray and tags B -1. B leaves both lists, C's inDegree drops from 1 to 0,
                // and the edges of A and C to B are stripped below.
                Node nd = nodes[i];
                if (nd.iTag == -1) {
                    // the node is part of a cycle
                    nodes.RemoveAt(i);
                    // since we create the list of generators from the graph, we have to remove it also from the list
                    int iFound = Fun.FindFirstIdx(InstGuidEquals(nd.gdGenerator), gis);
                    gis.RemoveAt(iFound);
                    // adjust indegrees of neighbours
                    foreach (Node ndNeigh in nd.edges) {
                        // Neighbours that are themselves being removed need no inDegree
                        // adjustment.
                        if (ndNeigh.iTag == -1)
                            continue;
                        ndNeigh.inDegree--;
                    }
                    continue;
                }
                // remove marked nodes from the edge lists 
                for (int jj = nd.edges.Count - 1; jj >= 0; jj--) {
                    Node ndNeigh = nd.edges[jj];
                    if (ndNeigh.iTag == -1) {
                        nd.edges.RemoveAt(jj);
                    }
                }
            }
            // compute dependency levels (i.e. via topological sorting)
            ComputeLevelNumbers(nodes);

            // sort the generators by computed levels
            Fun.StableSort(delegate(IGeneratorInst gi1, IGeneratorInst gi2) {
                // The stable sort keeps the incoming order among generators with equal levels.
                // gdToNode still holds the removed nodes, but removed generators are gone from
                // gis, so every lookup finds a node.
                Node ndL = gdToNode[gi1.GeneratorGuid];
                Node ndR = gdToNode[gi2.GeneratorGuid];
                if (ndL.iTag < ndR.iTag) {
                    return -1;
                } else if (ndL.iTag == ndR.iTag) {
                    return 0;
                }
                else {
                    return 1;
                }
            }, gis);
        }

        /// <summary>
        /// Colours are reset to 0 first, and the depth-first search starts only from nodes that
        /// have no dependencies.
        /// </summary>
        private static void MarkCycles(IList<Node> nodes) {
            // clear tags
            foreach (Node nd in nodes) {
                nd.iTag = 0;
            }
            // mark cycles
            IEnumerable<Node> roots = Fun.Filter(delegate(Node nd ) { return (nd.inDegree == 0); }, nodes);
            foreach (Node ndRoot in roots) {
                MarkCycles(ndRoot);
            }
        }

        // tags: 0 - not visited, 1 - gray (visited), -1 - black (cycle), 2 - black (finished)
        private static void MarkCycles(Node ndRoot) {
            ndRoot.iTag = 1;
            // for each edge (u,v)
            foreach (Node ndV in ndRoot.edges) {
                if (ndV.iTag == 1) {
                    // (u,v) is a back edge: (u,v) is in a cycle
                    // already visited: mark it as part of a cycle!
                    ndV.iTag = -1;
                }
                else if (ndV.iTag == 0) {
                    MarkCycles(ndV);
                }
            }
            // A node reached again while still gray is retagged -1 and is not turned to 2 here, so
            // it keeps the cycle mark; gray nodes without such a back edge finish as 2.
            if (ndRoot.iTag == 1) {
                ndRoot.iTag = 2;
            }
        }

        private static void ComputeLevelNumbers(IList<Node> nodes) {
            int iLevel = 0;
            // roots are nodes without dependencies
            IList<Node> roots = ListH.Create(Fun.Filter(delegate(Node nd) { return nd.inDegree == 0; }, nodes));
            while (roots.Count != 0) {
                List<Node> ndsNext = new List<Node>();
                foreach (Node nd in roots) {
                    // mark the node with its level number
                    nd.iTag = iLevel;
                    // consider neighbours
                    foreach (Node ndEdge in nd.edges) {
                        // removing (nd, ndEdge) 
                        ndEdge.inDegree--;
                        if (ndEdge.inDegree == 0) {
                            // all dependecies of ndEdge have been considered, it's a root for next round
                            ndsNext.Add(ndEdge);
                        }
                    }
                }
                // The loop stops when a round yields no new roots; the inDegree values are used up
                // along the way.
                roots = ndsNext;
                iLevel++;
            }
        }

        #endregion

        #region Renaming

        /// <summary>
        /// Accepts any name; since CanRename is false and HandleRenamed does nothing, renaming
        /// leaves this object unchanged.
        /// </summary>
        public bool CheckName(string stName) {
            return true;
        }

        public bool CanRename {
            get { return (false); }
        }

        public void HandleRenamed() {
        }
	    #endregion

        #region Gen guid/instance utilities

        public static IGeneratorFactory FindFactory(Guid gdGenerator) {
            return Fun.Find(GuidEquals(gdGenerator), GeneratorFactories);
        }

        static Fun1<IGeneratorFactory, bool> GuidEquals(Guid gdGenerator) {
            return delegate(IGeneratorFactory gf) { return (gf.Guid == gdGenerator); };
        }

        static Fun1<IGeneratorInst, bool> InstGuidEquals(Guid gdGenerator) {
            return delegate(IGeneratorInst gi) { return (gi.GeneratorGuid == gdGenerator); };
        }

        #endregion

        #region Code generation hashes

        /// <summary>
        /// The Generator Hash codes.
        /// </summary>
        public Dictionary<Guid, byte[]> GeneratorHashes {
            // Created on demand, because the constructor leaves the field null.
            get {
                if (m_GenHashes == null) {
                    m_GenHashes = new Dictionary<Guid, byte[]>();
                }
                return m_GenHashes;
            }
        }

        /// <summary>
        /// Setter for generator hashes. Overwrites any previous hash value.
        /// </summary>
        /// <param name="gdInstance">The global identifier instance.</param>
        /// <param name="hashCode">The hash code.</param>
        public void SetGeneratorHash(Guid gdInstance, byte[] hashCode) {
            // A null hash is ignored instead of stored, so any existing entry for that instance
            // stays as it was.
            if (hashCode == null) {
                return;
            }
            this.GeneratorHashes[gdInstance] = hashCode;
        }

        /// <summary>
        /// Getter for a generator code hash.
        /// </summary>
        /// <param name="gdInstance">The global identifier instance.</param>
        /// <returns>The generator hash.</returns>
        public byte[] GetGeneratorHash(Guid gdInstance) {
            byte[] hashCode;
            // An absent instance gives null rather than an exception.
            if (!this.GeneratorHashes.TryGetValue(gdInstance, out hashCode)) {
                return null;
            }
            return hashCode;
        }

        /// <summary>
        /// Removes the generator hash for the instance.
        /// </summary>
        /// <param name="gdInstance">The global identifier instance.</param>
        public bool RemoveGeneratorHash(Guid gdInstance) {
            // Returns whether an entry was present before removal.
            return this.GeneratorHashes.Remove(gdInstance);
        }

        /// <summary>
        /// Clears the generator hash table.
        /// </summary>
        public void ClearGeneratorHash() {
            this.GeneratorHashes.Clear();
        }

        public bool IsGeneratorHashEmpty() {
            return this.GeneratorHashes.Count == 0;
        }

        public static MD5 MD5Hasher {
            get {
                // Created once on first use and shared by all hash helpers of this class.
                if (s_md5Hasher == null) {
                    s_md5Hasher = MD5.Create();
                }
                return s_md5Hasher;
            }
        }

        public static byte[] ListHashCode<T>(IEnumerable<T> list, Fun1<T, byte[]> elemHash) {
            // compute the hashcode of the individual element elemhash(i) of the list and get its byte array. 
            var bytes = Fun.Join(Fun.Cast<IEnumerable<byte>>(Fun.Map(delegate(T s) { return elemHash(s); }, list)));
            return MD5Hasher.ComputeHash(Fun.ToArr(bytes));
        }

        public static byte[] CombinedMD5Hash(params IEnumerable<byte>[] lists) {
            // The arrays are concatenated in argument order before hashing.
            var bytes = Fun.Join(lists);
            return MD5Hasher.ComputeHash(Fun.ToArr(bytes));
        }

        public static byte[] BytesFromInt(params int[] integers) {
            // Chains one MD5 per integer: each step hashes the previous result followed by the
            // integer's four bytes, lowest byte first. Example: for 0x01020304 the bytes 04 03 02
            // 01 are appended to the one-byte seed, giving a 16-byte digest. With no integers, the
            // one-byte seed is returned unchanged.
            byte[] hash = new byte[1];
            // get each elements bytes
            foreach (int i in integers) {
                byte[] byteInt = new byte[] { 
                    (byte)(i & 0x000000FF), 
                    (byte)((i >> 8) & 0x000000FF),
                    (byte)((i >> 16) & 0x000000FF), 
                    (byte)((i >> 24) & 0x000000FF) 
                };
                hash = GeneratorData.CombinedMD5Hash(hash, byteInt);
            }
            return hash;
        }

        public static byte[] GetGenericInstanceDataHashCode(IModuleInstanceObject mio) {
            // Resolves the concrete ModuleInstanceObject by project handle and object Guid to
            // reach its internal data dictionary, and the tree under that dictionary is then
            // hashed.
            ModuleInstanceObject mImpl = OH.Resolve<ModuleInstanceObject>(mio.MetaObject.ProjectHandle, mio.MetaObject.ObjectGuid);
            IModuleDataDict dict = mImpl.GetInternalDataDict();
            return GetDataElemHash(dict);
        }

        public static byte[] GetGenericInstanceDataHashCode(IModuleSlotObject mso) {
            // The slot id hash comes before the connection list hash. Each connection contributes
            // its ownership and, when it has a target, the target instance Guid; a connection
            // without a target contributes the one-byte dum array in place of that Guid.
            byte[] dum = new byte[1];
            return CombinedMD5Hash(
                BytesFromInt(mso.SlotId.GetHashCode()),
                ListHashCode(mso.Modules, delegate(IModuleConnection mc) { return CombinedMD5Hash(
                    BytesFromInt(mc.Ownership.GetHashCode()), 
                    mc.Target == null ? dum : BytesFromInt(mc.Target.InstanceGuid.GetHashCode())); })
                );
        }

        public static byte[] GetGenericInstanceDataHashCode(IModuleReferenceObject mro) {
            var cm = mro;
            // Only the target path feeds this hash.
            return CombinedMD5Hash(
                BytesFromInt(cm.TargetPath.GetHashCode())
            );
        }
        
        public static byte[] GetGenericInstanceDataHashCode(IObject o) {
            byte[] genHash = new byte[1];
            // Types are checked in the order instance, slot, reference; any other object yields
            // the one-byte initial array.
            if (o is IModuleInstanceObject) {
                genHash = GetGenericInstanceDataHashCode(o as IModuleInstanceObject);
            } else if (o is IModuleSlotObject) {
                genHash = GetGenericInstanceDataHashCode(o as IModuleSlotObject);
            } else if (o is IModuleReferenceObject) {
                genHash = GetGenericInstanceDataHashCode(o as IModuleReferenceObject);
            }
            return genHash;
        }

        /// <summary>
        /// Returns the module instance, reference and slot objects of a project
        /// </summary>
        /// <param name="nProj">The project</param>
        /// <returns></returns>
        public static IEnumerable<IObject> GetAllComposerRelevantObjects(int nProj) {
            // Lazy iterator: objects are resolved only while the caller enumerates. Each stub
            // yields at most once, tested as an instance first, then as a reference, then as a
            // slot.
            foreach (IMetaObjectStub mos in OH.EnumAll(nProj)) {
                if (OH.HasObjType<IModuleInstanceObject>(mos)) {
                    yield return OH.Resolve<IModuleInstanceObject>(mos);
                } else if (OH.HasObjType<IModuleReferenceObject>(mos)) {
                    yield return OH.Resolve<IModuleReferenceObject>(mos);
                } else if (OH.HasObjType<IModuleSlotObject>(mos)) {
                    yield return OH.Resolve<IModuleSlotObject>(mos);
                }
            }
        }

        /// <summary>
        /// Gets the hash code of a generator setting object.
        /// </summary>
        /// <param name="gi">The generator interface.</param>
        /// <returns>The hash.</returns>
        public static byte[] GetGenericGeneratorSettingsHash(IGeneratorInst gi) {
            // Only the Enabled flag contributes, so other generator settings leave this hash
            // unchanged.
            int dwHashCodeEnabled = gi.Enabled.GetHashCode();
            return BytesFromInt(dwHashCodeEnabled);
        }

        public static byte[] GetDataElemHash(IModuleDataElem data) {
            byte[] hash = new byte[1];

            // Recursive: dictionaries and lists call back into this method for each child, and the
            // bytes of every kind are hashed once more here. An element of any other kind gives
            // the one-byte initial array.
            if (data is IModuleDataDict) {
                hash = MD5Hasher.ComputeHash(GetDataDictHash((IModuleDataDict)data));
            }
            else if (data is IModuleDataList) {
                hash = MD5Hasher.ComputeHash(GetDataListHash((IModuleDataList)data));
            }
            else if (data is IModuleDataItem) {
                hash = MD5Hasher.ComputeHash(GetDataItemHash((IModuleDataItem)data));
            }

            return hash;
        }

        public static byte[] GetDataItemHash(IModuleDataItem data) {
            return BytesFromInt(data.Value.GetHashCode());
        }

        public static byte[] GetDataDictHash(IModuleDataDict data) {
            byte[] hash = new byte[1];

            foreach (KeyValuePair<string, IModuleDataElem> entry in data.Elems) {
                // Chains in enumeration order: each step hashes the previous digest, the child's
                // hash and the bytes of the key's hash code, so both the keys and their order
                // affect the result. An empty dictionary returns the one-byte seed.
                hash = MD5Hasher.ComputeHash(Fun.ToArr(Fun.Join(
                    hash, GetDataElemHash(entry.Value), BytesFromInt(entry.Key.GetHashCode()))));
            }
            return hash;
        }

        public static byte[] GetDataListHash(IModuleDataList data) {
            byte[] hash = new byte[1];

            foreach (IModuleDataElem elem in data.Elems) {
                // Uses the same chaining as dictionaries but without keys, so the list order
                // matters.
                hash = MD5Hasher.ComputeHash(Fun.ToArr(Fun.Join(hash, GetDataElemHash(elem))));
            }
            return hash;
        }

        #endregion Code generation hashes

        #region Stored devices

        public GenDevStoredDevices StoredDevices {
            get {
                // The field starts with an empty GenDevStoredDevices, so this is non-null unless a
                // caller assigns null.
                return this.m_StoredDevTree;
            }
            set {
                this.m_StoredDevTree = value;
            }
        }
        #endregion
    }
}
