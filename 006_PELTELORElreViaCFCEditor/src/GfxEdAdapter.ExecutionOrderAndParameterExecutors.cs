/*
 * Nested command executors for a CFC editor: they reorder execution by data flow or topology, set
 * one item's execution order, open a parameter view, and gate working-sheet editing. Each executor
 * answers through Can whether its command applies, and in Do sends every change as an
 * IUndoableAction to the callback it is given. Data-flow ordering clones the implementation object
 * as a read-only snapshot, then rebuilds the item list. It inserts every non-page item
 * topologically, maps input pins to their source pins, takes pages out, splits the rest into
 * connected networks, orders each network, and re-adds the networks followed by the pages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        /// <summary>
        /// Reorders every item of the implementation object by data flow; Can passes false to the
        /// base Can, whereas the topology executor passes true.
        /// </summary>
        private class OrderByDataFlowExecutorImpl : AbstractOrderExecutorImpl
        {
            internal OrderByDataFlowExecutorImpl(GfxEdAdapter adapter) : base(adapter) { }

            public override bool Can()
            {
                return this.Can(false);
            }

            /// <summary>
            /// Item-changed events are ignored from the first step to the last, so the many remove
            /// and add actions below do not trigger per-item handling.
            /// </summary>
            public override void Do(Action<IUndoableAction> action)
            {
                this._adapter.IgnoreItemChangedEvents = true;
                // The clone is taken before any action runs, so it keeps every item, connection
                // and execution order as they were; OrderNetwork later reads execution orders and
                // pin lookups from this snapshot.
                ICFCImplementationObject implObjBackup = (ICFCImplementationObject)((ICloneable)this._adapter.Host.ImplementationObject).Clone();
                implObjBackup.OwnerObject = this._adapter.Host.ImplementationObject.OwnerObject;

                // Starts the data-flow pass from a list already in topological insertion order;
                // networks later keep this relative order for their members.
                this.TopologicalSortOfAllElements(action);

                // Keyed by destination (input) pin id, valued by source (output) pin id: a
                // connection from output pin 10 to input pin 20 yields 20 -> 10. Connections
                // missing either pin are skipped, and a later connection to the same input pin
                // overwrites the earlier entry.
                var inputPinIdsToOutputPinIds = new LDictionary<long, long>();
                foreach (ICFCItem item in this._adapter.Host.ImplementationObject.Items)
                {
                    ICFCConnection connection = item as ICFCConnection;
                    if (connection != null)
                    {
                        ICFCPin sourcePin = connection.SourcePin;
                        ICFCPin destinationPin = connection.DestinationPin;
                        if (sourcePin != null && destinationPin != null)
                            inputPinIdsToOutputPinIds[destinationPin.Id] = sourcePin.Id;
                    }
                }

                // Walks backwards so each recorded index is the page's position in the list before
                // any page was removed; Insert(0) keeps listOfPages in ascending index order, e.g.
                // pages at 5 and 0 are met as 5 then 0 and stored as [0, 5].
                LList<PagePlusIndex> listOfPages = new LList<PagePlusIndex>();
                for (int i = this._adapter.Host.ImplementationObject.Items.Count - 1; i >= 0; i--)
                {
                    ICFCPage page = this._adapter.Host.ImplementationObject.Items[i] as ICFCPage;
                    if (page != null)
                    {
                        listOfPages.Insert(0, new PagePlusIndex(page, i));
                        action(new RemoveAction(this._adapter.Host, new long[] { page.Id }, false, false));
                    }
                }

                // -1 marks an item as not yet assigned to any network; only non-page items get an
                // entry.
                var itemIdToNetworkNumber = new LDictionary<long, int>();
                foreach (ICFCItem item in this._adapter.Host.ImplementationObject.Items)
                    if (!(item is ICFCPage))
                        itemIdToNetworkNumber[item.Id] = -1;

                // Each still-unassigned item seeds a new network that MakeNetwork floods through
                // the connections, so nNetworkCount ends as the number of connected groups. An
                // item that is not an ICFCElement never gets reached from another item, so it
                // forms a network of its own.
                int nNetworkCount = 0;
                foreach (ICFCItem item in this._adapter.Host.ImplementationObject.Items)
                    if (!(item is ICFCPage) && itemIdToNetworkNumber[item.Id] < 0)
                    {
                        OrderByDataFlowExecutorImpl.MakeNetwork(item, nNetworkCount, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, this._adapter.Host.ImplementationObject);
                        nNetworkCount++;
                    }

                // For each network the whole live list is scanned and matching items are moved out
                // in list order, so every network list keeps the topological order produced above.
                LList<ICFCItem>[] networks = new LList<ICFCItem>[nNetworkCount];
                for (int network = 0; network < nNetworkCount; network++)
                {
                    networks[network] = new LList<ICFCItem>();
                    for (int i = 0; i < this._adapter.Host.ImplementationObject.Items.Count; i++)
                    {
                        ICFCItem item = this._adapter.Host.ImplementationObject.Items[i];
                        if (!(item is ICFCPage) && itemIdToNetworkNumber[item.Id] == network)
                        {
                            action(new RemoveAction(this._adapter.Host, new long[] { item.Id }, false, true));
                            networks[network].Add(item);
                            i--; // to make the loop run again for the same index as the index after removal is one less
                        }
                    }
                }

                // Each network list is reordered in place; lookups use the snapshot because by now
                // every non-page item has been removed from the live object.
                for (int i = 0; i < nNetworkCount; i++)
                    OrderByDataFlowExecutorImpl.OrderNetwork(networks[i], inputPinIdsToOutputPinIds, this._adapter.Host.ImplementationObject, implObjBackup);

                // Networks are added back in network-number order with index -1; routing paths are
                // handed over only when a routing implementation object exists, otherwise null.
                for (int i = 0; i < nNetworkCount; i++)
                    foreach (ICFCItem item in networks[i])
                        action(new AddAction(this._adapter.Host, item, -1, false, false, this._adapter.Host.RoutingImplementationObject != null ? this._adapter.Host.RoutingImplementationObject.RoutingPaths : null));

                // Pages go back last, each with the index recorded before removal.
                foreach (PagePlusIndex p in listOfPages)
                    action(new AddAction(this._adapter.Host, p.Page, p.Index, false, false, this._adapter.Host.RoutingImplementationObject != null ? this._adapter.Host.RoutingImplementationObject.RoutingPaths : null));

                // The snapshot is emptied and released once ordering is done.
                implObjBackup.Items.Clear();
                implObjBackup = null;

                this._adapter.IgnoreItemChangedEvents = false;
            }

            /// <summary>
            /// Removes every non-page item from back to front, so the indices still to be visited
            /// stay valid, then reinserts each one with TopologicalInsertAction. Reinsertion
            /// follows removedElements, which is the reverse of the original list order.
            /// </summary>
            private void TopologicalSortOfAllElements(Action<IUndoableAction> action)
            {
                LList<ICFCItem> removedElements = new LList<ICFCItem>();
                for (int i = this._adapter.Host.ImplementationObject.Items.Count - 1; i >= 0; i--)
                {
                    ICFCItem item = this._adapter.Host.ImplementationObject.Items[i];
                    if (!(item is ICFCPage))
                    {
                        action(new RemoveAction(this._adapter.Host, new long[] { item.Id }, false, true));
                        // OwningList is pointed back at the live Items collection after removal,
                        // before the item is passed to TopologicalInsertAction.
                        item.OwningList = this._adapter.Host.ImplementationObject.Items;
                        removedElements.Add(item);
                    }
                }
                foreach (ICFCItem item in removedElements)
                    action(new TopologicalInsertAction(this._adapter.Host, item, false, true));
            }

            /// <summary>
            /// Depth-first flood fill that stamps nNetworkNumber on the item, then recurses into
            /// every unassigned element upstream of its inputs and downstream of its outputs. The
            /// item is marked before recursing, so loops end. Example: with A -&gt; B -&gt; C,
            /// starting at A marks A, reaches B through A's output, B sees A already marked and
            /// goes on to C, and all three share one number. Non-element items are only stamped.
            /// </summary>
            private static void MakeNetwork(ICFCItem item, int nNetworkNumber, LDictionary<long, int> itemIdToNetworkNumber, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(item != null);
                Debug.Assert(itemIdToNetworkNumber != null);
                itemIdToNetworkNumber[item.Id] = nNetworkNumber;
                if (item is ICFCElement)
                {
                    ICFCElement element = (ICFCElement)item;
                    for (int i = 0; i < element.Inputs.Count; i++)
                    {
                        ICFCElement elementConnectedAtInput = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                        if (elementConnectedAtInput != null
                            && itemIdToNetworkNumber[elementConnectedAtInput.Id] < 0)
                            OrderByDataFlowExecutorImpl.MakeNetwork(elementConnectedAtInput, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                    }
                    for (int i = 0; i < element.Outputs.Count; i++)
                    {
                        foreach (ICFCElement e in GetElementsConnectedAtOutput(element, i, inputPinIdsToOutputPinIds, implObj))
                            if (itemIdToNetworkNumber[e.Id] < 0)
                                OrderByDataFlowExecutorImpl.MakeNetwork(e, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                    }
                }
            }

            /// <summary>
            /// Rebuilds itemList in place in phases: feedback inputs are found first; items with a
            /// negative execution order in the snapshot go first; then elements with no connected
            /// input; then a loop that places one ready element per pass; finally whatever is left,
            /// in its current order.
            /// </summary>
            private static void OrderNetwork(LList<ICFCItem> itemList, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObjWork, ICFCImplementationObject implObjBackup)
            {
                Debug.Assert(itemList != null);
                Debug.Assert(implObjWork != null);
                Debug.Assert(implObjBackup != null);
                // Per element id, one flag per input that is true where that input is fed back
                // through a loop leading to the element itself.
                LDictionary<long, bool[]> itemIdsToFeedbacks = new LDictionary<long, bool[]>();
                LList<ICFCItem> listOrderedElements = new LList<ICFCItem>();

                foreach (ICFCItem item in itemList)
                {
                    OrderByDataFlowExecutorImpl.FindFeedbacks(item, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObjBackup);
                }

                // Selector elements are skipped here by type guid; every other item whose snapshot
                // execution order is negative moves to the front, keeping its list order, and i--
                // revisits the index that the next item has shifted into.
                for (int i = 0; i < itemList.Count; i++)
                {
                    ICFCItem item = itemList[i];
                    if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSelectorElementTypeGuid) continue;
                    var order = implObjBackup.GetExecutionOrder(item);
                    if (order < 0)
                    {
                        itemList.RemoveAt(i);
                        listOrderedElements.Add(item);
                        i--;
                    }
                }

                // Elements with no input driven by another element are sources and are placed
                // next; non-element items stay in itemList and are only placed by the final
                // append.
                for (int i = 0; i < itemList.Count; i++)
                {
                    ICFCElement element = itemList[i] as ICFCElement;
                    if (element != null)
                    {
                        bool bIsConnectedAtSomeInput = false;
                        for (int j = 0; j < element.Inputs.Count; j++)
                        {
                            if (GetElementConnectedAtInput(element, j, inputPinIdsToOutputPinIds, implObjBackup) != null)
                            {
                                bIsConnectedAtSomeInput = true;
                                break;
                            }
                        }
                        if (!bIsConnectedAtSomeInput)
                        {
                            itemList.RemoveAt(i);
                            listOrderedElements.Add(element);
                            i--;
                        }
                    }
                }

                // The flag means a whole pass placed nothing; the loop runs until itemList is
                // empty or such a pass occurs, and each successful pass places exactly one element
                // because of the break.
                bool bInsertWithoutInputPinAtSource = false;
                while (itemList.Count > 0 && !bInsertWithoutInputPinAtSource)
                {
                    bInsertWithoutInputPinAtSource = true;
                    // First preference: an element with no connected output whose every driving
                    // element is already placed; a driver that cannot be found counts as placed.
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        ICFCElement element = itemList[i] as ICFCElement;
                        if (element != null)
                        {
                            bool bIsConnectedAtSomeOutput = false;
                            for (int j = 0; j < element.Outputs.Count; j++)
                            {
                                if (OrderByDataFlowExecutorImpl.IsElementConnectedAtOutput(element, j, inputPinIdsToOutputPinIds, implObjBackup))
                                {
                                    bIsConnectedAtSomeOutput = true;
                                    break;
                                }
                            }
                            if (!bIsConnectedAtSomeOutput)
                            {
                                bool bAllInputsPinsAtElementAreCalculated = true;
                                for (int j = 0; j < element.Inputs.Count; j++)
                                {
                                    ICFCElement elementConnectedAtInput = OrderByDataFlowExecutorImpl.GetElementConnectedAtInput(element, j, inputPinIdsToOutputPinIds, implObjBackup);
                                    // IndexOf is a linear search over the ordered list, so this
                                    // check is linear in the number of placed items for each input
                                    // tested.
                                    if (elementConnectedAtInput != null && listOrderedElements.IndexOf(elementConnectedAtInput) < 0)
                                    {
                                        bAllInputsPinsAtElementAreCalculated = false;
                                        break;
                                    }
                                }
                                if (bAllInputsPinsAtElementAreCalculated)
                                {
                                    bInsertWithoutInputPinAtSource = false;
                                    itemList.RemoveAt(i);
                                    listOrderedElements.Add(element);
                                    i--;
                                    break;
                                }
                            }
                        }
                    }

                    // Fallback when nothing qualified: an element that does drive others may be
                    // placed once its non-feedback inputs are all satisfied. For a loop A -> B ->
                    // A, the input of A driven by B is flagged as feedback, so A can be placed
                    // once its other inputs are placed, which breaks the cycle.
                    if (bInsertWithoutInputPinAtSource)
                    {
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            ICFCElement element = itemList[i] as ICFCElement;
                            if (element != null)
                            {
                                bool bIsConnectedAtSomeOutput = false;
                                for (int j = 0; j < element.Outputs.Count; j++)
                                {
                                    if (OrderByDataFlowExecutorImpl.IsElementConnectedAtOutput(element, j, inputPinIdsToOutputPinIds, implObjBackup))
                                    {
                                        bIsConnectedAtSomeOutput = true;
                                        break;
                                    }
                                }
                                if (bIsConnectedAtSomeOutput)
                                {
                                    bool bAllConnectedInputsPinsAtElementAreCalculated = true;
                                    for (int j = 0; j < element.Inputs.Count; j++)
                                    {
                                        // FindFeedbacks stored an array for every element in this
                                        // network, so for an element the lookup returns that
                                        // array, sized to its input count.
                                        bool[] feedbacks = itemIdsToFeedbacks[element.Id];
                                        if (feedbacks == null || !feedbacks[j])
                                        {
                                            ICFCElement elementConnectedAtInput = OrderByDataFlowExecutorImpl.GetElementConnectedAtInput(element, j, inputPinIdsToOutputPinIds, implObjBackup);
                                            if (elementConnectedAtInput != null && listOrderedElements.IndexOf(elementConnectedAtInput) < 0)
                                            {
                                                bAllConnectedInputsPinsAtElementAreCalculated = false;
                                            }
                                        }
                                    }
                                    if (bAllConnectedInputsPinsAtElementAreCalculated)
                                    {
                                        bInsertWithoutInputPinAtSource = false;
                                        itemList.RemoveAt(i);
                                        listOrderedElements.Add(element);
                                        i--;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Whatever could not be placed, such as non-element items or elements still
                // waiting on unplaced drivers, is appended in its remaining order.
                while (itemList.Count > 0)
                {
                    ICFCItem item = itemList[0];
                    itemList.RemoveAt(0);
                    listOrderedElements.Add(item);
                }

                // itemList is refilled rather than replaced, so the caller's networks[i] reference
                // sees the new order.
                Debug.Assert(itemList.Count == 0);
                foreach (ICFCItem item in listOrderedElements)
                    itemList.Add(item);
            }

            /// <summary>
            /// Returns the element whose output pin drives input nInput, or null when the input is
            /// not a pin, has no entry in the map, or the source pin cannot be found or has no
            /// owning list. When the source pin belongs to a sink connection mark, the source
            /// connection mark with the same name (the mark's first text) is found, and the search
            /// continues from that mark's first input, so the result is the element really driving
            /// the value.
            /// </summary>
            private static ICFCElement GetElementConnectedAtInput(ICFCElement element, int nInput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(nInput >= 0);
                Debug.Assert(nInput < element.Inputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                ICFCPin inputPin = element.Inputs[nInput] as ICFCPin;
                if (inputPin == null)
                    return null;

                long lOutputId;
                if (!inputPinIdsToOutputPinIds.TryGetValue(inputPin.Id, out lOutputId))
                    return null;
                ICFCPin outputPin = implObj.Find(lOutputId) as ICFCPin;
                if (outputPin == null || outputPin.OwningList == null)
                    return null;
                if (TypeGuidAttribute.FromObject(outputPin.OwningList.Owner).Guid == Common.GUID_CFCSINKCONNECTIONMARK)
                {
                    string sConnectionMarkName = ((outputPin.OwningList.Owner as ICFCElement).Texts[0] as ICFCText).Text;
                    bool foundNothing;
                    ICFCElement ele = Common.GetSourceConnectionMark(implObj, sConnectionMarkName, null, out foundNothing);
                    if (ele == null)
                        return null;
                    return GetElementConnectedAtInput(ele, 0, inputPinIdsToOutputPinIds, implObj); //recursive call
                }
                return outputPin.OwningList.Owner as ICFCElement;
            }

            /// <summary>
            /// Collects every element whose input pin maps to this output pin by scanning the whole
            /// map. Input pins not owned by an element are ignored, connection marks are not
            /// followed, and the same element appears twice if two of its inputs share this source.
            /// </summary>
            private static IEnumerable<ICFCElement> GetElementsConnectedAtOutput(ICFCElement element, int nOutput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(nOutput >= 0);
                Debug.Assert(nOutput < element.Outputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                LList<ICFCElement> list = new LList<ICFCElement>();
                ICFCPin outputPin = element.Outputs[nOutput] as ICFCPin;
                if (outputPin != null)
                {
                    foreach (KeyValuePair<long, long> pair in inputPinIdsToOutputPinIds)
                    {
                        long lInputId = pair.Key;
                        long lOutputId = pair.Value;
                        if (lOutputId == outputPin.Id)
                        {
                            ICFCPin inputPin = implObj.Find(lInputId) as ICFCPin;
                            if (inputPin != null && inputPin.OwningList != null && inputPin.OwningList.Owner is ICFCElement)
                                list.Add((ICFCElement)inputPin.OwningList.Owner);
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Same scan as GetElementsConnectedAtOutput, but it stops at the first element found
            /// and returns only whether one exists.
            /// </summary>
            private static bool IsElementConnectedAtOutput(ICFCElement element, int output, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(output >= 0);
                Debug.Assert(output < element.Outputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                ICFCPin p = element.Outputs[output] as ICFCPin;
                if (p != null)
                {
                    foreach (KeyValuePair<long, long> pair in inputPinIdsToOutputPinIds)
                    {
                        if (pair.Value == p.Id)
                        {
                            ICFCPin i = implObj.Find(pair.Key) as ICFCPin;
                            if (i != null && i.OwningList != null && i.OwningList.Owner is ICFCElement)
                                return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// For each input of an element, checks whether walking upstream from its driver leads
            /// back to the element itself, and sets that input's flag when it does. The array is
            /// stored before the search, so HasFeedback already sees this element's partly filled
            /// flags; non-element items get no entry.
            /// </summary>
            private static void FindFeedbacks(ICFCItem item, LDictionary<long, bool[]> itemIdsToFeedbacks, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(item != null);
                Debug.Assert(itemIdsToFeedbacks != null);
                ICFCElement element = item as ICFCElement;
                if (element != null)
                {
                    bool[] memory = new bool[element.Inputs.Count]; //create a field of void booleans (eg. (false)) with size of the Inputs.Count
                    itemIdsToFeedbacks[element.Id] = memory;
                    for (int i = 0; i < element.Inputs.Count; i++)
                    {
                        // A fresh visited set per input keeps the search from one input from
                        // blocking the search from another.
                        LHashSet<long> itemIdsAlreadyInUse = new LHashSet<long>();
                        ICFCElement elementConnectedAtInput = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                        if (elementConnectedAtInput != null && HasFeedback(elementConnectedAtInput, element, itemIdsAlreadyInUse, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObj))
                        {
                            memory[i] = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Depth-first upstream search from elementThis for elementThat; the visited check
            /// comes first so every element is entered at most once per search. Example: with
            /// A.input0 &lt;- B and B.input0 &lt;- A, FindFeedbacks(A) calls HasFeedback(B, A),
            /// which follows B's input to A and then HasFeedback(A, A) returns true, flagging A's
            /// input 0.
            /// </summary>
            private static bool HasFeedback(ICFCElement elementThis, ICFCElement elementThat, LHashSet<long> itemIdsAlreadyInUse, LDictionary<long, bool[]> itemIdsToFeedbacks, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(elementThis != null);
                Debug.Assert(elementThat != null);
                Debug.Assert(itemIdsAlreadyInUse != null);
                Debug.Assert(itemIdsToFeedbacks != null);

                if (itemIdsAlreadyInUse.Contains(elementThis.Id))
                    return false;
                itemIdsAlreadyInUse.Add(elementThis.Id);

                if (elementThis.Id == elementThat.Id)
                    return true;

                for (int i = 0; i < elementThis.Inputs.Count; i++)
                {
                    bool[] memory;
                    itemIdsToFeedbacks.TryGetValue(elementThis.Id, out memory);

                    // if we remember a Feedback: trust the last result!
                    if (memory == null || !memory[i])
                    {
                        ICFCElement elementConnectedAtInput = OrderByDataFlowExecutorImpl.GetElementConnectedAtInput(elementThis, i, inputPinIdsToOutputPinIds, implObj);
                        if (elementConnectedAtInput != null && OrderByDataFlowExecutorImpl.HasFeedback(elementConnectedAtInput, elementThat, itemIdsAlreadyInUse, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObj))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Records a removed page together with its position in the item list before removal,
            /// so it can be re-added there.
            /// </summary>
            private class PagePlusIndex
            {
                internal ICFCPage Page { get; private set; }
                internal int Index { get; private set; }

                internal PagePlusIndex(ICFCPage page, int index)
                {
                    Page = page;
                    Index = index;
                }
            }
        }

        /// <summary>
        /// Reorders only the selected items: each item with a selected graphic cell is removed,
        /// from back to front, then reinserted with TopologicalInsertAction in reverse list order;
        /// items without a cell are skipped. Its last insert flag is false, where the data-flow
        /// pass passes true.
        /// </summary>
        private class OrderByTopologyExecutorImpl : AbstractOrderExecutorImpl
        {
            internal OrderByTopologyExecutorImpl(GfxEdAdapter adapter) : base(adapter) { }

            public override bool Can()
            {
                return this.Can(true);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                this._adapter.IgnoreItemChangedEvents = true;
                LList<ICFCItem> removedElements = new LList<ICFCItem>();
                for (int i = this._adapter.Host.ImplementationObject.Items.Count - 1; i >= 0; i--)
                {
                    ICFCItem item = this._adapter.Host.ImplementationObject.Items[i];
                    GfxCell g = this._adapter.GetCellForItem(item.Id);
                    if (g != null && g.Selected)
                    {
                        action(new RemoveAction(this._adapter.Host, new long[] { item.Id }, false, true));
                        removedElements.Add(item);
                    }
                }
                foreach (ICFCItem item in removedElements)
                    action(new TopologicalInsertAction(this._adapter.Host, item, false, false));
                this._adapter.IgnoreItemChangedEvents = false;
            }
        }

        /// <summary>
        /// Sets the execution order of the single selected item to the integer passed as data. Can
        /// requires exactly one selected item whose current execution order is non-negative; Is
        /// always reports false and the command is offline only.
        /// </summary>
        private class SetExecutionOrderExecutorImpl : ICommandExecutor<int>
        {
            private GfxEdAdapter _adapter;

            internal SetExecutionOrderExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            public bool Can(int data)
            {
                if (this._adapter.SelectedItems.Length != 1)
                    return false;
                // The assertion is checked only in debug builds; in release a missing item reaches
                // GetExecutionOrder as null.
                ICFCItem item = this._adapter.Host.ImplementationObject.Find(this._adapter.SelectedItems[0]);
                Debug.Assert(item != null);
                return this._adapter.Host.ImplementationObject.GetExecutionOrder(item) >= 0;
            }

            public bool Is(int data)
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Relies on Can having passed, since it takes the first selected item without checking
            /// the selection count.
            /// </summary>
            public void Do(int data, Action<IUndoableAction> action)
            {
                action(new SetExecutionOrderAction(this._adapter.Host, this._adapter.SelectedItems[0], data, this.SelectedPageId));
            }

            /// <summary>
            /// -1 when no page, or more than one page, is selected; otherwise the one selected page
            /// id.
            /// </summary>
            private long SelectedPageId
            {
                get
                {
                    if (this._adapter.Host.SelectedPageIds == null || this._adapter.Host.SelectedPageIds.Length != 1)
                        return -1;
                    return this._adapter.Host.SelectedPageIds[0];
                }
            }
        }

        /// <summary>
        /// Opens a parameter view for the single selected element and keeps at most one presenter
        /// per executor, replacing it only after its view has closed.
        /// </summary>
        private class EditParametersExecutorImpl : IParameterCommandExecutor
        {
            private GfxEdAdapter _adapter;

            private CFCParameterPresenter _currentPresenter;

            /// <summary>
            /// The factory list is copied from the environment on first use, so factories added to
            /// the environment after that are not seen.
            /// </summary>
            private Lazy<IList<ICFCParamaterViewFactory>> _factories = new Lazy<IList<ICFCParamaterViewFactory>>(
                        delegate()
                        {
                            return new List<ICFCParamaterViewFactory>(APEnvironment.CFCParamaterViewFactories);
                        });

            internal EditParametersExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            /// <summary>
            /// Applies only when exactly one item is selected and it is an element with at least
            /// one parameter.
            /// </summary>
            public bool Can()
            {
                if (this._adapter.SelectedItems.Length == 1)
                {
                    ICFCItem item = this._adapter.Host.ImplementationObject.Find(this._adapter.SelectedItems[0]);
                    Debug.Assert(item != null);
                    return item is ICFCElement
                        && ((ICFCElement)item).Parameters != null
                        && ((ICFCElement)item).Parameters.Count > 0;
                }
                return false;
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return false; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                Debug.Assert(this._adapter.SelectedItems.Length == 1);
                ICFCElement element = this._adapter.Host.ImplementationObject.Find(this._adapter.SelectedItems[0]) as ICFCElement;
                Debug.Assert(element != null);

                if (element != null)
                {
                    // The element is looked up again by id after HandleInstanceTextChanged, so the
                    // presenter gets the object the host returns afterwards; if that lookup fails,
                    // a NullReferenceException is thrown.
                    this._adapter.HandleInstanceTextChanged(element.Id);
                    element = Common.GetElementFromObject(this._adapter.Host, element.Id);
                }
                if (element == null)
                    throw new NullReferenceException("element");

                // A presenter whose view has closed is disposed and dropped; if its view is still
                // open, Do opens nothing new.
                if (this._currentPresenter != null && this._currentPresenter.ViewClosed)
                {
                    this._currentPresenter.Dispose();
                    this._currentPresenter = null;
                }

                if (this._currentPresenter == null)
                {
                    ICFCParameterView dialog = null;
                    // The first factory that accepts the host's type supplies the view; when none
                    // does, the built-in EditParametersDialog is used.
                    foreach (var factory in this._factories.Value)
                    {
                        if (factory.AccecptsObject(_adapter.Host.GetType()))
                        {
                            dialog = factory.Create();
                            break;  //instantiate first matching factory
                        }
                    }

                    if (dialog == null)
                    {
                        dialog = new EditParametersDialog();
                    }

                    // The presenter is stored before the dialog is initialized with it, the
                    // presenter then fills the view, and only after that is the dialog executed.
                    var cfcParameterPresenter = new CFCParameterPresenter(dialog, element, this._adapter);
                    this._currentPresenter = cfcParameterPresenter;
                    dialog.Initialize(cfcParameterPresenter);
                    cfcParameterPresenter.InitializeView();
                    dialog.Execute();
                }
            }

            /// <summary>
            /// Null until the first Do; it may still refer to a presenter with a closed view until
            /// the next Do replaces it.
            /// </summary>
            public ICFCParameterPresenter Presenter { get { return this._currentPresenter; } }
        }

        private partial class EditWorkingSheetExecutorImpl : ICommandExecutor<object[]>
        {
            private GfxEdAdapter _adapter;

            internal EditWorkingSheetExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                    throw new ArgumentNullException("adapter");
                this._adapter = adapter;
            }

            /// <summary>
            /// Applies only when the implementation object also implements
            /// ICFCImplementationObject2; Is always reports false and the command is offline only.
            /// </summary>
            public bool Can(object[] data)
            {
                return this._adapter.Host.ImplementationObject is ICFCImplementationObject2;
            }

            public bool Is(object[] data)
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }
        }
    }
}
