using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The VisualEditor
	/// </summary>
	public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3, PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Objects.IEditor, PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider4, PELTELOR.ElreVia.OnlineUI.IHasOnlineMode2, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems2, PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider, PELTELOR.ElreVia.Core.Views.IKeyHandlingView, IVisualElemListProvider, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		private static readonly System.Guid GUID_VIEWPROPERTIEFACTORY = new System.Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");

		static private VisualScheduler s_scheduler = new VisualScheduler();

		static private int DRAG_OFFSET = 2;
		static private int PASTE_OFFSET = 10;
		static private int KEYOFFSET_BIGSTEP = 10;

		/// <summary>
		/// This static is shared by every editor instance.
		/// </summary>
		static private int _nPasteOffset = 0;

		static private System.Drawing.Pen _penSelectionBlack = new Pen(new SolidBrush(System.Drawing.Color.Black), 1);
		static private System.Drawing.Pen _penSelectionWhite = new Pen(new SolidBrush(System.Drawing.Color.White), 1);

		private static GeneratableObjectProtectors s_protectors = new GeneratableObjectProtectors();

		// to identify persisted expansion state
		private static readonly Guid GUID_GENERICINTERFACEEXTENSIONPROVIDER = new Guid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}");
		private static readonly Guid GUID_EXPANSION_PERSISTENCE = new Guid("{880D2E43-0162-4daf-8EC3-68A805AECD5A}");

		/// <summary>
		/// Detaches from event, to unregister an event listener from the provider.
		/// </summary>
		/// <param name="stEvent">The name of the event to regard (never null).</param>
		/// <param name="callback">The function to listen for the event notifications (never null).</param>
		public void DetachFromEvent(string stEvent, PELTELOR.ElreVia.Core.GenericEventDelegate callback)
		{
			// Without a base provider, event forwarding is not supported and throws.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
				return;
			}
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Raises the event with the given name / event data.
		/// </summary>
		/// <param name="stEvent">The name of the event to regard (never null).</param>
		/// <param name="eventData">The event specific data (never null).</param>
		public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
		{
			// As with detaching, raising requires the base provider.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
				return;
			}
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Tests if a named function is available.
		/// </summary>
		/// <param name="stFunction">the name of the function to be called</param>
		/// <returns>true if the function is available</returns>
		public bool IsFunctionAvailable(System.String stFunction)
		{
			// Unknown names return false. These five names are exactly the cases handled in
			// CallFunction.
			if (stFunction == null) throw new System.ArgumentNullException("stFunction");
			
			switch (stFunction)
			{
			case "DoNotSaveProvider":
			case "GetExpansionType":
			case "GetPersistenceGuid":
			case "GetExpandedNodes":
			case "SetExpandedNodes":
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Executes a named function.
		/// </summary>
		/// <param name="stFunction">the name of the function to be called</param>
		/// <param name="functionData">the function input data (XML packed)</param>
		/// <returns>the function output data</returns>
		public System.Xml.XmlDocument CallFunction(System.String stFunction, System.Xml.XmlDocument functionData)
		{
			if (stFunction == null) throw new System.ArgumentNullException("stFunction");
			if (functionData == null) throw new System.ArgumentNullException("functionData");
			
			System.Xml.XmlDocument retVal = new System.Xml.XmlDocument();
			retVal.AppendChild(retVal.CreateElement("Output"));
			
			System.Guid persistenceGuid = System.Guid.Empty;
			
			switch (stFunction)
			{
			case "DoNotSaveProvider":
				// This is always true, so the provider never asks to be saved.
				retVal.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(true);
				break;
			case "GetExpansionType":
				retVal.DocumentElement.InnerText = System.Xml.XmlConvert.ToString((int) ExpansionType);
				break;
			case "GetPersistenceGuid":
				retVal.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(PersistenceGuid);
				break;
			case "GetExpandedNodes":
				// The input must contain a "Value" child holding the GUID text. Without it, the
				// indexer returns null and the InnerText access throws.
				persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["Value"].InnerText);
				AddStringListToXmlElement(retVal, retVal.DocumentElement, GetExpandedNodes(persistenceGuid));
				break;
			case "SetExpandedNodes":
				// Setting needs both "PersistenceGuid" and "ExpandedNodes" children, or it throws
				// the same way.
				persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["PersistenceGuid"].InnerText);
				string[] strings = ReadStringListFromXmlElement(functionData.DocumentElement["ExpandedNodes"]);
				SetExpandedNodes(persistenceGuid, strings);
				break;
			}
			
			return retVal;
		}
		
		public abstract class VisualXmlConstants
		{
			public const string TAG_INPUT = "Input";
			public const string TAG_VALUE = "Value";
			public const string TAG_STRINGLIST = "StringList";
			public const string TAG_STRING = "String";
			public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
			public const string TAG_EXPANDEDNODES = "ExpandedNodes";
		}
		
		private void AddStringListToXmlElement(System.Xml.XmlDocument document, System.Xml.XmlElement element, string[] strings)
		{
			System.Xml.XmlElement stringList = document.CreateElement("StringList");
			// An empty array still produces an empty "StringList" element.
			foreach(string str in strings)
			{
				System.Xml.XmlElement xmlString = document.CreateElement("String");
				xmlString.InnerText = str;
				stringList.AppendChild(xmlString);
			}
			element.AppendChild(stringList);
		}
		
		private string[] ReadStringListFromXmlElement(System.Xml.XmlElement element)
		{
			List<string> resultList = new List<string>();
			// GetElementsByTagName matches "String" elements at any depth below the given element,
			// in document order.
			System.Xml.XmlNodeList nodeList = element.GetElementsByTagName("String");
			foreach (System.Xml.XmlElement e in nodeList)
			{
				resultList.Add(e.InnerText);
			}
			return resultList.ToArray();
		}
		
		// Key handling is more complex under .NET; keys are only intercepted online while the editor holds the focus
		/// <summary>
		/// private or internal property <c>InterceptKeys</c> of IVisualEditor
		/// </summary>
		/// <returns><c>true</c> if the keys are intercepted</returns>
		public bool InterceptKeys
		{
			get
			{
				if (_onlineRenderer != null && KeyboardUsageActive)
				{
					System.IntPtr focusHwnd = PELTELOR.ElreVia.PInvoke.User32.GetFocus();
					System.Windows.Forms.Control c =
						focusHwnd != System.IntPtr.Zero ?
						System.Windows.Forms.Control.FromChildHandle(focusHwnd) :
						null;
					// Keys are intercepted only when the focused window belongs to this editor's
					// control. Focus in a child window resolves through FromChildHandle.
					return object.ReferenceEquals(c, this.Control);
				}
				else
					return false;
			}
		}

		// Key handling is more complex under .NET; implementation and overrides
		/// <summary> private or internal method <c>HandleKeyDown</c> of IVisualEditor </summary>
		/// <param name="key">the key event argument object</param>
		/// <returns> <c>true</c> if the key was handled </returns>
		public bool HandleKeyDown(System.Windows.Forms.KeyEventArgs key)
		{
			// Offline, keys are reported as unhandled, so normal editing keys apply.
			return _onlineRenderer != null && HandleKeyQueued(true, key.KeyCode, key.Modifiers);
		}

		/// <summary> private or internal method <c>HandleKeyUp</c> of IVisualEditor </summary>
		/// <param name="key">the key event argument object </param>
		/// <returns> <c>true</c> if the key was handled </returns>
		public bool HandleKeyUp(System.Windows.Forms.KeyEventArgs key)
		{
			return _onlineRenderer != null && HandleKeyQueued(false, key.KeyCode, key.Modifiers);
		}


		private void CreateElemNode(ref System.Int32 iIndex, PELTELOR.ElreVia.VisualElem.IVisualElem elem, IVisualElemListNodeItemFactory factory,
			System.Collections.Hashtable htImages, System.Collections.ArrayList alNodes, IVisualElemListNode parent)
		{ 
			//generate nodes with  name(type):id and their rectangle in the graphic representation
			IVisualElemListNode node = factory.CreateVisualElemListNode();
			IVisualElemListItem2 item = (IVisualElemListItem2)factory.CreateVisualElemListItem();
			PELTELOR.ElreVia.VisualElem.IVisualElem6 elem6 = elem as PELTELOR.ElreVia.VisualElem.IVisualElem6;
			node = factory.CreateVisualElemListNode();
			item = (IVisualElemListItem2)factory.CreateVisualElemListItem();
			if (elem.Selected) node.Selected = true;
			
			if (elem is PELTELOR.ElreVia.VisualElem.IVisualElem17 && item is IVisualElemListItem3)
			{
				((IVisualElemListItem3)item).RectangleType = ((PELTELOR.ElreVia.VisualElem.IVisualElem17)elem).RectangleType;
			}
			
			if (elem6 != null)
			{
				item.Id = elem6.Id;
				if (elem6.NestedElements != null && elem6.NestedElements.Length > 0)
				{
					// Nested elements are numbered from 0 within their parent. The outer counter
					// is saved here and restored after the loop, so siblings at this level keep
					// one running sequence.
					int iNestedIndex = iIndex;
					iIndex = 0;
					foreach (PELTELOR.ElreVia.VisualElem.IVisualElem elemNested in elem6.NestedElements)
					{
						// The recursion passes this node as the parent, so nested nodes are
						// appended to it. Every node, nested or not, is also added to the flat
						// alNodes list.
						CreateElemNode(ref iIndex, elemNested, factory, htImages, alNodes, node);
					}
					iIndex = iNestedIndex;
				}
			}
			
			string stType = PELTELOR.ElreVia.VisualEditor.Utilities.FindTranslatedElementType(elem);
			System.Drawing.Rectangle re = new System.Drawing.Rectangle();
			elem.GetRect(ref re, true, true);
			item.Position = re;
			item.Name = elem.InstanceName;
			item.Type = stType;
			// The element's own index is assigned after its children have been numbered. For
			// example, a top-level group at position 2 with three children gets index 2, and its
			// children get 0, 1 and 2.
			item.Index = iIndex++;
			// Icons are looked up by the translated type name. They only appear when that name
			// matches a toolbox item name.
			if (htImages.ContainsKey(item.Type))
				item.Image = ((System.Drawing.Icon)htImages[item.Type]).ToBitmap();
			if (elem6 is PELTELOR.ElreVia.VisualElem.IVisualElem14)
			{
				PELTELOR.ElreVia.VisualElem.IVisualElem14 accessChecked = elem6 as PELTELOR.ElreVia.VisualElem.IVisualElem14;
				System.Collections.ArrayList al = accessChecked.UserMgmtAccesRights;
				foreach (PELTELOR.ElreVia.VisualElem.IVisuAccessRightInfo right in al)
				{
					// One right other than AR_NO_ACCESS is enough to mark the item as limited. An
					// element whose list is empty stays unmarked.
					if (right.AccessRight != PELTELOR.ElreVia.VisualElem.VisuAccessRightType.AR_NO_ACCESS)
					{
						item.LimitedAccessRights = true;
						break;
					}
				}
			}
			node.Item = item;
			node.ParentNode = parent;
			if (parent != null)
				parent.AppendChild(node);
			alNodes.Add(node);
		}

		/// <seealso cref="IVisualElemListProvider" />
		public IVisualElemListNode[] VisualElemListNodes
		{
			get 
			{ 
				System.Collections.ArrayList nodeList = new System.Collections.ArrayList();
				try
				{
					// Any exception is swallowed. The getter then returns the nodes built before
					// the failure, possibly none.
					ToolboxItems tbItems = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.Get<VisualObjectManager>().GetAvailableToolBoxItems(true, _htAvailableTargetVisualElements,
						_htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _metaObject);
					System.Collections.Hashtable htImageList = new System.Collections.Hashtable();
					System.Int32 iIndex = 0;
					foreach (PELTELOR.ElreVia.ToolBox.IToolBoxItem tbItem in tbItems)
					{
						// When several toolbox items share a name, the first item's icon is kept.
						if (!htImageList.ContainsKey(tbItem.Name))	
							htImageList.Add(tbItem.Name, tbItem.SmallIcon);
					}
					PELTELOR.ElreVia.VisualElem.IVisualElemList visualElemList = CurrentVisualElemList;
					{
						IVisualElemListNodeItemFactory factory = (IVisualElemListNodeItemFactory)
							PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(Guids.VisualElemListNodeItemFactory);
						for (int i = 0; i < visualElemList.Count; i++)
						{
							CreateElemNode(ref iIndex, visualElemList.GetVisualElem(i), factory, htImageList, nodeList, null);
						}
					}
				}
				catch (System.Exception) { }

				IVisualElemListNode[] nodes = new IVisualElemListNode[nodeList.Count];
				nodeList.CopyTo(nodes);
				return nodes;
			}
		}

		public System.Collections.Hashtable ImageHashtable
		{
			get
			{
				System.Collections.Hashtable htImageList = new System.Collections.Hashtable();
				try
				{
					// Failures here are swallowed too, and yield an empty or partial table.
					ToolboxItems tbItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(
						true, _htAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _metaObject);
					foreach (PELTELOR.ElreVia.ToolBox.IToolBoxItem tbItem in tbItems)
					{
						if (!htImageList.ContainsKey(tbItem.Name))	
							htImageList.Add(tbItem.Name, tbItem.SmallIcon);
					}
				}
				catch (System.Exception) { }
				return htImageList;
			}
		}

		
		/// <summary>
		///  Recursively searched element in subtree which corresponds to the given node object. If found it is selected,
		///  and the number of selected elements is increased by one if this the first one
		///  </summary> 
		///  <param name="elem"> element (tree node), where the node should be looked for </param>
		///  <param name="node"> list node for which an element should be looked for </param>
		///  <param name="iSel">current number of selected elements </param>
		private void SelectElementFromNodeId(PELTELOR.ElreVia.VisualElem.IVisualElem elem, IVisualElemListNode node, ref System.Int32 iSel)
		{
			// Elements that are not IVisualElem6 carry no Id and end the search in that subtree.
			if (!(elem is PELTELOR.ElreVia.VisualElem.IVisualElem6))	return;
			PELTELOR.ElreVia.VisualElem.IVisualElem6 elem6 = (PELTELOR.ElreVia.VisualElem.IVisualElem6) elem;
			if (elem6.Id == node.Item.Id)
			{
				elem6.Selected = true;
				// FirstSelected is set only on the first match across all nodes. The count rises
				// only for IVisualElem15 elements, so a plain IVisualElem6 match leaves the next
				// match eligible.
				if (iSel == 0 && elem6 is PELTELOR.ElreVia.VisualElem.IVisualElem15)
				{
					((PELTELOR.ElreVia.VisualElem.IVisualElem15)elem6).FirstSelected = true;
					iSel++;
				}
				// The children of a matched element are not searched.
				return;
			}
			if (elem6.NestedElements != null && elem6.NestedElements.Length > 0)
			{
				foreach (PELTELOR.ElreVia.VisualElem.IVisualElem elemSub in elem6.NestedElements)
				{
					PELTELOR.ElreVia.VisualElem.IVisualElem6 elem6Res = (PELTELOR.ElreVia.VisualElem.IVisualElem6) elemSub;
					SelectElementFromNodeId(elem6Res, node, ref iSel);
				}
			}
		}

		/// <seealso cref="IVisualElemListProvider" />
		public void ChangeSelection(IVisualElemListNode[] selectedNodes)
		{
			if (selectedNodes != null)
			{
				PELTELOR.ElreVia.VisualElem.IVisualElemList visualElemList = CurrentVisualElemList;
				// The whole list is deselected first, so the result reflects exactly the given
				// nodes. A null array leaves the selection and the display untouched.
				visualElemList.SelectAll(false);
				System.Int32 iSel = 0;
				for (int i = 0 ; i < selectedNodes.Length; i++)
				{
					IVisualElemListNode node = selectedNodes[i];
					for (int k = 0; k < visualElemList.Count; k++)
					{
						SelectElementFromNodeId(visualElemList.GetVisualElem(k), node, ref iSel);
					}
				}
				UpdatePropertyView();
				Invalidate();
			}
		}
		
		private System.EventHandler cv;

		/// <seealso cref="IVisualElemListProvider" />
		public event System.EventHandler VisualElemListUpdate
		{
			add
			{
				cv = (System.EventHandler) System.Delegate.Combine(cv, value);
			}
			remove
			{
				cv = (System.EventHandler) System.Delegate.Remove(cv, value);
			}
		}
		
		internal void RaiseVisualElemListUpdate()
		{
			// The check guards against raising the event with no subscribers.
			if (cv != null)	cv(this, new System.EventArgs());
		}

		internal class PositionAndElement
		{
			public PositionAndElement(System.Int32 iPosition, PELTELOR.ElreVia.VisualElem.IVisualElem element)
			{
				_iPosition = iPosition;
				_element = element;
			}

			public System.Int32 Position 
			{ 
				get { return _iPosition; }
			}

			public PELTELOR.ElreVia.VisualElem.IVisualElem Element 
			{ 
				get { return _element; }
			}

			public System.Int32 _iPosition;
			public PELTELOR.ElreVia.VisualElem.IVisualElem _element;
		}
		
		internal class PositionComparer : System.Collections.Generic.IComparer<PositionAndElement>
		{
			public System.Int32 Compare(PositionAndElement x, PositionAndElement y)
			{
				return x.Position.CompareTo(y.Position);
			}
		}

		private void OffsetSelectionInElementList(System.Int32 xOff, System.Int32 yOff, PELTELOR.ElreVia.VisualElem.MessageType mtType)
		{
			// offset all selected elements in the visual element list
			// don't queue them (as usually) here, since we can not (and need not)
			// handle resync messages (business objects were already created)

			CurrentVisualElemList.OffsetSelection(xOff, yOff);

			// extra treatment for FB's and such beeing resized

			if (mtType == PELTELOR.ElreVia.VisualElem.MessageType.NONE)
			{
				CheckAddRemoveElementsToGroup();
			}
			
			// Moved elements must drop their cached paint commands, or they would be drawn at the
			// old position.
			foreach (PELTELOR.ElreVia.VisualElem.IVisualElem elem in CurrentVisualElemList.SelectedElements)
			{
				_offlineRenderer.InvalidatePaintCache(elem);
			}
		}

		internal void InvalidateCachedPaintCommands(PELTELOR.ElreVia.VisualElem.IVisualElem elemToAdd)
		{
			_offlineRenderer.InvalidatePaintCache(elemToAdd);
		}
		
		/// <summary>
		/// We have to override the set accessors, because we have to reregister the new meta object
		/// and update the property grid
		/// </summary>
		public string VisualizationName
		{
			get
			{
				// Outside online mode, the name is empty and the setter does nothing.
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					string objName = _metaObject.Name;
					// A context path is used when the object is nested or belongs to a project
					// other than the primary one. Otherwise the plain name is returned.
					if (_metaObject.ParentObjectGuid != System.Guid.Empty || _metaObject.ProjectHandle != 
						PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle)
					{
						IVisualObjectSearchAlgorithms visObjsa = (IVisualObjectSearchAlgorithms) 
							PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);
					
						IVisualObjectSearchAlgorithms2 visObjsa2 = visObjsa as IVisualObjectSearchAlgorithms2;
						if (visObjsa2 != null)
						{
							objName = visObjsa2.GetVisualizationPathWithContext(_metaObject.ProjectHandle, _metaObject.ObjectGuid, 
								PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, _onlineRenderer.ApplicationGuid);
						}
					}
					return objName;
				}
				else
					return string.Empty;
			}
			set
			{
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					// The comparison ignores case, so renaming only the case is a no-op.
					if (!String.Equals(_metaObject.Name, value, System.StringComparison.OrdinalIgnoreCase))
					{
						IVisualObjectSearchAlgorithms visObjsa = (IVisualObjectSearchAlgorithms) PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);
						IVisualObjectSearchAlgorithms2 visObjsa2 = visObjsa as IVisualObjectSearchAlgorithms2;
						
						System.Guid objGuid = System.Guid.Empty;
						System.Int32 projHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
						System.Boolean bFound = false;
						
						if (visObjsa2 != null)
							bFound = visObjsa2.FindVisualization(value, PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, 
								_onlineRenderer.ApplicationGuid, ref projHandle, ref objGuid);
						
						// If the name is not found, or search algorithm version 2 is unavailable,
						// nothing changes.
						if (bFound)
						{
							// find all editor views with conflicting visualizations and close them
							
							PELTELOR.ElreVia.Core.Views.IEditorView[] editorViews = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.GetEditorViews();
							foreach (PELTELOR.ElreVia.Core.Views.IEditorView editorView in editorViews)
							{
								// Views whose caption equals the new name are closed before the
								// switch, so that the same visualization is not left open twice.
								if (String.Equals(editorView.Caption, value, System.StringComparison.OrdinalIgnoreCase))
								{
									PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.CloseView(editorView);
								}
							}
							
							// now set new object
							
							this.SetObject(projHandle, objGuid);
							this.Reload();
							
							PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.UpdateCaption(_compoundEditor);
							if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame is PELTELOR.ElreVia.Core.Views.IFrame8)
								((PELTELOR.ElreVia.Core.Views.IFrame8) PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame).RaiseActiveViewChanged();
						}
					}
				}
			}
		}


		#region IHasAssociatedOnlineHelpTopic Members
		
		/// <summary>
		/// Gets the (registered) keyword for the the online help of this object
		/// </summary>
		/// <returns>free available context help keyword string for the object instance or null</returns>
		public string GetOnlineHelpKeyword()
		{
			// Selection order decides which element's help is used. With nothing selected, the
			// result is null.
			foreach (PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic onlineHelp in GetCurrentlySelectedElementIdentsWithOnlineHelp())
			{
				string keyword = onlineHelp.GetOnlineHelpKeyword();
				if (!string.IsNullOrEmpty(keyword))
					return keyword;
			}
			return null;
		}
		
		/// <summary>
		/// Gets the context sensitive help URL for the online help of this object
		/// </summary>
		/// <returns>free available context help url string for the object instance or null</returns>
		public string GetOnlineHelpUrl()
		{
			foreach (PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic onlineHelp in GetCurrentlySelectedElementIdentsWithOnlineHelp())
			{
				string url = onlineHelp.GetOnlineHelpUrl();
				if (!string.IsNullOrEmpty(url))
					return url;
			}
			return null;
		}
		
		private System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic> GetCurrentlySelectedElementIdentsWithOnlineHelp()
		{
			foreach (PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification ident in GetCurrentlySelectedElementIdents())
			{
				PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic onlineHelp = ident as PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic;
				// Only identifications that offer a keyword or a URL are yielded. The first
				// non-empty value among them wins in the two callers above.
				if (onlineHelp != null && (onlineHelp.GetOnlineHelpKeyword() != null || onlineHelp.GetOnlineHelpUrl() != null))
					yield return onlineHelp;
			}
		}
		
		private System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification> GetCurrentlySelectedElementIdents()
		{
			PELTELOR.ElreVia.VisualElem.IVisualElemList visualElemList = this.CurrentVisualElemList;
			if (visualElemList != null)
			{
				foreach (PELTELOR.ElreVia.VisualElem.IVisualElem visualElem in visualElemList.SelectedElements)
				{
					// The set is rebuilt for each selected element, so duplicates are suppressed
					// only within one element and its direct nested elements.
					System.Collections.Generic.HashSet<string> botIds = new System.Collections.Generic.HashSet<string>();
					PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification visualElemIdent = visualElem as PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification;
					if (visualElemIdent != null)
					{
						// The outer element's ConfigId is registered first, so a nested element
						// with the same ConfigId is skipped.
						botIds.Add(visualElemIdent.ConfigId);
						yield return visualElemIdent;
					}
					
					// This do/while(false) only provides a block that can be left with break. Only
					// one level of nesting is visited here.
					do
					{
						PELTELOR.ElreVia.VisualElem.IVisualElem5 visualElem5 = visualElem as PELTELOR.ElreVia.VisualElem.IVisualElem5;
						if (visualElem5 == null)
							break;
						PELTELOR.ElreVia.VisualElem.IVisualElem[] nestedElements = visualElem5.NestedElements;
						if (nestedElements == null || nestedElements.Length == 0)
							break;
						for (int index = 0; index < nestedElements.Length; index++)
						{
							PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification nestedVisualElementIdent = nestedElements[index] as PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification;
							if (nestedVisualElementIdent != null && botIds.Add(nestedVisualElementIdent.ConfigId))
								yield return nestedVisualElementIdent;
						}
					} while (false);
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the property <see cref="IHasAssociatedOnlineHelpTopic.OnlineHelpKeyword"/> and <see cref="IHasAssociatedOnlineHelpTopic.OnlineHelpUrl"/> should be ignored or rather 
		/// <see cref="AssociatedOnlineHelpTopicAttribute"/> should be used as
		/// fallback error.
		/// </summary>
		/// <value><c>true</c>, if to use the return values of <see cref="GetOnlineHelpKeyword"/> and <see cref="GetOnlineHelpUrl"/>; otherwise, <c>false</c>.</value>
		public bool UseProviderOnlineHelp
		{
			get 
			{
				// The runtime keyword and URL are always preferred over static attribute data.
				return true;	// <= always use provide runtime level information if this class specialization instead static attribute information
			}
		}
		
		#endregion
		
		#region IPropertyViewExpansionPersistenceProvider Members
		
		/// <summary>
		/// Gets the persitence guid for storing and retrieving the expansion state of the nodes
		/// for this view.
		/// </summary>
		/// <value>The persitence guid for the expansion state storage.</value>
		public System.Guid PersistenceGuid { get { return GUID_EXPANSION_PERSISTENCE; } }
		
		/// <summary>
		/// Gets the type of expansion that should be persisted between startups.
		/// </summary>
		/// <value>The type of expansion to persist.</value>
		public PropertyViewNodeExpansionType ExpansionType { get { return PropertyViewNodeExpansionType.NextExpanded; } }
		
		/// <summary>
		/// Gets the expanded nodes for the given persistence guid.
		/// </summary>
		/// <param name="persistenceGuid">The singleton persitence guid of this class.</param>
		/// <returns>All expanded nodes if the expansion type is controlled by this class.</returns>
		/// <seealso cref="PersistenceGuid"/>
		public string[] GetExpandedNodes(System.Guid persistenceGuid) 
		{
			// If no stored list exists, an empty array is returned, never null.
			if (OptionHelper.GetOptionKey(persistenceGuid).HasValue("ExpandedObjects", typeof(ArrayList)))
			{
				ArrayList al = (ArrayList) OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"];
				string[] result = new string[al.Count];
				al.CopyTo(result);
				return result; 
			}
			return new string[0];
		}
		
		/// <summary>
		/// Sets the expanded nodes for the given persistence guid.
		/// </summary>
		/// <param name="persistenceGuid">The singleton persitence guid of this class.</param>
		/// <param name="expandedNodes">The formerely expanded nodes.</param>
		/// <seealso cref="PersistenceGuid"/>
		public void SetExpandedNodes(System.Guid persistenceGuid, string[] expandedNodes)
		{
			// This stores a new ArrayList built from the array. A null array throws here.
			OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"] = new ArrayList(expandedNodes);
		}
		
		private class VisualEditorEventQueue
		{
			private class QueueElem
			{
				public EventDescription EventDesc;
				public bool Mouse;

				public QueueElem(bool bMouse, EventDescription eventDesc)
				{
					Mouse = bMouse;
					EventDesc = eventDesc;
				}
			}
			private int _nExecuting;
			private Queue<QueueElem> _queue = new Queue<QueueElem>();
			private QueueElem _lastQueueElem;

			public void EnqueueMouseEvent(MessageType mtType, int xIn, int yIn, bool bOnline)
			{		
				EventDescription eventDescription = new EventDescription();
				eventDescription.dwTag = (uint) mtType;
				eventDescription.dwParam1 = (uint) xIn;
				eventDescription.dwParam2 = (uint) yIn;

				MessageType eType = mtType;
				switch(eType)
				{
					case MessageType.DOWN:
						eventDescription.dwTag = 2; // MOUSE_LBUTTONDOWN;
						break;

					case MessageType.UP:
						eventDescription.dwTag = 4; // MOUSE_LBUTTONUP;
						break;

					case MessageType.MOVE:
						// Consecutive moves collapse into one. A move replaces the last queued
						// element only while that element is itself a queued mouse move, so moves
						// never jump ahead of a key or button event.
						eventDescription.dwTag = 16; // MOUSE_MOVE;
						// if last element of queue is a move, override this event
						// else just enqueue (this is done after the switch)
						if (_lastQueueElem != null && _lastQueueElem.Mouse && _lastQueueElem.EventDesc.dwTag == 16)
						{
							_lastQueueElem.EventDesc = eventDescription;
							return;
						}
						break;
				}
				this.Enqueue(new QueueElem(true, eventDescription));
			}

			public void EnqueueKeyEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers)
			{
				EventDescription eventDescription = new EventDescription();
				// Key codes and modifiers are passed through as their Keys integer values.
				eventDescription.dwTag = (uint) (bDown ? 128/*OE_KEYDOWN*/ : 256/*OE_KEYUP*/);
				eventDescription.dwParam1 = (uint) key;
				eventDescription.dwParam2 = (uint) modifiers;
				this.Enqueue(new QueueElem(false, eventDescription));
			}

			public void EnqueueKeyCharEvent(char c)
			{
				EventDescription eventDescription = new EventDescription();
				eventDescription.dwTag = 257/*OE_KEYCHAR*/;
				// The character code goes into dwParam1, and dwParam2 stays at its default.
				eventDescription.dwParam1 = c;
				this.Enqueue(new QueueElem(false, eventDescription));
			}

			public void ExecuteAllWithMouseEvent(VisualEditor editor, MessageType mtType, int xIn, int yIn)
			{
				try
				{
					// This is a counter rather than a flag because ExecuteAllWithMouseEvent calls
					// ExecuteAll. Executing therefore stays true until the outermost call returns,
					// even if an exception occurs.
					_nExecuting++;
					// The direct mouse event is handled first, and anything queued meanwhile runs
					// after it.
					editor.HandleMouse(mtType, new Point(xIn, yIn));
					ExecuteAll(editor);
				}
				finally
				{
					_nExecuting--;
				}
			}

			public void ExecuteAll(VisualEditor editor) 
			{
				try
				{
					_nExecuting++;
					while (_queue.Count > 0)
					{
						QueueElem elem = Dequeue();
						if (elem.Mouse) ExecuteMouse(editor, elem.EventDesc);
						else ExecuteKey(editor, elem.EventDesc);
					}

					// During a drag, the editor repaints synchronously after the batch, unless
					// mouse-event updates are suppressed.
					if (!editor._bPreventUpdateDuringMouseEvents && editor._dragInfo.DuringDragOperation)
					{
						editor.Invalidate();
						editor.Update();
					}

					// The property view is refreshed once per batch rather than once per event.
					if (editor._dragInfo.ObjectDrag != DragType.IDLE)
					{
						editor.UpdatePropertyView();
					}
				}
				finally
				{
					_nExecuting--;
				}
			}

			public bool Executing
			{
				get { return _nExecuting > 0; }
			}

			private void Enqueue(QueueElem elem) 
			{ 
				_queue.Enqueue(elem); 
				_lastQueueElem = elem;
			}

			private QueueElem Dequeue() 
			{				
				QueueElem retval = _queue.Dequeue();
				// Once the queue drains, the last element reference is cleared. A move arriving
				// later must not overwrite an event that has already executed.
				if (_queue.Count == 0) _lastQueueElem = null;
				return retval; 
			}

			private void ExecuteKey(VisualEditor editor, EventDescription eventDescription)
			{
				if (editor._onlineRenderer != null)
				{					
					editor._onlineRenderer.HandleKey(eventDescription);
				}
			}

			private void ExecuteMouse(VisualEditor editor, EventDescription eventDescription) 
			{ 
				// Anything not listed here, including tag 3, falls through and is handled as DOWN.
				MessageType message = MessageType.DOWN;
				switch (eventDescription.dwTag)	
				{
					case 2: // MOUSE_LBUTTONDOWN
						message = MessageType.DOWN; break;
					case 4: // MOUSE_LBUTTONUP
						message = MessageType.UP; break;
					case 16: // MOUSE_MOVE 
						message = MessageType.MOVE; break;
					case 3: // MOUSE_LBUTTONDBLCLK
						break;
				}
				editor.HandleMouse(message, new Point((int)eventDescription.dwParam1, (int)eventDescription.dwParam2)); 
			}
		}
		
		private class CreateElementByMouse
		{
			private PELTELOR.ElreVia.VisualElem.IVisualElem _elem;
			private PELTELOR.ElreVia.ToolBox.IToolBoxItem _toolBoxItem;

			internal CreateElementByMouse(PELTELOR.ElreVia.VisualElem.IVisualElem elem, PELTELOR.ElreVia.ToolBox.IToolBoxItem toolBoxItem)
			{
				System.Diagnostics.Debug.Assert(elem != null, "elem != null");
				System.Diagnostics.Debug.Assert(toolBoxItem != null, "toolBoxItem != null");
				_elem = elem;
				_toolBoxItem = toolBoxItem;
			}

			internal bool HandleMouseOnCreate(VisualEditor visualEditor, MessageType mtType, int x, int y)
			{
				System.Diagnostics.Debug.Assert(visualEditor != null, "visualEditor != null");
				// This returns true once creation is finished. The editor then goes back to the
				// pointer tool and stops routing mouse input here.
				bool res = _elem.HandleMouseOnCreate(visualEditor, mtType, x, y);
				if (res)
				{
					visualEditor.SelectPointerTool(_toolBoxItem);
					// Clearing this ends creation mode, so later mouse events take the normal
					// path.
					visualEditor._createElemByMouse = null;
					visualEditor.SelectAll(false);
					_elem.Selected = true;
					if(_elem is IVisualElem15)
					{
						((IVisualElem15)_elem).FirstSelected = true;
					}
					// The new element is selected before its configuration dialog is scheduled.
					visualEditor.ScheduleOpenElementSpecificConfigurationDialog(_elem);
					visualEditor.Focus();
					visualEditor.UpdatePropertyView();
					visualEditor.Invalidate();
				}
				return res;
			}
		}

		#endregion
	}
}
