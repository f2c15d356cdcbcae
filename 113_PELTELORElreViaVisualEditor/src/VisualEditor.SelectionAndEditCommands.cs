namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Validation;
	using PELTELOR.ElreVia.VisualObject;

	using PELTELOR.ElreVia.PropertyView;

	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.ToolBox;

	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Components;

	using System.Diagnostics;
	using PELTELOR.ElreVia.VisualElem;

	using System.Runtime.CompilerServices;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Represents the ELREVIA Visualization Editor.
	/// </summary>
	public partial class VisualEditor : 
		UserControl, IVisualEditor3,
		IEditor, //returned from IEditorView.Editor()
		IPropertyViewModelProvider4,
		IHasOnlineMode2,
		IHasToolBoxItems2,
		IGenericInterfaceExtensionProvider,
		IKeyHandlingView,
		IVisualElemListProvider,
		IHasAssociatedOnlineHelpTopic
	{
		#region IVisualEditor2 members

		/// <summary>
		/// Gets the current selection. Return value is specified through the output parameters nPosition and nLength.
		/// </summary>
		/// <param name="nPosition">return parameter for an object specific position</param>
		/// <param name="nLength">return parameter for a control specific position extension</param>
		public void GetSelection(out long nPosition, out int nLength)
		{
			IPropertyViewEx3 propView = _propertyView as IPropertyViewEx3;
			if (propView != null)
			{
				IPropertyViewNode[] selectedNodes = propView.GetSelectedNodes();

				IVisualElem[] selectedElements = this.CurrentVisualElemList.SelectedElements;
				if ((selectedElements.Length == 1) && (selectedNodes.Length == 1))
				{
					IVisualElem2 selectedElement = (IVisualElem2)selectedElements[0];

					IVisualSourcePosition2 pos = Common.CreateSourcePosition2();
					Debug.Assert(pos != null, "pos != null");

					if (selectedElements[0] is IVisualElem6)
					{
						// Elements with an id are addressed by that id. The others are addressed
						// by their index in the list, and both values are truncated to short.
						pos.SetElementNumber((short)((IVisualElem6)selectedElements[0]).Id);
					}
					else
					{
						pos.SetElementNumber((short)this.CurrentVisualElemList.FindElement(selectedElements[0]));
					}
					// The control offset packs a sub offset and a length, and SplitPosition takes
					// them apart again.
					long nOffset = propView.GetEditPositionOffset(selectedNodes[0], 1 /* control */);
					int nSubOffset = 0;
					ControlPositionHelper.SplitPosition(nOffset, out nSubOffset, out nLength);

					ITypeNode nodeType = selectedElement.GetTypeNodeByObject(selectedNodes[0]);
					if (nodeType != null)
					{
						if (selectedNodes[0].Item.DataObject is IVariableWithConversion)
						{
							IVisualSourcePosition6 pos6 = (IVisualSourcePosition6)pos;
							pos6.SetTypeNodeId(nodeType.IdNumber);
							if (selectedNodes[0].Item.EditorFactory is IConversionForVariableEditorFactory)
							{
								pos6.IsSubValueConversion = true;
							}
							// The sub offset is truncated to short when it is combined with the
							// base position, so InternSelect sees it through
							// PositionHelper.SplitPosition.
							nPosition = PositionHelper.CombinePosition(pos6.Position, (short)nSubOffset);
							return;
						}
						else
						{
							pos.SetTypeNodeId(nodeType.IdNumber);
							nPosition = PositionHelper.CombinePosition(pos.Position, (short)nSubOffset);
							return;
						}
					}
					else if (selectedNodes[0].Item.DataObject is IInputActionData)
					{
						IInputActionData actionData = (IInputActionData)selectedNodes[0].Item.DataObject;
						pos.SetCompilePosition(true);
						pos.SetConfiguredInput(true);
						pos.ConfiguredInputEventNr = actionData.EventNr;
						pos.ConfiguredInputActionNr = actionData.ActionNr;
						// Only the upper 16 bits of the sub offset carry the action data. They are
						// shifted down, so a sub offset of 0x00030005 gives data 3. Note that
						// nSubOffset here is the int sub offset from
						// ControlPositionHelper.SplitPosition, not a position short.
						int data = (Int32)(nSubOffset & 0xFFFF0000) >> 16;
						pos.ConfiguredInputActionData = data;
						nPosition = PositionHelper.CombinePosition(pos.Position, (short)nSubOffset);
						return;
					}
					else if (selectedElement.InstanceName != null)
					{
						pos.SetElementName(true);
						nPosition = PositionHelper.CombinePosition(pos.Position, (short)nSubOffset);
						return;
					}
				}
			}
			// -1 with length 0 means no single element with a single selected property node.
			nPosition = -1;
			nLength = 0;
		}

		/// <summary>
		/// Selects a distinct position in the element list or element layout maintained by the view
		/// </summary>
		/// <param name="nPosition">Position to be selected</param>
		/// <param name="nLength">length of the region to be selected</param>
		public void Select(long nPosition, int nLength)
		{
			// A first attempt can fail because a data array update reloads the element list before
			// the node can be selected. The second call runs with the updated list, and its result
			// is ignored.
			if (!InternSelect(nPosition, nLength))
			{
				// update data array and try to select again
				InternSelect(nPosition, nLength);
			}
		}

		bool InternSelect(long nPosition, int nLength)
		{
			bool bSuccess = true;
			IVisualSourcePosition desiredVisualSourcePosition = Common.CreateSourcePosition();
			IVisualSourcePosition7 pos7 = desiredVisualSourcePosition as IVisualSourcePosition7;
			long basePosition = 0;
			short nSubOffset = 0;
			PositionHelper.SplitPosition(nPosition, out basePosition, out nSubOffset);

			int nProperty = nSubOffset;
			desiredVisualSourcePosition.Position = basePosition;

			// for visu objects and VCD: select element
			short nElem = desiredVisualSourcePosition.ElementNumber;
			// A negative element number means the position names no element. An empty list leaves
			// nothing to select, so the method returns true without changing anything.
			if (nElem >= 0 && CurrentVisualElemList.Count > 0)
			{
				this.Focus();
				CurrentVisualElemList.SelectAll(false);

				IVisualElem elemToSelect = null;

				// The list is treated as uniform. If the first element carries ids, every lookup
				// goes by id; otherwise the element number is taken as a list index and
				// bounds-checked.
				if (CurrentVisualElemList[0] is IVisualElem6)
				{
					elemToSelect = FindElementById(nElem);
				}
				else
				{
					if (nElem < this.CurrentVisualElemList.Count)
					{
						elemToSelect = CurrentVisualElemList[nElem];
					}
				}
				if (elemToSelect != null && elemToSelect.DescriptionTree != null)
				{
					elemToSelect.GetPropertyRootNode();
				}

				// select element and node
				IPropertyViewNode nodeSel = null;
				if (elemToSelect != null)
				{
					// Data array updates are only offered while offline. Each update is confirmed
					// by the user, and the default answer is No.
					if (!_bOnline)
					{
						bool bModified = false;
						//DataArrayElement Updater
						// Only do this, if we are not logged in, because the PVis might not be ready now
						//VisuFb Table (simple table from the Toolbox)
						if ("Table".Equals(elemToSelect.ElementName) && "VisuFbElemTable".Equals(elemToSelect.TypeName))
						{
							ITableElementDataArrayUpdater upd = ComponentManager.Singleton.CreateInstance(Guids.TABLE_ELEMENT_DATA_ARRAY_UPDATER) as ITableElementDataArrayUpdater;
							if (upd != null && upd.HasArrayDeclarationChanged(elemToSelect, _metaObject.ObjectGuid) &&
								SystemInstances.MessageService.Prompt(Strings.UpdateDataArray_Question,
									PromptChoice.YesNo,
									PromptResult.No,
									"VisualEditor_UpdateDataArray_Question_Prompt") == PromptResult.Yes)
							{
								upd.UpdateDataArray(elemToSelect, _metaObject.ObjectGuid);
								bModified = true;
							}
						}
						else if (TableElementDataArrayUpdater.HasArrayDeclarationChanged(elemToSelect, _metaObject.ObjectGuid) &&
							SystemInstances.MessageService.Prompt(Strings.UpdateDataArray_Question1,
								PromptChoice.YesNo,
								PromptResult.No,
								"VisualEditor_UpdateDataArray_Question1_Prompt") == PromptResult.Yes)
						{
							this._tableElementDataArrayUpdater.UpdateDataArray(elemToSelect, _metaObject.ObjectGuid);
							bModified = true;
						}

						//modified
						if (bModified)
						{
							// After an array update, the element list and the language model of
							// the object are rebuilt, so the selection below works on current
							// data.
							this.Reload();
							SystemInstances.LanguageModelMgr.RemoveLanguageModelOfObject(this._metaObject.ProjectHandle, this._metaObject.ObjectGuid);

							if (this._metaObject.Object is ILanguageModelProvider)
							{
								ILanguageModelProvider modProvider = (ILanguageModelProvider) this._metaObject.Object;
								SystemInstances.LanguageModelMgr.PutLanguageModel(modProvider, false);
							}

						}
					}

					ushort elementSpecificPosition = 0;

					elemToSelect.Selected = true;

					if (elemToSelect is IVisualElem15)
					{
						((IVisualElem15)elemToSelect).FirstSelected = true;
					}

					if (desiredVisualSourcePosition.IsTypeNodePosition)
					{
						short typeNodeID = desiredVisualSourcePosition.TypeNodeId;
						if (typeNodeID != -1)
						{
							// A type node id of -1 means no type node. Other ids are expected to
							// fit into 12 bits.
							Debug.Assert(typeNodeID < 4096);

							if (Utilities.IsElementInstalled(elemToSelect.TypeName))
							{
								IComplexInput noUsedReference = null;
								ITypeNode nodeType = FindTypeNodeById(elemToSelect, typeNodeID, out noUsedReference);
								if (null != nodeType)
								{
									IVisualSourcePosition6 pos6 = (IVisualSourcePosition6)desiredVisualSourcePosition;
									if (pos6.IsSubValueConversion)
									{
										// 0x100000000000 & 0xF00000000000 is 0x100000000000, so
										// bit 44 is set on the CRC id. That bit asks for the
										// conversion sub-node instead of the plain property node.
										long adjustment = 0xF00000000000;
										long nodeId = nodeType.CRCIdNumber;
										nodeId |= 0x100000000000 & adjustment;
	
										nodeSel = elemToSelect.GetPropertyNodeAsObject(nodeId) as IPropertyViewNode;
									}
									else if (noUsedReference == null)
									{
										nodeSel = elemToSelect.GetPropertyNodeAsObject(nodeType.CRCIdNumber) as IPropertyViewNode;
									}
									else
									{
										IComplexInput4 complexInput = noUsedReference as IComplexInput4;
										if (complexInput != null)
										{
											nodeSel = complexInput.GetPropertyViewNode(nodeType.CRCIdNumber);
										}
									}
								}
							}
							else
							{
								// Elements whose type is not installed have no usable property
								// tree, so the selection is dropped again.
								elemToSelect.Selected = false;
							}
						}
					}
					else if (desiredVisualSourcePosition.ConfiguredInput)
					{
						IVisualSourcePosition2 pos2 = (IVisualSourcePosition2)desiredVisualSourcePosition;
						int eventNr = pos2.ConfiguredInputEventNr;
						int actionNr = pos2.ConfiguredInputActionNr;
						IInputConfiguration inputConfig = elemToSelect.InputConfiguration; 
						// Both the event index and the action index are range-checked.
						if (eventNr >= 0 && eventNr < inputConfig.InputEvents.Length &&
							actionNr >= 0 && actionNr < inputConfig.InputEvents[eventNr].Actions.Length)
						{
							IInputEvent inputEvent = inputConfig.InputEvents[eventNr];
							IInputAction inputEle = inputEvent.Actions[actionNr];

							nodeSel = elemToSelect.GetPropertyNodeAsObject(inputEle) as IPropertyViewNode;

							// The low six bits of the incoming position are moved into bits 16 and
							// up of nProperty. This matches the way GetSelection packs the action
							// data into the upper half of the sub offset.
							int offsetCast = (int)(nPosition & 0x3F);
							nProperty |= (offsetCast << 16);
						}
					}
					else if (desiredVisualSourcePosition.ElementName)
					{
						Debug.Assert(elemToSelect.InstanceName != null);

						nodeSel = elemToSelect.GetPropertyNodeAsObject(elemToSelect.InstanceName) as IPropertyViewNode;
					}
					else if (pos7 != null && pos7.IsElementSpecificPosition(out elementSpecificPosition))
					{
						IVisualElemMember traceMember = elemToSelect.GetVisualElemMember("Trace");
						if (traceMember != null && traceMember.Value is ITraceMgrPacketContainer)
						{
							ITypeNodeTree tree = elemToSelect.DescriptionTree;
							foreach (ITypeNode node in tree.TypeNodes)
							{
								if ("Trace".Equals(node.CompletePath))
								{
									nodeSel = elemToSelect.GetPropertyNodeAsObject(node.CRCIdNumber) as IPropertyViewNode;
									nLength = 0;
									break;
								}
							}
						}
					}
					if (nodeSel != null)
					{
						IPropertyViewEx3 propView = AssurePropertyViewShown() as IPropertyViewEx3;
						if (propView != null)
						{
							propView.CheckEditorViewInFront();
							propView.UpdateModel();

							propView.ChangeSelection(new IPropertyViewNode[] { nodeSel });
							try
							{
								// Selecting a character range is only tried for a positive length.
								// Reading the offset back detects a range that the editor clamped,
								// and that mismatch makes Select retry once.
								if (nLength > 0)
								{
									propView.SetEditPositionOffset(nodeSel, 1 /* control */, ControlPositionHelper.CombinePosition(nProperty, nLength), false);
									if (propView.GetEditPositionOffset(nodeSel, 1) != ControlPositionHelper.CombinePosition(nProperty, nLength))
									{
										bSuccess = false; // current eig select failed
									}
								}
							}
							catch (ArgumentOutOfRangeException) { } // could not select a single character offset, because the source position was outdated.
						}
					}

				}
				Invalidate();
			}

			return bSuccess;
		}
		#endregion

		#region IVisualEditor methods
		public void UnmarkAll(object tag)
		{

		}
		#endregion

		#region IEditorView members

		#region IEditorView properties/accessors

		/// <summary>
		///  Gets the Editor instance (like defined in IView returned from IEditorView.Editor)
		/// </summary>
		/// <value></value>
		public IEditor Editor
		{
			get { return this; }
		}
		#endregion

		#region IEditorView methods

		public void Mark(long nPosition, int nLength, object tag)
		{

		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			// Not realized for visu editor
			return 0;
		}
		#endregion
		#endregion

		#region Standard commands and methods - IStandardCommandHandler members

		/// <summary>
		///  Asks whether the command with the given guid can be executed.
		/// 
		///  The command is usually contained
		///  in a category that contains globally usable commands.
		///  The editor implementing this interface can specify
		///  which commands can be executed in its context. If a command
		///  can be executed it usually affects the control shown in the editor.
		/// </summary>
		/// <param name="commandGuid">Guid of the command in question</param>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// All edit commands are disabled while an online application is attached.
			if (this.OnlineState.OnlineApplication != Guid.Empty) return false;
			if (commandGuid == Guids.EditUndo)
			{
				return this._undoMgr.CanUndo;
			}
			else if (commandGuid == Guids.EditRedo)
			{
				return this._undoMgr.CanRedo;
			}
			else if (commandGuid == Guids.EditCut)
			{
				return this.CanCut;
			}
			else if (commandGuid == Guids.EditCopy)
			{
				return this.CanCopy;
			}
			else if (commandGuid == Guids.EditPaste)
			{
				return this.CanPaste;
			}
			else if (commandGuid == Guids.EditDelete)
			{
				return this.CanDelete;
			}
			else if (commandGuid == Guids.EditSelectAll)
			{
				return this.CanSelectAll;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		///  Executes the command with the given guid i.e.
		///  the command specific code is executed.
		/// 
		///  The command is usually contained
		///  in a category that contains globally usable commands.
		///  The editor implementing this interface can specify
		///  which commands can be executed in its context. If a command
		///  can be executed it usually affects the control shown in the editor.
		/// </summary>
		/// <param name="commandGuid">Guid of the command in question</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditUndo)
			{
				IMetaObject meta = this.GetObjectToModify();
				if (meta == null)
					return;

				this._undoMgr.Undo();
				this.UpdatePropertyView();
				this.Invalidate();
			}
			else if (commandGuid == Guids.EditRedo)
			{
				IMetaObject meta = this.GetObjectToModify();
				if (meta == null)
					return;

				this._undoMgr.Redo();
				this.UpdatePropertyView();
				this.Invalidate();
			}
			else if (commandGuid == Guids.EditCut)
			{
				this.Cut();
			}
			else if (commandGuid == Guids.EditCopy)
			{
				this.Copy();
			}
			else if (commandGuid == Guids.EditPaste)
			{
				this.Paste();
			}
			else if (commandGuid == Guids.EditDelete)
			{
				this.Delete();
			}
			else if (commandGuid == Guids.EditSelectAll)
			{
				this.SelectAll();
			}
			// Every command repaints, including unknown guids.
			this.Invalidate();
		}

		#region edit commands - IStandardCommandHandler members
		#region cut

		/// <summary>
		/// Gets a value indicating whether it is possible to cut to the content of the visualization
		/// </summary>
		private bool CanCut
		{
			get { return CanCopy && CanDelete; }
		}

		/// <summary>
		/// Cuts the selected elements - this is a clipboard process: The selected elements will be removed from the 
		/// visualization and copied to the clipboard for later insertion at an other location
		/// </summary>
		private void Cut()
		{
			try
			{
				// Copy runs before Delete, so the clipboard is filled before the elements are
				// removed. Copy reports its own errors, and Delete still runs after a failed copy.
				Copy();
				Delete();

			}
			catch (Exception ex)
			{
				SystemInstances.MessageService.Error(ex.Message, "VisualEditor_Cut_Error");
			}
		}
		#endregion

		#region copy

		/// <summary>
		/// Gets a value indicating whether it is possible to copy to the content of the visualization
		/// </summary>
		private bool CanCopy
		{
			get
			{
				return this.HasSelectedElements();
			}
		}

		/// <summary>
		/// Copies the selected elements to the clipboard for later insertion at an other location
		/// </summary>
		private void Copy()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				CopyToClipboard();
				// Resetting the shared paste offset makes the first paste after a copy land one
				// PASTE_OFFSET away from the source. Each further paste moves one step more.
				VisualEditor._nPasteOffset = 0;
			}
			catch (Exception ex)
			{
				SystemInstances.MessageService.Error(ex.Message, "VisualEditor_Copy_Error");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region paste

		/// <summary>
		/// Gets a value indicating whether it is possible to paste the content from the clipboard into the visualization
		/// </summary>
		private bool CanPaste
		{
			get
			{
				try
				{
					IDataObject iData = Clipboard.GetDataObject();
					// Any clipboard access failure, such as the clipboard being held by another
					// process, counts as nothing to paste.
					return ((iData != null) && (iData.GetDataPresent(typeof(byte[]))));
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Pastes the content from the clipboard into the visualization
		/// </summary>
		private void Paste()
		{
			try
			{
				IDataObject iData = Clipboard.GetDataObject();
				IMetaObject meta = this.GetObjectToModify();
				if ((iData != null) && (iData.GetDataPresent(typeof(byte[])))
					&& (meta != null))
				{
					try
					{
						// All pasted elements and hotkeys are grouped into one undo step. The
						// finally block closes the group even when pasting throws.
						this._undoMgr.BeginCompoundAction("Paste");
						SetUseNonCompactElementId();

						byte[] baData = (byte[])iData.GetData(typeof(byte[]));
						ChunkedMemoryStream cms = new ChunkedMemoryStream(baData);

						// deselect all already selected elements 
						this.CurrentVisualElemList.SelectAll(false);
						// The offset is static, so successive pastes in any editor instance
						// cascade: 10, 20, 30 and so on for a step of 10.
						VisualEditor._nPasteOffset += VisualEditor.PASTE_OFFSET;

						PasteFromStream(cms);
						cms.Close();

						// either Update or InvalidateForInstall is necessary
						this.CurrentVisualElemList.Update(VisualUpdateFlags.InvalidateForInstall);

						UpdatePropertyView();

						this.Invalidate();
					}
					finally
					{
						this._undoMgr.EndCompoundAction();
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region delete

		/// <summary>
		/// Gets a value indicating whether it is possible to delete the selected elements
		/// </summary>
		private bool CanDelete
		{
			get
			{
				return HasSelectedElements();
			}
		}

		/// <summary>
		/// Deletes the selected elements
		/// </summary>
		private void Delete()
		{
			this.DeleteSelectedElements();
		}
		#endregion

		#region select all
		/// <remarks>
		/// For the implementation of SelectAll() we rely on the underlying IVisualElemList[A].
		/// This implementation will therefore **not** trigger any notifications about selection changes.
		/// Using SelectAll() (in the future) may adjust the selection state of the VisualElements bypassing
		/// the IVisualObject for these notifications, because the IVisualObject may not be in charge (in case
		/// there is an online control tab opened in the editor).
		/// </remarks>
		/// <returns>true if one or more elements can be selected; false if not</returns>
		private bool CanSelectAll
		{
			get
			{
				// Select all needs at least two elements, so a single element is not offered.
				return (CurrentVisualElemList.Count > 1);
			}
		}

		/// <summary>
		/// Selects all the contained logical elements in the visualization.
		/// <para>
		/// - If we are currently working on a simple element list such as on a visualization object we select
		/// all the elements in the list. 
		/// </para>
		/// </summary>
		private void SelectAll()
		{
			CurrentVisualElemList.SelectAll(true);
			CheckSelectionForInstalledElements();
		}

		/// <summary>
		/// Selects all the contained logical elements in the view layout/visual element list
		/// </summary>
		/// <param name="bAll">true - all elements be selected; false - all elements be deselected</param>
		public void SelectAll(bool bAll)
		{
			CurrentVisualElemList.SelectAll(bAll);
			if (bAll) CheckSelectionForInstalledElements();
			Invalidate();
			Update();
		}

		public void SelectVisualElem(IVisualElem elem)
		{
			CurrentVisualElemList.SelectAll(false);
			elem.Selected = true;
			Invalidate();
			Update();
		}
		#endregion
		#endregion
		#endregion

		#region IPaste members

		/// <summary>
		/// Pastes from a stream
		/// </summary>
		/// <param name="stream">the stream</param>
		public void PasteFromStream(System.IO.Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// Clipboard entries are read one object at a time until Load returns null. An entry is
			// either a bare element or an element bundled with its hotkeys.
			IArchiveReader reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveReader);
			bool bHasRemovedElements = false;

			ITargetVisuLight mgr = Utilities.TargetVisuLight;
			// The light target check is only active when an object is loaded. Otherwise mgr is
			// null and all elements are pasted unchanged.
			if (mgr != null && _metaObject != null)
			{
				mgr.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			}
			else
			{
				mgr = null;
			}

			Debug.Assert(reader != null);
			reader.Initialize(stream);

			try
			{
				object data = reader.Load();
				while (data != null)
				{
					bool bDontCopy = false;
					bool bCheckMembers = false;

					IVisualElem elem = null;
					IHotkeyInput[] hotkeys = null;

					if (data is IVisualElem)
					{
						elem = (IVisualElem)data;
					}
					else if (data is VisuEditorClipboardData)
					{
						VisuEditorClipboardData dataHotkeys = (VisuEditorClipboardData)data;
						elem = dataHotkeys.VisualElement;
						hotkeys = dataHotkeys.Hotkeys;
					}

					if (mgr != null && mgr.IsTargetVisuLight())
					{
						string nameMappedElem = string.Empty;

						//Ellipse is paste as circle, is not a real problem
						IVisualElemMember member = elem.GetVisualElemMember("m_StaticType");
						if (member != null && member.Value != null)
						{
							String strElemName = member.Value.ToString();
							if (strElemName == "VISU_ST_RECTANGLE")
							{
								nameMappedElem = "Rectangle";
							}
							else if (strElemName == "VISU_ST_ROUNDRECT")
							{
								nameMappedElem = "Rounded Rectangle";
							}
							else if (strElemName == "VISU_ST_CIRCLE")
							{
								nameMappedElem = "Ellipse";
							}
							else if (strElemName == "VISU_ST_LINE")
							{
								nameMappedElem = "Line";
							}
							else if (strElemName == "VISU_PT_POLYGON")
							{
								nameMappedElem = "Polygon";
							}
							else if (strElemName == "VISU_PT_POLYLINE")
							{
								nameMappedElem = "Polyline";
							}
							else if (strElemName == "VISU_PT_POLYBEZIERS")
							{
								nameMappedElem = "Curve";
							}
						}
						else
						{
							nameMappedElem = elem.ElementName;
						}

						//For the TargetVisuLight not all elements are supported
						if (!mgr.IsSupportedElement(nameMappedElem))
						{
							bHasRemovedElements = true;
							bDontCopy = true;
						}
						else if (!(elem is IVisualElem5))
						{
							//The element is an archive element with unknown elementID Do nothing
						}
						else
						{
							IVisualElemMemberList members = ((IVisualElem5)elem).MemberList;
							for (int i = 0; i < members.Count; i++)
							{
								IVisualElemMember member1 = members[i];
								if (!mgr.IsSupportedElementMember(elem, member1.Id, false))
								{
									bHasRemovedElements = true;
									bCheckMembers = true;
								}
							}
						}
					}

					if (elem != null && !bDontCopy)
					{
						// The owning guid must be set before names and ids are renewed, because
						// formatted inputs with complex editors need the owner.
						elem.OwningObjectGuid = this.GetObjectToRead().ObjectGuid; // If we insert an formatted elem with a "IComplexInput2-Editor" the OwnerGuid is needed
						// Set new object guid, because the copied stuff belongs to another visualization object

						// Have to change all child elements in the same way as the 
						// top parent element. Used to generate a new guid for the
						// copied element.
						RecursiveUpdateGuidsAndNames(elem);

						if (bCheckMembers)
						{
							IVisualElemMemberList members = ((IVisualElem5)elem).MemberList;
							for (int i = 0; i < members.Count; i++)
							{
								IVisualElemMember member = members[i];
								// The index steps back after a removal, so the member that
								// follows a removed one is still checked.
								if (!mgr.IsSupportedElementMember(elem, member.Id, false))
								{
									members.Remove(member);
									i--;
								}
							}
						}

						elem.Offset(_nPasteOffset, _nPasteOffset);
						
						elem.Selected = true;

						// The first pasted element becomes the primary selection, because all
						// earlier selections were cleared before pasting.
						if (elem is IVisualElem15 && this.CurrentVisualElemList.SelectionCount == 0)
						{
							((IVisualElem15)elem).FirstSelected = true;
						}

						if (elem is IVisualElem4)
						{
							((IVisualElem4)elem).UpdateElementSpecificLanguageModelGuids();
						}
						
						this.AddVisualElement(null, elem, false);

						IVisualElem6 downCast = elem as IVisualElem6;
						if (null != hotkeys && null != downCast)
						{
							// Hotkeys are re-bound to the new id, which is why this runs after
							// RecursiveUpdateGuidsAndNames and AddVisualElement.
							AddHotkeysAction action = new AddHotkeysAction(this, hotkeys, downCast.Id);
							PerformUndoActions(new IUndoableAction[] { action }, true);
						}
					}

					data = reader.Load();
				}

				CheckSelectionForInstalledElements();

			}
			catch (Exception)
			{
			}
			if (bHasRemovedElements)
			{
				string strMessage = Strings.NotSupportedForTargetVisuLight_Error;
				SystemInstances.MessageService.Information(strMessage, "VisualEditor_Paste");
			}
		}

		private void RecursiveUpdateGuidsAndNames(IVisualElem elem)
		{
			Debug.Assert(elem != null);
			DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);

			// If copying to some other visualization the "unique-ness" should
			// be kept. That's why we change names and Guids.

			// ID of the copied item
			elem.Identification = Guid.NewGuid();

			// and the name
			elem.InstanceName = CurrentVisualObject.UniqueIdentifier;

			if (elem is IVisualElem6)
			{
				((IVisualElem6)elem).Id = -1;
				if (this.CurrentVisualObject is IVisualObject3)
				{
					((IVisualElem6)elem).Id = this.UniqueId;
				}
			}

			IVisualElem5 parent;
			IVisualElem[] children;
			if (Utilities.IsNestedElement(elem, out parent, out children))
			{
				for (int i = 0; i < children.Length; ++i)
				{
					// do the same for all child elements
					RecursiveUpdateGuidsAndNames(children[i]);
				}
			}
		}
		#endregion
		#region IStandardCommandHandler helpers
		private void DevelopmentVersionAssertion(bool bCondition)
		{
			// Just do the assertion check during the ELREVIA V3 development process
			if (((System.Windows.Forms.Form)SystemInstances.FrameForm).Text.EndsWith("(PRERELEASE VERSION - NOT FOR RESALE!)"))
			{
				Debug.Assert(bCondition);
			}
		}

		/// <summary>
		/// Copies an array of visual elements to the clipboard
		/// </summary>
		public void CopyToClipboard()
		{
			ChunkedMemoryStream stream = new ChunkedMemoryStream();
			IArchiveWriter writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveWriter);
			Debug.Assert(writer != null);
			writer.Initialize(stream, Encoding.Unicode);

			IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
			foreach (IVisualElem visuElem in selectedElements)
			{
				IHotkeyInput[] hotkeys = null;
				IVisualElem6 elem6 = visuElem as IVisualElem6;
				IVisualElem13 elem13 = visuElem as IVisualElem13;
				Rectangle relative = new Rectangle();
				Rectangle absolute = new Rectangle();
				// Elements with a relative rect are stored at their relative position. The offset
				// is reversed after saving, so the live element keeps its place.
				if (elem13 != null)
				{
					elem13.GetRect(ref relative, true, true, true);
					visuElem.GetRect(ref absolute, true, true);
					visuElem.Offset(relative.X - absolute.X, relative.Y - absolute.Y);
				}
				if (CurrentHotkeysConfiguration != null && elem6 != null)
				{
					// Hotkeys are copied only for elements that have an id, because the keys are
					// bound to that id.
					List<IHotkeyInput> keys = Utilities.GetHotkeysForElement(CurrentHotkeysConfiguration, elem6.Id, true);
					if (keys.Count > 0)
					{
						hotkeys = keys.ToArray();
					}
				}

				VisuEditorClipboardData clipData = new VisuEditorClipboardData(visuElem, hotkeys);
				writer.Save(clipData);

				if (elem13 != null)
				{
					// undo offset change
					visuElem.Offset(-(relative.X - absolute.X), -(relative.Y - absolute.Y));
				}
			}
			stream.Close();
			// The clipboard holds a raw byte array, which is the format CanPaste and Paste look
			// for.
			Clipboard.SetDataObject(stream.ToArray());
		}
		#endregion
	}
}
