/*
 * Builds the lookup data that data server and data source objects work from, all as static helpers
 * over the project's object tree and the compiled language model. One part turns the
 * visualizations of an application into a call tree: each visualization becomes a node, each frame
 * element a child node, and the visualizations a frame shows are resolved by name and expanded
 * recursively. A second part walks the compile context's program signatures and their variables
 * into a tree of data source items, and also collects the user-defined types used along the way.
 * Many branches depend on compiler version checks, and the walk ignores failures for a single
 * signature or variable so that the rest of the tree is still built. The remaining members answer
 * parent/child acceptance checks, build names for generated function blocks and DUTs, and cache
 * library display names in static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;

namespace PELTELOR.ElreVia.DataSourceObject
{
	public abstract partial class Common
	{
		#region Methods

		#region GetVisualizationPathNew

		/// <summary>
		/// Resolves a visualization's path through the search algorithms. When they also implement
		/// IVisualObjectSearchAlgorithms2, the application's project handle and Guid are passed as
		/// extra context for the search; otherwise only the visualization's own project handle and
		/// Guid are used.
		/// </summary>
		public static string GetVisualizationPath(IMetaObject metaObject, int nProjectHandleApp, Guid gdApp, IVisualObjectSearchAlgorithms algorithms)
		{
			if (metaObject == null)
				throw new ArgumentNullException("metaObject");
			if (algorithms == null)
				throw new ArgumentNullException("algorithms");

			IVisualObjectSearchAlgorithms2 va = algorithms as IVisualObjectSearchAlgorithms2;
			if (va != null)
				return va.GetVisualizationPathWithContext(metaObject.ProjectHandle, metaObject.ObjectGuid, nProjectHandleApp, gdApp);
			else
				return algorithms.GetVisualizationPath(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}
			
		#endregion

		#region GetVisualizationPathOld
		
		/// <summary>
		/// Builds a dotted path by walking up from the object through its parents and prepending
		/// each name, so the object's own name ends up last. Objects that are PLC logic are left
		/// out of the path. The walk stops after a device has been prepended, or when no parent
		/// stub is found. Example: device "Dev" &gt; PLC logic &gt; application "App" &gt; visu "V"
		/// gives "V", then "App.V", then the logic node is skipped, then "Dev.App.V", and the loop
		/// breaks at the device.
		/// </summary>
		public static string GetVisualizationPathOld(IMetaObject metaObject)
		{
			if (metaObject == null)
				throw new ArgumentNullException("metaObject");
			string path = string.Empty;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
			while (mos != null)
			{
				if (!typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
				{
					if (path == string.Empty)
						path = mos.Name;
					else
						path = mos.Name + "." + path;
				}
				if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType))
					break;
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, mos.ParentObjectGuid);
			}			
			return path;
		}

		#endregion				
				
		#region ApplicationGuid

		/// <summary>
		/// Returns the application Guid of a given meta object.
		/// </summary>
		public static Guid ApplicationGuid(IMetaObject metaObject)
		{
			// Strict variant: throws InvalidOperationException both for a null meta object and for
			// an object that has no application among its ancestors. Callers that prefer
			// Guid.Empty use ApplicationGuidMos.
			if (metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");
			Guid guidApp = GetApplicationGuid(metaObject.ProjectHandle, metaObject.ObjectGuid);
			if (guidApp == Guid.Empty)
				throw new InvalidOperationException("DataSource.ApplicationGuid, Application not found");
			return guidApp;
		}

		#endregion

		#region ApplicationGuidMos

		/// <summary>
		/// Returns the application Guid of a given meta object stub.
		/// </summary>
		public static Guid ApplicationGuidMos(IMetaObjectStub metaObjectStub)
		{
			// The catch also swallows the method's own InvalidOperationExceptions, so a null stub,
			// an object outside any application, or any failure in the lookup all give Guid.Empty.
			try
			{
				if (metaObjectStub == null)
					throw new InvalidOperationException("This object does not belong to a meta object stub.");
				Guid guidApp = GetApplicationGuid(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
				if (guidApp == Guid.Empty)
					throw new InvalidOperationException("ApplicationGuid, Application not found");
				return guidApp;
			}
			catch
			{
				return Guid.Empty;
			}
		}

		#endregion

		#region UpdateFrameTableForDataServerItems

		/// <summary>
		/// Forwards the same selections to every top-level call tree node; each node's Update
		/// decides what to do with them. Neither array may be null.
		/// </summary>
		public static void UpdateFrameTableForDataServerItems(IVisualCallTreeNode[] nodes, IDataSourceSelection[] dataSourceSelections)
		{
			foreach (IVisualCallTreeNode node in nodes)
				node.Update(dataSourceSelections);
		}

		#endregion
		
		#region CreateFrameTable

		/// <summary>
		/// Creates the frame table.
		/// </summary>
		/// <param name="visualObjectSearchAlgorithms2"></param>
		/// <remarks>
		/// <para>
		/// Remarks regarding VisuSearchAlgorithms
		/// </para>
		/// <para>DataServer: stores MetaObjectStub</para>
		/// <para>GetParentVisualObjectMS(MetaObjectStub)-> MetaObjectStub</para>
		/// <para>GetVisualObject(MetaObjectStub) -> MetaObject -> object (castable to IVisualObject?)</para>
		/// <para>Application: GetVisualizationPath(LastObjectGuid, MetaObject) : VisuPath -> VisuPath -> GetVisualObject(OUT VisuSearchResult VisuPath) Searchresult -> VisualObject;</para>
		/// </remarks>
		public static IVisualCallTreeNode[] CreateFrameTable(IMetaObject metaObjectDataServer, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
		{
			// Every object of the data server's project is scanned, and only stubs whose object
			// type is a visual object are kept in mosVisus.
			ArrayList tmpStubs = new ArrayList();
			Guid[] aguids = APEnvironment.ObjectMgr.GetAllObjects(metaObjectDataServer.ProjectHandle);
			// Throws when the data server itself is not below an application, so no tree is built
			// in that case.
			Guid appGuid = Common.ApplicationGuid(metaObjectDataServer);
			foreach (Guid guid in aguids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectDataServer.ProjectHandle, guid);
				if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
					tmpStubs.Add(mos);
			}

			IMetaObjectStub[] mosVisus = new IMetaObjectStub[tmpStubs.Count];
			tmpStubs.CopyTo(mosVisus);
			
			ArrayList outgoing = new ArrayList();
			// True when the compiler is older than 3.3; then the path is built from the object
			// tree with GetVisualizationPathOld instead of the search algorithms.
			bool use33MetaObjectPath = !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0);
			foreach (IMetaObjectStub mosVisualization in mosVisus)
			{
				// A failure with one visualization (for example a cast or a lookup that throws)
				// drops only that visualization; the loop continues with the next one.
				try
				{
					// must be in same application
					Guid guidApp = Common.ApplicationGuidMos(mosVisualization);
					// Visualizations from other applications, or outside any application, get no
					// node.
					if (guidApp != Guid.Empty && guidApp == appGuid)
					{
						IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mosVisualization.ProjectHandle, mosVisualization.ObjectGuid); // hopefully not used for writing...
						if (metaObject != null)
						{
							string visuPath;
							if (use33MetaObjectPath)
								visuPath = GetVisualizationPathOld(metaObject);
							else
								visuPath = GetVisualizationPath(metaObject, metaObjectDataServer.ProjectHandle, appGuid, visualObjectSearchAlgorithms2);
							
							// Each top-level visualization becomes a root node named by its path,
							// and each of its frame elements gets a child frame node.
							IVisualObject visu = (IVisualObject)metaObject.Object;
							
							IVisualCallTreeNode visuNode = new VisuVisualCallTreeNode(visuPath);
							outgoing.Add(visuNode);

							foreach (IVisualElem elem in GetVisuElems(visu))
							{
								if (elem.IsFrame)
								{
									IVisualFrameInfo frameInfo = elem.FrameInformation;
									IVisualCallTreeNode frameNode = CreateFrameCalltreeNode(visuNode, elem);
									string[] contained = frameInfo.ContainedVisualizations;
									// The visited list starts with this visualization's
									// "projecthandle:guid" key, so a frame that shows its own
									// visualization is listed but not expanded again.
									CreateFrameVisus(frameNode, contained, mosVisus, visu.MetaObject.ProjectHandle, appGuid, visualObjectSearchAlgorithms2, new List<string> { mosVisualization.ProjectHandle + ":" + mosVisualization.ObjectGuid });
								}
							}									
						}
					}
				}
				catch
				{
				}
			}
			IVisualCallTreeNode[] nodes = new IVisualCallTreeNode[outgoing.Count];
			outgoing.CopyTo(nodes);
			
			return nodes;
		}

		#endregion

		#region CreateFrameCalltreeNode

		/// <summary>
		/// Creates the frame node for one frame element, attaches it to nodeParent, and returns it
		/// so that the visualizations contained in the frame can be added below it. The replacement
		/// nodes are gathered from the element's description tree, and the extraction method is
		/// chosen by compiler version.
		/// </summary>
		private static IVisualCallTreeNode CreateFrameCalltreeNode(IVisualCallTreeNode nodeParent, IVisualElem elem)
		{
			Debug.Assert(nodeParent != null, "nodeParent != null");
			Debug.Assert(elem.IsFrame, "elem.IsFrame");

			List<IVisualizationNode> replacements = new List<IVisualizationNode>();
			if(CompilerVersions.GE_V34_3)
				ExtractVisualizationNodes(elem, replacements);
			else
				ExtractVisualizationNodesBefore343(elem, replacements);

			IVisualCallTreeNode frameNode = new FrameVisualCallTreeNode(elem.InstanceName, replacements);
			nodeParent.AddNode(frameNode);
			return frameNode;
		}

		#endregion

		#region ExtractVisualizationNodes

		/// <summary>
		/// Gathers every visualization node from the element's description tree in depth-first
		/// order, then tells the element that its description changed. Only the update call
		/// distinguishes it from ExtractVisualizationNodesBefore343.
		/// </summary>
		static void ExtractVisualizationNodes(IVisualElem elem, List<IVisualizationNode> replacementList)
		{
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(replacementList != null, "replacementList != null");

			foreach (ITypeNode tn in elem.DescriptionTree.TypeNodes)
				ExtractVisualizationNodesRecursive(tn, replacementList);

			elem.Update(VisualUpdateFlags.VisuDescChanged);
		}

		/// <summary>
		/// Before compiler 3.4.3 the element's description is read as it stands, without telling
		/// the element of a change.
		/// </summary>
		static void ExtractVisualizationNodesBefore343(IVisualElem elem, List<IVisualizationNode> replacementList)
		{
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(replacementList != null, "replacementList != null");

			foreach (ITypeNode tn in elem.DescriptionTree.TypeNodes)
				ExtractVisualizationNodesRecursive(tn, replacementList);
		}

		/// <summary>
		/// Depth-first pre-order walk: the current node is added before its children when it is a
		/// visualization node, and children are visited whatever the type of their parent.
		/// </summary>
		static void ExtractVisualizationNodesRecursive(ITypeNode current, List<IVisualizationNode> replacementList)
		{
			IVisualizationNode visunode = current as IVisualizationNode;
			if (visunode != null)
				replacementList.Add(visunode);

			foreach (ITypeNode child in current)
				ExtractVisualizationNodesRecursive(child, replacementList);
		}

		#endregion		
				
		#region GetApplicationGuid

		/// <summary>
		/// Walks up the parent chain from the object and returns the Guid of the first ancestor, or
		/// the object itself, that is an application object. Returns Guid.Empty when a stub lookup
		/// gives null before any application is found.
		/// </summary>
		public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			while (mos != null)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return mos.ObjectGuid;
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
			}
			return Guid.Empty;
		}

		#endregion
		
		#region GetVisuElems

		/// <summary>
		/// From compiler 3.5.1 on, elements are enumerated through a flat wrapper built over the
		/// element list; before that, the list is enumerated directly, with each entry cast to
		/// IVisualElem.
		/// </summary>
		static IEnumerable<IVisualElem> GetVisuElems(IVisualObject vo)
		{
			Debug.Assert(vo != null, "vo != null");
			if (CompilerVersions.GE_V35_1)
				return GetVisuElemsFlat(vo.VisualElemList);
			else
				return (from IVisualElem x in vo.VisualElemList select x);
		}

		/// <summary>
		/// The wrapper is created by the environment and has to be initialized with the element
		/// list before it is enumerated.
		/// </summary>
		static IEnumerable<IVisualElem> GetVisuElemsFlat(IVisualElemList elems)
		{
			Debug.Assert(elems != null, "elems != null");
			IFlatVisualElementList flatvis = APEnvironment.CreateFlatVisualElementWrapper();
			flatvis.Initialize(elems);
			return flatvis;			
		}

		#endregion
		
		#region CreateFrameVisus
		
		/// <summary>
		/// Adds one node for each visualization name a frame shows and expands the frames of each
		/// into deeper nodes. Names that cannot be resolved or whose object cannot be read are
		/// skipped without a node. visuPath holds the "projecthandle:guid" keys of the
		/// visualizations on the current branch and is shared by the whole recursion, so every key
		/// that is added is removed again before returning.
		/// </summary>
		public static void CreateFrameVisus(IVisualCallTreeNode parent, string[] frameVisus, IMetaObjectStub[] mosVisus, int nSearchingProjectHandle, Guid gdVisuSearchApplication, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, List<string> visuPath)
		{
			// Node names must be unique among the children of this one parent; the comparison
			// ignores case.
			CaseInsensitiveHashtable tableVisuNames = new CaseInsensitiveHashtable();
			foreach (string visu in frameVisus)
			{
				Guid guid;
				int iProjHandle;
				// iProjHandle receives the project in which the visualization was found, and
				// nested frames of that visualization are searched from that project.
				IMetaObjectStub mos = FindMetaObjectStubInAllProjectsByFullname(visu, nSearchingProjectHandle, gdVisuSearchApplication, visualObjectSearchAlgorithms2, out iProjHandle, out guid);
				if (mos != null)
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid); // hopefully not used for writing...
					if (metaObject != null)
					{
						IVisualObject visuObject = (IVisualObject)metaObject.Object;			
						string stName = metaObject.Name;
						int actInd = 1;
						// A repeated name gets a numeric suffix. Three frames showing "Visu" give
						// "Visu", then "Visu_1", then "Visu_2" (for the third, "Visu" and "Visu_1"
						// are already taken).
						while (tableVisuNames.Contains(stName))
							stName = metaObject.Name + "_" + actInd++;
						tableVisuNames.Add(stName, null);		
						IVisualCallTreeNode visuNode = new VisuVisualCallTreeNode(stName);
						parent.AddNode(visuNode);
						// A visualization already expanded on the current path is not expanded again
						// below itself.
						string stVisuKey = mos.ProjectHandle + ":" + mos.ObjectGuid;
						// The node for a repeated visualization is still added above; only its
						// frames are not expanded, which stops recursion on cycles such as A shows
						// B and B shows A.
						if (visuPath.Contains(stVisuKey))
							continue;
						visuPath.Add(stVisuKey);

						foreach (IVisualElem elem in GetVisuElems(visuObject))
						{
							if (elem.IsFrame)
							{
								IVisualFrameInfo frameInfo = elem.FrameInformation;
								IVisualCallTreeNode frameNode = CreateFrameCalltreeNode(visuNode, elem);
								string[] contained = frameInfo.ContainedVisualizations;
								CreateFrameVisus(frameNode, contained, mosVisus, iProjHandle, gdVisuSearchApplication, visualObjectSearchAlgorithms2, visuPath);
							}
						}		
						// Removing the key after the subtree lets sibling frames expand the same
						// visualization again; only the current branch is protected.
						visuPath.Remove(stVisuKey);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first stub whose name equals visu ignoring case, or null when none matches
		/// or the array is empty.
		/// </summary>
		public static IMetaObjectStub FindMos(string visu, IMetaObjectStub[] mosVisus)
		{
			foreach (IMetaObjectStub mos in mosVisus)
				if (string.Compare(mos.Name,visu,StringComparison.OrdinalIgnoreCase) == 0)	
					return mos;
			
			return null;
		}
		
		/// <summary>
		/// Asks the search algorithms to find a visualization by name, starting from the given
		/// project and application. The out parameters are preset to the search inputs; on success
		/// they hold the found project handle and Guid, and the stub is read from them. A negative
		/// project handle, null algorithms, or a failed search returns null.
		/// </summary>
		public static IMetaObjectStub FindMetaObjectStubInAllProjectsByFullname(string stObjectName, int nSearchingProjectHandle, 
			Guid gdVisuSearchApplication, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2,
			out int iProjHandle, out Guid gdObj)
		{
			iProjHandle = nSearchingProjectHandle;
			gdObj = gdVisuSearchApplication;
			IMetaObjectStub mosFound = null;
			if (nSearchingProjectHandle >= 0 && visualObjectSearchAlgorithms2 != null && 
					visualObjectSearchAlgorithms2.FindVisualization(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication, ref iProjHandle, ref gdObj))
				mosFound = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, gdObj);
			return mosFound;
		}
		
		#endregion

		#region IsBaseType

		/// <summary>
		/// True for the elementary type classes listed here, 24 in all, including the string, time
		/// and date classes and Enum. Every other class, for example Userdef, Array or function
		/// blocks, gives false. CreateVariableOrConstItem uses this to restrict constant items to
		/// these types.
		/// </summary>
		public static bool IsBaseType(TypeClass tc)
		{
			if (
				tc == TypeClass.Bool ||
				tc == TypeClass.Bit ||
				tc == TypeClass.Dint ||
				tc == TypeClass.Dword ||
				tc == TypeClass.Int ||
				tc == TypeClass.Lint ||
				tc == TypeClass.Lreal ||
				tc == TypeClass.Lword ||
				tc == TypeClass.Real ||
				tc == TypeClass.Sint ||
				tc == TypeClass.Uint ||
				tc == TypeClass.Udint ||
				tc == TypeClass.Ulint ||
				tc == TypeClass.Ltime ||
				tc == TypeClass.Byte ||
				tc == TypeClass.Word ||
				tc == TypeClass.Usint ||
				tc == TypeClass.String ||
				tc == TypeClass.Time ||
				tc == TypeClass.WString ||
				tc == TypeClass.Date ||
				tc == TypeClass.DateAndTime ||
				tc == TypeClass.TimeOfDay ||
				tc == TypeClass.Enum
				)
				return true;
			return false;
		}

		#endregion
		
		#region IsDeviceApplication

		/// <summary>
		/// Looks up guidApp in the primary project. If it is an application, its name goes to
		/// stApplication and the parents are walked up to the first device. The result is true only
		/// when a device was found and its name equals stDevice, ignoring case. stApplication keeps
		/// the application name even when the device name does not match; for an object that is not
		/// an application it stays null. stDevice is only read.
		/// </summary>
		public static bool IsDeviceApplication(Guid guidApp, ref string stDevice, out string stApplication)
		{
			Guid guidObject = guidApp;
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mosTmp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			Debug.Assert(mosTmp != null);
			string stDeviceTmp = null;
			stApplication = null;
			if (typeof(IApplicationObject).IsAssignableFrom(mosTmp.ObjectType))
			{
				stApplication = mosTmp.Name;
				while (mosTmp != null)
				{
					if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(mosTmp.ObjectType))
					{
						stDeviceTmp = mosTmp.Name;
						break;
					}
					else if (mosTmp.ParentObjectGuid != Guid.Empty)
					{
						mosTmp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosTmp.ParentObjectGuid);
						Debug.Assert(mosTmp != null);
					}
					else
						break;
				}
			}
			if (stDeviceTmp == null || stApplication == null)
				return false;

			if (String.Compare(stDeviceTmp, stDevice,StringComparison.OrdinalIgnoreCase) != 0)	
				return false;
			return true;
		}

		#endregion

		#region GetName

		/// <summary>
		/// Scans the signature name as tokens. It returns the first identifier, or, for "A",
		/// scoping operator, "B", the identifier after the operator, here B. A name that does not
		/// begin with an identifier gives null.
		/// </summary>
		private static string GetName(ISignature signature)
		{
			string stResult = null;
			IToken tokenFirst;
			IScanner scannerFirst = APEnvironment.LanguageModelMgr.CreateScanner(signature.Name, false, false, false, false);
			scannerFirst.GetNext(out tokenFirst);
			if (tokenFirst.Type == TokenType.Identifier)
			{
				stResult = scannerFirst.GetIdentifier(tokenFirst);
				scannerFirst.GetNext(out tokenFirst);
				if (tokenFirst.Type == TokenType.Operatortoken && scannerFirst.GetOperator(tokenFirst) == Operator.ScopingOperator)
				{
					scannerFirst.GetNext(out tokenFirst);
					if (tokenFirst.Type == TokenType.Identifier)
						stResult = scannerFirst.GetIdentifier(tokenFirst);
				}
			}
			return stResult;			
		}
		
		#endregion

		#region GetItems
		
		/// <summary>
		/// Builds the data source tree for an application: a namespace item for the owning device,
		/// the application below it, one signature item for each program signature with its
		/// variables, and a root item with the user-defined types found. bStructuredView returns
		/// just the device item, which carries the whole tree; otherwise the flat list of leaf
		/// variable items gathered in tmpList is returned. Without an owning device an empty array
		/// is returned; without a compile context both views are empty.
		/// </summary>
		public static IDataSourceItem[] GetItems(Guid gdApp, Guid gdDataServerApplication, bool bStructuredView, bool bAbsoluteAddrInfoFromRefContext)
		{
			ArrayList itemList1 = new ArrayList();
			ArrayList tmpList = new ArrayList();
			ICompileContext comcon = null;
			// The reference context supplies absolute address information for variables; the
			// compile context does not, and then volatile items without addresses are created.
			if (bAbsoluteAddrInfoFromRefContext)
				comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(gdApp);
			else
				comcon = APEnvironment.LanguageModelMgr.GetCompileContext(gdApp);
			IMetaObjectStub ownerDevice = Utilities.GetOwningDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdApp);
			if (ownerDevice == null)
				return new IDataSourceItem[]{};
			if (comcon != null)
			{
				// A failure anywhere in building the tree is swallowed; what was built up to that
				// point is still returned.
				try
				{								
					NamespacePathItem topLevel = new NamespacePathItem(ownerDevice.Name, ownerDevice.Name, ownerDevice.ObjectGuid);
					itemList1.Add(topLevel);
					
					// Add Application as top level object					
					IMetaObjectStub applicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdApp);
					string applicationName = applicationStub.Name;
					NamespacePathItem appIntoItemList = new NamespacePathItem(applicationName, ownerDevice.Name + "." + applicationName, applicationStub.ObjectGuid);
					topLevel.AddItem(appIntoItemList);

					// Create WalkInfo and GeneratedTypes
					WalkCompileContextInfo walkInfo = new WalkCompileContextInfo(comcon, gdDataServerApplication, gdDataServerApplication);
					GeneratedTypeList outTypes = new GeneratedTypeList();			
					
					NamespacePathItem nspVirtualSignature = new NamespacePathItem();
					nspVirtualSignature.Parent = null;

					ISignature[] signs = comcon.AllSignatures;

					
					if (signs != null)
					{
						foreach (ISignature sign in signs)
						{
							try
							{
								
								// Only signatures whose POU type is NoOperatorValue or
								// NameOperator are taken as program entry points; all others are
								// reached only through variables that use them.
								if (sign.POUType != Operator.NoOperatorValue && sign.POUType != Operator.NameOperator) // main program
									continue;								
								bool bonlyTopLevel = WalkSignature(walkInfo, sign, appIntoItemList, tmpList, null, null, bAbsoluteAddrInfoFromRefContext, true, true, null, false);
								// WalkSignature returns true only when the signature item was kept
								// with children, so types are collected only for signatures that
								// appear in the tree.
								if (bonlyTopLevel)
									AddTypes(sign, null, walkInfo, outTypes, false);
							}
							catch
							{
							}
						}
						
						SymbolTypeRootDataSourceItem types = new SymbolTypeRootDataSourceItem();
						topLevel.AddItem(types);
						// Only user-defined types are put under the type root; all other collected
						// types are dropped here.
						foreach (SymbolTypeItem type in outTypes)
							if (type.TypeClass == TypeClass.Userdef)
								types.AddItem(type);						
					}
					// Sorting happens last, after the application and the type root have both been
					// added.
					topLevel.SortItems();
				}
				catch
				{
				}
			}			

			if (bStructuredView)
			{
				IDataSourceItem[] dx = new IDataSourceItem[itemList1.Count];
				itemList1.CopyTo(dx);
				return dx;
			}
			else
			{
				// return flat structured list
				IDataSourceItem[] dx = new IDataSourceItem[tmpList.Count];
				tmpList.CopyTo(dx);
				return dx;
			}
		}

		#endregion

		#region GetAccessRight
		
		/// <summary>
		/// Maps an access right text to an enum value. The comparison is exact and case-sensitive:
		/// "read" gives ReadOnly and "readwrite" gives ReadAndWrite; any other text, such as
		/// "write", "READ" or an empty string, gives WriteOnly. The argument must not be null.
		/// </summary>
		public static DataSourceAccessRights GetAccessRight(string stAccessRight)
		{
			if (stAccessRight.Equals("read"))
				return DataSourceAccessRights.ReadOnly;
			else if (stAccessRight.Equals("readwrite"))
				return DataSourceAccessRights.ReadAndWrite;
			else
				return DataSourceAccessRights.WriteOnly;
		}		

		#endregion

		#region UpdateDataSourceItems

		/// <summary>
		/// Regenerates a signature item from the current compile context. For a normal item
		/// (bDataSource false), a duplicate of the item's parent takes the fresh walk; every fresh
		/// variable that matches an existing child by name, ignoring case, takes over that child's
		/// access right; unmatched ones are dropped; and the item's children are then replaced by
		/// the survivors, so variables that no longer exist disappear. For a data source item the
		/// walk adds a new child directly to the item itself. The result is true in every case that
		/// returns.
		/// </summary>
		public static bool UpdateDataSourceItems(IDataSourceItem itemOrg, WalkCompileContextInfo walkInfo, ISignature signature, bool bAbsoluteAddrInfoFromRefContext, ArrayList alAddedItems, bool bDataSource)
		{
			// replace variables that still exists
			DataSourceItemBase itemDup = (DataSourceItemBase)itemOrg.Parent.Duplicate();
			// Records the child count before the walk, which is the index the new signature item
			// will have; it is read back with GetChild after WalkSignature.
			int childs = bDataSource ? itemOrg.ChildCount : itemDup.ChildCount;
			// The duplicate is only pointed at the grandparent and not added to it, so qualified
			// names built during the walk follow the original's place in the tree while the tree
			// itself is left unchanged.
			itemDup.Parent = itemOrg.Parent.Parent;
			
			if (bDataSource) // if item is a data source duplicate than
				itemDup = (DataSourceItemBase)itemOrg;
			
			ArrayList tmpList = new ArrayList();
			WalkSignature(walkInfo, signature, itemDup, tmpList, null, null, bAbsoluteAddrInfoFromRefContext, true, true, alAddedItems, bDataSource);
			SignaturePathItem tmpSPI = (SignaturePathItem)itemDup.GetChild(childs);

			IEnumerator enumSPI = tmpSPI.GetItems().GetEnumerator();
			while(enumSPI.MoveNext())
			{
				VariablePathItemBase vp = (VariablePathItemBase)enumSPI.Current;
				bool bExisting = false;
				if (!bDataSource)
				{
					IEnumerator enumVP = itemOrg.GetItems().GetEnumerator();
					while(enumVP.MoveNext())
					{
						VariablePathItemBase vpTmp = (VariablePathItemBase)enumVP.Current;
						if (string.Compare(vp.Name,vpTmp.Name,StringComparison.OrdinalIgnoreCase) == 0)
						{
							bExisting = true;
							vp.AccessRight = vpTmp.AccessRight;
						}
					}
					
					if (!bExisting)
						tmpSPI.RemoveItem(vp);

				}
			}
					
			if (!bDataSource)
			{
				itemOrg.RemoveAllItems();
				enumSPI = tmpSPI.GetItems().GetEnumerator();
				while (enumSPI.MoveNext())
					itemOrg.AddItem((IDataSourceItem)(VariablePathItemBase)enumSPI.Current);
			}
			
			return true;
		}

		#endregion

		#region WalkSignature

		/// <summary>
		/// Turns one signature into a data source item. At top level (bTopLevel) it adds a
		/// signature item and walks all variables, including those from base signatures, below it.
		/// Otherwise, for a variable of a user-defined type, it adds one leaf item for the variable
		/// as a whole and returns. Returns true when a top-level item was kept with children or a
		/// nested leaf item was added; otherwise false, including when the signature is skipped.
		/// </summary>
		static bool WalkSignature(WalkCompileContextInfo walkInfo, ISignature signature, DataSourceItemBase parentItem, ArrayList itemsToFill, IVariable variable, string stNameOuter, bool bAbsoluteAddrInfoFromRefContext, bool canwrite, bool bTopLevel, ArrayList alAddedItems, bool bDataSource)
		{
			Debug.Assert(walkInfo != null);
			Debug.Assert(parentItem != null);
			Debug.Assert(itemsToFill != null);
			// From compiler 3.5.11 on, a null signature (for example an unresolved type id) just
			// gives false; older compilers assume it is never null.
			if (CompilerVersions.GE_V35_11)
			{
				if (signature == null)
					return false;
			}
			else
				Debug.Assert(signature != null);
			
			// Only applies to a top-level call (no variable and no outer name): signatures other
			// than programs are not shown directly.
			if (variable == null && stNameOuter == null && signature.POUType != Operator.NameOperator && signature.POUType != Operator.NoOperatorValue) // main program
				return false;
			// Names containing "__" mark implicit signatures; they are skipped unless forced by
			// the DataSourceForceSignature attribute.
			if (signature.OrgName.IndexOf("__") >= 0 && !signature.HasAttribute("DataSourceForceSignature"))
				return false;
			if (signature.HasAttribute("hide") || signature.HasAttribute("conditionalshow"))
				return false;
			string orgName;
			string withPath;
			Guid guidSignature;
			// A top-level item takes the signature's own name and Guid; a nested item takes the
			// outer name or the variable's name and an empty Guid.
			if (variable == null && stNameOuter == null)
			{
				orgName = signature.OrgName;
				withPath = CombinePaths(parentItem, signature.OrgName);
				guidSignature = signature.ObjectGuid;
			}
			else
			{
				if (stNameOuter == null)
					orgName = variable.OrgName;
				else
					orgName = stNameOuter;
				withPath = CombinePaths(parentItem, orgName);
				guidSignature = Guid.Empty;
			}
			SymbolPathItem symbolPathItem = null;
			if (bTopLevel)
			{
				symbolPathItem = new SignaturePathItem(signature, orgName, withPath, guidSignature);
				parentItem.AddItem(symbolPathItem);
				CheckForSpecialAttributes(signature, alAddedItems, bDataSource, false, symbolPathItem);
			}
			else
			{
				if (bAbsoluteAddrInfoFromRefContext)
				{
					// With the reference context, a variable that has neither an address nor a
					// usable constant yields no item, and false is returned without adding
					// anything.
					symbolPathItem = CreateVariableOrConstItem(walkInfo, signature, variable, withPath);
					if (symbolPathItem == null)
						return false;
				}
				else
					symbolPathItem = new VolatileVariablePathItem(walkInfo, signature, variable, variable.OrgName, withPath, true);
				
				if (!canwrite)
					Utilities.ItemSetReadonly(symbolPathItem);
				parentItem.AddItem(symbolPathItem);
				CheckForSpecialAttributes(signature, alAddedItems, bDataSource, true, symbolPathItem);
				return true;
			}

			// Write access, once removed by a caller, stays removed for every variable below; it
			// is also removed when another application holds the signature write-only.
			canwrite = canwrite && !Utilities.SignatureIsWriteOnlyByOtherApplication(signature, walkInfo.UsingApplication);
			foreach (IVariable var in Utilities.GetAllVariablesInclBase(signature, walkInfo.CompileContext))
			{
				try
				{
					// A variable that throws is skipped so that the remaining variables still
					// appear.
					WalkVariable(walkInfo, signature, var, symbolPathItem, itemsToFill, bAbsoluteAddrInfoFromRefContext, canwrite, alAddedItems, bDataSource);
				}
				catch
				{
				}
			}

			// Empty items, and library items that hold only constants, are removed again unless
			// they carry the DataSourceExtensionProvider attribute.
			if (symbolPathItem.ChildCount == 0 || FromLibAndOnlyConstants(symbolPathItem, signature))
			{
				if(!symbolPathItem.HasAttribute("DataSourceExtensionProvider"))
					parentItem.RemoveItem(symbolPathItem);
			}
			else
			{
				if (bTopLevel)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the given item stems from a library and contains only constant variables.
		/// </summary>
		/// <param name="item">The item to check. It has to stem from a library too.</param>
		/// <param name="signature">The signature of the data source.</param>
		/// <returns><c>true</c>, if the given item has only child variables which are constant; otherwise <c>false</c></returns>
		/// <remarks>Constant variables can only be read and never written, so it doesn't make too much sense to create a data source from library constants.</remarks>
		static bool FromLibAndOnlyConstants(IDataSourceItem item, ISignature signature)
		{
			// A signature from outside any library always gives false. For a library signature, an
			// item without children gives true because no non-constant child is found.
			Debug.Assert(item != null, "item != null");
			Debug.Assert(signature != null, "signature != null");

			if (String.IsNullOrEmpty(signature.LibraryPath))
				return false;
			
			foreach (IDataSourceItem dsi in item.GetItems())
				if (!(dsi is ConstantVariablePathItem))
					return false; // there are non-constant variables
			return true;
		}

		/// <summary>
		/// Resolves the full qualified name, for example "PLC_PRG.x", in the reference context. The
		/// result is null when the name cannot be resolved, when it has neither address information
		/// nor a constant value, or when it is a constant that is not allowed. A constant becomes a
		/// ConstantVariablePathItem with its IEC literal text, but only from compiler 3.5.1 on and
		/// only for base types. Anything with an address becomes a VolatileVariablePathItem bound
		/// to that address.
		/// </summary>
		static SymbolPathItem CreateVariableOrConstItem(WalkCompileContextInfo walkInfo, ISignature signature, IVariable variable, string qualifiedName)
		{
			IVarRef vref = null;
			try
			{
				vref = APEnvironment.LanguageModelMgr.GetVarReference(qualifiedName);
			}
			catch { }
			if (vref == null)
				return null;
			if (vref.AddressInfo == null && vref.ConstantValue == null)
				return null;
			if (vref.ConstantValue != null)
			{
				if (CompilerVersions.GE_V35_1)
				{
					// don't create constant items for any other data type than base types
					if (vref.WatchExpression == null || vref.WatchExpression.Type == null || !IsBaseType(vref.WatchExpression.Type.Class))
						return null;
					// at least since compiler version 3.4, ConstantValue is no longer of type IExpression, but a literal which is some type of "boxed object"
					string s = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Standard).GetLiteralText(vref.ConstantValue, vref.WatchExpression.Type.Class);
					return new ConstantVariablePathItem(walkInfo, signature, variable, s, variable.OrgName, qualifiedName);
				}
				return null;
			}
			return new VolatileVariablePathItem(walkInfo, signature, variable, variable.OrgName, qualifiedName, vref.AddressInfo);
		}

		/// <summary>
		/// Returns the IEC literal text of a constant expression, evaluated in the scope of the
		/// given signature. Typifying must come first because expr.Type is read afterwards both as
		/// a check and for the conversion. Each failed step returns null: null inputs, no typifier
		/// of the needed kind, no type, no literal, or a literal whose value cannot be read.
		/// </summary>
		public static string EvaluateConstantExpression(WalkCompileContextInfo walkInfo, int signatureId, IExpression expr)
		{
			if (walkInfo == null || expr == null)
				return null;
			IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(walkInfo.CompileContext.ApplicationGuid, signatureId, false, false) as IExpressionTypifier2;
			if (typifier == null)
				return null;
			typifier.TypifyExpression(expr);
			if (expr.Type == null)
				return null;
			ILiteralValue litval = expr.Literal(walkInfo.CompileContext.CreateIScope(signatureId));
			object value = litval != null ? GetLiteralValue(litval) : null;
			if (value == null)
				return null;
			return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Standard).GetLiteralText(value, expr.Type.Class);
		}

		/// <summary>
		/// Determines the value of a literal.
		/// </summary>
		/// <param name="litval">The literal value. Must not be <c>null</c> .</param>
		/// <returns>The value of the literal, or <c>null</c> if the value can't be determined.</returns>
		static object GetLiteralValue(ILiteralValue litval)
		{
			// Only bool, float, signed, unsigned and string literals are read. Any other kind
			// leaves ok false, as does a failed getter, and the result is null.
			Debug.Assert(litval != null, "litval != null");
			bool ok = false;
			object returnvalue = null;
			switch (litval.KindOf)
			{
				case KindOfLiteral.Bool:
					returnvalue = litval.GetBoolV(ref ok);
					break;
				case KindOfLiteral.Float:
					returnvalue = litval.GetFloat(ref ok);
					break;
				case KindOfLiteral.SignedInt:
					returnvalue = litval.GetSignedLong(ref ok);
					break;
				case KindOfLiteral.UnsignedInt:
					returnvalue = litval.GetUnsignedLong(ref ok);
					break;
				case KindOfLiteral.String:
					returnvalue = litval.GetString(ref ok);
					break;
			}
			if (!ok)
				returnvalue = null;
			return returnvalue;
		}

		/// <summary>
		/// Nested items look for the lower-case attribute name "datasource" and top-level items for
		/// "DataSource". When the attribute is found, its value is stored on the item under
		/// "DataSource", and in data source mode the item is recorded in alAddedItems. All of the
		/// signature's attributes are copied to the item in every case.
		/// </summary>
		private static void CheckForSpecialAttributes(ISignature signature, ArrayList alAddedItems, bool bDataSource, bool bLowerCase, SymbolPathItem item)
		{
			string st = "DataSource";
			if (bLowerCase)
				st = "DataSource".ToLowerInvariant();
			if (signature.HasAttribute(st))
			{
				item.AddAttribute("DataSource", signature.GetAttributeValue("DataSource"));
				if (item.HasAttribute("DataSourceShowInEditor"))
					item.AddAttribute("DataSourceShowInEditor",item.GetAttributeValue("DataSourceShowInEditor"));
				if (bDataSource)
					alAddedItems.Add(item);
			}
			AttributesTransferrer.CopyAttributes(item, signature);
		}
		
		#endregion

		#region AddTypes

		/// <summary>
		/// Adds the data types used by 'signature' too the colleciton 'outTypes'
		/// </summary>
		/// <param name="signature"></param>
		/// <param name="outTypes"></param>
		/// <param name="walkInfo"></param>
		internal static void AddTypes(ISignature signature, DataSourceItemBase accordingItem, WalkCompileContextInfo walkInfo, GeneratedTypeList outTypes, bool bLookInside)
		{
			// Collects a type entry for each variable of the signature into outTypes, keyed by the
			// variable's type name. When accordingItem is given, only variables with the same name
			// as one of its children, ignoring case, are processed, and the others are skipped.
			// Without bLookInside a type name that is already present is skipped; with it, the
			// entry is built again.
			foreach (IVariable var in signature.All)
			{
				if (accordingItem != null)
				{
					bool bFound = true;
					for (int i=0; i < accordingItem.ChildCount; i++)
					{
						if (string.Compare(var.Name,accordingItem.GetChild(i).Name,StringComparison.OrdinalIgnoreCase) == 0)
						{
							bFound = false;
							break;
						}
					}
					if (bFound)
						continue;
				}
				if (CompilerVersions.GE_V35_1 && Utilities.IsVariableToIgnore(var, walkInfo.CompileContext))
					continue;
				string stTypeName = SymbolTypeItem.GetTypeVariableName(var.CompiledType, signature, var, walkInfo);				
				// Skipping known type names keeps a type shared by many variables from being
				// rebuilt once for each of them.
				if (!bLookInside && outTypes.Contains(stTypeName))
					continue;
				SymbolTypeItem item = outTypes[stTypeName];
				// An existing entry is reused only when it is selected; otherwise a new entry is
				// built and offered under the same name.
				if (item == null || !item.Selection)
					item = new SymbolTypeItem();
				
				AttributesTransferrer.CopyAttributes(item, var);
				item.SetTypeData(var.CompiledType, signature, var, walkInfo);
				item.AddTypeNodes(walkInfo, outTypes, bLookInside);

				if (var.CompiledType is IUserdefType)
				{
					int nSignatureId = ((IUserdefType)var.CompiledType).SignatureId;
					ISignature tmpSignature = walkInfo.Scope[nSignatureId];
					AttributesTransferrer.CopyAttributes(item, tmpSignature);
					if (tmpSignature.HasAttribute("OriginalDataSourceType"))
					{
						string originalDataSourceType = tmpSignature.GetAttributeValue("OriginalDataSourceType");
						item.AddAttribute("OriginalDataSourceType", originalDataSourceType);
						// For a duplicated trace function block a declaration header is built, for
						// example "FUNCTION_BLOCK MyTrace EXTENDS BaseFB"; the EXTENDS part is
						// added only when a base is known. From compiler 3.4.1 on the base comes
						// from the base expression, before that from the obsolete BaseSignature.
						if (originalDataSourceType.Equals("duplicate_tracefb"))
						{
							string declaration = "FUNCTION_BLOCK " + item.Type;
							ISignature2 tmpSignature2 = tmpSignature as ISignature2;
							if (CompilerVersions.GE_V34_1 && tmpSignature2 != null)
							{
								if(tmpSignature2.BaseExpression != null)
									declaration += " EXTENDS " + tmpSignature2.BaseExpression.ToString();						
							}
							else if (tmpSignature.BaseSignature != null)
							{
#pragma warning disable 612,618
								declaration += " EXTENDS " + tmpSignature.BaseSignature.ToString();
#pragma warning restore 612,618
							}
							item.Declaration = declaration;
						}
					}
				}
				
				outTypes.AddTypeIfNew(stTypeName, item);
			}
		}

		#endregion

		#region WalkVariable

		/// <summary>
		/// Adds one variable below parentItem. Implicit, hidden, ignored and specially flagged
		/// variables are skipped, and function block instances are not added. Variables of a
		/// user-defined type go through WalkSignature and arrays through WalkArrayItem, each adding
		/// its own single item. All other types become a leaf item that goes both into the tree and
		/// into itemsToFill, which forms the flat view of GetItems.
		/// </summary>
		static void WalkVariable(WalkCompileContextInfo walkInfo, ISignature signDeclaring, IVariable variable, DataSourceItemBase parentItem, ArrayList itemsToFill, bool bAbsoluteAddrInfoFromRefContext, bool canwrite, ArrayList alAddedItems, bool bDataSource)
		{
			Debug.Assert(variable != null);
			Debug.Assert(parentItem != null);
			if (variable.OrgName.IndexOf("__") >= 0) 
				return;
			if (variable.HasAttribute("hide"))
				return;
			// Prototype, return, location, source reference, addressed and private variables are
			// never shown.
			if (variable.GetFlag(VarFlag.PrototypeFlag) || variable.GetFlag(VarFlag.PrototypeReturnFlag) || variable.GetFlag(VarFlag.LocationFlag) || variable.GetFlag(VarFlag.SourceRefFlag) || variable.GetFlag(VarFlag.Addressed) || variable.GetFlag(VarFlag.Private))
				return;
			if (variable.HasAttribute("DataSourceIgnore") && CompilerVersions.GE_V35_1)
				return;
			string withPath = parentItem.QualifiedName + "." + variable.OrgName;
			canwrite = canwrite && !Utilities.VariableIsWriteOnlyByOtherApplication(variable, walkInfo.UsingApplication);
			DataSourceItemBase item = null;

			switch (variable.Type.Class)
			{
				case TypeClass.Userdef:
					IUserdefType udef = variable.CompiledType as IUserdefType;
					if (udef != null)
					{
						ISignature declSign = walkInfo.CompileContext.GetSignatureById(udef.SignatureId);
						// Item stays null on this branch, so the code after the switch adds
						// nothing further; the nested call adds its own item.
						WalkSignature(walkInfo, declSign, parentItem, itemsToFill, variable, null, bAbsoluteAddrInfoFromRefContext, canwrite, false, alAddedItems, bDataSource);	
					}
					break;
				case TypeClass.Array:
					if (variable.CompiledType is IArrayType)
						WalkArrayItem(walkInfo, signDeclaring, variable, parentItem, itemsToFill, bAbsoluteAddrInfoFromRefContext, canwrite);
					break;
				case TypeClass.Cmpfblock:
				case TypeClass.Fblock:
					break;
				default:
				{
					// A leaf whose name cannot be resolved to an address or a base-type constant
					// gets no item and is skipped.
					if (bAbsoluteAddrInfoFromRefContext)
					{
						item = CreateVariableOrConstItem(walkInfo, signDeclaring, variable, withPath);
						if (item == null)
							break;
					}
					else
						item = new VolatileVariablePathItem(walkInfo, signDeclaring, variable, variable.OrgName, withPath, true);
					if (!canwrite)
						Utilities.ItemSetReadonly(item);
					break;
				}
			}
			
			if (item == null)
				return;
			
			itemsToFill.Add(item);
			parentItem.AddItem(item);

			// In data source mode the access right comes from the variable's own DataSource
			// attribute, then from the parent's, and otherwise defaults to "readwrite". It is
			// stored both as an attribute and, for variable path items, as AccessRight.
			if (bDataSource)
			{
				VariablePathItemBase vpi = item as VariablePathItemBase;
				string stAccessRight = "readwrite";
				if (vpi != null)
				{
					if (variable.HasAttribute("DataSource"))
						stAccessRight = variable.GetAttributeValue("DataSource").ToString();
					else if (parentItem.HasAttribute("DataSource"))
						stAccessRight = parentItem.GetAttributeValue("DataSource").ToString();
					vpi.AccessRight = GetAccessRight(stAccessRight);
				}				
				item.AddAttribute("DataSource",stAccessRight);
				AttributesTransferrer.CopyAttributes(vpi, parentItem);
				alAddedItems.Add(item);
			}
		}
		
		#endregion

		#region WalkArrayItem

		/// <summary>
		/// Adds one item for the array variable as a whole; no items are created for single
		/// elements. Arrays of function blocks and arrays of implicit user-defined types, whose
		/// signature name contains "__", are skipped. With the reference context the array needs
		/// address information, and without it nothing is added.
		/// </summary>
		static void WalkArrayItem(WalkCompileContextInfo walkInfo, ISignature signDeclaring, IVariable variable, DataSourceItemBase parentItem, ArrayList itemsToFill, bool bAbsoluteAddrInfoFromRefContext, bool canwrite)
		{
			Debug.Assert(walkInfo != null);
			Debug.Assert(signDeclaring != null);
			Debug.Assert(variable != null && variable.CompiledType is IArrayType);
			Debug.Assert(parentItem != null);
			Debug.Assert(itemsToFill != null);

			IArrayType arrayType = (IArrayType)variable.CompiledType;
			
			if (arrayType.Base.Class == TypeClass.Fblock || arrayType.Base.Class == TypeClass.Cmpfblock)
				return;
			if (arrayType.Base.Class == TypeClass.Userdef)
			{
				IUserdefType tp = (IUserdefType)arrayType.Base;
				ISignature sign = walkInfo.CompileContext.GetSignatureById(tp.SignatureId);
				if (sign != null && sign.Name.Contains("__")) // is implicit declared
					return;
			}

			int[] aLowerBounds;
			int[] aUpperBounds;
			Common.GetArrayDimensions(arrayType, walkInfo.CompileContext, signDeclaring, out aLowerBounds, out aUpperBounds);

			string withPath = parentItem.QualifiedName + "." + variable.OrgName;
			string stOrgName = variable.OrgName;
			string stIconName = Utilities.GetIconFromVariable(variable);
			try
			{
				Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utilities), stIconName);
			} 
			catch {}
			VolatileVariablePathItem item = null;
			if (bAbsoluteAddrInfoFromRefContext)
			{
				IVarRef ivarRef = null;
				try
				{
					ivarRef = APEnvironment.LanguageModelMgr.GetVarReference(withPath);
				}
				catch { }
				if (ivarRef == null || ivarRef.AddressInfo == null)
					return;
				item = new VolatileVariablePathItem(walkInfo, signDeclaring, variable, variable.OrgName, withPath, ivarRef.AddressInfo);
			}
			else
				item = new VolatileVariablePathItem(walkInfo, signDeclaring, variable, variable.OrgName, withPath, true);
			if (!canwrite)
				Utilities.ItemSetReadonly(item);

			parentItem.AddItem(item);
		}
		
		#endregion
		
		#region FindParentDevice
		/// <summary>
		/// Finds the device for the given childnode (i. e. logical item)
		/// </summary>
		/// <param name="childNode"></param>
		/// <returns></returns>
		private static NamespacePathItem FindParentDevice(DataSourceItemBase childNode)
		{
			// Walks up from the node, which is checked itself first, and returns the nearest
			// NamespacePathItem, or null at the root.
			for (DataSourceItemBase nodetmp = childNode; nodetmp != null; nodetmp = (DataSourceItemBase)nodetmp.Parent)
				if (nodetmp is NamespacePathItem)
					return (NamespacePathItem)nodetmp;
			return null;
		}
		#endregion

		#region FindParentApplication
		/// <summary>
		/// Finds the application for the given childnode (i. e. logical item)
		/// </summary>
		/// <param name="childNode"></param>
		/// <returns></returns>
		private static ParentPathItem FindParentApplication(DataSourceItemBase childNode)
		{
			// Same upward walk as FindParentDevice, returning the nearest ParentPathItem, or null.
			for (DataSourceItemBase nodetmp = childNode; nodetmp != null; nodetmp = (DataSourceItemBase)nodetmp.Parent)
				if (nodetmp is ParentPathItem)
					return (ParentPathItem)nodetmp;
			return null;
		}
		#endregion
		
		#region CombinePaths
		/// <summary>
		/// Combines the paths stOne and stTwo;
		/// </summary>
		/// <param name="stOne">Either empty or a path which are composed of several identifiers, separated either by "." or by an array declaration</param>
		/// <param name="stTwo">A single identifier</param>
		/// <remarks><para>It's required that one of the two parameters is disjunct from the other ones by either"."</para>
		/// <list type="bullet">
		/// <item><description>or by an array declaration</description></item>
		/// <item><description>or by the first parameter is empty</description></item>
		/// <item><description>or the string is already composed as path and the dot is required (like applicationname + ".")</description></item>
		/// </list>
		/// <para>It's not required that one of the two parameters contains more than one identifier or array declaration.</para></remarks>
		public static string CombinePaths(IDataSourceItem parentItem, string stName)
		{
			// Array items already end in a form the next part attaches to directly, so no dot is
			// inserted. For example, a parent "PLC_PRG.arr" and the name "[2]" give
			// "PLC_PRG.arr[2]", while a parent "PLC_PRG" and the name "x" give "PLC_PRG.x".
			Debug.Assert(parentItem != null);
			Debug.Assert(stName != null);
			if (parentItem is IArrayDataSourceItem)
				return parentItem.QualifiedName + stName;
			else
				return parentItem.QualifiedName + "." + stName;
		}
		#endregion

		#region CheckRelationShipDataServer

		/// <summary>
		/// Checks Datasource relationship.
		/// </summary>
		/// <returns>
		/// Zero if relationship is valid otherwise non-zero.
		/// </returns>
		public static int CheckRelationShipDataServer(IObject parentObject, IObject[] childObjects)
		{
			// Valid (0) only when the parent implements the application interface, checked by full
			// type name, and holds exactly one data server; otherwise -1. childObjects is not
			// examined.
			if (parentObject != null)
			{
				// only check agains application.dataserver root
				if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName) ||
					Common.GetDataServerCount(parentObject) != 1 
					)
					return -1;
				return 0; // valid relationship
			}
			return -1;
		}

		#endregion

		#region CheckRelationShipDataSource

		/// <summary>
		/// Checks Datasource relationship.
		/// </summary>
		/// <returns>
		/// Zero if relationship is valid otherwise non-zero.
		/// </returns>
		public static int CheckRelationShipDataSource(IObject parentObject, IObject[] childObjects)
		{
			// Valid (0) only when the parent implements the data server interface; a null parent
			// or any other parent gives -1.
			if (parentObject != null)
			{
				if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IDataServerObject).FullName))
					return -1; // Invalid Relationship				
				return 0; // valid relationship
			}
			return -1;
		}

		#endregion

		#region AcceptsParentObjectDataServer

		/// <summary>
		/// When a new object is created, the feature setting can forbid data servers altogether;
		/// existing objects bypass that check. The parent must be an application that does not yet
		/// hold a data server, and then the target settings of its owning device decide.
		/// </summary>
		public static bool AcceptsParentObjectDataServer(IObject parentObject, bool bObjectIsAlreadyExisting)
		{
			if (!bObjectIsAlreadyExisting && !SupportsDataServer)
				return false;
			
			if (parentObject != null && typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType()) && GetDataServerCount(parentObject) == 0)
			{
				Debug.Assert(parentObject.MetaObject != null, "parentObject.MetaObject != null");
				Targetsettings tss = new Targetsettings(Utilities.GetOwningDevice(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid));
				return tss.SupportedByPlc;
			}
			else
				return false;
		}

		#endregion

		#region AcceptsParentObjectDataSource

		/// <summary>
		/// Same feature check as for data servers; after it, any data server object is an
		/// acceptable parent.
		/// </summary>
		public static bool AcceptsParentObjectDataSource(IObject parentObject, bool bObjectIsAlreadyExisting)
		{
			if (!bObjectIsAlreadyExisting && !SupportsDataServer)
				return false;
			return parentObject != null && typeof(IDataServerObject).IsAssignableFrom(parentObject.GetType());
		}

		#endregion
		
		#region GetDataServerCount

		/// <summary>
		/// Returns how many data server objects are in the given application object.
		/// </summary>
		/// <param name="parentObject"></param>
		/// <returns></returns>
		public static int GetDataServerCount(IObject parentObject)
		{
			// Counts only the direct children of the parent's meta object whose type is a data
			// server.
			Debug.Assert(parentObject != null && parentObject.MetaObject != null);
			int nCount = 0;
			foreach (Guid guid in parentObject.MetaObject.SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
					parentObject.MetaObject.ProjectHandle, guid);
				if (typeof(IDataServerObject).IsAssignableFrom(mos.ObjectType))
					nCount++;
			}
			return nCount;
		}
		#endregion

		#region IsValidIdentifier

		/// <summary>
		/// Checks whether a string is a valid identifier
		/// </summary>
		/// <remarks>
		/// Besides being a syntactically valid identifier the string is also checked for beeing an
		/// IEC keyword which may not be used for identifieres. (Currently the languagemodels checks only
		/// the IEC datatype keywords but not the ordinary identifier keywords.)
		/// </remarks>
		/// <param name="st"></param>
		/// <returns></returns>
		public static bool IsValidIdentifier(string st)
		{
			// True when the scanner, created with all four options enabled, matches an identifier
			// token at the start of the text; any result of Match above 0 counts as a match.
			IScanner tkobScanner = APEnvironment.LanguageModelMgr.CreateScanner(st, true, true, true, true);
			Debug.Assert (tkobScanner != null);
			IToken tkobReference;
			if (tkobScanner.Match(TokenType.Identifier, true, out tkobReference) > 0)
				return true;
			else
				return false;			
		}

		#endregion

		#region FindTextDeclOfSign
		
		/// <summary>
		/// Returns the Text declaration of the given signature.
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		[Obsolete("Do not use this function as it does not work for compiled libraries for example.")]
		public static string FindTextDeclOfSign(ISignature sign)
		{
			// Reads the declaration text of the POU or DUT that the signature was compiled from.
			// An empty string is returned when no object is found, the object cannot be read, or
			// it is neither a POU nor a DUT.
			IMetaObjectStub mosTmp = FindMetaObjectStubInAllProjects(sign);
			if (mosTmp != null)
			{
				// Found in one of the projects...
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mosTmp.ProjectHandle, mosTmp.ObjectGuid);
				if (metaObject != null)
				{
					if (metaObject.Object is IPOUObject || metaObject.Object is DUTObject.IDUTObject)
					{
						IVarDeclObject varDeclObject = null;
						if (metaObject.Object is IPOUObject)
							varDeclObject = ((IPOUObject)metaObject.Object).Interface;
						else if (metaObject.Object is DUTObject.IDUTObject)
							varDeclObject = ((DUTObject.IDUTObject)metaObject.Object).Interface;
						return ((VarDeclObject.ITextVarDeclObject)varDeclObject).TextDocument.Text;
					}
				}
			}
			return string.Empty;
		}
		
		#endregion		
		
		#region FindMetaObjectStubInAllProjects

		/// <summary>
		/// Find a metaobjectstub by a given signature.
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		private static IMetaObjectStub FindMetaObjectStubInAllProjects(ISignature sign)
		{
			// Find sign own project
			IProjects projs = APEnvironment.Engine.Projects;
			// Primary project has priority over libraries
			if (String.IsNullOrEmpty(sign.LibraryPath) && APEnvironment.ObjectMgr.ExistsObject(projs.PrimaryProject.Handle, sign.ObjectGuid))
				return APEnvironment.ObjectMgr.GetMetaObjectStub(projs.PrimaryProject.Handle, sign.ObjectGuid);
			// Then look inside the (compiled) library projects
			foreach (IProject p in projs.Projects)
			{
				// A library signature is found only in the project whose Id equals its library
				// path, ignoring case. A signature without a library path is looked up only in the
				// primary project.
				if (String.Compare(p.Id, sign.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0 && APEnvironment.ObjectMgr.ExistsObject(p.Handle, sign.ObjectGuid))
					return APEnvironment.ObjectMgr.GetMetaObjectStub(p.Handle, sign.ObjectGuid);
			}
			return null;
		}
		
		#endregion		

		#region GetSignature

		/// <summary>
		/// Returns a signature object from signature id.
		/// </summary>
		/// <param name="nSignatureId"></param>
		/// <returns></returns>
		public static ISignature GetSignature(int nSignatureId)
		{
			// Linear search over all precompiled signatures; the first one with the id is
			// returned, or null when there is none or when the list is null.
			ISignature[] aSigns = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true,true);
			if (aSigns != null)
				foreach (ISignature signature in aSigns)
					if (signature.Id == nSignatureId)
						return signature;
			return null;
		}

		/// <summary>
		/// Returns the corresponding a signature object from signature id.
		/// </summary>
		/// <remarks>
		/// In a compiled(bar!) library the implementation and interface part are contained in 
		/// two diffent signatures (and not as first and second child signatures).
		/// </remarks>
		/// <param name="nSignatureId"></param>
		/// <returns></returns>
		public static ISignature GetCompiledSignature(int nSignatureId)
		{
			// Performs the same linear search by id as GetSignature over the same signature list.
			ISignature[] aSigns = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true,true);
			if (aSigns != null)
				foreach (ISignature signature in aSigns)
				{
					if (signature.Id == nSignatureId)
						return signature;
				}
			return null;
		}
		
		#endregion
		
		#region Scanner
		
		/// <summary>
		/// Shared by every caller of the Scanner property; null until first use.
		/// </summary>
		private static IScanner s_scanner = null;
		
		/// <summary>
		/// Create a scanner on the first access.
		/// </summary>
		private static IScanner Scanner
		{
			get
			{
				// The scanner is created once on an empty text, because it is used only to turn
				// operators into text.
				if (s_scanner == null)
					s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
				return s_scanner;
			}
		}
		#endregion

		#region GetIcon

		/// <summary>
		/// Gets the icon of a metaobject with given object Guid.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		/// <returns></returns>
		public static Icon GetIcon(int nProjectHandle, Guid objectGuid)
		{
			// Any exception during the lookup is swallowed and gives null, as does an object that
			// does not exist. The frame is asked for an icon with false first and, only when that
			// gives null, again with true.
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					Debug.Assert(stub != null);
					Icon icon = APEnvironment.Engine.Frame.GetIconForObject(stub, false);
					if (icon ==  null)
						icon = APEnvironment.Engine.Frame.GetIconForObject(stub, true);
					return icon;
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

		#endregion

		#region GetPOUTypeString

		/// <summary>
		/// Returns the name of the POU or if this one is empty the operator text
		/// (e.g. 'PROGRAM', 'INITIAL_STEP').
		/// </summary>
		/// <exception cref="ArgumentNullException">signature == null</exception>
		public static string GetPOUTypeString(ISignature signature)
		{
			// A non-empty name wins; otherwise the operator text of the POU type is returned.
			if (signature == null)
				throw new ArgumentNullException("signature");
			
			if (signature.Name != null && signature.Name.Length > 0)
				// For temporary pou instances ElreVia omits the name parameter
				return signature.Name;
			return Scanner.GetOperatorText(signature.POUType);			
		}
		#endregion
		
		#region GetArrayDimensions
		
		/// <summary>
		/// Determines the lower and the upper bounds of an array type.
		/// </summary>
		/// <param name="type">The array type to use. Must not be <c>null</c> .</param>
		/// <param name="comcon">The context in which the expressions of the array's dimensions shall be evaluated. Must not be <c>null</c> .</param>
		/// <param name="signDeclaring">The signature where the array is declared. Must not be <c>null</c> .</param>
		/// <param name="lowerBounds">[OUT] The lower array bounds.</param>
		/// <param name="upperBounds">[OUT] The upper array bounds.</param>
		/// <exception cref="ArgumentNullException"><c>type == null</c> or <c>comcon = null</c> or <c>signDeclaring == null</c>.</exception>
		/// <remarks>This function does not work for dynamic arrays.</remarks>
		public static void GetArrayDimensions(IArrayType type, ICompileContext comcon, ISignature signDeclaring, out int[] lowerBounds, out int[] upperBounds)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (comcon == null)
				throw new ArgumentNullException("comcon");
			if (signDeclaring == null)
				throw new ArgumentNullException("signDeclaring");
			
			// Bounds are evaluated in the scope of the declaring signature, so bounds written as
			// constants from that signature can be resolved. Example: ARRAY[1..10, 0..2] gives
			// lowerBounds {1, 0} and upperBounds {10, 2}.
			IScope scope = comcon.CreateIScope(signDeclaring.Id);
			IArrayDimension[] aDims = type.Dimensions;
			lowerBounds = new int[aDims.Length];
			upperBounds = new int[aDims.Length];
			for (int i = 0; i < aDims.Length; ++i)
			{
				bool overflow = false;
				lowerBounds[i] = aDims[i].LowerBorderInt(ref overflow, scope);
				upperBounds[i] = aDims[i].UpperBorderInt(out overflow, scope);
			}
		
		}

		#endregion
		
		#region GetFunctionBlockName

		/// <summary>
		/// Gets a unique function block name by a given object and functionality name.
		/// </summary>
		/// <param name="stObjectName">Name of the Concert object, DataServer object or DataSource.</param>
		/// <param name="stFunctionalityName">Name of the functionality (for example 'ReadData')</param>
		/// <param name="bImplicit">Prepend '__' at the begin of the FB name.</param>
		/// <returns>'__' + stObjectName + '_' + stFunctionalityName</returns>
		public static string GetFunctionBlockName(string stObjectName, string stFunctionalityName, bool bImplicit)
		{
			// Delegates without replacing dots in the functionality name.
			return GetFunctionBlockName(stObjectName, stFunctionalityName, bImplicit, false);
		}

		/// <summary>
		/// Gets a unique function block name by a given object and functionality name.
		/// </summary>
		/// <param name="stObjectName">Name of the Concert object, DataServer object or DataSource.</param>
		/// <param name="stFunctionalityName">Name of the functionality (for example 'ReadData')</param>
		/// <param name="bImplicit">Prepend '__' at the begin of the FB name.</param>
		/// <param name="bReplaceDotsWithUnderscore">Replaces dots with underscores in 'stFunctionalityName'.</param>
		/// <returns>'__' + stObjectName + '_' + stFunctionalityName</returns>
		public static string GetFunctionBlockName(string stObjectName, string stFunctionalityName, bool bImplicit, bool bReplaceDotsWithUnderscore)
		{
			// Example: ("DS1", "Read.Data", true, true) gives "__DS1_Read_Data"; with bImplicit
			// false it gives "DS1_Read_Data". Dots in the object name are never replaced.
			string st = stFunctionalityName;
			if (bReplaceDotsWithUnderscore)
				st = st.Replace('.','_');
			if (bImplicit)
				return string.Format("__{0}_{1}", stObjectName, st);
			else
				return string.Format("{0}_{1}", stObjectName, st);
		}

		/// <summary>
		/// From compiler 3.3 on, unless bForceOld is set, the object name is part of the name, for
		/// example "__DataServer_DS1_Base"; otherwise only the base name is used,
		/// "__DataServer_Base".
		/// </summary>
		public static string Get2ndLevelFunctionBlockName(string stObjectName, string stBaseName, bool bForceOld)
		{
			if (!bForceOld && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
				return string.Format("__DataServer_{0}_{1}", stObjectName, stBaseName);
			else
				return string.Format("__DataServer_{0}", stBaseName);
		}

		/// <summary>
		/// The name of the last compiled DataSource DUT for instance data.
		/// </summary>
		/// <param name="objectName">The name of the DataSource object.</param>
		/// <param name="dutCounter">The DUT-Counter (if no explicit DUT name available).</param>
		/// <returns>The name of the last compiled DataSource DUT for instance data.</returns>
		public static string GetNextDUTName(string objectName, string baseName, bool originalType, ref int dutCounter)
		{
			// With originalType the base name is returned with dots replaced, so it must not be
			// null. A non-empty base name gives "object_base". Otherwise a counted name is built
			// and the counter is incremented afterwards: objectName "DS" and counter 0 give
			// "__DS___DataSourceDUT_0", and the counter becomes 1.
			if(originalType)
				return baseName.Replace('.','_');
			else if(baseName != null && baseName.Length > 0)
				return GetFunctionBlockName(objectName, baseName, false, true);
			else
				return string.Format("{0}_{1}", GetFunctionBlockName(objectName, "__DataSourceDUT", true, true), dutCounter++);				
		}
		#endregion
		#endregion
		#region Properties

		#region SupportsDataServer

		/// <summary>
		/// Returns whether DataServer objects are (generally) supported.
		/// </summary>
		private static bool SupportsDataServer
		{
			get
			{
				// Without a feature settings manager data servers count as supported; the setting
				// itself also defaults to true.
				IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
				return mgr == null || mgr.GetFeatureSettingValue("create-object", "data-server", true);
			}
		}

		#endregion

		/// <summary>
		/// The resolved display name is cached in a static field after the first successful read.
		/// When the resolver throws, a fixed fallback display name is cached instead; a null result
		/// is not cached and leads to a new lookup on the next read.
		/// </summary>
		public static string DataServerLibraryToUse
		{
			get
			{
				if (s_DataserverLibraryToUse != null)
					return s_DataserverLibraryToUse;
				try
				{
					string ident = PELTELOR.ElreVia.RepositoryElementsResolver.ResolverInstances.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.DataSourceObject.DataServerLibrary");
					s_DataserverLibraryToUse = ident;

				}
				catch
				{
					s_DataserverLibraryToUse = "Data Server, 3.3.0.0 (System)";
				}
				return s_DataserverLibraryToUse;
			}
		}
		
		/// <summary>
		/// Same caching and fallback scheme as DataServerLibraryToUse, for the driver library.
		/// </summary>
		public static string DriverLibraryToUse
		{
			get
			{
				if (s_DataserverDriverLibraryToUse != null)
					return s_DataserverDriverLibraryToUse;
				try
				{
					string ident = PELTELOR.ElreVia.RepositoryElementsResolver.ResolverInstances.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.DataSourceObject.StandardDriverLibrary");
					s_DataserverDriverLibraryToUse = ident;
				}
				catch
				{
					s_DataserverDriverLibraryToUse = "Standard Monitoring Data Server Driver, 3.3.0.0 (System)";
				}
				return s_DataserverDriverLibraryToUse;
			}
		}

		// Frame reference constant.
		public const string FRAME_REFERENCES = "m_References";

		/// <summary>
		/// Cache for DataServerLibraryToUse; null means it has not been resolved yet.
		/// </summary>
		private static string s_DataserverLibraryToUse = null;
		
		/// <summary>
		/// Cache for DriverLibraryToUse; null means it has not been resolved yet.
		/// </summary>
		private static string s_DataserverDriverLibraryToUse = null;

		public const string DriverLibraryPlaceholder = "StandardMonitoringDataServer";
		
		public const string DataserverLibraryPlaceholder = "DataServer";

		#endregion
	}
}
