using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualEditor.VisuUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	///<summary>
	///<internal>
	///Implements various internal utility methods.
	///</internal>
	///</summary>
	public abstract class Utilities 
	{
		/// <summary>
		/// Component GUID used only to create the ITargetVisuLight instance below.
		/// </summary>
		private static readonly Guid GUID_TARGET_VISU_LIGHT = new Guid("{53494E0C-D7F0-4C55-98DF-D4005C12C4D8}");

		///<summary>
		///<internal>
		///Gets the VM of the visualization.
		///</internal>
		///</summary>
		public static ITargetVisuLight TargetVisuLight 
		{
			get 
			{
				// A new component is requested on every get, so callers should keep the result
				// instead of reading the property repeatedly.
				object oComp = ComponentManager.Singleton.CreateInstance(GUID_TARGET_VISU_LIGHT);
				if (oComp == null)
					return null;
				// Returns null both when no component is registered and when the created object
				// does not implement ITargetVisuLight.
				if (oComp is ITargetVisuLight)
					return (ITargetVisuLight) oComp;
				else
					return null;
			}
		}
		
		
		///<summary>
		///<internal>
		///Find the element with the given ID.
		///</internal>
		///</summary>
		///<param name="iId">The ID of the element.</param>
		///<param name="vel">The element list to search.</param>
		///<returns>The element with the given ID.</returns>
		internal static IVisualElem FindElementById(Int32 iId, IVisualElemList vel)
		{	
			// Searches the flattened list, so elements inside groups and nested elements are found
			// as well as top-level ones. Elements that do not implement IVisualElem6 carry no ID
			// and are skipped.
			IFlatVisualElementList fel = ((IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList));
			fel.Initialize(vel);
			foreach (IVisualElem elem in fel)
			{
				IVisualElem6 ve = elem as IVisualElem6;
				if (ve != null && ve.Id == iId)
					return ve;
					
			}
			return null;
		}

		
		/// <summary>
		/// Recursive search: an element with nested elements is searched to any depth. A group's
		/// sub elements are checked only one level deep, and only when the element has no nested
		/// elements.
		/// </summary>
		internal static IVisualElem FindElementByIdNested( int iId, IVisualElem[] elems)
		{
			foreach (IVisualElem elem in elems)
			{
				IVisualElem6 ve    = elem as IVisualElem6;
				
				IVisualElem8 group = elem as IVisualElem8;

				if (ve != null && ve.Id == iId)
					return ve;
				// If NestedElements is non-null the group branch is skipped, even when the element
				// also has sub elements.
				if (ve != null && ((IVisualElem5) ve).NestedElements != null)
				{
					// A miss inside the nested elements does not end the search; the loop
					// continues with the next sibling.
					IVisualElem found = FindElementByIdNested(iId, ((IVisualElem5) ve).NestedElements);
					if (found != null)
						return found;
				}
				else
				{
					if (group != null && group.GetSubElements() != null)
					{
						IVisualElemList elemList = group.GetSubElements();
						for (int i = 0; i < elemList.Count; i++)
						{
							ve = elemList.GetVisualElem(i) as IVisualElem6;
							if (ve != null && ve.Id == iId)
								return ve;
						}
					}
				}

			}
			return null;
		}
		/// <summary>
		/// Same search as FindElementByIdNested, but starting from an element list instead of an
		/// array. The first match in list order wins, so duplicate IDs resolve to the earliest
		/// element.
		/// </summary>
		internal static IVisualElem FindElementByIdWithSubElements( int iId, IVisualElemList vel)
		{
			for (int i = 0; i < vel.Count; i++)
			{
				IVisualElem6 ve = vel.GetVisualElem(i) as IVisualElem6;
				IVisualElem8 group = vel.GetVisualElem(i) as IVisualElem8;
				if (ve != null && ve.Id == iId)
					return ve;
				if (ve != null && ((IVisualElem5)ve).NestedElements != null)
				{
					IVisualElem found = FindElementByIdNested(iId, ((IVisualElem5)ve).NestedElements);
					if (found != null)
						return found;
				}
				else 
				{
					if (group != null && group.GetSubElements() != null)
					{
						IVisualElemList elemList = group.GetSubElements();
						for (int j = 0; j < elemList.Count; j++)
						{
							ve = elemList.GetVisualElem(j) as IVisualElem6;
							if (ve != null && ve.Id == iId)
								return ve;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the localized display name of the element type.
		/// </summary>
		/// <param name="elem">Element.</param>
		/// <returns>display name of given element</returns>
		internal static string FindTranslatedElementType(IVisualElem elem)
		{
			// The element type must be installed: a null result from the repository throws here
			// when SubElementTypes is read.
			IVisualElementIdentification vei = Common.VisualElementRepository.FindInstalledElement(elem.TypeName);
			string displayName = elem.ElementName;

			// For elements with sub types, the localized name is chosen by matching the sub
			// element member's current value against SubElementTypes; the index found selects the
			// name.
			if (vei.SubElementTypes.Length > 0)
			{
				string memberName = vei.SubElementMember;
				IVisualElemMember vm = elem.GetVisualElemMember(memberName);

				for (int i = 0; i < vei.SubElementTypes.Length; ++i)
				{
					string typeString = vei.SubElementTypes[i];

					if (vm != null && typeString == vm.Value.ToString())
						return ElementTranslationHelper.GetLocalizedSubElementName(vei, i);
				}
			}
			else
			{
				return ElementTranslationHelper.GetLocalizedElementName(vei);
			}

			// No sub type matched, or the member is missing: fall back to the element's
			// untranslated name.
			return elem.ElementName;
		}

		///<summary>
		///<internal>
		///Finds the metaobject with the given system type in a project.
		///</internal>
		///</summary>
		///<param name="projectHandle">The handle of the project.</param>
		///<param name="t">The MO's type or a base type.</param>
		///<returns>The metaobject.</returns>
		public static IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, System.Type t)
		{
			Guid[] guids = SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				// IsAssignableFrom also matches derived types, so asking for a base interface
				// returns every object implementing it. Results are produced lazily while the
				// caller enumerates.
				if (t.IsAssignableFrom(mo.ObjectType))
					yield return mo;
			}
		}

		/// <summary>
		/// Create a generic diff viewer
		/// </summary>
		internal static IDiffGenericViewer CreateGenericDiffView()
		{
			IDiffGenericViewer viewer = (IDiffGenericViewer)ComponentManager.Singleton.CreateInstance(Guids.GenericDiffViewer);
			return viewer;
		}

		/// <summary>
		/// Crerate an diff modifications table
		/// </summary>
		internal static IDiffGenericModificationsTable CreateDiffModificationsTable()
		{
			IDiffGenericModificationsTable table = (IDiffGenericModificationsTable)ComponentManager.Singleton.CreateInstance(
				Guids.DiffModificationsTable);
			return table;
		}

		///<summary>
		///Gets the GUID of the application containing the given IMetaObjectStub.
		///</summary>
		///<param name="mosAppChild">IMetaObjectStub of the visualization.</param>
		///<returns>GUID of the application if the given IMetaObjectStub is in the application; 
		///Guid.Empty if the given IMetaObjectStub is in the library and not in the application.</returns>
		public static Guid GetApplicationGuid(IMetaObjectStub mosAppChild)
		{
			if (mosAppChild == null)
				throw new ArgumentNullException("mosAppChild");
				
			IMetaObjectStub mo = mosAppChild;
			// Walks up the parent chain until an application object is found. Reaching a root
			// without a parent, such as a library object, gives Guid.Empty.
			while (mo != null && !typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
				if (mo.ParentObjectGuid != Guid.Empty)
					mo = SystemInstances.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
				else
					mo = null;
				
			if (mo == null)
				return Guid.Empty;
			else
				return mo.ObjectGuid;
		}

		/// <summary>
		///Determines whether the given object is a hidden internal visualization. 
		/// Internal visualizations that are assigned to an interface in the libraries are not displayed.
		/// </summary>
		public static bool IsHiddenInternalVisualization(IMetaObjectStub mos)
		{
			IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			IVisualProperty3 visualProp = metaObject.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty3;
			if (visualProp != null)
			{
				if (SystemInstances.Engine.Projects.PrimaryProject != null)
				{
					// Only internal visualizations from projects other than the primary project,
					// such as libraries, are hidden. With no primary project open, nothing is
					// reported hidden.
					if (visualProp.Internal && mos.ProjectHandle != SystemInstances.Engine.Projects.PrimaryProject.Handle)
						return true;
				}
			}
			return false;
		}

		///<summary>
		///<internal>
		///Checks whether an application uses the integrated vizualization. 
		/// Returns false if the visualization is toolchain-based.
		///</internal>
		///</summary>
		///<param name="iProjectHandle">Handle of the project.</param>
		///<param name="gdApplication">GUID of the application to check.</param>
		///<returns>
		/// True if the application uses the integrated visualization;
		/// false if the visualization is toolchain-based.
		///</returns>
		public static bool UsesIntegratedVisualization(int iProjectHandle, Guid gdApplication)
		{
			IVisualInformationService vis = null;
			// Any failure creating the service is swallowed and treated as "not integrated".
			try
			{
				vis = (IVisualInformationService)ComponentManager.Singleton.CreateInstance(Guids.VisualInformationService);
			}
			catch
			{
			}

			if (vis != null)
				return vis.UsesIntegratedVisualization(iProjectHandle, gdApplication);
			return false;
		}


		///<summary>
		///<internal>
		///Finds a Signature with the given name. The signature may describe a POU or a visualization.
		///</internal>
		///</summary>
		///<param name="stName">Name of the signature.</param>
		///<param name="bSearchInLibraries">True to search the signature in libraries.</param>
		///<param name="bSearchInResources">True to search the signature also in resources.</param>
		///<returns>The found ISignature on success, otherwise null.</returns>
		public static ISignature FindSignature(String stName, bool bSearchInLibraries, bool bSearchInResources)
		{
			// Contexts are searched in the order returned, and the first signature found wins when
			// several contexts define the same name.
			IPreCompileContext[] preCompileContexts = AllPrecompileContexts(bSearchInLibraries, bSearchInResources);
			
			foreach(IPreCompileContext context in preCompileContexts)
			{
				ISignature sig = context.GetSignature(stName);
				if (sig != null)
					return sig;
			}
				
			return null;
		}

		///<summary>
		///<internal>
		///Finds a Signature with the given name. The signature may describe a POU or a visualization.
		///</internal>
		///</summary>
		///<param name="stName">Name of the signature.</param>
		///<returns>The found ISignature on success, otherwise null.</returns>
		public static ISignature FindSignatureGlobally(String stName)
		{
			return FindSignature(stName, true, true);
		}

		/// <summary>
		///<internal>
		///Finds all type nodes of a tree that have a certain type attribute.
		///The check is not case-sensitive.
		///</internal>
		///</summary>
		/// <param name="tnt">The &apos;Interface&apos; tree.</param>
		/// <param name="stAttribute">The type attribute</param>
		/// <returns>An array of type nodes that have the type attribute</returns>
		public static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tnt, String stAttribute)
		{
			if (tnt == null)
				throw new ArgumentNullException("tnt");
			if (stAttribute == null)
				throw new ArgumentNullException("stAttribute");
			if (stAttribute.Length == 0)
				throw new ArgumentException("stAttribute");

			ArrayList alFoundNodes = new ArrayList();
			foreach (ITypeNode tnSet in tnt.TypeNodes)
				FindTypeNodesByAttributeInternal(tnSet, alFoundNodes, stAttribute);
			// Nodes are collected depth-first: a parent comes before its descendants.
			return (ITypeNode[]) alFoundNodes.ToArray(typeof(ITypeNode));
		}

		/// <summary>
		///<internal>
		///Finds all type nodes below a type node that have a certain type attribute.
		///The check is not case-sensitive.
		///</internal>
		///</summary>
		/// <param name="tnRoot">The root type node.</param>
		/// <param name="stAttribute">The type attribute</param>
		/// <returns>An array of type nodes that have the type attribute</returns>
		public static ITypeNode[] FindTypeNodesByAttribute(ITypeNode tnRoot, String stAttribute)
		{
			if (tnRoot == null)
				throw new ArgumentNullException("tnt");
			if (stAttribute == null)
				throw new ArgumentNullException("stAttribute");
			if (stAttribute.Length == 0)
				throw new ArgumentException("stAttribute");

			ArrayList alFoundNodes = new ArrayList();
			// The root itself is not tested; only its children and their descendants are.
			foreach (ITypeNode tnSet in tnRoot)
				FindTypeNodesByAttributeInternal(tnSet, alFoundNodes, stAttribute);
			return (ITypeNode[]) alFoundNodes.ToArray(typeof(ITypeNode));
		}

		private static void FindTypeNodesByAttributeInternal(ITypeNode tnParent, ArrayList lFoundNodes, String stAttribute)
		{
			Debug.Assert(tnParent != null);
			Debug.Assert(lFoundNodes != null);
			Debug.Assert(stAttribute != null);
				
			if (tnParent.Attributes.HasAttribute(stAttribute))
				lFoundNodes.Add(tnParent);
			foreach (ITypeNode tn in tnParent)
				FindTypeNodesByAttributeInternal(tn, lFoundNodes, stAttribute);
		}

		private static IPreCompileContext[] AllPrecompileContexts(bool bSearchInLibraries, bool bSearchInResources)
		{
			// The argument order here is the reverse of this method's own parameters.
			return SystemInstances.LanguageModelMgr.AllPreCompileContexts(bSearchInResources, bSearchInLibraries);
		}
		
		/// <summary>
		///<internal>
		///Builds a message text which can passed to <c>IMessageService.ShowMessageBox()</c>.
		/// That text contains a list of bulleted messages. Maximum number of explicitly listed messages
		/// can be controlled by iMaxExplicitMessages parameter.
		///</internal>
		///</summary>
		public static string BuildMessageBoxText(ArrayList alMessages, string stTitle, int iMaxExplicitMessages)
		{
			if (alMessages == null)
			{
				throw new ArgumentNullException("alMessages");
			}

			// Rejects an empty list and requires the first entry to be a string. Later entries are
			// appended through their ToString form.
			if (alMessages.Count == 0 || !(alMessages[0] is string))
			{
				throw new ArgumentException("alMessages");
			}

			if (stTitle == null)
			{
				throw new ArgumentNullException("stTitle");
			}

			StringBuilder sb = new StringBuilder();
			// The title is used as a format string, so braces in it must be escaped or formatting
			// throws.
			sb.AppendFormat(stTitle);
			sb.Append(Environment.NewLine);
			sb.Append(Environment.NewLine);
			
			// With a limit of 2 and 5 messages, two bullets are written, followed by the "<...>"
			// marker. A limit of zero or below lists no messages and writes only the marker.
			for (int i = 0; i < Math.Min(alMessages.Count, iMaxExplicitMessages); i++)
			{
				sb.Append("\x2022 ");
				sb.Append(alMessages[i]);
				sb.Append(Environment.NewLine);
			}
			
			if (alMessages.Count > iMaxExplicitMessages)
			{
				sb.Append("<...>");
				sb.Append(Environment.NewLine);
			}
			
			sb.Append(Environment.NewLine);

			return sb.ToString();
		}
		
		///<summary>
		///<internal>
		///Checks if an element is installed in the visualization repository.
		///</internal>
		///</summary>
		public static bool IsElementInstalled(string stTypeName)
		{
			IVisualElementRepository repository = (IVisualElementRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualElementRepository).FullName);
			return repository.FindInstalledElement(stTypeName) != null;
		}

		/// <summary>
		///<internal>
		///Returns a flattened list of elements. If this is not possible, returns the original one.
		///</internal>
		/// </summary>
		public static IEnumerable GetElementListFlatIfPossible(IVisualObject vo)
		{
			if (vo == null)
			{
				throw new ArgumentNullException("vo");
			}

			// If the flat list cannot be created or initialized, the unflattened top-level list is
			// returned instead. Callers must cope with either shape.
			try 
			{
				IFlatVisualElementList flatList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
				flatList.Initialize(vo.VisualElemList);
				return flatList;
			} 
			catch 
			{
				return vo.VisualElemList;
			}
		}


		/// <summary>
		/// Gets a list of all hotkeys applicable to a single element.
		/// </summary>
		/// <param name="config">Hotkey configuration</param>
		/// <param name="iElementId">Unique ID of the element</param>
		/// <param name="bMouseOnly">True to include only mouse hotkeys</param>
		/// <returns>List of hotkeys.</returns>
		public static List<IHotkeyInput> GetHotkeysForElement(IHotkeysConfiguration config, int iElementId, bool bMouseOnly)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}

			List<IHotkeyInput> filtered = new List<IHotkeyInput>();
			foreach (IHotkeyInput inputAction in config.ConfiguredHotkeys)
			{
				if (inputAction.ElementId == iElementId)
				{
					// When mouse-only is requested, keyboard hotkeys for the element are dropped.
					if (!bMouseOnly || inputAction.InputAction is IExecuteMouseAction)
					{
						filtered.Add(inputAction);
					}
				}
			}
			return filtered;
		}
		
		/// <summary>
		///<internal>
		///Determines whether the given element is a nested element.
		///</internal>
		///</summary>
		static internal bool IsNestedElement(IVisualElem elem, out IVisualElem5 newItf, out IVisualElem[] children)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");

			// Both out values are assigned on every return path. children stays null unless the
			// element implements IVisualElem5.
			children = null;
			newItf = elem as IVisualElem5;
			if (newItf == null)
				return false;

			children = newItf.NestedElements;
			if (children == null)
				return false;

			return true;
		}

		/// <summary>
		///<internal>
		///Determines whether the given element is a group element.
		///</internal>
		///</summary>
		static internal bool IsGroupElement(IVisualElem elem)
		{
			IVisualElem5 dummy1;
			IVisualElem[] dummy2;
			return IsGroupElement(elem, out dummy1, out dummy2, false);
		}

		/// <summary>
		///<internal>
		///Determines whether the given element is a group element.
		///</internal>
		///<param name="elem">The element to check</param>
		///<param name="bOnlyGroup">Set to false if you want to return true val if element is a Group or GroupBox</param>
		/// 
		///</summary>
		static internal bool IsGroupElement(IVisualElem elem, bool bOnlyGroup)
		{
			IVisualElem5 dummy1;
			IVisualElem[] dummy2;
			return IsGroupElement(elem, out dummy1, out dummy2, bOnlyGroup);
		}

		/// <summary>
		///<internal>
		///Determines whether the given element is a group element.
		///</internal>
		///</summary>
		static internal bool IsGroupElement(IVisualElem elem, out IVisualElem5 newItf, out IVisualElem[] children, bool bOnlyGroup)
		{
			// A "Group" element without nested elements is not treated as a group. A "GroupBox"
			// gets no such check.
			if (!IsNestedElement(elem, out newItf, out children) && elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase))
				return false;
			if (bOnlyGroup)
				return elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase);
			return elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase) || elem.ElementName.Equals("GroupBox", StringComparison.OrdinalIgnoreCase);
		}

		///<summary>
		///<internal>
		///Finds all visualization managers in a project.
		///</internal>
		///</summary>
		///<param name="nProjectHandle">The handle of the project.</param>
		///<returns>A list containing IMetaObjectStub objects that represent the visualization managers.</returns>
		static internal ICollection<IMetaObjectStub> FindAllVisualizationManagers(int nProjectHandle)
		{
			List<IMetaObjectStub> lrcVisuMgrs = new List<IMetaObjectStub>();
			Guid[] guids = SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				// Matches only objects implementing IVisualManagerObject2, which is stricter than
				// the IVisualManagerObject test in FindVisualManager.
				if (typeof(IVisualManagerObject2).IsAssignableFrom(mos.ObjectType))
					lrcVisuMgrs.Add(mos);
			}
			return lrcVisuMgrs;
		}

		///<summary>
		///<internal>
		///Finds the visualization manager subobject of an application.
		///</internal>
		///</summary>
		///<param name="nProjectHandle">The handle of the project.</param>
		///<param name="gdApplication">The GUID of the application.</param>
		///<returns>Tthe GUID of the visualization manager. Guid.Empty if no visualization manager is attached.</returns>
		static internal Guid FindVisualManager(int nProjectHandle,Guid gdApplication)
		{
			IMetaObjectStub mosApp = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
			Debug.Assert(mosApp != null);
			// Only direct sub objects of the application are searched, and the first visualization
			// manager found is returned.
			foreach (Guid gdVisualManager in mosApp.SubObjectGuids)
			{
				IMetaObjectStub visuMgr = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisualManager);
				if (typeof(IVisualManagerObject).IsAssignableFrom(visuMgr.ObjectType))
					return gdVisualManager;
			}
			return Guid.Empty;
		}
		
		/// <summary>
		/// Gets surrounding rectangle of all given elements. Offsets are taken into consideration.
		/// </summary>
		/// <param name="elems">List of visual elements.</param>
		/// <returns>Surrounding rectangle. Empty if no elements were passed in.</returns>
		static internal Rectangle GetSurroundingRect(IVisualElem[] elems)
		{
			if (elems == null)
			{
				throw new ArgumentNullException("elems");
			}

			return GetSurroundingRect(elems as IEnumerable);
		}

		/// <summary>
		/// Gets surrounding rectangle of all given elements. Offsets are taken into consideration.
		/// </summary>
		/// <param name="elems">List of visual elements.</param>
		/// <returns>Surrounding rectangle. Empty if no elements were passed in.</returns>
		static private Rectangle GetSurroundingRect(IEnumerable elems)
		{
			Debug.Assert(elems != null);

			// Starts from the first element's bounds rather than Rectangle.Empty, so the origin is
			// not pulled into the union. For example, a single element at (50,50,10,10) gives
			// (50,50,10,10), not (0,0,60,60).
			bool isFirst = true;
			Rectangle ret = Rectangle.Empty;
			foreach (IVisualElem ve in elems)
			{
				Rectangle bounds = new Rectangle();
				// The two true flags request bounds that include offsets, as the summary states.
				ve.GetRect(ref bounds, true, true);
				if (isFirst)
				{
					ret = bounds;
					isFirst = false;
				}
				else
				{
					ret = Rectangle.Union(ret, bounds);
				}
			}

			return ret;
		}
		
		/// <summary>
		/// Created once and reused, to map visualization names from older frame info objects that
		/// lack ReferencedVisualizations.
		/// </summary>
		static private Fun1<String, IVisualFrameReference> frameReferenceConverter =
			new Fun1<String, IVisualFrameReference>(stRef => GetFrameReferenceObject(stRef));

		/// <summary>
		/// Gets the VisualFrameReference object for a visualization name.
		/// </summary>
		/// <param name="st">Name of the visualization.</param>
		/// <returns>VisualFrameReference object for that visualization name.</returns>
		internal static IVisualFrameReference GetFrameReferenceObject(String st)
		{
			Debug.Assert(st != null, "st != null");
			return (new LocalVisualFrameRef(st));
		}

		internal static IVisualFrameReference GetFrameReferenceObject(String st, IInitiallyAssignParamInfo args)
		{
			Debug.Assert(st != null, "st != null");
			Debug.Assert(args != null, "args != null");
			return (new LocalVisualFrameRefInitialAssign(st, args));
		}

		/// <summary>
		/// Gets the VisualFrameReference objects for a visual frame info.
		/// </summary>
		/// <param name="fi">The visual frame info.</param>
		/// <returns>VisualFrameReference objects for all visualizations in the frame info object.</returns> 
		static internal IEnumerable<IVisualFrameReference> GetFrameReferenceObjects(IVisualFrameInfo fi)
		{
			Debug.Assert(fi != null, "fi != null");

			IVisualFrameInfo4 fi4 = fi as IVisualFrameInfo4;
			// Newer frame info objects provide references directly. Older ones hold only names,
			// which are wrapped here without parameters.
			if (fi4 != null)
				return fi4.ReferencedVisualizations;
			else
				return Fun.Map<String, IVisualFrameReference>(frameReferenceConverter, fi.ContainedVisualizations);
		}

		/// <summary>
		/// Determines whether the given control is in designer mode. 
		/// Checks for all parents of the given control.
		/// </summary>
		static internal bool IsInDesignMode(Control control)
		{
			Debug.Assert(control != null, "control != null");

			// The parent chain is walked because a child control created at design time may itself
			// have no site.
			while (control != null)
			{
				if (control.Site != null)
				{
					if (control.Site.DesignMode)
						return true;
				}
				control = control.Parent;
			}
			return false;
		}

		/// <summary>
		/// Class implementing the IVisualFrameReference interface.
		/// This class is a wrapper for a visualization name.
		/// Initial assign parameters are not supported.
		/// </summary>
		private class LocalVisualFrameRef : IVisualFrameReference
		{
			private String _ref = null;

			internal LocalVisualFrameRef(String stRef)
			{
				_ref = stRef;
			}

			public String ReferencedVisualization
			{
				get
				{
					return _ref;
				}
			}

			public IVisualFrameReferenceParameters Parameters 
			{
				get
				{
					// Always null: this wrapper carries only the visualization name.
					return null;
				}
			}
		}

		/// <summary>
		/// Adds the initial-assign variable and value, which are read from the wrapped info object
		/// each time they are accessed.
		/// </summary>
		private class LocalVisualFrameRefInitialAssign : LocalVisualFrameRef, IInitiallyAssignParamInfo
		{
			IInitiallyAssignParamInfo _baseInfo;

			internal LocalVisualFrameRefInitialAssign(String stRef, IInitiallyAssignParamInfo baseInfo)
				: base(stRef)
			{
				Debug.Assert(baseInfo != null, "baseInfo != null");
				_baseInfo = baseInfo;
			}


			public string VariableName
			{
				get { return _baseInfo.VariableName; }
			}

			public string Value
			{
				get { return _baseInfo.Value; }
			}
		}

		/// <summary>
		///<internal>
		///Overloaded. Gets the current visualization element version. This is the version stored 
		/// for the VisuElems library in the profile.
		///</internal>
		/// </summary>
		/// <returns> The added visualization library version, or null if the project is not part of any profile.</returns>
		public static Version GetCurrentVisuElemsVersion() 
		{
			IVisualizationProfile profile = Common.VisualProfileManager.ActiveProfile;
			if (profile == null) 
			{
				return null;
			}

			foreach (IVisualizationLibrary lib in profile.Libraries)
			{
				// Matches company "System" and title "VisuElems" ignoring case. The first matching
				// library in the active profile wins.
				if (((string)lib.Company).Equals("System", StringComparison.OrdinalIgnoreCase) && 
					lib.Title.Equals("VisuElems", StringComparison.OrdinalIgnoreCase))
				{
					return lib.Version;
				}
			}
			return null;
		}

		/// <summary>
		///<internal>
		/// Internally derives a style and caches it for smart access.
		///</internal>
		/// </summary>
		internal static IVisualizationStyle DeriveStyleCached(int projectHandle, Guid objectGuid)
		{
			IStyleUtilities su = Common.StyleUtilities;
			IStyleUtilities2 su2 = su as IStyleUtilities2;
			string errReason;
			// The caching overload is used when available. Otherwise the style is derived without
			// caching, and the error reason is discarded in both cases.
			if (su2 != null) return su2.DeriveStyle(projectHandle, objectGuid, true, out errReason);
			else return su.DeriveStyle(projectHandle, objectGuid, out errReason);
		}
	}
}
