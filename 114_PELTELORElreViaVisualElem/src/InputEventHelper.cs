/*
 * Builds the property-view rows for a visual element's input events and links them back to the
 * element's configured actions. CreateInstance chooses, once per process, between the nested
 * implementation driven by the installed elements' AvailableInputEvents and an obsolete one; the
 * choice sits in static fields shared by all instances. AddPropertyViewNodes takes the events from
 * the caller and finds each event's configured actions by event name or through the subclass's
 * MethodFromEvent. It adds one node per event with an InputEditorData and, beneath it, one node
 * per configured action, recording every node in the caller's two lookup tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    internal abstract class InputEventHelper
    {
        public static InputEventHelper CreateInstance(GenericVisualElem usingElem)
        {
            // The decision is made on the first call and then kept, so elements installed later do
            // not change which implementation later calls receive.
            if (!_bVersionDecided)
                DecideVersion();
            if (_bUseNewVersion)
                return new InputEventHelperImpl(usingElem);
            else
                return new VisualElem.Obsolete.InputEventHelper(usingElem);
        }

        /// <summary>
        /// Events are added in the order given. htObj2PropertyViewNode is keyed by event name for
        /// event nodes and by the action object for action nodes, and htPropertyViewItem2TypeNodeId
        /// maps each item to its node; a repeated name overwrites the earlier entry.
        /// </summary>
        public void AddPropertyViewNodes(IPropertyViewNode nodeRoot, IEnumerable<InputEventInfo> events, Hashtable htObj2PropertyViewNode, Hashtable htPropertyViewItem2TypeNodeId)
        {
            if (htObj2PropertyViewNode == null)
                throw new ArgumentNullException("htObj2PropertyViewNode");
            if (nodeRoot == null)
                throw new ArgumentNullException("nodeRoot");
            if (events == null)
                throw new ArgumentNullException("events");
            // Counts only events that have at least one action and is passed to each action's
            // InputActionData. Example: events A with no action, B with two and C with one give
            // B's actions index 0 with action indices 0 and 1, and C's action index 1 with action
            // index 0.
            int nIndex = 0;
            foreach (InputEventInfo info in events)
            {
                IPropertyViewNodeItemFactory pvnItemFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
                IPropertyViewNode propertyViewNode = pvnItemFactory.CreatePropertyViewNode();
                Debug.Assert(propertyViewNode != null);
                if (propertyViewNode is IPropertyViewNode3)
                    (propertyViewNode as IPropertyViewNode3).SetId(info.Name);

                IPropertyViewItem propertyViewItem = pvnItemFactory.CreatePropertyViewItem();
                propertyViewItem.Name = info.Name;
                propertyViewItem.Access = PropertyViewAccess.ReadWrite;
                // Events without categories fall into "Input|Standard".
                if (info.Categories != null)
                    propertyViewItem.Category = info.Categories;
                else
                    propertyViewItem.Category = "Input|Standard";
                propertyViewItem.Description = info.Description != null ? info.Description : string.Empty;

                propertyViewItem.EditorGuid = TreeTableViewInputConfigurationWrapper.Guid;
                propertyViewItem.EditorFactory = new GenericEditorFactory();

                InputEditorData userData = new InputEditorData();
                userData.elem = _elem;
                userData.configurationEvent = info.Name;
                userData.selectedActions = GetActionsByEvent(info.Name);

                propertyViewItem.DataObject = userData;
                propertyViewItem.Tag = PropertyViewItemTag.InputData;
                // An event that already has actions is moved to the configured-inputs category,
                // overriding the category set above.
                if (userData.selectedActions.Length > 0)
                    propertyViewItem.Category = CategoryUtils.ConfiguredInputActionsCategory;

                propertyViewNode.Item = propertyViewItem;

                // Nodes offering the SetId extension also receive the name wrapped in an XML
                // document of the form Input/Value.
                if (propertyViewNode is IGenericInterfaceExtensionProvider && (propertyViewNode as IGenericInterfaceExtensionProvider).IsFunctionAvailable("SetId"))
                {
                    XmlDocument namespaceHandlingDoc = new XmlDocument();
                    namespaceHandlingDoc.AppendChild(namespaceHandlingDoc.CreateElement("Input"));
                    namespaceHandlingDoc.DocumentElement.AppendChild(namespaceHandlingDoc.CreateElement("Value"));
                    namespaceHandlingDoc.DocumentElement["Value"].InnerText = propertyViewItem.Name;
                    (propertyViewNode as IGenericInterfaceExtensionProvider).CallFunction("SetId", namespaceHandlingDoc);
                }

                nodeRoot.AppendChild(propertyViewNode);
                // Links are set in both directions: the parent's child list and the child's
                // parent.
                propertyViewNode.ParentNode = nodeRoot;

                htObj2PropertyViewNode[info.Name] = propertyViewNode;

                htPropertyViewItem2TypeNodeId[propertyViewNode.Item] = propertyViewNode;

                int nActionNodeIndex = 0;
                bool bActionNodeAdded = false;
                foreach (IInputAction action in userData.selectedActions)
                {
                    // Each action node gets the element, its project handle and the two indices
                    // described above.
                    InputActionData data = new InputActionData(action, _elem, _elem.ProjectHandleFromEditorContext, nIndex, nActionNodeIndex);
                    AddPropertyViewNode(propertyViewNode, action, htObj2PropertyViewNode, htPropertyViewItem2TypeNodeId, data);
                    ++nActionNodeIndex;
                    bActionNodeAdded = true;
                }

                if (bActionNodeAdded)
                    ++nIndex;
            }
        }

        public abstract string MethodFromEvent(string stEvent);

        public abstract IEnumerable<InputEventInfo> AvailableEvents
        {
            get;
        }
        
        protected InputEventHelper(GenericVisualElem elem)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");
            _elem = elem;
        }

        /// <summary>
        /// Picks the new implementation as soon as one installed element implementing
        /// IVisualElementIdentification2 reports non-null AvailableInputEvents, otherwise the
        /// obsolete one. The decided flag is set first, so the decision counts as made even if
        /// reading the repository throws.
        /// </summary>
        private static void DecideVersion()
        {
            _bUseNewVersion = false;
            _bVersionDecided = true;
            IVisualElementIdentification[] a = APEnvironment.VisualElementRepository.AllInstalledElements;
            foreach (IVisualElementIdentification id in a)
            {
                if (id is IVisualElementIdentification2)
                {
                    IVisualElementIdentification2 id2 = (IVisualElementIdentification2)id;
                    if (id2.AvailableInputEvents != null)
                    {
                        _bUseNewVersion = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one child node for an action, named and described by the action editor's helpers
        /// and using its own editor and renderer. It takes its category from the parent event node
        /// so it lists under the same heading, and the SetId extension here receives the
        /// description rather than the name.
        /// </summary>
        private void AddPropertyViewNode(IPropertyViewNode nodeRoot, IInputAction action, Hashtable htObj2PropertyViewNode, Hashtable htPropertyViewItem2TypeNodeId, InputActionData data)
        {
            if (htObj2PropertyViewNode == null)
                throw new ArgumentNullException("htObj2PropertyViewNode");
            if (nodeRoot == null)
                throw new ArgumentNullException("nodeRoot");
            if (action == null)
                throw new ArgumentNullException("action");
            if (data == null)
                throw new ArgumentNullException("data");

            IPropertyViewNodeItemFactory pvnItemFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
            IPropertyViewNode propertyViewNode = pvnItemFactory.CreatePropertyViewNode();
            Debug.Assert(propertyViewNode != null);
            if (propertyViewNode is IPropertyViewNode3)
                (propertyViewNode as IPropertyViewNode3).SetId(GenericInputActionTreeTableViewEditor.GetActionName(action));
            IPropertyViewItem propertyViewItem = pvnItemFactory.CreatePropertyViewItem();
            propertyViewItem.Name = GenericInputActionTreeTableViewEditor.GetActionName(action);
            propertyViewItem.Description = GenericInputActionTreeTableViewEditor.GetActionDescription(action);
            propertyViewItem.Access = PropertyViewAccess.ReadWrite;
            propertyViewItem.Category = nodeRoot.Item.Category;
            propertyViewItem.EditorGuid = GenericInputActionTreeTableViewEditor.Guid;
            propertyViewItem.EditorFactory = new GenericInputActionEditorFactory();
            propertyViewItem.RendererGuid = GenericInputActionTreeTableViewRenderer.Guid;
            propertyViewItem.RendererFactory = new GenericInputActionRendererFactory();

            propertyViewItem.DataObject = data;
            propertyViewItem.Tag = PropertyViewItemTag.InputActionData;

            propertyViewNode.Item = propertyViewItem;

            if (propertyViewNode is IGenericInterfaceExtensionProvider && (propertyViewNode as IGenericInterfaceExtensionProvider).IsFunctionAvailable("SetId"))
            {
                XmlDocument namespaceHandlingDoc = new XmlDocument();
                namespaceHandlingDoc.AppendChild(namespaceHandlingDoc.CreateElement("Input"));
                namespaceHandlingDoc.DocumentElement.AppendChild(namespaceHandlingDoc.CreateElement("Value"));
                namespaceHandlingDoc.DocumentElement["Value"].InnerText = propertyViewItem.Description;
                (propertyViewNode as IGenericInterfaceExtensionProvider).CallFunction("SetId", namespaceHandlingDoc);
            }

            nodeRoot.AppendChild(propertyViewNode);
            propertyViewNode.ParentNode = nodeRoot;

            htObj2PropertyViewNode[action] = propertyViewNode;

            htPropertyViewItem2TypeNodeId[propertyViewNode.Item] = propertyViewNode;
        }
        
        /// <summary>
        /// Walks the element's configured events and returns the actions of the first one whose
        /// event name equals stEvent or whose method name equals the method mapped from stEvent,
        /// both ignoring case. Returns an empty array when nothing matches, so callers can read
        /// Length without a null check.
        /// </summary>
        private IInputAction[] GetActionsByEvent(string stEvent)
        {
            IInputEvent[] events = _elem.InputConfiguration.InputEvents;
            foreach (IInputEvent evt in events)
            {
                if (String.Compare(stEvent, evt.EventName, StringComparison.OrdinalIgnoreCase) == 0)
                    return evt.Actions;
                string stMethod = MethodFromEvent(stEvent);
                if (String.Compare(evt.MethodName, stMethod, StringComparison.OrdinalIgnoreCase) == 0)
                    return evt.Actions;
            }
            return new IInputAction[0];
        }

        /// <summary>
        /// Reads the available events of the installed element with the same type name; no
        /// installed element or no event list leaves the set empty. Event names must be unique
        /// ignoring case, since Add throws ArgumentException on a duplicate.
        /// </summary>
        private class InputEventHelperImpl : InputEventHelper
        {
            internal InputEventHelperImpl(GenericVisualElem elem)
                : base(elem)
            {
                IVisualElementIdentification2 id = (IVisualElementIdentification2)APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
                if (id != null)
                {
                    IAvailableInputEvent[] events = id.AvailableInputEvents;
                    if (events != null)
                    {
                        foreach (IAvailableInputEvent evt in events)
                            _events.Add(evt.EventName, evt);
                    }
                }
            }

            /// <summary>
            /// Builds a new list on each read, with category and description left null for events
            /// that lack the newer interfaces, sorted by name with culture-sensitive comparison.
            /// </summary>
            public override IEnumerable<InputEventInfo> AvailableEvents
            {
                get
                {
                    List<InputEventInfo> retList = new List<InputEventInfo>();
                    foreach (IAvailableInputEvent evt in _events.Values)
                    {
                        IAvailableInputEvent2 evt2 = evt as IAvailableInputEvent2;
                        string stCategory = evt2 != null ? evt2.LocalizedCategory : null;
                        IAvailableInputEvent3 evt3 = evt as IAvailableInputEvent3;
                        string stDescription = evt3 != null ? evt3.LocalizedDescription : null;
                        retList.Add(new InputEventInfo(evt.EventName, stCategory, stDescription));
                    }
                    retList.Sort(delegate(InputEventInfo left, InputEventInfo right) { return left.Name.CompareTo(right.Name); });
                    return retList;
                }
            }

            /// <summary>
            /// Case-insensitive lookup; null for an event the element does not offer.
            /// </summary>
            public override string MethodFromEvent(string stEvent)
            {
                IAvailableInputEvent evt;
                if (_events.TryGetValue(stEvent, out evt))
                    return evt.MethodName;
                return null;
            }

            private Dictionary<string, IAvailableInputEvent> _events = new Dictionary<string, IAvailableInputEvent>(StringComparer.OrdinalIgnoreCase);
        }

        #region fields

        /// <summary>
        /// Shared by every helper in the process; DecideVersion sets both.
        /// </summary>
        private static bool _bVersionDecided = false;
        private static bool _bUseNewVersion = false;

        private GenericVisualElem _elem;

        #endregion
    }
}
