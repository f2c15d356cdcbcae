/*
 * Turns toolbox drops into new CFC elements or into extra pins on an existing element, and wraps
 * element, pin, text and parameter edits in actions passed to Host so they can be recorded for
 * undo. Pin additions go through executors given to Host.PerformActions, which read the id stored
 * in _nAddPinToComplexElementId, so that field must be set just before the call. AdaptOnlineMode
 * creates or disposes InlineMonitoring, and a non-null InlineMonitoring marks online mode for the
 * other members. On going online it snapshots prepared parameter values, and on going offline it
 * writes them back into the boxes. The selection methods pack an item id and a text offset into a
 * single position value and unpack it again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter
	{
		// returns null if fails
		Nullable<long> InsertNewObject(ItemType toolBoxItem, Point pointControl, out ICFCText primaryText, string stText = "???")
		{
			// force a valid text
			if (string.IsNullOrEmpty(stText))
				stText = "???";

			// The out parameter is assigned before the try block so every return path, including
			// the catch, has it set; it stays null for Return elements, pin additions and early
			// exits.
			primaryText = null;
			// Cleared so that an id left over from an earlier pin addition is never picked up by
			// the executors; only the AddInput and AddOutput cases set it again.
			_nAddPinToComplexElementId = null;

			try
			{
				// If the host refuses modification, nothing is created and null is returned.
				if (!Host.AttemptToModify())
					return null;

				// Insertion needs exactly one selected page; a null SelectedPageIds array passes
				// this check.
				if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
					return null;

				// Canvas coordinates are used both for the new element's bounds and for the
				// dangling-area tests below.
				Point pointCanvas = Control.PointToCanvas(pointControl);

				ICFCElement element = null;
				switch (toolBoxItem)
				{
				case ItemType.InputElement:
					element = APEnvironment.CreateCFCInputElement();
					SetTextForSimpleElements(element, stText, out primaryText);
					break;

				case ItemType.OutputElement:
					element = APEnvironment.CreateCFCOutputElement();
					SetTextForSimpleElements(element, stText, out primaryText);
					break;

				// The box gets two inputs, one output and five texts in a fixed order: the
				// modifiable text ends up at index 3, which is Inputs.Count + Outputs.Count (2 +
				// 1), the index GetSelection uses to find it. Index 4 (textB) is Inputs + Outputs
				// + 1, the text AdaptOnlineMode checks before recording prepared values.
				case ItemType.BoxElement:
					element = APEnvironment.CreateCFCBoxElement();
					ICFCItem pin = APEnvironment.CreateCFCInputPin();
					ICFCItem pin2 = APEnvironment.CreateCFCInputPin();
					ICFCItem opin = APEnvironment.CreateCFCOutputPin();
					ICFCText textO = APEnvironment.CreateCFCText();
					textO.Modifiable = false;
					textO.Text = string.Empty;
					ICFCText textU = APEnvironment.CreateCFCText();
					textU.Modifiable = false;
					textU.Text = string.Empty;
					ICFCText textA = APEnvironment.CreateCFCText();
					textA.Modifiable = false;
					textA.Text = string.Empty;
					ICFCText text = APEnvironment.CreateCFCText();
					text.Modifiable = true;
					text.Text = stText;
					primaryText = text;
					ICFCText textB = APEnvironment.CreateCFCText();
					textB.Modifiable = false;
					textB.Text = string.Empty;
					element.Inputs.Add(pin);
					element.Inputs.Add(pin2);
					element.Outputs.Add(opin);
					element.Texts.Add(textO);
					element.Texts.Add(textU);
					element.Texts.Add(textA);
					element.Texts.Add(text);
					element.Texts.Add(textB);
					break;

				case ItemType.JumpElement:
					element = APEnvironment.CreateCFCJumpElement();
					SetTextForSimpleElements(element, stText, out primaryText);
					break;

				case ItemType.LabelElement:
					element = APEnvironment.CreateCFCLabelElement();
					SetTextForSimpleElements(element, stText, out primaryText);
					break;

				// A Return element gets no text, so primaryText stays null.
				case ItemType.ReturnElement:
					element = APEnvironment.CreateCFCReturnElement();
					break;

				// The two input texts are inserted at positions 0 and 1, in front of the texts the
				// new composer already holds, so the text that was at index 0 moves to index 2.
				// That index-2 text then receives stText.
				case ItemType.ComposerElement:
					element = APEnvironment.CreateCFCComposerElement();
					ICFCItem ipin1 = APEnvironment.CreateCFCInputPin();
					ICFCItem ipin2 = APEnvironment.CreateCFCInputPin();
					ICFCText itext1 = APEnvironment.CreateCFCText();
					itext1.Modifiable = true;
					itext1.Text = string.Empty;
					ICFCText itext2 = APEnvironment.CreateCFCText();
					itext2.Modifiable = true;
					itext2.Text = string.Empty;
					element.Inputs.Add(ipin1);
					element.Inputs.Add(ipin2);
					element.Texts.Insert(0, itext1);
					element.Texts.Insert(1, itext2);
					((ICFCText)element.Texts[2]).Text = stText;
					primaryText = (ICFCText)element.Texts[2];
					break;

				// Output texts are appended after the existing ones here, so the selector's own
				// text stays at index 0.
				case ItemType.SelectorElement:
					element = APEnvironment.CreateCFCSelectorElement();
					ICFCItem opin1 = APEnvironment.CreateCFCOutputPin();
					ICFCItem opin2 = APEnvironment.CreateCFCOutputPin();
					ICFCText otext1 = APEnvironment.CreateCFCText();
					otext1.Modifiable = true;
					otext1.Text = string.Empty;
					ICFCText otext2 = APEnvironment.CreateCFCText();
					otext2.Modifiable = true;
					otext2.Text = string.Empty;
					element.Outputs.Add(opin1);
					element.Outputs.Add(opin2);
					element.Texts.Add(otext1);
					element.Texts.Add(otext2);
					((ICFCText)element.Texts[0]).Text = stText;
					primaryText = (ICFCText)element.Texts[0];
					break;

				// Comment elements ignore stText and start with a localized placeholder.
				case ItemType.CommentElement:
					element = APEnvironment.CreateCFCCommentElement();
					SetTextForSimpleElements(element, Strings.EnterYourCommentHere, out primaryText);
					break;

				// No element is created here: the hit cell is walked up to its top-level parent,
				// and that parent's element gets one more input if the count stays within
				// MaxInputPinCount. For example, with a maximum of 3, an element with 2 inputs
				// accepts one more (3 <= 3) and one with 3 does not; either way the method returns
				// null.
				case ItemType.AddInput:
					GfxCell cell = Control.GetCellAt(Control.PointToCanvas(pointControl));

					while (cell != null && cell.Parent != null)
						cell = cell.Parent;

					ICFCElement complexElement = null;

					if (cell != null && cell is CFCCell)
						complexElement = Host.ImplementationObject.Find(((CFCCell)cell).ItemId) as ICFCElement;

					if (complexElement != null && complexElement.Inputs.Count + 1 <= complexElement.MaxInputPinCount)
					{
						// The executor passed to PerformActions reads this id, so it must be
						// stored before the call.
						_nAddPinToComplexElementId = complexElement.Id;
						Host.PerformActions(AddInputPinToComplexElementExecutor, true);
					}
					break;

				// Same as AddInput, but checks Outputs against MaxOutputPinCount and runs the
				// output-pin executor.
				case ItemType.AddOutput:
					GfxCell targetCell = Control.GetCellAt(Control.PointToCanvas(pointControl));

					while (targetCell != null && targetCell.Parent != null)
						targetCell = targetCell.Parent;

					ICFCElement targetElement = null;

					if (targetCell != null && targetCell is CFCCell)
						targetElement = Host.ImplementationObject.Find(((CFCCell)targetCell).ItemId) as ICFCElement;

					if (targetElement != null && targetElement.Outputs.Count + 1 <= targetElement.MaxOutputPinCount)
					{
						_nAddPinToComplexElementId = targetElement.Id;
						Host.PerformActions(AddOutputPinToComplexElementExecutor, true);
					}
					break;

				// A new source connection mark gets a unique name with the prefix "C" instead of
				// stText.
				case ItemType.CreateConnector:
					element = APEnvironment.CreateCFCSourceConnectionMark();
					SetTextForSimpleElements(element, Common.GetUniqueConnectionMarkName(Host.ImplementationObject, "C", true), out primaryText);
					break;

				case ItemType.UseConnector:
					element = APEnvironment.CreateCFCSinkConnectionMark();
					SetTextForSimpleElements(element, stText, out primaryText);
					break;
				}

				if (element != null)
				{
					// A zero-size rectangle at the drop point is snapped by PixelToGrid. The X
					// values assigned below are column numbers obtained by dividing pixel widths
					// by GridSize.
					Rectangle rectangle = new Rectangle(pointCanvas, Size.Empty);
                    rectangle = PixelToGrid(rectangle);

					element.Bounds = rectangle;

					// Set PageArea
					if(element is ICFCElement2)
					{
						// The element's type guid decides whether it is treated as an input
						// element, an output element or anything else.
						Guid objectGuid = TypeGuidAttribute.FromObject(element).Guid;

						// Without a dangling area, inputs and outputs get their own margin areas
						// and every other type is placed within the margins.
						if(Control.DanglingCellsArea == null)
						{
							if(objectGuid == APEnvironment.CFCInputElementTypeGuid)
								((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput;
							else if(objectGuid == APEnvironment.CFCOutputElementTypeGuid)
								((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput2;
							else
								((ICFCElement2)element).PageArea = PageArea.WithinMargins;
						}
						else
						{
							// A drop inside the dangling area keeps its position, apart from
							// output elements pushed past its right edge.
							if(Control.DanglingCellsArea.Rectangle.Contains(pointCanvas))
							{
								if(objectGuid == APEnvironment.CFCInputElementTypeGuid)
									((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput;
								else if(objectGuid == APEnvironment.CFCOutputElementTypeGuid)
								{
									((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput2;
									// prevent the element from being created directly at the right border (else, the added pin is not visible)
									pointCanvas.Offset(4 * GridSize, 0);
									// element was created not more than 3 grid cells away from edge of dangling area -> set element to right-sided input element or output element
									if (pointCanvas.X > Control.DanglingCellsArea.Rectangle.Right)
										element.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / GridSize + 1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
								}
								else
									((ICFCElement2)element).PageArea = PageArea.WithinMargins;
							}
							else
							{
								// A drop left of the dangling area snaps to column 1; input
								// elements keep their input area and other types are marked as
								// exceeding the left margin.
								if (pointCanvas.X <= Control.DanglingCellsArea.Rectangle.Left)
								{
									if (objectGuid == APEnvironment.CFCInputElementTypeGuid)
										((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput;
									else
										((ICFCElement2)element).PageArea = PageArea.ExceedingLeftMargin;
									element.Bounds = new Rectangle(1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
								}
								else
								{
									// A drop right of the dangling area snaps to the column just
									// past the right margin. For example, page width 1000, margin
									// 100 and GridSize 10 give (1000 - 100) / 10 + 1 = 91.
									if(objectGuid == APEnvironment.CFCOutputElementTypeGuid)
										((ICFCElement2)element).PageArea = PageArea.WithinMarginsWithInputOutput2;
									else
										((ICFCElement2)element).PageArea = PageArea.ExceedingRightMargin;
									element.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / GridSize + 1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
								}
							}
						}
					}

					// Insertion runs as one TopologicalInsertAction recorded for undo.
					Host.PerformAction(new TopologicalInsertAction(Host, element), true);
				}

				// Returns the new element's id, or null when no element was built (pin additions,
				// or an item type with no case).
				return element != null ? (Nullable<long>)element.Id : null;
			}
			catch (Exception x)
			{
				// Any exception is reported through the message service and turned into a null
				// result; nothing is rethrown.
				APEnvironment.MessageService.Error(x.Message, "CFCEditorExceptionDuringInsertionOfANewToolboxItem", new object[] { x });
				return null;
			}
		}

		/// <summary>
		/// Simple elements are expected to carry exactly one text, which gets stText and is handed
		/// back to the caller; the checks are Debug.Assert only.
		/// </summary>
		static void SetTextForSimpleElements(ICFCElement element, string stText, out ICFCText modifiedText)
		{
			Debug.Assert(element != null);
			Debug.Assert(element.Texts != null);
			Debug.Assert(element.Texts.Count == 1);

			modifiedText = (ICFCText)element.Texts[0];
			modifiedText.Text = stText;
		}

		/// <summary>
		/// bInOut chooses an InOut pin over a plain Input pin; the new pin is created with an empty
		/// name.
		/// </summary>
		void AddInputToComplexElement(long elementId, int nInput, bool bInOut, bool bRecordForUndo, bool bExtensibleInput)
		{
			Host.PerformAction(
				new AddPinToComplexElementAction(Host, elementId, nInput, bInOut ? PinDirection.InOut : PinDirection.Input, bExtensibleInput, ""),
				bRecordForUndo);
		}

		/// <summary>
		/// The final true selects the input side; RemoveOutputFromComplexElement passes false for
		/// the same action.
		/// </summary>
		void RemoveInputFromComplexElement(long elementId, int nInput, bool bRecordForUndo)
		{
			Host.PerformAction(
				new RemovePinFromComplexElementAction(Host, elementId, nInput, true), bRecordForUndo);
		}

		void RemoveOutputFromComplexElement(long elementId, int nOutput, bool bRecordForUndo)
		{
			Host.PerformAction(
				new RemovePinFromComplexElementAction(Host, elementId, nOutput, false), bRecordForUndo);
		}

		void AddOutputToComplexElement(long elementId, int nOutput, bool bRecordForUndo)
		{
			Host.PerformAction(
				new AddPinToComplexElementAction(Host, elementId, nOutput, PinDirection.Output, false, ""), bRecordForUndo);
		}

		/// <summary>
		/// The bool argument selects input (true) or output (false) texts; the output variant below
		/// passes false.
		/// </summary>
		void ChangeInputTextOfComplexElement(long elementId, int nIndex, string st, bool bModifiable, bool bRecordForUndo)
		{
			Host.PerformAction(
				new ChangeTextAction(Host, elementId, nIndex, true, st, bModifiable), bRecordForUndo);
		}

		void ChangeOutputTextOfComplexElement(long elementId, int nIndex, string st, bool bModifiable, bool bRecordForUndo)
		{
			Host.PerformAction(
				new ChangeTextAction(Host, elementId, nIndex, false, st, bModifiable), bRecordForUndo);
		}

		/// <summary>
		/// Rebuilds an input pin when its direction must change, keeping its index, text and first
		/// connection.
		/// </summary>
		void MaybeChangeInputTypeOfComplexElement(long elementId, int nIndex, bool bInOut, bool bRecordForUndo, bool bExtensibleInput)
		{
			ICFCElement element = Host.ImplementationObject.Find(elementId) as ICFCElement;
			Debug.Assert(element != null);

			// Nothing is done if the pin is already InOut when InOut is wanted, or already Input
			// when a non-extensible Input is wanted; an extensible Input request always rebuilds
			// the pin.
			if (bInOut && ((ICFCPin)element.Inputs[nIndex]).Direction == PinDirection.InOut ||
				!bInOut && ((ICFCPin)element.Inputs[nIndex]).Direction == PinDirection.Input && !bExtensibleInput)
				return;

			try
			{
				// All steps below form one compound action, so undo reverts the pin swap as a
				// whole.
				Host.BeginCompoundAction();

				IList<ICFCConnection> connections = Common.GetAssociatedConnections(Host.ImplementationObject, (ICFCPin)element.Inputs[nIndex]);
				// Only the first associated connection is restored; its source pin is captured now
				// because removing the pin drops the connection.
				ICFCConnection connection = connections != null && connections.Count > 0 ? connections[0] : null;
				ICFCPin sourcePin = connection != null ? connection.SourcePin : null;

				// The text at the pin's index is read before removal so it can be put back on the
				// new pin.
				string stText = ((ICFCText)element.Texts[nIndex]).Text;
				bool bModifiable = ((ICFCText)element.Texts[nIndex]).Modifiable;

				RemoveInputFromComplexElement(elementId, nIndex, bRecordForUndo);
				AddInputToComplexElement(elementId, nIndex, bInOut, bRecordForUndo, bExtensibleInput);

				ChangeInputTextOfComplexElement(elementId, nIndex, stText, bModifiable, bRecordForUndo);

				if (sourcePin != null)
				{
					ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
					Debug.Assert(newConnection != null);

					newConnection.SourcePin      = sourcePin;
					// The input list is read again after the add so the connection targets the new
					// pin, not the removed one.
					newConnection.DestinationPin = (ICFCPin)element.Inputs[nIndex];

					// The reconnection carries the host's routing paths when a routing
					// implementation object exists, and null otherwise.
					Host.PerformAction(new AddAction(Host,
						newConnection, -1, false, true,
						Host.RoutingImplementationObject != null ? Host.RoutingImplementationObject.RoutingPaths : null), bRecordForUndo);
				}
			}
			finally
			{
				// Closing in finally keeps every BeginCompoundAction paired, even if a step
				// throws.
				Host.EndCompoundAction();
			}
		}

		/// <summary>
		/// true targets the box's instance text; ChangeTypeTextOfBox passes false for the type
		/// text.
		/// </summary>
		void ChangeInstanceTextOfBox(long boxId, string st, bool bModifiable, bool bRecordForUndo)
		{
			Host.PerformAction(
				new ChangeTextAction(Host, boxId, true, st, bModifiable), bRecordForUndo);
		}

		void ChangeTypeTextOfBox(long boxId, string st, bool bModifiable, bool bRecordForUndo)
		{
            Host.PerformAction(
                new ChangeTextAction(Host, boxId, false, st, bModifiable), bRecordForUndo);
		}

        void SetKindOfCall(long boxId, KindOfCall kindOfCall, bool bRecordForUndo)
        {
            Host.PerformAction(
                new SetKindOfCallAction(Host, boxId, kindOfCall), bRecordForUndo);
        }

        void SetExtensibleInputs(long boxId, bool bContainsExtensibleInputs, bool bRecordForUndo)
        {
            Host.PerformAction(
                new SetExtensibleInputsAction(Host, boxId, bContainsExtensibleInputs), bRecordForUndo);
        }

		/// <summary>
		/// bParameters and bPreparedParameters choose which of the two parameter sets get cleared.
		/// </summary>
		void ClearParameters(long boxId, bool bRecordForUndo, bool bParameters, bool bPreparedParameters)
		{
			Host.PerformAction(
				new ClearParametersAction(Host, boxId, bParameters, bPreparedParameters), bRecordForUndo);
		}

        /// <summary>
        /// bPreparedParameter adds the parameter to the prepared set instead of the regular one.
        /// </summary>
        void AddParameter(long boxId, ICFCParameter parameter, bool bPreparedParameter, bool bRecordForUndo)
        {
            Host.PerformAction(
                new AddParameterAction(Host, boxId, parameter, bPreparedParameter), bRecordForUndo);
        }

        void ChangeParameterData(long boxId, ICFCParameter2 parameterToUpdate, ICFCParameter2 parameterNew, bool bRecordForUndo)
        {
            Host.PerformAction(
                new ChangeParameterDataAction(Host, parameterToUpdate, parameterNew, false), bRecordForUndo);
        }

        void ChangeParameterValue(long boxId, ICFCParameter2 parameterToUpdate, string stValue, bool bRecordForUndo)
        {
            Host.PerformAction(
                new ChangeParameterAction(Host, parameterToUpdate, stValue, false), bRecordForUndo);
        }

	
		/// <summary>
		/// Only while monitoring exists (online): monitoring values are reloaded and the monitoring
		/// area resized.
		/// </summary>
		internal void AdaptGlobalDisplayMode()
		{
            if (InlineMonitoring != null)
            {
                InlineMonitoring.Refill(Host, true);
                AdjustMonitoringArea();
            }
        }
		
		/// <summary>
		/// Switches the view between offline and online, and moves prepared parameter values
		/// between the online memory and the boxes.
		/// </summary>
		internal void AdaptOnlineMode()
		{
			// update connection and pin forced value cache
			RebuildForcedValueCache();

			// go offline
			if ((Host.OnlineState.OnlineApplication == Guid.Empty) || !_visible && _visibilityChangeNotificationEnabled)
			{
				// The offline branch runs when no application is online, or when the view is
				// hidden and visibility notifications are enabled; it only acts if monitoring is
				// still active.
				if (InlineMonitoring != null)
				{
					InlineMonitoring.Refill(Host, true);
					// Unsubscribed before Dispose so no Changed event arrives afterwards; null
					// then marks offline mode for IsInputAssistantEnabled and
					// AdaptGlobalDisplayMode.
					InlineMonitoring.Changed -= new InlineMonitoringEventHandler(OnInlineMonitoringChanged);
					InlineMonitoring.Dispose();
					InlineMonitoring = null;

					// repaint all connections such that they have the
					// correct color and line-width
					InvalidateAll();
					Validate();

					// update prepared parameters
					if (Host.OnlineState.OnlineApplication == Guid.Empty)
					{
					    // Prepared values are written back only on a real logout, not when the
					    // view is merely hidden; each box recorded as cleared loses its prepared
					    // parameters, without an undo record.
					    if (CFCPreparedParameterHandler.Instance.ClearedParameterElementIds.Any())
					        Host.AttemptToModify();
                        foreach(long lngElementId in CFCPreparedParameterHandler.Instance.ClearedParameterElementIds)
						{
							Host.PerformAction(
								new ClearParametersAction(Host, lngElementId, false, true), false);
						}
 
                        if (CFCPreparedParameterHandler.Instance.ParameterValues.Any())
                            Host.AttemptToModify();
                        // Each recorded value updates the box's online prepared parameter with the
                        // same identifier (compared ignoring case) or creates a new one; a null
                        // value becomes an empty string.
                        foreach(KeyValuePair<long, object> value in CFCPreparedParameterHandler.Instance.ParameterValues)
						{
							ICFCParameter2 parameterToUpdate = Host.ImplementationObject.Find(value.Key) as ICFCParameter2;
							ICFCElement4 box = Common.GetOwner(parameterToUpdate) as ICFCElement4;

							if (box != null)
							{
								ICFCParameter2 parameter = null;
                                if (box.PreparedParameters != null)
                                {
                                    parameter = box.PreparedParameters.OfType<ICFCParameter2>()
                                        .FirstOrDefault(p => p.Identifier.Equals(parameterToUpdate.Identifier, StringComparison.InvariantCultureIgnoreCase) && 
                                            p.Origin == ParameterOrigin.Online);
                                }

                                if (parameter != null)
                                {
                                    ChangeParameterValue(box.Id, parameter, value.Value != null ? value.Value.ToString() : String.Empty, false);
                                }
                                else
                                {
                                    ICFCParameter2 parameterNew = APEnvironment.CreateCFCParameter();
                                    parameterNew.Identifier = parameterToUpdate.Identifier;
                                    parameterNew.Type = parameterToUpdate.Type;
                                    if (value.Value != null)
                                        parameterNew.Value = value.Value.ToString();
                                    else
                                        parameterNew.Value = String.Empty;
                                    parameterNew.Origin = ParameterOrigin.Online;

                                    AddParameter(box.Id, parameterNew, true, false);
                                }
							}
						}
						
						// reset online monitoring memory
						CFCPreparedParameterHandler.Instance.Clear();
					}
				}
			}

			// go online
			else
			{
				// Monitoring is created and subscribed only once; later calls while online just
				// refill it.
				if (InlineMonitoring == null)
				{
					InlineMonitoring = new InlineMonitoring(this, Host);
					InlineMonitoring.Changed += new InlineMonitoringEventHandler(OnInlineMonitoringChanged);
				}

				InlineMonitoring.Refill(Host, true);
				AdjustMonitoringArea();

				// initialize prepared parameter memory
				IEnumerable<ICFCParameter2> preparedParameters =
					Host.ParameterImplementationObject.ParameterManager.GetAllParameters(ParameterOrigin.Online);

				// Snapshots the online parameters of boxes that are not marked as cleared and
				// whose text at Inputs + Outputs + 1 is non-empty. For a box with 2 inputs and 1
				// output that is text index 4.
				CFCPreparedParameterHandler.Instance.PreparedValuesPending = false;
				foreach (ICFCParameter2 parameter in preparedParameters)
				{
					ICFCElement owningBox = Common.GetOwner(parameter) as ICFCElement;
					if (owningBox != null && !CFCPreparedParameterHandler.Instance.ClearedParameterElementIds.Any(p => p == owningBox.Id) &&
						!string.IsNullOrEmpty((owningBox.Texts[owningBox.Inputs.Count + owningBox.Outputs.Count + 1] as ICFCText).Text))
					{
						CFCPreparedParameterHandler.Instance.AddParameterValue(parameter.Id, parameter.Value, owningBox.Id);
					}
				}
			}
			// Repaints in both branches.
			Control.Invalidate();
		}

		/// <summary>
		/// Reports only the first selected item. Its text selection is packed with the item id into
		/// one position value; -1 means nothing is selected.
		/// </summary>
		public void GetSelection(out long position, out int length)
		{
			if (SelectedItems.Length != 0)
			{
				long cellId = SelectedItems[0];
				GfxCell cell = GetCellForItem(cellId);
				CFCTextCell textCell = cell as CFCTextCell;

				// For a box, the editable text is the one at index Inputs.Count + Outputs.Count,
				// the layout InsertNewObject builds.
				if (textCell == null && cell is CFCBoxElementCell)
				{
					ICFCElement element = Host.ImplementationObject.Find(cellId) as ICFCElement;
					if (element != null)
					{
						int index = element.Inputs.Count + element.Outputs.Count;
						ICFCText text = element.Texts[index] as ICFCText;
						textCell = GetCellForItem(text.Id) as CFCTextCell;
					}
				}

				if (textCell != null)
				{
					// The start is masked to 15 bits so the short cast stays non-negative; for
					// example 40000 & 0x7FFF gives 7232.
					position = PositionHelper.CombinePosition(cellId, (short) (textCell.SelectionStart & 0x7FFF));
					length = textCell.SelectionLength;
				}
				else
				{
					position = PositionHelper.CombinePosition(cellId, 0);
					length = 0;
				}
			}
			else
			{
				position = -1;
				length = 0;
			}
		}

		/// <summary>
		/// Selects the single item encoded in position and brings it into view and focus; a text
		/// cell enters editing at the unpacked offset.
		/// </summary>
		public void Select(long position, int length)
		{
			GfxCell select = null;
			long id;
			short index;
			try
			{
				// Deselection and selection run inside one BeginUpdate/EndUpdate pair, closed in
				// finally.
				BeginUpdate(false);
				DeselectAll();

				PositionHelper.SplitPosition(position, out id, out index);

				GfxCell cell = GetCellForItem(id);
				if (cell != null)
				{
					select = cell;
					cell.Selected = true;
					Control.EnsureVisible(cell);
					cell.Focus();
					Control.Focus();
				}
			}
			finally
			{
				EndUpdate(false);
			}

			// Editing starts only after EndUpdate has run, and only for text cells.
			if(select != null && select is CFCTextCell)
                ((CFCTextCell)select).BeginEdit(index, length);
			
			AdjustMonitoringArea();
		}

        /// <summary>
        /// Lazily yields one range per selected item, using the same box-text lookup as the
        /// single-selection GetSelection; cells without a text yield offset 0 and length 0.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
        {
            foreach (long id in SelectedItems)
            {
                GfxCell cell = GetCellForItem(id);
                CFCTextCell textCell = cell as CFCTextCell;

                if (textCell == null && cell is CFCBoxElementCell)
                {
                    ICFCElement element = Host.ImplementationObject.Find(id) as ICFCElement;
                    if (element != null)
                    {
                        int index = element.Inputs.Count + element.Outputs.Count;
                        ICFCText text = element.Texts[index] as ICFCText;
                        textCell = GetCellForItem(text.Id) as CFCTextCell;
                    }
                }

                int startPos = (textCell != null) ? textCell.SelectionStart : 0;
                int length = (textCell != null) ? textCell.SelectionLength : 0;
                yield return new SourceRange(PositionHelper.CombinePosition(id, (short)startPos), length);
            }
        }

        /// <summary>
        /// Applies a set of ranges as a multi-selection; each text cell found starts editing at its
        /// range, and the last cell found is scrolled into view.
        /// </summary>
        public void Select(IEnumerable<SourceRange> selection)
        {
            GfxCell select = null;
            try
            {
                BeginUpdate(false);
                Control.BeginMultiSelection();
                DeselectAll();

                if (selection != null)
                {
                    foreach (SourceRange sr in selection)
                    {
                        long id;
                        short index;
                        PositionHelper.SplitPosition(sr.Position, out id, out index);

                        GfxCell cell = GetCellForItem(id);
                        if (cell != null)
                        {
                            select = cell;
                            cell.Selected = true;

                            if (cell is CFCTextCell)
                            {
                                Control.Focus();
                                ((CFCTextCell)cell).BeginEdit(index, sr.Length);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Both brackets are closed in finally so an exception cannot leave the control in
                // update or multi-selection mode.
                EndUpdate(false);
                Control.EndMultiSelection();
            }

            if (select != null)
            {
                Control.EnsureVisible(select);
                Control.Focus();
            }
        }

		/// <summary>
		/// Categories come from the cell only when exactly one CFCCell is selected; otherwise null.
		/// </summary>
		internal IInputAssistantCategory[] GetInputAssistantCategories()
		{
			if ((SelectedItems == null) || (SelectedItems.Length != 1))
				return null;

			long cellId = SelectedItems[0];
			CFCCell cell = GetCellForItem(cellId) as CFCCell;
			if (cell == null)
				return null;

			return cell.InputAssistantCategories;
		}

        IEnumerable<IInputAssistantCategory> ICFCViewModel.InputAssistantCategories
        {
            get { return GetInputAssistantCategories(); }
        }

        public void InputAssistantCompleted(string text)
        {
            if ((SelectedItems == null) || (SelectedItems.Length != 1))
                return;

            long cellId = SelectedItems[0];
            CFCCell cell = GetCellForItem(cellId) as CFCCell;
            if (cell != null)
                cell.InputAssistantCompleted(text);
        }

		/// <summary>
		/// The assistant is off while inline monitoring is active and whenever the single selected
		/// cell offers no categories.
		/// </summary>
		public bool IsInputAssistantEnabled
		{
			get 
			{
				if ((SelectedItems == null) || (SelectedItems.Length != 1))
					return false;

				if (InlineMonitoring != null)
					return false;

				long cellId = SelectedItems[0];
				CFCCell cell = GetCellForItem(cellId) as CFCCell;
				if (cell == null)
					return false;

				return cell.InputAssistantCategories != null;
			}
		}

		/// <summary>
		/// Handles a connection drawn in the control. The modify check comes before the compound
		/// action, so a refusal opens nothing.
		/// </summary>
		void OnConnected(object sender, CFCConnectedEventArgs e)
		{
			if (!Host.AttemptToModify())
				return;

			try
			{
				Host.BeginCompoundAction();

				// Every action produced while establishing the connection is performed and
				// recorded inside the same compound action.
				EstablishConnection(e.SourcePin, e.DestinationPin, delegate(IUndoableAction action)
				{
					Host.PerformAction(action, true, true);
				});

				// The colors of all connections on the source pin are refreshed, both pins are
				// repainted, and the view is validated.
				RefillConnectionColorTable(Common.GetAssociatedConnections(Host.ImplementationObject, e.SourcePin), true);
				Invalidate(e.SourcePin.Id);
				Invalidate(e.DestinationPin.Id);
				Validate();
			}
			finally
			{
				Host.EndCompoundAction();
			}
		}
	}
}
