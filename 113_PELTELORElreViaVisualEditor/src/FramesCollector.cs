/*
 * Builds the input-assistant tree of frames for a requesting object. Top-level visualizations of
 * the relevant applications become roots and their frame elements become children. The
 * visualizations each frame can contain are resolved by name and expanded recursively.
 * GetStartVisuItems picks the roots, AddCalledVisualizationItems grows each subtree,
 * HasFrameWithMoreThanOneVisu prunes frames, and CollectItems drops roots left empty. The
 * collector keeps state across these calls: a cache of the visual objects read so far and the
 * stack of visualization keys on the current expansion path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

using PELTELOR.ElreVia.Core.Components;



namespace PELTELOR.ElreVia.VisualEditor {
    /// <summary>
    /// Collects all FrameInputAssistantItems per project. 
    /// </summary>
    public class FramesCollector {
        /// <summary>
        /// The requesting object. Guid.Empty means there is no requester, and the roots then come
        /// from every application in the project.
        /// </summary>
        Guid _gdObj;
        int _iProjHandle;

        IVisualObjectSearchAlgorithms2 _algorithms;
        /// <summary>
        /// The parent of the requesting object. It is passed to every path and name lookup so that
        /// names resolve relative to it, and it stays Guid.Empty when there is no requester.
        /// </summary>
        Guid _gdOptSearchContext = Guid.Empty;
        bool _bLookInLibs = true;

        /// <summary>
        /// Cache of visual objects already read, keyed by project handle and guid. A visualization
        /// reached along several paths is opened only once per collector.
        /// </summary>
        MosVisuDictionary _dict = new MosVisuDictionary();
        /// <summary>
        /// Keys of the visualizations currently being expanded, from the root down to the current
        /// level. It stops recursion into a visualization that contains itself, directly or
        /// indirectly.
        /// </summary>
        List<string> _visuPath = new List<string>();


        public FramesCollector(int iProjHandle, Guid gdRequestingObject) {
            _iProjHandle = iProjHandle;
            _gdObj = gdRequestingObject;
            if (_gdObj != Guid.Empty) {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjHandle, _gdObj);
                _gdOptSearchContext = mos.ParentObjectGuid;
            }
            // The search component is created once per collector and reused for both path building
            // and name resolution.
            _algorithms = (IVisualObjectSearchAlgorithms2)ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);
        }
        
        /// <summary>
        /// returns a FrameInputAssistantItem[]
        /// </summary>
        public FrameInputAssistantItem[] CollectItems() {
            
            StartVisuItem[] items;

            items = GetStartVisuItems();
            FrameInputAssistantItem[] retVal = new FrameInputAssistantItem[items.Length];
            int n = 0;
            // Roots are compacted in place: each root is written at slot n, and n only advances
            // when that root got children, so an empty root is overwritten by the next one. For
            // example, with three start visualizations whose trees end with 2, 0 and 1 frames, n
            // ends at 2 and the result holds the first and the third.
            for (int i = 0; i < items.Length; ++i) {
                IMetaObjectStub mosVis = items[i].Visualization;
                // The root is labelled with the visualization's path as seen from the requester's
                // context, and it has no parent item.
                retVal[n] = new FrameInputAssistantItem(
                                    _algorithms.GetVisualizationPathWithContext(mosVis.ProjectHandle, mosVis.ObjectGuid, _iProjHandle, _gdOptSearchContext)
                                    , null, false);
                AddCalledVisualizationItems(retVal[n], mosVis);
                if (retVal[n].ChildCount > 0) {
                    ++n;
                }
            }            
            // Only the kept prefix is copied. Slot n may still hold a last root that was dropped.
            FrameInputAssistantItem[] ret = new FrameInputAssistantItem[n];
            for (int i = 0; i < n; ++i) {
                ret[i] = retVal[i];
            }
            return ret;
        }

        /// <summary>
        /// decides whether to include or exclude elements from lirbarries
        /// </summary>
        public bool LookInLibraries {
            set { _bLookInLibs = value; }
            get { return _bLookInLibs; }
        }


        #region private methods & types
        private StartVisuItem[] GetStartVisuItems() {
            StartVisuItem[] ret = new StartVisuItem[0];
            // Without a requester, or when the requester sits at the top level, roots come from
            // every application in the project. Otherwise they come only from the application
            // directly above the requester.
            if (_gdObj == Guid.Empty || SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjHandle, _gdObj).ParentObjectGuid == Guid.Empty) {
                ArrayList list = new ArrayList();
                IMetaObjectStub[] apps = CollectorUtils.GetAllProjectApplications(_iProjHandle);
                foreach (IMetaObjectStub mosApp in apps) {
                    IMetaObjectStub[] visus = CollectorUtils.GetAllToplevelVisualizations(mosApp.ProjectHandle, mosApp.ObjectGuid);
                    foreach (IMetaObjectStub visu in visus) {
                        list.Add(new StartVisuItem(mosApp, visu));
                    }
                }
                ret = new StartVisuItem[list.Count];
                list.CopyTo(ret);
            }
            else {
                IMetaObjectStub mosApp = CollectorUtils.GetParentApplicationIf(_iProjHandle, _gdObj);
                // A requester whose parent is not an application gets no roots, so CollectItems
                // returns an empty array.
                if (mosApp == null) {
                    return ret;
                }
                ArrayList list = new ArrayList();
                IMetaObjectStub[] visus = CollectorUtils.GetAllToplevelVisualizations(mosApp.ProjectHandle, mosApp.ObjectGuid);
                foreach (IMetaObjectStub visu in visus) {
                    list.Add(new StartVisuItem(mosApp, visu));
                }
                ret = new StartVisuItem[list.Count];
                list.CopyTo(ret);
            }
            return ret;
        }

        private IEnumerable<IVisualElem> GetFramesFromVisualization(IMetaObjectStub mosVis) {
            // Hashtable returns null for an unknown key, which marks a visualization that has not
            // been read yet.
            IVisualObject visobj = _dict[mosVis];
            if (visobj == null) {
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(mosVis.ProjectHandle, mosVis.ObjectGuid);
                visobj = (IVisualObject)mo.Object;
                _dict[mosVis] = visobj;
            }
            Debug.Assert(visobj != null);
            List<IVisualElem> frames = new List<IVisualElem>();
            // Only elements that report IsFrame are kept. The list is new on each call, while the
            // visual object comes from the cache.
            foreach (IVisualElem el in Utilities.GetElementListFlatIfPossible(visobj)) {
                if (el.IsFrame) {
                    frames.Add(el);
                }
            }
            return frames;
        }

        /// <summary>
        /// Walks the parent and all its descendants depth-first. bResult is only ever set to true
        /// and never reset, so the caller must start it at false. Every child must be a
        /// FrameInputAssistantItem, or the cast throws.
        /// </summary>
        private void HasFrameWithMoreThanOneVisu(FrameInputAssistantItem parent, ref bool bResult) {
            // A frame node with two or more children is a frame that offers a choice of
            // visualizations.
            if (parent.FrameNode && parent.ChildCount > 1) {
                bResult = true;
            }
            foreach (IInputAssistantItem currentItem in parent.GetItems()) {
                FrameInputAssistantItem item = (FrameInputAssistantItem)currentItem;
                HasFrameWithMoreThanOneVisu(item, ref bResult);
            }
        }

        /// <summary>
        /// Builds the tree below parent: frame nodes, under each the visualizations it can show,
        /// and below those their own frames, recursively. A visualization already being expanded on
        /// the current path is not expanded again below itself.
        /// </summary>
        private void AddCalledVisualizationItems(FrameInputAssistantItem parent, IMetaObjectStub mosVis) {            
            List< FrameInputAssistantItem > items = new List< FrameInputAssistantItem >();
            // The current visualization is pushed before its frames are visited and popped at the
            // end, so the path mirrors the recursion stack.
            _visuPath.Add(VisuKey(mosVis));
            foreach (IVisualElem frame in this.GetFramesFromVisualization(mosVis)) {
                FrameInputAssistantItem fraItem = new FrameInputAssistantItem(frame.InstanceName, parent, true);
                string[] visuNames = frame.FrameInformation.ContainedVisualizations;
                Hashtable nameTable = new Hashtable();

                List< FrameInputAssistantItem > childList = new List<FrameInputAssistantItem>();

                // add normal names only 
                foreach (string visuName in visuNames) {
                    Guid g = Guid.Empty;
                    int i = 0;
                    // FindVisualization fills in the project handle and guid of the match. Names
                    // it cannot resolve are skipped and get no child item.
                    if (_algorithms.FindVisualization(visuName, _iProjHandle, _gdOptSearchContext, ref i, ref g)) {
                        IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(i, g);
                        string displayName = mos.Name;

                        // Repeated display names within one frame get a counter suffix. The first
                        // Main stays Main, the second becomes Main_1 and the third Main_2.
                        if (nameTable.ContainsKey(displayName)) {
                            nameTable[displayName] = (int)nameTable[displayName] + 1;
                            displayName = String.Format("{0}_{1}", displayName, (int)nameTable[displayName]);
                        }
                        else {
                            nameTable[displayName] = 0;
                        }
                        FrameInputAssistantItem visuItem = new FrameInputAssistantItem(displayName, fraItem, false);
                        childList.Add(visuItem);
                        // Recursion is skipped only when this same visualization is already on the
                        // current path, so a visualization can still be expanded under several
                        // different frames.
                        if (!_visuPath.Contains(VisuKey(mos))) {
                            AddCalledVisualizationItems(visuItem, mos);
                        }
                    }
                }
                fraItem.SetChildItems(childList);

                // only add to project frames if there is more than one visu - since the advanced fuctionality is not needed
                // if we have just one visualization in this frame
                bool bHasFrameWithMTher = false;
                // A frame is kept when it, or any frame below it, offers more than one
                // visualization. A frame with a single visualization survives only if something
                // deeper qualifies.
                this.HasFrameWithMoreThanOneVisu(fraItem, ref bHasFrameWithMTher);
                if (bHasFrameWithMTher) {
                    items.Add(fraItem);
                }            
            }
            // This replaces the parent's children with the kept frames. A parent with none ends
            // with an empty child list, which CollectItems uses to drop roots.
            parent.SetChildItems(items);
            // List.Remove takes the first match. The path never holds the same key twice, because
            // recursion is skipped for keys already present.
            _visuPath.Remove(VisuKey(mosVis));
        }

        private static string VisuKey(IMetaObjectStub mos) {
            // Project handle 3 and a visualization guid give "3:" followed by the guid text, which
            // keeps the same guid in different projects apart.
            return mos.ProjectHandle.ToString() + ":" + mos.ObjectGuid.ToString();
        }


        /// <summary>
        /// helper class
        /// </summary>
        class StartVisuItem {
            IMetaObjectStub _mosApp;
            IMetaObjectStub _mosVisu;

            /// <summary>
            /// Both stubs are required, and a null argument throws ArgumentNullException.
            /// </summary>
            public StartVisuItem(IMetaObjectStub mosApp, IMetaObjectStub mosVisu) {
                if (mosApp == null) {
                    throw new ArgumentNullException("mosApp");
                }
                if (mosVisu == null) {
                    throw new ArgumentNullException("mosVisu");
                }
                _mosApp = mosApp;
                _mosVisu = mosVisu;
            }

            public IMetaObjectStub Application {
                get { return _mosApp; }
            }

            public IMetaObjectStub Visualization {
                get { return _mosVisu; }
            }
        }

        /// <summary>
        /// a very simple dictionary wrapper
        /// </summary>
        class MosVisuDictionary {
            Hashtable _ht = new Hashtable();

            class MosItem {
                IMetaObjectStub _mos;

                public MosItem(IMetaObjectStub mos) {
                    if (mos == null) {
                        throw new ArgumentNullException("mos");
                    }
                    _mos = mos;
                }

                /// <summary>
                /// Two keys are equal when they name the same object in the same project, even if
                /// the stub instances differ. GetHashCode combines the same two values, so
                /// Hashtable lookups agree with Equals.
                /// </summary>
                public override bool Equals(object obj) {
                    if (!(obj is MosItem)) {
                        return false;
                    }
                    MosItem other = (MosItem)obj;
                    return other._mos.ProjectHandle == _mos.ProjectHandle && other._mos.ObjectGuid == _mos.ObjectGuid;
                }

                public override int GetHashCode() {
                    return _mos.ObjectGuid.GetHashCode() ^ _mos.ProjectHandle.GetHashCode();
                }
            }


            /// <summary>
            /// Each access wraps the stub in a fresh MosItem, and a null stub throws
            /// ArgumentNullException there.
            /// </summary>
            public IVisualObject this[IMetaObjectStub mos] {
                get {
                    return (IVisualObject)_ht[new MosItem(mos)];
                }
                set {
                    _ht[new MosItem(mos)] = value;
                }
            }
        }
        #endregion private methods & types
    }
}
