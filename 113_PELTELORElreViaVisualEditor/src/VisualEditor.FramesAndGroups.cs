/*
 * Manages frames, image choice, element groups, online state and selection lookups for the visual
 * editor. Edits to frames and groups are wrapped as single-entry IUndoableAction arrays and handed
 * to PerformUndoActions, usually followed by Invalidate. Group membership after a move is worked
 * out from rectangle containment: the union rectangle of the selection is checked against each
 * group and its nested groups. Then elements are removed from their old parent, added to a new
 * group, or both. Several helpers expect exactly one selected element of a given kind and throw or
 * return null otherwise.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using static PELTELOR.ElreVia.Core.SystemInstances;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Controls.Common;
	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualEditor.Frameselection;
	using PELTELOR.ElreVia.Utilities;

	public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3
	{
		/// <summary>
		/// Marks each element as static or not by asking the painter to draw it, then writing the
		/// result into the element member named by typeName. Only elements implementing
		/// IVisualElem8 are processed; others are skipped. An element that the painter reports as
		/// static is still marked non-static if it has complex inputs, input events, standard input
		/// handling or user-management access rights.
		/// </summary>
		private void SaveStaticElementMembers()
		{
			System.Guid elemListId = Guids.VisualElementPainter;
			string typeName = "__StaticElementMember";
			IFlatVisualElementList visList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
			visList.Initialize(this.CurrentVisualElemList);

			IVisualElementPainter3 vep = (IVisualElementPainter3)ComponentManager.Singleton.CreateInstance(elemListId);
			vep.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			
			// The initial true is overwritten by the out value of DrawElement for every processed
			// element, so no element's result carries over to the next.
			bool bStaticElemChange = true;

			foreach (IVisualElem iVisuElem in visList)
			{
				if (iVisuElem is IVisualElem8)
				{
					vep.DrawElement(iVisuElem, true, null, ByteOrder.LittleEndian, out bStaticElemChange);
				
					//test inputs and events
					if (bStaticElemChange)
					{
						// Example: the painter reports static, but the element has one input
						// event; the second test fails, so the stored flag becomes false.
						bStaticElemChange = (iVisuElem.InputConfiguration.ComplexInputs.Length == 0) &&
						                    (iVisuElem.InputConfiguration.InputEvents.Length == 0) &&
						                    (!iVisuElem.InputConfiguration.StandardInputhandling);
					}

					IVisualElem14 visualElem14 = iVisuElem as IVisualElem14;
					// Any non-empty access-rights collection forces the flag to false, whatever
					// the drawing and input checks gave.
					if (visualElem14 != null && visualElem14.UserMgmtAccesRights != null && visualElem14.UserMgmtAccesRights.Count > 0)
					{
						bStaticElemChange = false;
					}

					//write result back
					IVisualElemMember staticElementMemberField = ((IVisualElem8)iVisuElem).GetVisualElemMember(typeName, true, bStaticElemChange);
					// When no member comes back for the name, nothing is written for this element.
					if (staticElementMemberField != null)
					{
						staticElementMemberField.Value = bStaticElemChange;
					}
				}
			}
		}

		#region IOnlineUI members

		/// <summary>
		/// Determines the online state which is best suited for the custom user interface.
		/// This method is called by <see cref="IOnlineUIServices"/> to determine the
		/// online state which is then assigned to <see cref="IHasOnlineMode"/> by
		/// the service.
		/// </summary>
		/// <param name="uiServices">Services to be used by the underlying object to determine the online state.</param>
		/// <param name="onlineState">The best suited online state of the user interface is assigned to this parameter.</param>
		/// <returns><c>true</c>, if proper online state was determined, <c>false</c> otherwise.</returns>
		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			// Null services are rejected before any state is read.
			if (uiServices == null)
				throw new ArgumentNullException("uiServices");

			GetObjectToRead();
			PELTELOR.ElreVia.Core.Online.ApplicationState appState = ApplicationState.Unknown;
			Guid guid = GetOnlineAppGuid();
			// With no primary project the handle becomes -1, so the project comparison below
			// normally fails and the offline branch is taken.
			int iPrimary = (Engine.Projects.PrimaryProject != null) ? Engine.Projects.PrimaryProject.Handle : -1;
			// The conditions are evaluated left to right with short-circuiting, so the
			// application-online query runs only for a non-empty guid in the primary project.
			if  ((guid != Guid.Empty) && 
				(_metaObject.ProjectHandle == iPrimary) && 
				Common.IsApplicationOnline(guid, ref appState) && 
				this.IsInstantiatableVisualization())
			{
				onlineState = new OnlineState();
				onlineState.OnlineApplication = guid;
				onlineState.InstancePath = null;
			}
			else
			{
				onlineState = new OnlineState();
				onlineState.OnlineApplication = Guid.Empty;
				onlineState.InstancePath = null;
			}
			// The result is true on both paths; the offline case is signaled by Guid.Empty in
			// OnlineApplication, not by the return value.
			return true;
		}

		/// <summary>
		/// Returns whether to notify the implementer only or all instances.
		/// </summary>
		/// <returns>
		///		<see langword="true"/> to notify the implementer only, 
		///		<see langword="false"/> to notify all instances.
		/// </returns>
		public bool NotifyOnly()
		{
			// Always true, so only this implementer is notified.
			return true;
		}


		/// <summary>
		/// Returns true when there is no meta object, or when the object has a parent that
		/// ContainsVisualManagerObject does not report; only in the remaining cases does the
		/// instantiation helper decide.
		/// </summary>
		private bool IsInstantiatableVisualization()
		{
			if (_metaObject == null)
				return true;
			if (_metaObject.ParentObjectGuid != Guid.Empty && !ContainsVisualManagerObject(_metaObject.ParentObjectGuid))
				return true;
			VisualizationInstantiationHelper instantiationHelper = new VisualizationInstantiationHelper(_metaObject);
			return instantiationHelper.IsInstantiatable();
		}

		/// <summary>
		/// Online state which is used to determine the state of the custom user interface.
		/// The state may be changed by the platform. The custom user interface may use this
		/// class to determine the optimal online state for the user interface.
		/// </summary>
		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set
			{
				_onlineState = value;
				// AdaptOnlineMode is skipped until the control's window handle exists, while the
				// caption is updated in every case.
				if (IsHandleCreated)
					AdaptOnlineMode(false);
				Engine.Frame.UpdateCaption(this);
			}
		}
		#endregion IOnlineUI members

		#region VisualElement Commands

		/// <summary>
		/// True only for exactly one selected element that implements IVisualElem6 and is a frame;
		/// zero or several selected elements give false.
		/// </summary>
		internal bool CheckFrameCommandsEnabledState()
		{
			IVisualElem[] sel = CurrentVisualElemList.SelectedElements;
			return (sel.Length == 1 && sel[0] is IVisualElem6 && sel[0].IsFrame);
		}

		internal void PerformResizeOfFrame(FrameSelectionEditor fse, IVisualElem6 elem6)
		{
			// The frame is resized only when its isotropic member exists and its value equals
			// "FIXED", compared case-insensitively.
			IVisualElemMember member = elem6.GetVisualElemMember(ISOTROPIC_TYPE);
			if (member != null) {
				if (string.Equals((string)member.Value,"FIXED", StringComparison.OrdinalIgnoreCase)) {
					Size max = Size.Empty;
					// The frame grows to the largest width and the largest height among its
					// referenced visualizations, taken independently. Example: references of
					// 200x100 and 150x300 give 200x300.
					IVisualObjectSearchAlgorithms3 alg = (IVisualObjectSearchAlgorithms3)ComponentManager.Singleton.CreateInstance(Guids.CachingVisualObjectSearchAlgorithms);
					foreach (IVisualFrameReference reference in fse.SelectedVisualizations) {
						int iProject = 0;
						Guid gdObject = Guid.Empty;
						if (alg.FindVisualization(reference.ReferencedVisualization, _metaObject.ProjectHandle, _metaObject.ObjectGuid, ref iProject, ref gdObject)) {
							IMetaObject vMetaObject = ObjectMgr.GetObjectToRead(iProject, gdObject);
							Debug.Assert(vMetaObject.Object is IVisualObject);
							IVisualObject iVis = (vMetaObject.Object as IVisualObject);
							// Size.Empty marks that no visualization has been found yet, so the
							// first one found seeds the maximum.
							if (max == Size.Empty) {
								max = iVis.Size;
							} else {
								Size vSz = iVis.Size;
								max = new Size(Math.Max(max.Width, vSz.Width), Math.Max(max.Height, vSz.Height));
							}
						}
					}
					// When no reference could be resolved, max stays empty and the frame is left
					// unchanged.
					if (max != Size.Empty) {
						int type = 4;
						Rectangle elemRect = Rectangle.Empty;
						IUndoableAction[] actions = new IUndoableAction[1];
						// Elements implementing IVisualElem13 use the overload with the extra
						// flag; others fall back to the IVisualElem6 form.
						if (elem6 is IVisualElem13) {
							((IVisualElem13)elem6).GetRect(ref elemRect, false, true, true);
						} else {
							elem6.GetRect(ref elemRect, false, true);
						}
						Point bottomRight = new Point(elemRect.X + elemRect.Width, elemRect.Y + elemRect.Height);
						// Only the bottom-right corner moves: it is set to the top-left corner
						// plus the maximum size. Example: a rectangle at (10,20) with max 200x300
						// gets its corner moved to (210,320).
						Point newBottomRight = new Point(elemRect.X + max.Width, elemRect.Y + max.Height);
						ModifyPointVisualElemAction mpAction = new ModifyPointVisualElemAction(this, elem6.Id, bottomRight, newBottomRight, type, bottomRight, ModifyPointAction.None);
						// The action is applied here through Redo and then passed with false as
						// the second argument. The other callers in this document pass true.
						mpAction.Redo();
						actions[0] = mpAction;
						PerformUndoActions(actions, false);
						UpdatePropertyView();
						this.Invalidate();
					}
				}
			}
		}

		internal void ExecuteFrameSelection(bool bRepaint)
		{
			IVisualElem[] arElements = this.CurrentVisualElemList.SelectedElements;
			// Exactly one selected frame is required; anything else throws instead of being
			// ignored.
			if (arElements.Length != 1 || !arElements[0].IsFrame)
				throw new InvalidOperationException(PELTELOR.ElreVia.VisualEditor.Strings.SingleSelectedFrameNecessary);
			IVisualElem6 iFrame = arElements[0] as IVisualElem6;
			if (iFrame == null)
				throw new InvalidOperationException("Implementation of IVisualElem6 necessary");
			IVisualFrameInfo frameInfo = iFrame.FrameInformation;
			Debug.Assert( frameInfo != null );
			FrameSelectionEditor fse = new FrameSelectionEditor(_metaObject.ProjectHandle, _metaObject.ObjectGuid, Utilities.GetFrameReferenceObjects(frameInfo));
			// One fixed id is used for both restoring and storing, so the dialog reopens with its
			// last saved position and state.
			Guid FSE_DIALOG_ID = new Guid("{F4D34BA8-2144-4573-B05B-FEC5EC68E741}");
			DialogHelper.RestoreStateWithPosition(fse, FSE_DIALOG_ID);
			DialogResult result = fse.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				// The dialog state is stored on OK even if the object then cannot be modified.
				DialogHelper.StoreState(fse, FSE_DIALOG_ID);
				IMetaObject metaObject = GetObjectToModify();
				// A null result from GetObjectToModify ends the command without changing
				// references or size.
				if (metaObject == null)
					return;

				IUndoableAction[] actions = new IUndoableAction[1]
				{new ChangeFrameReferencesAction(this, iFrame.Id, fse.SelectedVisualizations)};
				this.PerformUndoActions(actions, true);
				// The resize runs after the references are changed and reads the new selection
				// from the same dialog.
				PerformResizeOfFrame(fse, iFrame);

				//Update necessary for TabControl, because TabCount will be changed by Frelist
				if (iFrame.ElementName.Equals("TabControl"))
				{
					// Reload happens only when the caller asks for a repaint; the change
					// notification, property view update and invalidate run for a TabControl
					// either way.
					if (bRepaint)
						Reload();
					this.OnVisualElementChanged(iFrame, null);
					this.UpdatePropertyView();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Execute Commands for Image
		/// </summary>
		internal void ExecuteChooseImage()
		{
			IVisualElem[] arElements = this.CurrentVisualElemList.SelectedElements;
			// Requires exactly one selected element whose ElementName is exactly "Image"; the
			// comparison is case-sensitive.
			if (arElements.Length != 1 || !(arElements[0].ElementName == "Image"))
				throw new InvalidOperationException(PELTELOR.ElreVia.VisualEditor.Strings.SingleSelectedImageNecessary);
			IVisualElem6 iImage = arElements[0] as IVisualElem6;

			if (iImage == null)
				throw new InvalidOperationException("Implementation of IVisualElem6 necessary");

			ImagePool.IImagePoolInputAssistantHelper imagePoolInputAssistantHelper = (ImagePool.IImagePoolInputAssistantHelper)ComponentManager.Singleton.CreateInstance(Guids.ImagePoolInputAssistantHelper);
			imagePoolInputAssistantHelper.Initialize(_metaObject.ProjectHandle,_metaObject.ObjectGuid);
			string imagePath = imagePoolInputAssistantHelper.OpenImagePoolInputAssistantDialog(null, this, string.Empty);
			// A null or empty path, such as when nothing was chosen, leaves the element unchanged.
			if (!String.IsNullOrEmpty(imagePath)) 
			{
				IPropertyViewNode2 propView =  (IPropertyViewNode2)iImage.GetPropertyRootNode();
				IPropertyViewNode imageProperty = null;
				
				// Only direct children of the property root are scanned. The first node whose type
				// node carries an EditorType attribute equal to "Image", ignoring case, is used.
				for(int x = 0; x < propView.ChildCount; x++)
				{
					IPropertyViewNode node = propView.GetChild(x);
					PELTELOR.ElreVia.VisualElem.ITypeNode imgProperty = ((IVisualElem2)iImage).GetTypeNodeByObject(node);
					if (imgProperty != null && imgProperty.Attributes != null && 
						imgProperty.Attributes.HasAttribute("EditorType") && 
						string.Compare(imgProperty.Attributes.GetAttributeValue("EditorType").ToString(),"Image", StringComparison.OrdinalIgnoreCase) == 0)
					{
						imageProperty = node;
						break;
					}
				}
				// If no such property exists, the chosen path is dropped silently.
				if (imageProperty != null)
				{
					IPropertyViewNode[] nodes = new IPropertyViewNode[]{imageProperty};
					ArrayList arlist = new ArrayList();
					arlist.Add(imagePath);

					PropertyViewModelEventArgs args = new PropertyViewModelEventArgs(nodes, arlist);

					// The path is applied through the same property-change handler that the
					// property view uses, with the single node and single value paired by
					// position.
					OnPropertiesChanged(null, args);

				}
			}

		}
		#endregion VisualElement Commands

		#region Group Methods
		internal void GroupSelectedElements()
		{
			// Identification guids are collected before the action is built, so the action works
			// on ids rather than element references.
			List<Guid> selectedElementIds = new List<Guid>();
			foreach (IVisualElem iElem in this.CurrentVisualElemList.SelectedElements)
				selectedElementIds.Add(iElem.Identification);
			//When VisualElements are grouped there is a change. This has to be done in a recommended way for performance
			SetUseNonCompactElementId();
			// The unique id is read only after SetUseNonCompactElementId has been called.
			int uniqueId = UniqueId;
			IUndoableAction[] actions = new IUndoableAction[1]
				{new GroupSelectedElementsAction(this, selectedElementIds.ToArray(), uniqueId)};
			this.PerformUndoActions(actions, true);
			this.Invalidate();
		}

		internal void UngroupSelectedGroups()
		{
			// Selected elements that are not group elements are ignored; with no groups selected,
			// an empty array is still passed to the action.
			List<IVisualElem> visuElemGroups = new List<IVisualElem>();
			foreach (IVisualElem iElem in this.CurrentVisualElemList.SelectedElements)
				if (Utilities.IsGroupElement(iElem))
					visuElemGroups.Add(iElem);
			IUndoableAction[] actions = new IUndoableAction[1]
				{new UngroupSelectedGroupsAction(this, visuElemGroups.ToArray())};
			this.PerformUndoActions(actions, true);
			this.Invalidate();
		}
		#endregion

		#region Frame add remove

		/// <summary>
		/// Resets the out values and then walks the group and its nested groups. A later containing
		/// group in the walk overwrites an earlier one. Example: when an outer group and a group
		/// nested in it both contain surrRect, ident ends as the nested group.
		/// </summary>
		private void IsInGroupLocation(
			Rectangle surrRect,
			IVisualElem elemGroup,
			IVisualElem elemToInsert,
			out bool bIsInGroup,
			out Guid ident,
			out bool alreadyContained)
		{
			bIsInGroup = false;
			ident = Guid.Empty;
			alreadyContained = false;
			IsInGroupLocationRecursive( surrRect, elemGroup, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
		}

		private void IsInGroupLocationRecursive(
			Rectangle surrRect,
			IVisualElem elemGroup,
			IVisualElem elemToInsert,
			ref bool bIsInGroup,
			ref Guid ident,
			ref bool alreadyContained)
		{
			Rectangle grouprect = new Rectangle();
			
			if (elemGroup is IVisualElem13)
			{
				// The frame type determined here is not used by this method.
				ScaledElementPropertiesCache.DetermineFrameType(elemGroup.DescriptionTree);
				((IVisualElem13)elemGroup).GetRect(ref grouprect, true, true, true);
				
				// A group never counts as containing itself, so moving a group does not match its
				// own rectangle.
				if (grouprect.Contains(surrRect) && elemToInsert != elemGroup )
				{					
					bIsInGroup = true;
					ident = elemGroup.Identification;
					IVisualElem13 elem13 = elemToInsert as IVisualElem13;
					// alreadyContained is true only when the element's direct nested parent is
					// this group.
					alreadyContained = elem13 != null && elem13.NestedElementParent == elemGroup;
				}								

				foreach (IVisualElem elem in ((IVisualElem13)elemGroup).NestedElements)
				{
					// Only nested elements that are groups and implement IVisualElem13 are
					// descended into.
					if( Utilities.IsGroupElement( elem ) && ( elem is IVisualElem13 ))
					{
						IsInGroupLocationRecursive(surrRect, elem, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
					}
				}
			}
		}

		internal bool HasSameNestedElementParent()
		{
			bool bHasParent;
			return HasSameNestedElementParent(this.CurrentVisualElemList.SelectedElements, out bHasParent);		
		}

		internal bool HasSameNestedElementParent(out bool bHasParent)
		{
			return HasSameNestedElementParent(this.CurrentVisualElemList.SelectedElements, out bHasParent);		
		}

		/// <summary>
		/// True when all elements implement IVisualElem13 and either none has a nested parent or
		/// all share the same one. bHasParent then tells which case applies. An empty array returns
		/// false. Examples: parents (P, P) give true with bHasParent true; (null, P) and (P, null)
		/// both give false.
		/// </summary>
		internal bool HasSameNestedElementParent(IVisualElem[] elems, out bool bHasParent)
		{
			bHasParent = false;

			if (elems.Length < 1)
					return false;

			IVisualElem firstParent = null;			

			int i = 0;
			foreach (IVisualElem elem in elems)
			{				
				IVisualElem13 nestElem = elem as IVisualElem13;
				if (nestElem == null)
				{
					return false;
				}

				// Only the first element may set firstParent; a parent first seen on a later
				// element means the elements before it had none.
				if (nestElem.NestedElementParent != null && firstParent == null && i == 0)
				{
					firstParent = nestElem.NestedElementParent;					
					
				}
				else  if (nestElem.NestedElementParent == null && firstParent != null)
				{
					return false;

				}
				else if (nestElem.NestedElementParent != null && firstParent == null && i != 0)
				{
					return false;
				}
				else if ( nestElem.NestedElementParent != null && firstParent != null && i != 0)
				{
					// Parents are compared by reference, not by Identification.
					if (nestElem.NestedElementParent != firstParent)
						return false;
				}

				i++;
			}

			if (firstParent != null)
				bHasParent = true;
			else
				bHasParent = false;

			return true;

		}

		internal void CheckAddRemoveElementsToGroup()
		{
			bool bHasParent;
			// The early return also covers an empty selection, so selectedElements[0] below always
			// exists. It also guarantees that every selected element implements IVisualElem13,
			// which the casts below rely on.
			if (!HasSameNestedElementParent(this.CurrentVisualElemList.SelectedElements, out bHasParent))
				return;			
			
			List<Guid> selectedIds = new List<Guid>();

			foreach (IVisualElem elem in this.CurrentVisualElemList.SelectedElements)
			{
				selectedIds.Add(elem.Identification);
			}

			List<IVisualElem> selectedElements = new List<IVisualElem>();
			selectedElements.AddRange(this.CurrentVisualElemList.SelectedElements);

			IVisualElem13 selectedElem13 = selectedElements[0] as IVisualElem13;

			Rectangle surroundingRect = new Rectangle();
			foreach (IVisualElem elem in selectedElements)
			{
				Rectangle tmpRect = new Rectangle();
				((IVisualElem13)elem).GetRect(ref tmpRect, true, true, true);				
				// Rectangle.Empty marks the first pass. After that, rectangles are unioned.
				// Example: (0,0,10,10) and (20,5,10,10) give (0,0,30,15).
				if (surroundingRect == Rectangle.Empty)
				{					
					surroundingRect = tmpRect;
				}
				else
				{
					surroundingRect = Rectangle.Union(tmpRect, surroundingRect);
				}
			}

			//check if selected Elements were moved out of old Group
			if (bHasParent)
			{

				ScaleType st = ScaledElementPropertiesCache.DetermineFrameType(((IVisualElem13)selectedElements[0]).NestedElementParent.DescriptionTree);
				//If standard frame this will remain true also outside the frame
				if (st == ScaleType.Standard && ((IVisualElem13)selectedElements[0]).NestedElementParent.ElementName == "GroupBox")
				{
					Rectangle grpRect = new Rectangle();
					IVisualElem13 iCast = selectedElem13.NestedElementParent as IVisualElem13;
					if (iCast != null)
						iCast.GetRect(ref grpRect, true, true, true);
					else
					{
						// Without IVisualElem13 the parent rectangle comes from the older overload
						// with its position reset to 0,0, so containment is tested against that
						// origin.
						selectedElem13.NestedElementParent.GetRect(ref grpRect, true, true);
						grpRect.X = 0;
						grpRect.Y = 0;
					}
					
					// Leaving the parent's rectangle removes the whole selection from the parent,
					// with the move flag set.
					if (!(grpRect.Contains(surroundingRect)))
					{
						RemoveElementsFromGroup(selectedElem13.NestedElementParent.Identification , selectedIds.ToArray(), true);
					}
					else
					{
						Guid idToCheck = selectedElem13.NestedElementParent.Identification;
						bool tmpBool, tmpBool1;
						Guid ident;
						//add Element to parent Group which is in
						IsInGroupLocation(surroundingRect, selectedElem13.NestedElementParent, selectedElements[0] , out tmpBool, out ident, out tmpBool1);
						
						// Inside the parent, the selection is still removed from it when a
						// different nested group contains the union rectangle and does not already
						// hold the elements. The later loop can then add them to that group.
						if ((ident != Guid.Empty) && (idToCheck != ident) && !tmpBool1)
						{
							RemoveElementsFromGroup(selectedElem13.NestedElementParent.Identification , selectedIds.ToArray(), true);
						}
					}
					
				}
				
			}

			List<IVisualElem> allElements = new List<IVisualElem>();

			// Elements are copied first, so the group actions performed in the loop below do not
			// iterate the live list.
			foreach (IVisualElem elem in this.CurrentVisualElemList)
				allElements.Add(elem);

			//add element to another group if it is moved in another group
			foreach (IVisualElem elem in allElements)
			{
				if (Utilities.IsGroupElement( elem ) && ( elem is IVisualElem13 ))
				{
				
					bool isInGroup;
					Guid ident;
					bool alreadyContained;
					// The first selected element stands for the whole selection when testing
					// self-containment and existing membership.
					IsInGroupLocation(surroundingRect, elem, selectedElements[0], out isInGroup, out ident, out alreadyContained);
					if (isInGroup && !alreadyContained)
					{
						// Adding happens once for each top-level group whose subtree yields a
						// containing group that does not already hold the elements.
						AddElementsToGroup(ident , selectedIds.ToArray());
					}
				}		
			}
		}

		internal void AddElementsToGroup(Guid gdGroup, Guid[] selectedIds)
		{
			IUndoableAction[] actions = new IUndoableAction[1]
				{new AddElementsToGroupAction(this, selectedIds, gdGroup)};
			this.PerformUndoActions(actions, true );
			this.Invalidate();
		}

		internal void RemoveElementsFromGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
		{
			IUndoableAction[] actions = new IUndoableAction[1]
				{new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete)};
			this.PerformUndoActions(actions, true );
			this.Invalidate();
		}

		/// <summary>
		/// Builds the same RemoveElementsFromGroupAction as RemoveElementsFromGroup, so the two
		/// methods behave identically.
		/// </summary>
		internal void MoveElementsInGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
		{
			IUndoableAction[] actions = new IUndoableAction[1]
				{new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete)};
			this.PerformUndoActions(actions, true);
			this.Invalidate();
		}

		internal void MoveElementsInGroupOrder(Guid gdGroup, Guid[] selectedIds, bool bInFront, bool bByOne)
		{
			// The direction and the step (one place or all the way) are both passed to the action.
			IUndoableAction[] actions = new IUndoableAction[] { new MoveElementsInGroupAction(this, selectedIds, gdGroup, bInFront, bByOne)};
			this.PerformUndoActions(actions, true);
			this.Invalidate();
		}
		#endregion

		#region IVisualEditor2 Members
		internal IVisualElem8 CurrentlySelectedAlarmTable
		{
			get
			{
				IVisualElem8 ve8 = null;
				IVisualElem[] sel = this.CurrentVisualElemList.SelectedElements;
				// Returns the element only when exactly one is selected and its type name matches,
				// ignoring case; otherwise, or when it does not implement IVisualElem8, the result
				// is null.
				if (1 == sel.Length && sel[0].TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase))
					ve8 = sel[0] as IVisualElem8;
				return ve8;
			}
		}
		internal IVisualElem8 CurrentlySelectedTrace
		{
			get
			{
				IVisualElem8 ve8 = null;
				IVisualElem[] sel = this.CurrentVisualElemList.SelectedElements;
				// Same rule as the alarm table lookup, for the runtime trace type name.
				if (1 == sel.Length && sel[0].TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase))
					ve8 = sel[0] as IVisualElem8;
				return ve8;
			}
		}

		internal IVisualElem8 GetCurrentlySelectedTrend(out int iIndexOfTrendWithinAllTrends)
		{
			iIndexOfTrendWithinAllTrends = -1;
			IVisualElem8 ve8 = null;
			IVisualElem[] sel = this.CurrentVisualElemList.SelectedElements;
			// When no single trend is selected, the method returns null and the index stays -1.
			if (1 == sel.Length && sel[0].TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
				ve8 = sel[0] as IVisualElem8;

			if (ve8 != null)
			{
				//look for the index of this trend within all trends within the visualization:
				IVisualElemList currVisuElemList = CurrentVisualElemList;
				int iTotalCount = currVisuElemList.Count;
				int i = 0;
				iIndexOfTrendWithinAllTrends = 0;
				bool bTrendFound = false;
				// The index counts trends from 1 up to and including the selected one, and i stops
				// at the match. Example: list [Trend, Rect, selected Trend] gives 2. If the
				// selected trend is not found in the list, the count ends at the total number of
				// trends.
				while (i < iTotalCount && !bTrendFound)
				{
					IVisualElem currVisuElem = currVisuElemList[i];
					if (currVisuElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
					{
						iIndexOfTrendWithinAllTrends++;
						bTrendFound = (currVisuElem == ve8);
					}
					if (!bTrendFound)
						i++;
				}
			}
			return ve8;
		}
		#endregion
	
		/// <summary>
		/// Updates the property view and redraws the visualzation
		/// </summary>
		internal void UpdateAndInvalidate()
		{
			UpdatePropertyView();

			Invalidate();
		}
	
		/// <summary>
		/// Searches the element's own description tree first and then each complex input's tree.
		/// complexInput is set only when the match comes from a complex input, and null is returned
		/// when no node has the id.
		/// </summary>
		private ITypeNode FindTypeNodeById(IVisualElem elem, short sId, out IComplexInput complexInput)
		{
			complexInput = null;
			ITypeNode[] tnRoots = elem.DescriptionTree.TypeNodes;
			foreach( ITypeNode tnRoot in tnRoots )
			{
				ITypeNode tnResult = FindTypeNodeById( tnRoot, sId );
				if( tnResult != null )
				{
					return tnResult;
				}
			}

			IComplexInput[] complexInputs = elem.InputConfiguration.ComplexInputs;
			foreach( IComplexInput complex in complexInputs )
			{
				foreach( ITypeNode tnRoot in complex.DescriptionTree.TypeNodes )
				{
					ITypeNode tnResult = FindTypeNodeById( tnRoot, sId );
					if( tnResult != null )
					{
						complexInput = complex;
						return tnResult;
					}
				}
			}
				
			return null;
		}

		/// <summary>
		/// Depth-first search in pre-order: the node itself is checked before its children, and the
		/// first match wins.
		/// </summary>
		private ITypeNode FindTypeNodeById( ITypeNode tnParent, short sId )
		{
			Debug.Assert( tnParent != null );
			if( tnParent.IdNumber == sId )
			{
				return tnParent;
			}

			foreach( ITypeNode tnChild in tnParent )
			{
				ITypeNode tnResult = FindTypeNodeById( tnChild, sId );
				if( tnResult != null )
				{
					return tnResult;
				}
			}

			return null;
		}

		private IPropertyView FindPropertyView()
		{
			// Returns the first open view implementing IPropertyView, checked by interface full
			// name, or null when there is none.
			IView[] arViews = Engine.Frame.GetViews();
			foreach( IView view in arViews )
			{
				if(ReflectionHelper.CheckImplementsInterface( view.GetType(), typeof( IPropertyView ).FullName ) )
				{
					return view as IPropertyView;
				}
			}
			return null;
		}

		/// <summary>
		/// Make sure that the PropertyView is visible. If there is no view shown at the
		/// moment, it is created, if there is one that is not the one shown, this
		/// one is shown.
		/// </summary>
		/// <returns>The property view that is shown afterwards</returns>
		private IPropertyView AssurePropertyViewShown()
		{
			// In both paths the found view is made the active view, so an existing but hidden
			// property view is brought forward.
			IPropertyView propertyView = FindPropertyView();
			if( propertyView == null )
			{
				IView view = Engine.Frame.OpenView( GUID_VIEWPROPERTIEFACTORY, null );
				if( view != null )
				{
					Engine.Frame.ActiveView = view;
				}

				// Search for the propertyview again
				propertyView = FindPropertyView();
			}

			if( (propertyView != null) && (propertyView is IView) )
				{
					Engine.Frame.ActiveView = propertyView as IView;
				}
			return propertyView;
		}

		private void OnVisuConnectionError( object sender, EventArgs e )
		{
			// Only a flag and a UTC tick timestamp are recorded; the handler does not log out by
			// itself.
			_bLogoutOnNextMonitoringTick = true;
			_lLogoutOnNextMonitoringTickStartTime = DateTime.UtcNow.Ticks;
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			// Event attachment is delegated to the extension provider; without one the call throws
			// NotSupportedException.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

	}
}
