/*
 * Implements the command executors for paste, delete, force preparation, negation, pin connection,
 * clearing prepared parameters, EN/ENO, set/reset references and execution-order moves. Each
 * executor looks up the adapter's selected ids through Host.ImplementationObject.Find and answers
 * a Can test and an Is test. Its Do passes one or more undoable actions to the supplied callback
 * and never edits the model directly. Paste runs in steps: it filters the clipboard items, shifts
 * them into place and steps them off occupied cells, then makes connection mark names unique. It
 * then inserts the elements and rewires connections through a map from old ids to new ids. The
 * four order executors share a base class that holds the adapter, the selection test and the
 * single-page id.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

#pragma warning disable 0162 // unreachable code
#pragma warning disable 1591 // missing xmlcomments
namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        #region Command Executor Classes

        private partial class PasteExecutorImpl : ICommandExecutor
        {
            /// <summary>
            /// Paste runs as ordered passes over the clipboard items, and each pass depends on the
            /// one before: filter, compute the offset, place, rename marks, insert elements, add
            /// connections, then clean up old connection marks. Every model change goes through the
            /// action callback, so the whole paste can be undone.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                IDataObject data = Clipboard.GetDataObject();
                // A null result, such as a clipboard with no matching format, makes the whole
                // paste do nothing.
                ICFCItem[] itemsToRestore = _adapter.Host.ExtractFromDataObject(data, "CFC_GfxEdAdapter");
				// Set only while a page is selected and at least one clipboard element lies in the
				// left or right margin; it later switches both the placement rule and the clean-up
				// of old marks.
				bool isInMargin = false;
                if (itemsToRestore != null)
                {
                    // Maps pre-paste ids to the ids the model assigns on insertion: element ids,
                    // plus only those pin ids that changed. Ids not in the map are used unchanged.
                    LDictionary<long, long> pinIdMapping = new LDictionary<long,long>();
                    LDictionary<string, string> connectionMarkMapping = new LDictionary<string, string>();

                    // Ids of non-margin connection marks found on the clipboard; after the paste
                    // they are mapped to their new ids and removed.
                    LList<long> oldConnMarks = new LList<long>();

                    LList<ICFCItem> filteredIttToRestore = new LList<ICFCItem>();

                    foreach (ICFCItem item in itemsToRestore)
                    {
						// With a page selected, every item hits the continue below, so the
						// filtered list stays empty and the unfiltered array is kept; this branch
						// only records whether any margin element is present.
						if (_adapter.Host.SelectedPageIds != null)
						{
							if ((item is ICFCElement2) && (((ICFCElement2)item).PageArea == PageArea.LeftMargin || ((ICFCElement2)item).PageArea == PageArea.RightMargin))
							{
								isInMargin = true;
							}
							continue;
						}

						// filter disallowed items and remember connections to items to be removed
						if (item is ICFCElement2 && (((ICFCElement2)item).PageArea == PageArea.LeftMargin || ((ICFCElement2)item).PageArea == PageArea.RightMargin))
						{
							continue;
						}
						// A connection is dropped when either of its pins belongs to a margin
						// element on the clipboard, because that element was dropped above and the
						// connection would have no end to attach to.
						if (item is ICFCConnection)
						{
							bool restoreConnection = false;

							long sourcePinId = (item as ICFCConnection).SourcePinId;
							long destinationPinId = (item as ICFCConnection).DestinationPinId;

							foreach (ICFCItem connectionsItem in itemsToRestore)
							{
								if (connectionsItem is ICFCElement2 && (((ICFCElement2)connectionsItem).PageArea == PageArea.LeftMargin || ((ICFCElement2)connectionsItem).PageArea == PageArea.RightMargin))
								{
									foreach (ICFCPin pin in ((ICFCElement)connectionsItem).Inputs)
									{
										if (pin.Id == sourcePinId || pin.Id == destinationPinId)
										{
											restoreConnection = true;
											break;
										}
									}
									foreach (ICFCPin pin in ((ICFCElement)connectionsItem).Outputs)
									{
										if (pin.Id == sourcePinId || pin.Id == destinationPinId)
										{
											restoreConnection = true;
											break;
										}
									}
								}
								if (restoreConnection)
									break;
							}
							if (restoreConnection) // this connection relies on removed elements -> dont restore it
								continue;
						}
						filteredIttToRestore.Add(item);
                    }

					// If filtering removed everything, or nothing was filtered because a page is
					// selected, the original array stays in use.
					if(filteredIttToRestore.Count > 0)
					{
						// replace items to restore with filtered items
						itemsToRestore = filteredIttToRestore.ToArray();
					}

                    // first find the smallest point
                    Point mostLeft = Point.Empty;
                    // Finds the top-left corner of all items with non-empty bounds, taking the
                    // minimum X and Y separately. For example, items at (10,4) and (14,2) give
                    // (10,2). The first such item seeds the value.
                    foreach (ICFCItem item in itemsToRestore)
                    {
						if (item.Bounds.IsEmpty)
							continue;
						
                        Guid itemGuid = TypeGuidAttribute.FromObject(item).Guid;
                        // The same pass collects the ids of connection marks that are not margin
                        // items, for removal at the end.
                        if (itemGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid
						|| itemGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                        {
                            if (!IsMarginItem(item))
                            {
                                oldConnMarks.Add(item.Id);
                            }
                        }
                        if (mostLeft == Point.Empty)
                        {
                            mostLeft = item.Bounds.Location;
                        }
                        else
                        {
                            mostLeft.X = Math.Min(mostLeft.X, item.Bounds.X);
                            mostLeft.Y = Math.Min(mostLeft.Y, item.Bounds.Y);
                        }
                    }

                    // the center point of the visible area
                    Point center = _adapter.PixelToGrid(_adapter.Control.PointToCanvas(new Point(_adapter.GridSize, _adapter.GridSize)));
                    // if we a page is selected paste inside the page
                    if (_adapter.Host.SelectedPageIds != null && _adapter.Host.SelectedPageIds.Length == 1)
                    {
                        // The assert expects the selected id to resolve to a page; a null page
                        // would throw on the next line.
                        ICFCPage page = _adapter.Host.ImplementationObject.Find(_adapter.Host.SelectedPageIds[0]) as ICFCPage;
                        Debug.Assert(page != null);
                        int marginWidth = page.MarginWidth;
                        // A non-positive page margin falls back to the configured default. The
                        // anchor is then pushed right of the margin and to at least row 3; for
                        // example, a margin of 5 and an anchor X of 2 give X = 6.
                        if (marginWidth <= 0)
                        {
                            marginWidth = OptionsHelper.DefaultMarginWidth;
                        }
                        center.X = Math.Max(marginWidth + 1, center.X);
                        center.Y = Math.Max(3, center.Y);
                    }

                    // restore items with an offset
					LList<Rectangle> restoredBounds = new LList<Rectangle>();
                    foreach (ICFCItem item in itemsToRestore)
                    {
						// Margin mode keeps each element's row and pins its column: left-margin
						// elements go to column 1, and right-margin elements go to the first
						// column past the printable width. For example, a page width of 800,
						// margin 80 and grid 10 give (800-80)/10+1 = 73. Other items keep their
						// relative layout.
						if (isInMargin)
						{
							if (item is ICFCElement2 && ((ICFCElement2)item).PageArea == PageArea.LeftMargin)
							{
								item.Bounds = new Rectangle(1, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
							}
							else if (item is ICFCElement2 && ((ICFCElement2)item).PageArea == PageArea.RightMargin)
							{
								item.Bounds = new Rectangle((_adapter.PageSize.Width - _adapter.PageMarginWidth) / _adapter.GridSize + 1, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
							}
						}
						else
						{
							// Translates by anchor minus top-left. With top-left (10,2) and anchor
							// (6,3), an item at (14,2) moves to (10,3).
							item.Bounds = new Rectangle(item.Bounds.X - mostLeft.X + center.X, item.Bounds.Y - mostLeft.Y + center.Y, item.Bounds.Width, item.Bounds.Height);
						}
						// Steps the item diagonally, or straight down in margin mode, until its
						// top-left grid cell is not the exact origin of an existing item. In
						// margin mode it also must not repeat the full bounds of an item already
						// placed in this paste.
						while(true)
						{
							var topCell = _adapter.Control.GetCellAt(_adapter.GridToPixel(new Point(item.Bounds.X, item.Bounds.Y))) as CFCCell;
							if (topCell != null)
							{
								// Climbs to the outermost CFCCell so the item found is the
								// enclosing element and not a nested part such as a pin or text.
								while (topCell.Parent is CFCCell)
								{
									topCell = topCell.Parent as CFCCell;
								}
							}
							ICFCItem topElement = topCell != null ? _adapter.Host.ImplementationObject.Find(topCell.ItemId) : null;
							// Only an existing item whose location equals this item's location
							// counts as a collision; partial overlap does not move the pasted
							// item.
							if (topElement == null || item.Bounds.Location != topElement.Bounds.Location)
							{
								if (!isInMargin || !restoredBounds.Contains(item.Bounds))
									break;
							}
							item.Bounds = new Rectangle(isInMargin ? item.Bounds.X : item.Bounds.X + 1, item.Bounds.Y + 1, item.Bounds.Width, item.Bounds.Height);
						}
						restoredBounds.Add(item.Bounds);
					}

                    // step 3: handle preserving connection mark names
                    foreach (ICFCItem item in itemsToRestore)
                    {
                        // Only source marks get unique names. A mapping entry is created only when
                        // the name had to change, and sinks pick up the new name in the next pass.
                        Guid itemGuid = TypeGuidAttribute.FromObject(item).Guid;
                        if (item is ICFCElement
                                && itemGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                        {
                            string origName = (((ICFCElement)item).Texts[0] as ICFCText).Text;
							
							string uniqueName = Common.GetUniqueConnectionMarkName(_adapter.Host.ImplementationObject, origName, false);
                            if (origName != uniqueName)
                            {
                                connectionMarkMapping[origName] = uniqueName;
                            }
                        }
                    }

                    // step 4:  paste all elements and remember them in pinIdMapping
                    foreach (ICFCItem item in itemsToRestore)
                    {
                        if (!(item is ICFCElement))
                            continue;
                        Guid itemGuid = TypeGuidAttribute.FromObject(item).Guid;

                        if ((itemGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid
                             || itemGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid))
                        {
                            // Applies the mapping to both source and sink marks, so sinks that
                            // referenced a renamed source follow it. For example, with mapping A
                            // to A_1, both marks named A become A_1.
                            string origName = (((ICFCElement)item).Texts[0] as ICFCText).Text;
                            string uniqueName;
                            if (connectionMarkMapping.TryGetValue(origName, out uniqueName))
                            {
                                (((ICFCElement)item).Texts[0] as ICFCText).Text = uniqueName;
                            }
                        }

                        ICFCElement element = (ICFCElement)item;
                        // Pin ids are captured before insertion, inputs first and then outputs at
                        // offset Inputs.Count, because the insert action may renumber them; the
                        // same layout is used afterwards to compare old and new ids.
                        long[] originalIds = new long[element.Inputs.Count + element.Outputs.Count];
                        long originalElementId = item.Id;
                        for (int i = 0; i < element.Inputs.Count; i++)
                        {
                            originalIds[i] = element.Inputs[i].Id;
                        }
                        for (int i = 0; i < element.Outputs.Count; i++)
                        {
                            originalIds[i + element.Inputs.Count] = element.Outputs[i].Id;
                        }

                        action(new TopologicalInsertAction(_adapter.Host, element, true, false));
                        // item.Id is read after the insert so the map records the id the model now
                        // uses; the final mark clean-up relies on this entry.
                        pinIdMapping[originalElementId] = item.Id;
                        for (int i = 0; i < element.Inputs.Count; i++)
                        {
                            if (element.Inputs[i].Id != originalIds[i])
                            {
                                pinIdMapping[originalIds[i]] = element.Inputs[i].Id;
                            }
                        }
                        for (int i = 0; i < element.Outputs.Count; i++)
                        {
                            if (element.Outputs[i].Id != originalIds[i + element.Inputs.Count])
                            {
                                pinIdMapping[originalIds[i + element.Inputs.Count]] = element.Outputs[i].Id;
                            }
                        }
                    }
                    // step 5:  paste all connections with mapped id's
                    foreach (ICFCItem item in itemsToRestore)
                    {
                        // Connections are added only after all elements are inserted, so their
                        // mapped pin ids can be resolved through Find.
                        if (item is ICFCConnection)
                        {
                            // get orginal ids
                            long sourcePinId = (item as ICFCConnection).SourcePinId;
                            long destinationPinId = (item as ICFCConnection).DestinationPinId;
                            // screen for mapped ids
                            long newSourcePinId = pinIdMapping.ContainsKey(sourcePinId) ? pinIdMapping[sourcePinId] : sourcePinId;
                            long newDestinationPinId = pinIdMapping.ContainsKey(destinationPinId) ? pinIdMapping[destinationPinId] : destinationPinId;
                            // The asserts expect both pins to exist after mapping. In release
                            // builds a missing pin is assigned as null.
                            ICFCPin source = _adapter.Host.ImplementationObject.Find(newSourcePinId) as ICFCPin;
                            ICFCPin dest = _adapter.Host.ImplementationObject.Find(newDestinationPinId) as ICFCPin;
                            Debug.Assert(source != null);
                            Debug.Assert(dest != null);
                            (item as ICFCConnection).SourcePin = source;
                            (item as ICFCConnection).DestinationPin = dest;
                            // Routing paths are passed only when the host has a routing object,
                            // otherwise null.
                            action(new AddAction(_adapter.Host, item as ICFCConnection, -1, true, false, _adapter.Host.RoutingImplementationObject != null ? _adapter.Host.RoutingImplementationObject.RoutingPaths : null));
                        }
                    }
                    // if valid connectionmark ids present,  remove 
                    // also if "local variables" from a variable declaration list are copied,  don't remove the old connection marks
                    // otherwise connection marks will be doubled (they are already automatically copied)
                    if (_adapter.Host.SelectedPageIds != null && !isInMargin)
                    {
                        // Old mark ids are first translated through the element-id map, so the
                        // clean-up targets the marks as they exist after the paste.
                        for (int i = 0; i < oldConnMarks.Count; i++)
                        {
                            if (pinIdMapping.ContainsKey(oldConnMarks[i]))
                            {
                                oldConnMarks[i] = pinIdMapping[oldConnMarks[i]];
                            }
                        }
                        Common.RemoveConnectionMarks(action, _adapter.Host, oldConnMarks);
                        foreach (long id in oldConnMarks)
                        {
                            // Any mark that is still present after Common.RemoveConnectionMarks is
                            // removed by its own RemoveAction.
                            if (_adapter.Host.ImplementationObject.Find(id) != null)
                            {
                                action(new RemoveAction(_adapter.Host, new long[] { id }, true, false));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the current selection as one undoable RemoveAction, but refuses when a group is
        /// selected or when the selection touches the EN/ENO inputs and outputs of an element.
        /// </summary>
        private class DeleteExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal DeleteExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            public bool Can()
            {
                // A selection is required and no group may be selected; then each selected item is
                // checked, and the loop stops at the first item that blocks deletion.
                bool result = _adapter.SelectedItems.Length != 0 && _adapter.SelectedGroup == null;
                if(result)
				{
					//Validate
					foreach(long id in _adapter.SelectedItems)
					{
						ICFCItem item = _adapter.Host.ImplementationObject.Find(id);
						// Only parts owned by an element that supports EN/ENO and has it enabled
						// are checked; every other item is accepted.
						if(item != null && item.OwningList != null && item.OwningList.Owner is ICFCElement)
						{
							ICFCElement parent = item.OwningList.Owner as ICFCElement;
							if(parent.HasEnEno && parent.EnEno)
							{
								if(item is ICFCPin)
								{
									ICFCPin pin = item as ICFCPin;
									// A pin's label is found by its position: input i uses
									// Texts[i], and output j uses Texts[Inputs.Count + j]. For
									// example, with 2 inputs, output 0 uses Texts[2]. A pin not
									// found in its list leaves the result unchanged.
									int index = -1;
									if(pin.Direction == PinDirection.In)
									{
										index = parent.Inputs.IndexOf(pin);
										if(index > -1)
											result = !IsEnEnoText(parent.Texts[index] as ICFCText);
									}
									else if(pin.Direction == PinDirection.Out)
									{
										index = parent.Outputs.IndexOf(pin);
										if(index > -1)
											result = !IsEnEnoText(parent.Texts[parent.Inputs.Count + index] as ICFCText);
									}
								}
								else if(item is ICFCText)
								{
									result = !IsEnEnoText(item as ICFCText);
								}
							}
						}
						if(!result) break;
					}
				}
                return result;
            }

            public bool Is()
            {
                return false;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}

            public void Do(Action<IUndoableAction> action)
            {
                action(new RemoveAction(_adapter.Host, _adapter.SelectedItems, true, false));
            }

			/// <summary>
			/// Case-insensitive comparison with "EN" or "ENO". A null text is treated as an
			/// ordinary label and returns false.
			/// </summary>
			private bool IsEnEnoText(ICFCText text)
			{
				if(text != null)
				{
					if(text.Text.Equals("EN", StringComparison.InvariantCultureIgnoreCase) || text.Text.Equals("ENO", StringComparison.InvariantCultureIgnoreCase))
						return true;
					else
						return false;
				}
				return false;
			}
        }

		/// <summary>
		/// Forwards the selection and an optional callback to a PrepareForceValueAction; whether it
		/// is enabled is decided by Common.CanPrepareBoxForForce.
		/// </summary>
		private class PrepareBoxForForceExecutorImpl : ICommandExecutor
		{
			private GfxEdAdapter _adapter;
			/// <summary>
			/// Stored as given, possibly null, and handed unchanged to the action.
			/// </summary>
			private Func<string, bool> _callbackFunc;

			internal PrepareBoxForForceExecutorImpl(GfxEdAdapter adapter, Func<string, bool> callback)
			{
				if (adapter == null)
				{
					throw new ArgumentNullException("adapter");
				}
				_adapter = adapter;
				_callbackFunc = callback;
			}

			public bool OfflineOnly
			{
				get
				{
					return true;
				}
			}

			public bool Can()
			{
				return Common.CanPrepareBoxForForce(_adapter);
			}

			public void Do(Action<IUndoableAction> action)
			{
				action(new PrepareForceValueAction(_adapter.Host, _adapter.SelectedItems, _callbackFunc));
			}

			public bool Is()
			{
				// Reports on the first selected item only: its Forced flag, or false if it does
				// not implement ICFCElement6. An empty selection gives false.
				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCElement6 item = _adapter.Host.ImplementationObject.Find(itemId) as ICFCElement6;
					if (item == null)
						return false;

					return item.Forced;
				}
				return false;
			}
		}

		private class NegateExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal NegateExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            /// <summary>
            /// Decided by the first selected pin: false if its owner is a connection mark,
            /// otherwise true. Non-pin items are skipped, and a selection with no pins gives false.
            /// </summary>
            public bool Can()
            {
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
					if (item is ICFCPin)
					{
						// not supported for connection marks
						if(item != null && item.OwningList != null && item.OwningList.Owner != null)
						{
							// TypeGuidAttribute is read from the pin's owning element to recognise
							// sink and source connection marks.
							Guid guid = TypeGuidAttribute.FromObject(item.OwningList.Owner as ICFCItem).Guid;
							if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid || guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
							{
								return false; //stop at first incompatible item selected
							}
						}
						return true;
					}
                }
                return false;
            }

            public bool Is()
            {
                bool result = false;
                // True only if the selection contains at least one pin and every selected pin is
                // negated; the first non-negated pin returns false at once.
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    if (item is ICFCPin)
                    {
                        if (((ICFCPin)item).Negated)
                        {
                            result = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return result;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}

            public void Do(Action<IUndoableAction> action)
            {
                action(new NegateAction(_adapter.Host, _adapter.SelectedItems));
            }
        }

        private class ConnectSelectedPinsExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal ConnectSelectedPinsExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            /// <summary>
            /// In and InOut pins are counted as sources and Out pins as destinations. Enabled only
            /// for exactly one Out pin and at least one In or InOut pin; a second Out pin ends the
            /// loop early with false.
            /// </summary>
            public bool Can()
            {
                int sourcePinsCount = 0;
                int destinationPinsCount = 0;
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    Debug.Assert(item != null);
                    if (item is ICFCPin)
                    {
                        switch (((ICFCPin)item).Direction)
                        {
                        case PinDirection.In:
                        case PinDirection.InOut:
                            ++sourcePinsCount;
                            break;
                        case PinDirection.Out:
                            ++destinationPinsCount;
                            break;
                        }
                    }
                    if (destinationPinsCount > 1)
                    {
                        return false; //stop at first incompatible item selected
                    }
                }
                return (destinationPinsCount == 1 && sourcePinsCount >= 1);
            }

            public bool Is()
            {
                return false;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}

            public void Do(Action<IUndoableAction> action)
            {
                ICFCPin destination = null;
                LList<ICFCPin> sources = new LList<ICFCPin>();

                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    if (item is ICFCPin)
                    {
                        switch (((ICFCPin)item).Direction)
                        {
                        case PinDirection.In:
                        case PinDirection.InOut:
                            // whereas an InOut would be a legal destination for a connection,
                            // it is very very rarely the desired destination, as often the selected
                            // box has multiple ways to connect to an input (inout) pin.
                            // therefore, InOut is always handled as source.
                            sources.Add((ICFCPin)item);
                            break;
                        case PinDirection.Out:
                            Debug.Assert(destination == null);
                            destination = (ICFCPin)item;
                            break;
                        }
                    }
                }

                Debug.Assert(destination != null);
                foreach (ICFCPin source in sources)
                {
                    // The single Out pin is passed first and each In or InOut pin second, giving
                    // one connection per selected input pin.
                    _adapter.EstablishConnection(destination, source, action);
                }
            }
        }

        private class ClearPreparedParametersExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal ClearPreparedParametersExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            /// <summary>
            /// Enabled if any selected ICFCElement4 has a non-empty PreparedParameters collection.
            /// </summary>
            public bool Can()
            {
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    ICFCElement4 element4 = item as ICFCElement4;
                    if ((element4 != null) && (element4.PreparedParameters != null) && (element4.PreparedParameters.Count > 0))
                    {
                        return true;
                    }
                }
                return false;
            }

            public void Do(Action<IUndoableAction> action)
            {
                // Repeats the test from Can, so one ClearParametersAction is issued for each
                // element that has prepared parameters, and the other selected items are ignored.
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    ICFCElement4 element4 = item as ICFCElement4;
                    if ((element4 != null) && (element4.PreparedParameters != null) && (element4.PreparedParameters.Count > 0))
                    {
                        action(new ClearParametersAction(_adapter.Host, item.Id, false, true));
                    }
                }
            }

            public bool Is()
            {
                return true;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}
        }

        private class EnEnoExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal EnEnoExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            /// <summary>
            /// Enabled if any selected element supports EN/ENO; items that do not support it are
            /// ignored.
            /// </summary>
            public bool Can()
            {
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    if (item is ICFCElement && (item as ICFCElement).HasEnEno)
                    {
						return true;
					}
                }
                return false;
            }

            public bool Is()
            {
                // True only if at least one selected element supports EN/ENO and all such elements
                // have it enabled.
                bool result = false;
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    if (item is ICFCElement && (item as ICFCElement).HasEnEno)
					{
                        if ((item as ICFCElement).EnEno)
                        {
                            result = true;
                        }
                        else
                        {
							return false;
						}
					}
                }
                return result;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}

            public void Do(Action<IUndoableAction> action)
            {
                action(new EnEnoAction(_adapter.Host, _adapter.SelectedItems));
            }
        }

		/// <summary>
		/// Applies a set/reset reference to the selected pins that support set/reset, with the
		/// reference passed in as the command data.
		/// </summary>
		private class SetResetRefExecutorImpl : ICommandExecutor<SetResetRef>
		{
            private GfxEdAdapter _adapter;

            internal SetResetRefExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

			/// <summary>
			/// Enabled if any selected pin supports set/reset.
			/// </summary>
			public bool Can(SetResetRef data)
			{
				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
					Debug.Assert(item != null);
					if (item is ICFCPin)
					{
						ICFCPin pin = (ICFCPin)item;
						if (pin.HasSetReset)
							return true;
					}
				}
				return false;
			}

            public bool Is(SetResetRef data)
            {
				// True only if at least one capable pin is selected and every capable pin matches
				// data. The match uses ICFCPin2.SetResetRef when the pin implements it; otherwise
				// it casts data to SetResetType and compares with SetReset.
				bool result = false;

				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
					Debug.Assert(item != null);
					if (item is ICFCPin)
					{
						ICFCPin pin = (ICFCPin)item;
						if (pin.HasSetReset)
						{
							if (pin is ICFCPin2 && ((ICFCPin2)pin).SetResetRef == data)
							{
								result = true;
							}
							else if (pin.SetReset == (SetResetType)data) // Backwards compatibility, object file loaded, but ICFCPin2 interface not supported
							{
								result = true;
							}
							else
							{
								return false;
							}
						}
					}
				}
                return result;
            }

			public bool OfflineOnly
			{
				get { return true; }
			}
			
			public void Do(SetResetRef data, Action<IUndoableAction> action)
            {
				// One SetResetRefAction is issued for each capable pin, and pins that cannot take
				// set/reset are skipped.
				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCPin pin = _adapter.Host.ImplementationObject.Find(itemId) as ICFCPin;
					if (pin != null && pin.HasSetReset)
					{
						action(new SetResetRefAction(_adapter.Host, itemId, data));
					}
				}
            }
		}

		/// <summary>
		/// Base class for the execution-order commands. Subclasses supply Can and Do, and the
		/// shared Can overload and SelectedPageId give them the selection test and the page id for
		/// their actions.
		/// </summary>
		private abstract class AbstractOrderExecutorImpl : ICommandExecutor
		{
			protected GfxEdAdapter _adapter;

			public abstract bool Can();
			public abstract void Do(Action<IUndoableAction> action);

			protected AbstractOrderExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
				{
					throw new ArgumentNullException("adapter");
				}
				_adapter = adapter;
			}

			/// <summary>
			/// With requiresSelection true, the test passes if any selected item has an execution
			/// order of 0 or more; an empty selection or only unordered items give false.
			/// </summary>
			protected bool Can(bool requiresSelection)
			{
				if (!requiresSelection)
				{
					return true;
				}
				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
					Debug.Assert(item != null);
					if (_adapter.Host.ImplementationObject.GetExecutionOrder(item) >= 0)
					{
						return true;
					}
				}
				return false;
			}
			
			public bool Is()
			{
				return false;
			}

			public bool OfflineOnly
			{
				get { return true; }
			}
			
			/// <summary>
			/// Returns -1 unless exactly one page is selected; the move actions receive this value
			/// as their page id.
			/// </summary>
			protected long SelectedPageId
			{
				get
				{
					if ((_adapter.Host.SelectedPageIds == null) || (_adapter.Host.SelectedPageIds.Length != 1))
					{
						return -1;
					}
					return _adapter.Host.SelectedPageIds[0];
				}
			}
		}

		private class MoveUpExecutorImpl : AbstractOrderExecutorImpl
		{
			internal MoveUpExecutorImpl(GfxEdAdapter adapter)
				: base(adapter)
			{
			}

			public override bool Can()
			{
				return Can(true);
			}

			public override void Do(Action<IUndoableAction> action)
			{
				action(new MoveUpAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
			}
		}

		private class MoveDownExecutorImpl : AbstractOrderExecutorImpl
		{
			internal MoveDownExecutorImpl(GfxEdAdapter adapter)
				: base(adapter)
			{
			}

			public override bool Can()
			{
				return Can(true);
			}

			public override void Do(Action<IUndoableAction> action)
			{
				action(new MoveDownAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
			}
		}

		private class SendToFrontExecutorImpl : AbstractOrderExecutorImpl
		{
			internal SendToFrontExecutorImpl(GfxEdAdapter adapter)
				: base(adapter)
			{
			}

			public override bool Can()
			{
				return Can(true);
			}

			public override void Do(Action<IUndoableAction> action)
			{
				action(new SendToFrontAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
			}
		}

		private class SendToBackExecutorImpl : AbstractOrderExecutorImpl
		{
			internal SendToBackExecutorImpl(GfxEdAdapter adapter)
				: base(adapter)
			{
			}

			public override bool Can()
			{
				return Can(true);
			}

			public override void Do(Action<IUndoableAction> action)
			{
				action(new SendToBackAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
			}
		}
        #endregion
    }
}
