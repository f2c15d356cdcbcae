/*
 * Static helpers for the visualization element layer. They cover text replacement for rename
 * refactoring, adding entries to global text lists and image pools, finding visualizations and
 * reading their dialog parameters, and building sorted lists of dialog names. They also search and
 * flag type-node trees by name, path or attribute, and provide small helpers for property view
 * nodes, checksums, colors, user management checks and library versions. Most lookups go through
 * APEnvironment's object manager with a project handle, usually the primary project's, and move
 * between meta object stubs through parent and sub-object guids. The one piece of shared state is
 * a static visual interface service that each dialog-parameter lookup initializes before it reads
 * variables.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Every member is static, so the type is only a container; being abstract means it cannot be
	/// instantiated.
	/// </summary>
	abstract class Utilities
	{
		/// <summary>
		/// Key under which GetAllDialogs reads the IVisualProperty of each visualization stub, to
		/// filter by usage type.
		/// </summary>
		public static readonly Guid VisualPropertyGuid								= new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");
		/// <summary>
		/// Object guid whose existence in the primary project means the system text list is already
		/// present, so AddSystemTextlistIfNecessary does nothing.
		/// </summary>
		public static readonly Guid SystemTextListObject							= new Guid("{D6B0A62F-1F38-4065-A2E6-8D4878245E18}");
		/// <summary>
		/// Command id that is executed to create the system text list when a value uses the %t
		/// placeholder.
		/// </summary>
		public static readonly Guid CreateSystemTextListCommand						= new Guid("{82C0C3FC-24FA-48CC-9895-A528315B4E66}");

		/// <summary>
		/// Marker written by SetNodeVisible on nodes that were already hidden before a hide
		/// request, so a later show request leaves them hidden.
		/// </summary>
		internal static readonly string ATTRIBUTE_PERMANENTLY_INVISIBLE				= "PermanentlyInvisible";
		/// <summary>
		/// Marker written by SetNodeEnabled on nodes that were already non-editable before a
		/// disable request, so a later enable request keeps them disabled.
		/// </summary>
		private static readonly string ATTRIBUTE_PERMANENTLY_DISABLED				= "PermanentlyDisabled";

		/// <summary>
		/// Created once when the type is initialized and shared by every dialog-parameter lookup;
		/// each use calls Initialize and then GetVariables, so the two calls must stay together.
		/// </summary>
		private static IVisualInterfaceService _visualInterfaceService				= APEnvironment.CreateVisualInterfaceService();

		/// <summary>
		/// Replaces the node's old text at node.PositionOffset with the new text, comparing
		/// ignoring case. For example, "Foo.bar" with offset 4, old "bar" and new "baz" gives
		/// "Foo.baz" and sets bModified.
		/// </summary>
		internal static string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, out bool bModified)
		{
			bModified					= false;
			string stOldFullText		= string.Empty;
			string stOldShadowedText	= string.Empty;
			string stNewShadowedText	= string.Empty;

			// Name matches take their texts from the node itself, and only when it supports
			// ICrossReferenceNode2. Variable matches take them from the rename operation. Any
			// other match type leaves both texts empty.
			if(CrossReferenceMatchType.Name == node.MatchType)
			{
				ICrossReferenceNode2 node2					= node as ICrossReferenceNode2; 
				if(null != node2)
				{
					stOldShadowedText						= node2.ShadowedOldText;
					stNewShadowedText						= node2.ShadowedNewText;
				}
			}
			else if(CrossReferenceMatchType.Variable == node.MatchType)
			{
				stOldShadowedText			= renameOperation.OldName;
				stNewShadowedText			= renameOperation.NewName;
			}
			// With an empty old text, n is 0 and s stays empty. The comparison below then
			// succeeds, so bModified becomes true while the returned text is unchanged.
			int n					= stOldShadowedText.Length;
			string s				= string.Empty;

			// If the old text would run past the end of the expression, s stays empty and a
			// non-empty old text cannot match, so the input is returned as is.
			if(stExpression.Length >= (node.PositionOffset + n))
			{
				s						= stExpression.Substring((int)node.PositionOffset, n);
			}

			if(s.Equals(stOldShadowedText, StringComparison.OrdinalIgnoreCase))
			{
				bModified				= true;
				return stExpression.Substring(0, (int)node.PositionOffset) + 
					stNewShadowedText + 
					stExpression.Substring(node.PositionOffset + n);
			}
			else
			{
				return stExpression;
			}
		}

		/// <summary>
		/// Appends "__vis" before calling Replace and strips it again after a successful
		/// replacement. For example, "Main" with offset 0, old "Main" and new "Start" becomes
		/// "Main__vis", then "Start__vis", then "Start".
		/// </summary>
		internal static string RenameReferencedVisualization(string stReferencedVisualization, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, out bool bModified)
		{
			string stOriginalVisualization = stReferencedVisualization;
			stReferencedVisualization += "__vis";
			stReferencedVisualization = Replace(stReferencedVisualization, renameOperation, node, out bModified);
			if (bModified)
			{
				if (stReferencedVisualization.EndsWith("__vis"))
				{
					stReferencedVisualization = stReferencedVisualization.Substring(0, stReferencedVisualization.Length - "__vis".Length);
				} 
			}
			else
			{
				// When nothing matched, the caller gets back the exact input, not the suffixed
				// copy.
				return stOriginalVisualization;
			}
			return stReferencedVisualization;
		}

		/// <summary>
		/// Looks up, in the primary project, the text list that the searcher picks for this owning
		/// object and text. bExists and stId come straight from the searcher and show whether the
		/// text is already there and under which id.
		/// </summary>
		public static Guid GetGlobalTextListGuid(Guid guidOwningObject, bool bApplicationGuid, string stText, out bool bExists, out string stId)
		{
			// A missing primary project gives -1, which only the Debug.Assert reports; release
			// builds go on with that handle.
			int iProjectHandle          = null != APEnvironment.Engine.Projects.PrimaryProject ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
			Debug.Assert(iProjectHandle >= 0);
			IGlobalTextListSearcher searcher     = APEnvironment.CreateGlobalTextListSearcher();
			searcher.Initialize(iProjectHandle, guidOwningObject, bApplicationGuid);
			IMetaObjectStub mosTextList          = searcher.SearchForTextList(stText, out bExists, out stId);
			return mosTextList.ObjectGuid;
		}

		/// <summary>
		/// Shortcut that treats guidOwningObject as an ordinary owning object rather than an
		/// application guid.
		/// </summary>
		public static string AddTextToGlobalTextList(Guid guidOwningObject, string stText, List<IMetaObject> textListsToModify)
		{
			return AddTextToGlobalTextList(guidOwningObject, false, stText, textListsToModify);
		}

		/// <summary>
		/// Only values containing the %t placeholder need the system text list. The command runs
		/// only when that list does not exist yet and the owning object lies under an application.
		/// </summary>
		public static void AddSystemTextlistIfNecessary(Guid OwningObjectGuid, string stnewValue)
		{
			if (stnewValue.Contains(@"%t"))
			{
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (projectHandle > -1)
				{ 
					if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, SystemTextListObject)) return;

					IMetaObjectStub mosApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, OwningObjectGuid, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));
					if (null == mosApplication)
						return;

					// Command managers that support ICommandManager2 run the standard command
					// directly. Otherwise the command is looked up and run in batch mode with the
					// arguments it creates itself, and it is skipped if it cannot be found or
					// gives no arguments.
					if (APEnvironment.Engine.CommandManager is PELTELOR.ElreVia.Core.ICommandManager2) 
						((PELTELOR.ElreVia.Core.ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(CreateSystemTextListCommand, false);
					else
					{
						PELTELOR.ElreVia.Core.Commands.IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(CreateSystemTextListCommand) as PELTELOR.ElreVia.Core.Commands.IStandardCommand;
						if (null != command)
						{
							string[] stargs = command.CreateBatchArguments();
							if (null != stargs)
								command.ExecuteBatch(stargs);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds stText to the global text list chosen for the owning object and returns the id that
		/// list assigns. If textListsToModify is null, the list is written back at once. If it is
		/// given, it acts as a batch: text lists already checked out in it are reused, and newly
		/// checked-out ones are appended for the caller to write back.
		/// </summary>
		public static string AddTextToGlobalTextList(Guid guidOwningObject, bool bApplicationGuid, string stText, List<IMetaObject> textListsToModify)
		{
			IMetaObject mo  = null;
			string stId     = string.Empty;
			bool bMarkToWrite = false;
			try
			{
				bool bExists;
				int iProjectHandle          = null != APEnvironment.Engine.Projects.PrimaryProject ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
				Debug.Assert(iProjectHandle >= 0);
				// stId is filled here first, so if a later step throws, the id found by the search
				// is what gets returned.
				Guid guidTextList           = GetGlobalTextListGuid(guidOwningObject, bApplicationGuid, stText, out bExists, out stId);
				if (null != textListsToModify)
				{
					bMarkToWrite = true;
					foreach (IMetaObject textList in textListsToModify)
					{
						// Reusing an entry of the batch avoids checking out the same text list
						// twice; in that case bMarkToWrite is cleared so the entry is not added
						// again.
						if (textList.ObjectGuid == guidTextList && textList.IsToModify)
						{
							bMarkToWrite = false;
							mo = textList;
							break;
						}
					}
				}
				else
					bMarkToWrite = true;

				if (bMarkToWrite)
					mo = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, guidTextList);
			}
			catch(Exception ex)
			{
				string stMessage		= string.Format(Strings.ModifyingGlobalTextListFailed_Pattern, ex.Message);
				APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Severity.Error, stMessage, guidOwningObject));
			}

			if (null != mo)
			{
				try 
				{
					IGlobalTextListObject globalTextListObject  = (IGlobalTextListObject) mo.Object;
					// AddText is called even when the search reported the text as existing, and
					// its result replaces the id from the search.
					stId                                        = globalTextListObject.AddText(stText);
				} 
				finally 
				{
					if (textListsToModify == null)
						APEnvironment.ObjectMgr.SetObject(mo, true, null);
					else
					{
						if (bMarkToWrite)
							textListsToModify.Add(mo);
					}
				}
			}
			
			return stId;
		}

		/// <summary>
		/// Image-pool counterpart of GetGlobalTextListGuid; the owning guid is never treated as an
		/// application guid here.
		/// </summary>
		public static Guid GetGlobalImagePoolGuid(Guid guidOwningObject, string stFileName, out bool bExists, out string stId)
		{
			int iProjectHandle						= null != APEnvironment.Engine.Projects.PrimaryProject ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
			Debug.Assert(iProjectHandle >= 0);
			IGlobalImagePoolSearcher searcher						= APEnvironment.CreateGlobalImagePoolSearcher();
			searcher.Initialize(iProjectHandle, guidOwningObject, false);
			IMetaObjectStub mosImagePool							= searcher.SearchForImagePool(stFileName, out bExists, out stId);	
			return mosImagePool.ObjectGuid;
		}

		/// <summary>
		/// Returns the id of the image pool item for stFileName, adding it first if the search
		/// reports that it does not exist. Failures are reported as messages and return whatever id
		/// the search produced, possibly empty.
		/// </summary>
		public static string AddGlobalImagePoolItem(Guid guidOwningObject, string stFileName)
		{
			IMetaObject mo							= null;
			string stId								= string.Empty;
			try
			{
				bool              bExists;
				int iProjectHandle					= 
					null != APEnvironment.Engine.Projects.PrimaryProject ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
				Debug.Assert(iProjectHandle >= 0);
				Guid guidGlobalImagePool			= GetGlobalImagePoolGuid(guidOwningObject, stFileName, out bExists, out stId);

				// An existing item is returned without checking out the pool, so nothing is
				// written in that case.
				if (bExists)
				{
					return stId;
				}

				mo									= APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, guidGlobalImagePool);							
			}
			catch(Exception ex)
			{
				string stMessage						= string.Format(Strings.ModifyingGlobalImagePoolFailed_Pattern, ex.Message);
				APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Severity.Error, stMessage, guidOwningObject));
			}

			if (null != mo)
			{
				try
				{
					IGlobalImagePoolObject globalImagePoolObject	= (IGlobalImagePoolObject) mo.Object;
					IImagePoolItem imageItem						= globalImagePoolObject.AddImagePoolItem(stFileName);
					stId											= imageItem.ID;
				}
				finally 
				{
					APEnvironment.ObjectMgr.SetObject(mo, true, null);
				}
			}

			return stId;
		}

		/// <summary>
		/// Resolves the name as seen from the visualization's own project and parent object.
		/// </summary>
		public static string GetFullVisuname(IMetaObjectStub mosVisu)
		{
			return GetFullVisuname(mosVisu, mosVisu.ProjectHandle, mosVisu.ParentObjectGuid);
		}

		/// <summary>
		/// Returns the visualization's path as GetVisualizationPathWithContext resolves it from the
		/// given searching project and application. A null stub throws ArgumentNullException, and a
		/// stub that is not a visual object throws ArgumentException.
		/// </summary>
		public static string GetFullVisuname(IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchApplication)
		{
			if (null == mosVisu)
				throw new ArgumentNullException("mosVisu");

			if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
				throw new ArgumentException("mosVisu");

			string stName				= mosVisu.Name;
			IVisualObjectSearchAlgorithms2 alg	= APEnvironment.CreateVisualizationAlgorithmHelper();
			stName						= alg.GetVisualizationPathWithContext(mosVisu.ProjectHandle, 
				                                                              mosVisu.ObjectGuid,
				                                                              iSearchingProjectHandle,
				                                                              gdSearchApplication);

			return stName;
		}

		/// <summary>
		/// Gives the id set through IPropertyViewNode3.SetId, such as the name used in
		/// CreatePropertyViewNode, or an empty string for nodes without that interface.
		/// </summary>
		internal static string GetKey(IPropertyViewNode propertyViewNode)
		{
			IPropertyViewNode3 pvNode = propertyViewNode as IPropertyViewNode3;
			if(null != pvNode)
				return pvNode.GetId();
			else
				return string.Empty;
		}

		/// <summary>
		/// Hides or shows a node and its whole subtree through the "Visible" attribute. A node
		/// whose attributes are not TypeNodeAttributes is skipped together with all of its
		/// children.
		/// </summary>
		internal static void SetNodeVisible(ITypeNode node, bool bVisible)
		{
			if(node.Attributes is TypeNodeAttributes)
			{
				TypeNodeAttributes attr	= node.Attributes as TypeNodeAttributes;
				// Showing removes "Visible" only from nodes without the permanent marker. For
				// example, a node already at Visible=false before a hide gets the marker, so
				// hiding and then showing leaves it hidden.
				if(bVisible)
				{
					if(!attr.HasAttribute(ATTRIBUTE_PERMANENTLY_INVISIBLE))
					{
						attr.RemoveAttribute("Visible");
					}
				}
				else
				{
					// The value check ignores case, so "False" and "FALSE" also count as already
					// hidden.
					if(attr.HasAttribute("Visible")
						&& attr.GetAttributeValue("Visible").ToLowerInvariant().Equals("false"))
					{
						attr.AddAttribute(ATTRIBUTE_PERMANENTLY_INVISIBLE, "true");
					}

					attr.AddAttribute("Visible", "false");
				}

				int nChildCount	= node.ChildCount;
				for(int i = 0 ; i < nChildCount; i++)
				{
					SetNodeVisible(node.GetChild(i), bVisible);
				}
			}
		}

		/// <summary>
		/// Unlike SetNodeVisible this does not recurse: it sets or clears "Visible" and
		/// "VisibleChildren" on this node only, and showing ignores the permanent-invisible marker.
		/// </summary>
		internal static void SetNodeAndChildrenVisible(ITypeNode node, bool bVisible)
		{
			if (node.Attributes is TypeNodeAttributes)
			{
				TypeNodeAttributes attr = node.Attributes as TypeNodeAttributes;
				if (bVisible)
				{
					attr.RemoveAttribute("Visible");
					attr.RemoveAttribute("VisibleChildren");
				}
				else
				{
					attr.AddAttribute("Visible", "false");
					attr.AddAttribute("VisibleChildren", "false");
				}
			}
		}

		/// <summary>
		/// Same scheme as SetNodeVisible, but applied to the "Editable" attribute with the
		/// permanent-disabled marker.
		/// </summary>
		internal static void SetNodeEnabled(ITypeNode node, bool bEnable)
		{
			if(node.Attributes is TypeNodeAttributes)
			{
				TypeNodeAttributes attr	= node.Attributes as TypeNodeAttributes;
				if(bEnable)
				{
					if(!attr.HasAttribute(ATTRIBUTE_PERMANENTLY_DISABLED))
					{
						attr.RemoveAttribute("Editable");
					}
				}
				else
				{
					if(attr.HasAttribute("Editable")
						&& attr.GetAttributeValue("Editable").ToLowerInvariant().Equals("false"))
					{
						attr.AddAttribute(ATTRIBUTE_PERMANENTLY_DISABLED, "true");
					}

					attr.AddAttribute("Editable", "false");
				}

				int nChildCount	= node.ChildCount;
				for(int i = 0 ; i < nChildCount; i++)
				{
					SetNodeEnabled(node.GetChild(i), bEnable);
				}
			}
		}

		/// <summary>
		/// Collects the stub of every visual object in every open project, project by project in
		/// the order the project list gives, then in object order.
		/// </summary>
		public static IMetaObjectStub[] GetAllVisualizationStubs()
		{
			ArrayList arrayList		= new ArrayList();
			IProjects projects		= APEnvironment.Engine.Projects;
			foreach(IProject proj in projects.Projects)
			{

				Guid[] guids		= APEnvironment.ObjectMgr.GetAllObjects(proj.Handle);
				foreach(Guid guid in guids)
				{	
					IMetaObjectStub mos	= APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
					if(typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
						arrayList.Add(mos);
				}
			}
			IMetaObjectStub [] arStubs		= new IMetaObjectStub [arrayList.Count];
			arrayList.CopyTo(arStubs);
			return arStubs;
		}

		/// <summary>
		/// Try to determine the dialog parameters for the named visualization.
		/// </summary>
		/// <param name="stDialogName">The name of the visualization to determine the parameters for.</param>
		/// <param name="projectHandle">The project handle of the project that contains the visualization. May be -1 if the 
		///				visualization cannot be found in any of the projects.</param>
		/// <param name="callingObject">This parameter is often not defined (absolute visualization name, both projects open).
		///				However, it may be usefull in some cases (relative visualization name, both projects open). In the valid 
		///				case, it specifies the object that calls visualization manger, because that can be evaluated to find the 
		///				application for that object and then the relative visualization path can be resolved.</param>
		/// <remarks>
		/// Why is the parameter callingObject of type System.Guid and not of type IMetaObjectStub? The namespace
		/// VisualElements within its own project is not allowed to see the 
		/// class PELTELOR.ElreVia.ObjectManager.OM.MetaObjectStub. So the caller of this
		/// function has to cast the mos to a System.Guid.
		/// </remarks>
		internal static IVisualInterfaceVariable[] DetermineDialogParameters(string stDialogName, int projectHandle, Guid callingObject)
		{
			// Discards the found flag; an empty array is returned both for a visualization without
			// parameters and for one that was not found.
			bool visuFound;
			return DetermineDialogParameters(stDialogName, projectHandle, callingObject, out visuFound);
		}

		/// <summary>
		/// Try to determine the dialog parameters for the named visualization.
		/// </summary>
		/// <param name="stDialogName">The name of the visualization to determine the parameters for.</param>
		/// <param name="projectHandle">The project handle of the project that contains the visualization. May be -1 if the 
		///				visualization cannot be found in any of the projects.</param>
		/// <param name="callingObject">This parameter is often not defined (absolute visualization name, both projects open).
		///				However, it may be usefull in some cases (relative visualization name, both projects open). In the valid 
		///				case, it specifies the object that calls visualization manger, because that can be evaluated to find the 
		///				application for that object and then the relative visualization path can be resolved.</param>
		/// <param name="visuFound">True if the visualization was found.</param>
		/// <remarks>
		/// Why is the parameter callingObject of type System.Guid and not of type IMetaObjectStub? The namespace
		/// VisualElements within its own project is not allowed to see the 
		/// class PELTELOR.ElreVia.ObjectManager.OM.MetaObjectStub. So the caller of this
		/// function has to cast the mos to a System.Guid.
		/// </remarks>
		internal static IVisualInterfaceVariable[] DetermineDialogParameters(string stDialogName, int projectHandle, Guid callingObject, out bool visuFound)	
		{
			// Defaults to an empty array so callers never receive null.
			IVisualInterfaceVariable [] visuInterfaceVar	= new IVisualInterfaceVariable[0];
			IMetaObjectStub mosDialog						= FindDialog(stDialogName, projectHandle, callingObject);
			visuFound										= false;
			if(null != mosDialog)
			{
				IMetaObject moDialog						= APEnvironment.ObjectMgr.GetObjectToRead(mosDialog.ProjectHandle, mosDialog.ObjectGuid);
				// Initialize must come before GetVariables, because the shared service reads the
				// variables of whichever visualization was initialized last.
				_visualInterfaceService.Initialize((IVisualObject)moDialog.Object);
				visuInterfaceVar							= _visualInterfaceService.GetVariables(GetVariablesRequest.TaskReference);
				visuFound									= true;
			}
			return visuInterfaceVar;
		}

		/// <summary>
		/// Try to determine the dialog parameters for the named visualization.
		/// </summary>
		/// <param name="stDialogName">The name of the visualization to determine the parameters for.</param>
		/// <returns>An array with parameters.</returns>
		internal static IVisualInterfaceVariable[] DetermineDialogParametersObsolete(string stDialogName)	
		{
			IVisualInterfaceVariable [] visuInterfaceVar = new IVisualInterfaceVariable[0];

			IMetaObjectStub mosDialog = FindDialogObsolete(stDialogName);
			if(null != mosDialog) 
			{
				IMetaObject moDialog = APEnvironment.ObjectMgr.GetObjectToRead(mosDialog.ProjectHandle, mosDialog.ObjectGuid);
				_visualInterfaceService.Initialize((IVisualObject)moDialog.Object);
				visuInterfaceVar = _visualInterfaceService.GetVariables(GetVariablesRequest.TaskReference);
			}
			return visuInterfaceVar;
		}

		/// <summary>
		/// Find the visualization for the named dialog.
		/// </summary>
		/// <param name="stDialogName">Name of the visualization</param>
		/// <param name="projectHandle">Handle of the project where the visualiztion is located.</param>
		/// <param name="callingObject"> This parameter is often not defined (absolute visualization name, both projects open).
		///				However, it may be usefull in some cases (relative visualization name, both projects open). In the valid 
		///				case, it specifies the object that calls visualization manger, because that can be evaluated to find the 
		///				application for that object and then the relative visualization path can be resolved.</param>
		/// <returns>The meta object stub of the found visualization. May be null.</returns>
		private static IMetaObjectStub FindDialog(string stDialogName, int projectHandle, Guid callingObject)
		{
			// continue to accept visualizations that were used in previous releases.
			if (CompilerVersions.GE_V35_4 && projectHandle >= 0)
			{
				IVisualObjectSearchAlgorithms2 alg	= APEnvironment.CreateVisualizationAlgorithmHelper();
				Guid appGuid						= DeriveAppGuidFromObjectGuid(projectHandle, callingObject);
				int nProjectHandle = -1;
				Guid objectGuid = new Guid();

				if (alg.FindVisualization(stDialogName, projectHandle, appGuid, ref nProjectHandle, ref objectGuid))	
					return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				else
					return null;
			} 
			else
			{
				return FindDialogObsolete(stDialogName);
			}
		}

		/// <summary>
		/// Derive a handle to the owning application from an object inside of an application.
		/// </summary>
		/// <param name="projectHandle">Handle of the project that contains both the object and its parent application.</param>
		/// <param name="objectGuid">Guid of the object we try to derive the application from.</param>
		private static Guid DeriveAppGuidFromObjectGuid(int projectHandle, Guid objectGuid)
		{
			if (null != APEnvironment.Engine.Projects.PrimaryProject && APEnvironment.Engine.Projects.PrimaryProject.Handle != projectHandle)
			{
				return Guid.Empty;
			}


			IMetaObjectStub tagObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			Debug.Assert(null != tagObj, "mos != null");
			return tagObj.ParentObjectGuid;
		}

		/// <summary>
		/// Find the visualization for the named dialog.
		/// Find the visualization for the named dialog. Although the profile visualization manager in V2.0 II
		/// now has the concept of absolute and relative visualization names this function still finds the visualization
		/// in a brute force manner. This is less effective, but it means that visualizations are found although
		/// the found name is not a valid new relative or absolute visualization name.
		/// </summary>
		/// <param name="stDialogName">Name of the visualization</param>
		/// <returns>The meta object stub of the found visualization. May be null.</returns>
		private static IMetaObjectStub FindDialogObsolete(string stDialogName)
		{
			IMetaObjectStub [] visuMOS		= GetAllVisualizationStubs();

			if(null != visuMOS	&& visuMOS.Length > 0)
			{
				bool bFound					= false;
				int i						= 0;
				while(!bFound && i < visuMOS.Length)
				{
					string stCurrentDialogName = GetFullVisuname(visuMOS[i]);
					if(stDialogName.Equals(stCurrentDialogName))
					{
						bFound				= true;
					}
					else
					{
						i++;
					}
				}

				if(bFound)
					return visuMOS[i];
			}	
			return null;
		}

		/// <summary>
		/// The overloads fill in defaults: no current application, and collecting from all
		/// applications only when requested.
		/// </summary>
		public static string[] GetAllDialogs(int searchType)
		{
			return GetAllDialogs(searchType, false);
		}

		public static string[] GetAllDialogs(int nProjectHandle, Guid gdOwningObject, int searchType)
		{
			return GetAllDialogs(searchType, false, nProjectHandle, gdOwningObject);
		}

		public static string[] GetAllDialogs(int searchType, bool bFromAllApplications)
		{
			return GetAllDialogs(searchType, bFromAllApplications, -1, Guid.Empty);
		}

		/// <summary>
		/// Returns the sorted, duplicate-free names of the visualizations that match searchType,
		/// leaving out hidden visualizations and user management screens. When an owning object is
		/// given, names are resolved relative to its application. Without one, they are resolved
		/// relative to every application of the primary project, either when asked to or as a
		/// fallback.
		/// </summary>
		public static string[] GetAllDialogs(int searchType, bool bFromAllApplications, int nProjectHandle, Guid gdOwningObject)
		{
			IMetaObjectStub[] visuMOS					= GetAllVisualizationStubs();
			Dictionary<string, object> dictDialogNames	= new Dictionary<string, object>();
			int primaryProjectHandle					= null != APEnvironment.Engine.Projects.PrimaryProject ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;

			bool currentApp					= false;
			// Both a project handle and an owning object are needed to work relative to a current
			// application.
			if (nProjectHandle != -1 && gdOwningObject != Guid.Empty)
				currentApp					= true;

			List<Guid> appList				= new List<Guid>();
			Guid appGuid					= Guid.Empty;
			if (currentApp)	
			{
				appGuid						= GetApplicationGuid(nProjectHandle, gdOwningObject);
				if (appGuid != Guid.Empty)
					appList.Add(appGuid);
			}

			// If the owning object has no application, the code falls back to every application
			// object in the primary project.
			if (appGuid == Guid.Empty)
			{
				if (currentApp)
					bFromAllApplications			= true;

				if (bFromAllApplications && primaryProjectHandle != -1)
				{
					Guid[] objs							= APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle);
					foreach(Guid gdObj in objs)
					{
						IMetaObjectStub mosObj			= APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, gdObj);
						if(typeof(IApplicationObject).IsAssignableFrom(mosObj.ObjectType))
							appList.Add(gdObj);
					}
				}
			}

			foreach (IMetaObjectStub mo in visuMOS) 
			{
				IVisualProperty visProp		= mo.GetProperty(VisualPropertyGuid) as IVisualProperty;
				// Stubs without an IVisualProperty are skipped, as are hidden visualizations.
				if (null != visProp && visProp.UsageType != VisualUsageType.HiddenVisu)
				{
					if (searchType == DialogSearchType.AllDialogs ||
						(searchType == DialogSearchType.OnlyNumpadsKeypads && visProp.UsageType == VisualUsageType.NumAlphaField) ||
						(searchType == DialogSearchType.AllWithoutNumpadsKeypads && visProp.UsageType != VisualUsageType.NumAlphaField)) 
					{
						ICollection<string> visuNames;
						// Without application context, each visualization gives one name in its
						// own context.
						if ((primaryProjectHandle == -1 || !bFromAllApplications) && !currentApp)
							visuNames = new string[] {GetFullVisuname(mo)};
						else if (appGuid == Guid.Empty && appList.Count == 0)
						{	
							visuNames = new string[] {GetFullVisuname(mo)};
						}
						else
						{	
							// In application mode a visualization can give one name per
							// application, each resolved from that application's point of view.
							visuNames = new List<string>();
							foreach (Guid gd in appList)
							{
								string name = string.Empty;
								if (currentApp)
									name = GetFullVisuname(mo, nProjectHandle, gd);
								else
									name = GetFullVisuname(mo, primaryProjectHandle, gd);

								// Names with two or more dots are skipped: "App.Visu" goes on,
								// "Lib.App.Visu" is dropped.
								if (name.Contains("."))
								{
									int nIndexofFirstDot = name.IndexOf(".");
									int nIndexofSecondDot = name.IndexOf(".", nIndexofFirstDot+1);
									if (nIndexofSecondDot > -1)
									{
										//nested apps not supported
										continue;
									}
								}
								//visu is from the project with global access
								//or the name is unambiguous
								if (mo.ProjectHandle == primaryProjectHandle || name.Contains("."))
									visuNames.Add(name);											
							}
						}
						foreach (string name in visuNames)
						{
							// User management and login screens are left out, except names that
							// also contain "VUM_ChangePassword".
							if ((name.Contains("VUM_UserManagement") || name.Contains("VUM_Login")) &&
								!name.Contains("VUM_ChangePassword"))
							{
								//do not list usermanagement stuff
								continue;
							}
							// The dictionary is used as a set so that a name resolved for several
							// applications appears once.
							dictDialogNames[name] = null;
						}
					}
				}
			}

			List<string> names			= new List<string>(dictDialogNames.Keys);
			// Sorted with the default string comparer, which depends on the current culture.
			names.Sort();
			return names.ToArray();
		}

		/// <summary>
		/// Search all projects (loaded as well as closed ones) for a meta object stub.
		/// Returns the first one that matches
		/// </summary>
		public static IMetaObjectStub FindMetaObjectStubInAllProjects(Guid guid)
		{
			IProjects projects		= APEnvironment.Engine.Projects;
			if (null != projects.PrimaryProject && APEnvironment.ObjectMgr.ExistsObject(projects.PrimaryProject.Handle, guid))
				return APEnvironment.ObjectMgr.GetMetaObjectStub(projects.PrimaryProject.Handle, guid);
			else
			{
				foreach(IProject proj in projects.Projects)
				{	
					if(APEnvironment.ObjectMgr.ExistsObject(proj.Handle, guid))
						return APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
				}
				return null;
			}
		}

		/// <summary>
		/// Search all projects (loaded as well as closed ones) for a meta object stub.
		/// Returns the first one that matches
		/// </summary>
		public static IMetaObjectStub FindMetaObjectStubInAllProjects(string stObjectName)
		{
			IProjects projects			= APEnvironment.Engine.Projects;
			// Without a primary project the array is empty, so the first loop, which uses
			// PrimaryProject.Handle, does not run.
			Guid[] guids				= null != projects.PrimaryProject
											? APEnvironment.ObjectMgr.GetAllObjects(projects.PrimaryProject.Handle, stObjectName)
											: new Guid[0];

			foreach(Guid guid in guids)
			{
				IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(projects.PrimaryProject.Handle, guid);
				if(typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
					return mosVisu;
			}

			foreach(IProject proj in projects.Projects)
			{	
				guids					= APEnvironment.ObjectMgr.GetAllObjects(proj.Handle, stObjectName);
				foreach(Guid guid in guids)
				{
					IMetaObjectStub mosVisu	= APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
					if(typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
						return mosVisu;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the node in tnToSearchIn that has the same name, runtime type and parent name as
		/// tnToSearchFor, and returns its child template if it is a DynamicArrayNode. An ambiguous
		/// match, no match, or a match of another kind gives null.
		/// </summary>
		public static ITypeNode FindTemplateNode(ITypeNode tnToSearchFor, ITypeNode[] tnToSearchIn, string stPath)
		{
			Debug.Assert(null != tnToSearchFor.Parent, "tnToSearchFor.Parent != null");

			List<ITypeNode> lstFoundNodes	= new List<ITypeNode>();
			FindNodesByNameAndType(tnToSearchFor, tnToSearchIn, lstFoundNodes);

			bool bDoubleMatch				= false;
			ITypeNode tnHit					= null;
			foreach (ITypeNode tn in lstFoundNodes)
			{
				// Only the parent's name is compared, so two candidates under equally named
				// parents count as a double match.
				if (tn.Parent.Name == tnToSearchFor.Parent.Name)
				{
					if (null != tnHit)
					{
						bDoubleMatch		= true;
					}
					
					tnHit = tn;
				}
			}
			if (bDoubleMatch)
				return null;

			DynamicArrayNode dan			= tnHit as DynamicArrayNode;
			if (null != dan)
				return dan.ChildTemplate;

			return null;
		}

		/// <summary>
		/// Depth-first pre-order collection over each node and its descendants. The recursion
		/// passes currentNode as the collection to search, which relies on a type node enumerating
		/// its children.
		/// </summary>
		private static void FindNodesByNameAndType(ITypeNode tnToSearchFor, IEnumerable tnsToSearchIn, List<ITypeNode> lstFoundNodes)
		{
			Debug.Assert(null != tnToSearchFor,	"tnToSearchFor != null");
			Debug.Assert(null != tnsToSearchIn, "tnsToSearchIn != null");
			Debug.Assert(null != lstFoundNodes, "lstFoundNodes != null");
			
			foreach (ITypeNode currentNode in tnsToSearchIn)
			{		
				if (currentNode.Name == tnToSearchFor.Name && 
					currentNode.GetType() == tnToSearchFor.GetType())
					lstFoundNodes.Add(currentNode);
				FindNodesByNameAndType(tnToSearchFor, currentNode, lstFoundNodes);
			}
		}

		/// <summary>
		/// Flat search with no recursion: the first node whose name matches ignoring case and whose
		/// runtime type is the same.
		/// </summary>
		public static TypeNode FindEquivalentTypeNodeByNameAndType(ICollection tns, TypeNode tnToSearchFor)
		{
			foreach (TypeNode tn in tns)
				if (string.Compare(tn.Name, tnToSearchFor.Name, StringComparison.OrdinalIgnoreCase) == 0 &&
					tn.GetType() == tnToSearchFor.GetType())
					return tn;
			return null;
		}

		/// <summary>
		/// Compares only descendants of typeNode, never typeNode itself, against CompletePath by
		/// exact ordinal equality. A null path gives an empty array.
		/// </summary>
		public static ITypeNode[] FindTypeNodesByPath(ITypeNode typeNode, string sPath)
		{
			ArrayList a		= new ArrayList();
			if(null != sPath)
			{
				foreach(ITypeNode nodeChild in (IEnumerable)typeNode)
				{
					FindTypeNodesByPath(nodeChild, sPath, a);
				}
			}
			ITypeNode [] ar	= new ITypeNode[a.Count];
			a.CopyTo(ar);
			return ar;
		}

		private static void FindTypeNodesByPath(ITypeNode typeNode, string sPath, ArrayList alRet)
		{
			Debug.Assert(alRet != null);

			if(typeNode.CompletePath.Equals(sPath))
			{
				alRet.Add(typeNode);
			}

			foreach(ITypeNode nodeChild in (IEnumerable)typeNode)
			{
				FindTypeNodesByPath(nodeChild, sPath, alRet);
			}
		}

		/// <summary>
		/// Suffix version of FindTypeNodesByPath, also excluding typeNode itself. The match is
		/// plain EndsWith on the whole path string, so the suffix "x" matches both "a.x" and
		/// "a.Box".
		/// </summary>
		public static ITypeNode[] FindTypeNodesByPathSuffix(ITypeNode typeNode, string sPathSuffix)
		{
			ArrayList a		= new ArrayList();
			if(null != sPathSuffix)
			{
				foreach(ITypeNode nodeChild in (IEnumerable)typeNode)
				{
					FindTypeNodesByPathSuffix(nodeChild, sPathSuffix, a);
				}
			}
			ITypeNode [] ar	= new ITypeNode[a.Count];
			a.CopyTo(ar);
			return ar;
		}

		private static void FindTypeNodesByPathSuffix(ITypeNode typeNode, string sPathSuffix, ArrayList alRet)
		{
			Debug.Assert(alRet != null);

			if(typeNode.CompletePath.EndsWith(sPathSuffix))
			{
				alRet.Add(typeNode);
			}

			foreach(ITypeNode nodeChild in (IEnumerable)typeNode)
			{
				FindTypeNodesByPathSuffix(nodeChild, sPathSuffix, alRet);
			}
		}

		/// <summary>
		/// Follows Parent links up to the node that has none.
		/// </summary>
		public static ITypeNode FindRoot(ITypeNode typeNode)
		{
			if(null == typeNode.Parent)
			{
				return typeNode;
			}
			else
				return FindRoot(typeNode.Parent);
		}

		/// <summary>
		/// Unlike the path searches, this includes tn itself when it carries the attribute,
		/// followed by its descendants in pre-order.
		/// </summary>
		public static ITypeNode[] FindTypeNodesByAttribute(ITypeNode tn, string stAttr)
		{
			ArrayList a		= new ArrayList();
			if(null != stAttr)
			{
				if(tn.Attributes.HasAttribute(stAttr))
				{
					a.Add(tn);
				}
				foreach(ITypeNode t in (IEnumerable)tn)
					FindTypeNodesByAttribute(t, stAttr, a);
			}
			ITypeNode [] ar	= new ITypeNode[a.Count];
			a.CopyTo(ar);
			return ar;
		}

		/// <summary>
		/// Runs the same pre-order search over each top-level node of the tree; a null tree or
		/// attribute name gives an empty array.
		/// </summary>
		public static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tnt, string stAttr)
		{
			ArrayList a		= new ArrayList();
			if(null != stAttr && null != tnt)
			{
				foreach (ITypeNode tn in tnt.TypeNodes)
					FindTypeNodesByAttribute(tn, stAttr, a);
			}
			ITypeNode [] ar	= new ITypeNode[a.Count];
			a.CopyTo(ar);
			return ar;
		}

		/// <summary>
		/// Returns the first node with the attribute in depth-first pre-order over the tree's
		/// top-level nodes, or null; an empty attribute name also gives null.
		/// </summary>
		internal static ITypeNode FindFirstTypeNodeByAttribute(ITypeNodeTree tnt, string stAttr)
		{
			if (null != tnt && !string.IsNullOrEmpty(stAttr))
			{
				foreach (ITypeNode tn in tnt.TypeNodes)
				{
					ITypeNode ret;
					if (null != (ret = FindFirstTypeNodeByAttribute(tn, stAttr)))
						return ret;
				}
			}
			return null;
		}

		private static ITypeNode FindFirstTypeNodeByAttribute(ITypeNode rootNode, string stAttr)
		{
			if(rootNode.Attributes.HasAttribute(stAttr))
				return rootNode;
			else
			{
				foreach (ITypeNode tn in (IEnumerable)rootNode)
				{		
					if (tn.Attributes.HasAttribute(stAttr))
						return tn;
					ITypeNode ret;
					if (null != (ret = FindFirstTypeNodeByAttribute(tn, stAttr)))
						return ret;
				}
				return null;
			}
		}

		/// <summary>
		/// Finds the first typenode with that name
		/// </summary>
		public static ITypeNode FindTypeNodeByName(ITypeNodeTree tnt, string stName)
		{
			if(null != stName && null != tnt)
			{
				foreach (ITypeNode tn in tnt.TypeNodes)
				{
					if(null != tn.Name)
					{
						if(tn.Name.Equals(stName))
						{
							return tn;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Version-aware attributes decide when they report an explicit answer for this language
		/// model version. If they report only a default, the plain attribute name decides, as it
		/// also does for nodes without ITypeNodeAttributes3.
		/// </summary>
		private static bool NodeHasAttribute(ITypeNode node, CommonAttributes ca, uint currentLanguagemodelVersion, string stAttr)
		{
			ITypeNodeAttributes3 newAttributes = node.Attributes as ITypeNodeAttributes3;
			if (null != newAttributes)
			{
				bool bIsDefault;
				bool bFound = newAttributes.HasAttribute(ca, currentLanguagemodelVersion, out bIsDefault);
				if (!bIsDefault)
					return bFound;
			}
			return node.Attributes.HasAttribute(stAttr);
		}

		private static void FindTypeNodesByCommonAttribute(ITypeNode tn, CommonAttributes ca, uint currentLanguageModelVersion, string stAttr, List<ITypeNode> ret)
		{
			Debug.Assert(null != ret, "ret != null");
			Debug.Assert(null != tn, "tn != null");

			if (NodeHasAttribute(tn, ca, currentLanguageModelVersion, stAttr))
				ret.Add(tn);

			foreach (ITypeNode sub in (IEnumerable)tn)
				FindTypeNodesByCommonAttribute(sub, ca, currentLanguageModelVersion, stAttr, ret);
		}

		/// <summary>
		/// Collects in pre-order every node across the tree for which NodeHasAttribute is true; a
		/// null tree or attribute name gives an empty array.
		/// </summary>
		public static ITypeNode[] FindTypeNodesByCommonAttribute(ITypeNodeTree tnt, CommonAttributes ca, uint currentLanguageModelVersion, string stAttr)
		{
			List<ITypeNode> ret = new List<ITypeNode>();
			if (null != stAttr && null != tnt)
			{
				foreach (ITypeNode tn in tnt.TypeNodes)
					FindTypeNodesByCommonAttribute(tn, ca, currentLanguageModelVersion, stAttr, ret);
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Returns the visualization's direct parent, searching all projects; Guid.Empty if the
		/// guid is not found anywhere.
		/// </summary>
		public static Guid GetApplicationGuidFromVisuGuid(Guid visuObjGuid)
		{
			IMetaObjectStub mos	= FindMetaObjectStubInAllProjects(visuObjGuid);
			if(null != mos)
				return mos.ParentObjectGuid;
			else
				return Guid.Empty;
		}

		/// <summary>
		/// Walks up the parent chain from objectGuid and returns the first application object
		/// found. It gives Guid.Empty on bad input, on reaching a root without an application, or
		/// when a parent stub cannot be read.
		/// </summary>
		public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle < 0 || objectGuid == Guid.Empty)
				return Guid.Empty;

			for (IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid); 
				null != mos; 
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid))
			{
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return mos.ObjectGuid;
				if (mos.ParentObjectGuid == Guid.Empty)
				{
					//end once we have reached the root node
					break;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Returns the application guid only when the project holds exactly one application object.
		/// Zero applications give Guid.Empty, and finding a second one returns Guid.Empty straight
		/// away.
		/// </summary>
		public static Guid GetSingleApplicationGuid(int ProjectHandle)
		{
			Guid guid						= Guid.Empty;
			bool bFoundApp					= false;
			Guid[] objs						= APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
			for(int i = 0; i < objs.Length; i++)
			{
				IMetaObjectStub mosObj		= APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objs[i]);
				if(null != mosObj && typeof(IApplicationObject).IsAssignableFrom(mosObj.ObjectType))
				{
					if(!bFoundApp)
					{
						guid			= mosObj.ObjectGuid;
						bFoundApp		= true;
					}
					else
					{
						return Guid.Empty;
					}
				}
			}
			return guid;
		}

		/// <summary>
		/// Checks only direct children of the application and returns the first visual manager
		/// among them, or Guid.Empty if there is none.
		/// </summary>
		internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
		{
			IMetaObjectStub mosApplication	= APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
			Debug.Assert(null != mosApplication);

			foreach(Guid gd in mosApplication.SubObjectGuids)
			{
				IMetaObjectStub sub			= APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if(typeof(IVisualManagerObject).IsAssignableFrom(sub.ObjectType))
					return gd;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Only the first node with a ScaleType attribute is looked at; "ISOTROPIC" and "FIXED"
		/// are compared ignoring case, any other value is Unknown.
		/// </summary>
		public static ScaleType DetermineFrameType(ITypeNodeTree tnt)
		{
			ITypeNode[] scaleAttr	= FindTypeNodesByAttribute(tnt, "ScaleType");
			if(null != scaleAttr && scaleAttr.Length > 0)
			{
				// A first node whose value is not a string gives Unknown, even if later ScaleType
				// nodes hold valid values.
				if(scaleAttr[0] is IBasicTypeNode
					&& ((IBasicTypeNode)scaleAttr[0]).Value is string)
				{
					IBasicTypeNode tn	= (IBasicTypeNode)scaleAttr[0];
					string st			= (string)tn.Value;
					if(String.Compare(st, "ISOTROPIC", StringComparison.OrdinalIgnoreCase) == 0)
						return ScaleType.FixedAspectRatio;
					else if(String.Compare(st, "FIXED", StringComparison.OrdinalIgnoreCase) == 0)
						return ScaleType.FixedSize;
				}
			}
			return ScaleType.Unknown;
		}

		/// <summary>
		/// Acts only on a pair of nodes. When the pair is one basic type node and one dynamic array
		/// node, the basic node becomes the array's counter. Two basic nodes, or a pair with no
		/// basic node, change nothing.
		/// </summary>
		public static void CheckForDynamicArray(TypeNode[] tns)
		{
			if(2 != tns.Length)
				return;

			IBasicTypeNode counterNode	= null;
			ArrayList arDynNodes		= new ArrayList();

			for(int i = 0; i < tns.Length; i++)
			{
				if(tns[i] is IBasicTypeNode)
				{
					if(null != counterNode)
						return;

					counterNode	= (IBasicTypeNode)tns[i];
				}
				else if(tns[i] is IDynamicArrayNode)
				{
					arDynNodes.Add((IDynamicArrayNode)tns[i]);
				}
			}

			//set counter nodes
			if(null != counterNode && arDynNodes.Count > 0)
			{
				foreach(IDynamicArrayNode arrDesc in arDynNodes)
				{
					arrDesc.CounterNode	= counterNode;
				}
			}
		}
		
		/// <summary>
		/// Matches stNames segment by segment ignoring case: the first segment must name tnRoot,
		/// and the rest is searched among its children. For example, ["Root","A","B"] returns B
		/// under A under Root, taking the first hit in child order. Null or empty input gives null.
		/// </summary>
		public static ITypeNode FindTypeNodeByPath(ITypeNode tnRoot, string[] stNames)
		{
			if(null == tnRoot || null == stNames)
				return null;
			if(stNames.Length == 0)
				return null;
			else if(1 == stNames.Length
				&& String.Compare(tnRoot.Name, stNames[0], StringComparison.OrdinalIgnoreCase) == 0)
			{
				return tnRoot;
			}
			else
			{
				Debug.Assert(stNames.Length != 0);

				if(String.Compare(stNames[0], tnRoot.Name, StringComparison.OrdinalIgnoreCase) != 0)
					return null;
				else
				{
					string[] stTemp	= new string[stNames.Length - 1];
					Array.Copy(stNames, 1, stTemp, 0,  stNames.Length - 1);
					foreach(ITypeNode tn in (IEnumerable)tnRoot)
					{
						ITypeNode tnFound	= FindTypeNodeByPath(tn, stTemp);						
						if(null != tnFound)
							return tnFound;
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Pre-order helper shared by both public FindTypeNodesByAttribute overloads; the caller's
		/// list receives the matches.
		/// </summary>
		private static void FindTypeNodesByAttribute(ITypeNode tn, string stAttr, ArrayList alRet)
		{	
			Debug.Assert(alRet != null);      
			if(tn.Attributes.HasAttribute(stAttr))
				alRet.Add(tn);

			foreach(ITypeNode t in (IEnumerable)tn)
			{
				FindTypeNodesByAttribute(t, stAttr, alRet);
			}
		}

		/// <summary>
		/// Builds a property view node and its item. Null texts become empty strings and a null
		/// data object becomes an empty string. Nodes that support it get the name as their id,
		/// which GetKey returns, and the edit-button flag.
		/// </summary>
		public static IPropertyViewNode CreatePropertyViewNode(string stName, string stDesc, string stCategory, PropertyViewAccess access, PropertyViewType type, object dataObject, object tag)
		{
			if (null == stName)
				stName = string.Empty;
			if (null == stDesc)
				stDesc = string.Empty;
			if (null == stCategory)
				stCategory = string.Empty;
			if (null == dataObject)
				dataObject = string.Empty;

			IPropertyViewNodeItemFactory pvnif	= APEnvironment.CreatePropertyViewNodeItemFactory();
			IPropertyViewItem pvi				= pvnif.CreatePropertyViewItem();
			Debug.Assert(null != pvi);
			IPropertyViewNode pvn				= pvnif.CreatePropertyViewNode();
			Debug.Assert(null != pvn);

			if (pvn is IPropertyViewNode3)
				((IPropertyViewNode3)pvn).SetId(stName);
			pvi.Name							= stName;
			pvi.Description						= stDesc;
			pvi.Category						= stCategory;
			pvi.Access							= access;
			pvi.Type							= type;
			pvi.DataObject						= dataObject;
			pvi.Tag								= tag;

			pvn.Item							= pvi;

			if (pvn is IPropertyViewNode4)
				((IPropertyViewNode4)pvn).AdditionalFlag |= PropertyViewFlags.WithEditbutton;

			return pvn;
		}

		/// <summary>
		/// Each character is reduced to its low byte before the checksum is computed, so 'A' (0x41)
		/// gives 0x41 and U+0100 gives 0x00; strings that differ only in high bytes get the same
		/// value.
		/// </summary>
		public static long CalculateCrc32(string st)
		{
			byte[] bytes							=  new byte[st.Length];
			Debug.Assert(null != st);
			PELTELOR.ElreVia.Compression.Checksums.Crc32 ch	=  new PELTELOR.ElreVia.Compression.Checksums.Crc32();
			Char[] charValues						= st.ToCharArray();
			for (int i=0; i<st.Length; i++)
				bytes[i] = (byte)charValues[i];
			int nLength								= st.Length;
			ch.Update ( bytes, 0, nLength );
			return ch.Value;
		}

		/// <summary>
		/// Returns the color from the specified ColorOrNamedColor struct. If the struct contains a named
		/// color the value is determined from the SystemColors dll and stored in ColValue.Color.
		/// </summary>
		/// <param name="ColValue">A structure containing either a color or a named color.</param>
		internal static System.Drawing.Color GetColorOrNamedColor(ColorOrNamedColor ColValue)
		{
			// A named color takes precedence over any stored color; with neither present, the
			// result is black.
			if (PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.IsNamedColor(ColValue.NamedColor))
			{
				ColValue.Color						= PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.GetColor(ColValue.NamedColor);
				return ColValue.Color.Value;
			}
			else
			{
				if (ColValue.Color.HasValue)
					return ColValue.Color.Value;
				else
				{
					ColValue.Color					= System.Drawing.Color.Black;
					return ColValue.Color.Value;
				}
			}
		}

		/// <summary>
		/// The check runs when the element type is installed with the "UserManagement" attribute,
		/// or whenever bForHotkeys is set, since &amp;&amp; binds before ||. Without an owning
		/// application the answer is true. With one, the first visual manager that supports
		/// IVisualManagerObject6 decides, and if there is none the answer is false.
		/// </summary>
		public static bool VisuUsermanagementExists(string stTypeName, Guid OwningObjectGuid, bool bForHotkeys)
		{
			bool bExists			= false;
			IVisualElementIdentification5 visuElem	= APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName) 
				as IVisualElementIdentification5;
			if (null != visuElem && visuElem.HasAttribute("UserManagement") || bForHotkeys)
			{
				int projectHandle       = -1;
				if (null != APEnvironment.Engine.Projects.PrimaryProject)
					projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// we may need to get the application of the owning visu - for instance when rendering symbols
				// in the object manager (when the visu is not bound to the visu manager)
				Guid appGuid        = Guid.Empty;
				// The owning object is looked up in the primary project; when it is missing there,
				// or no project is open, appGuid stays empty and the result is true.
				if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, OwningObjectGuid))
				{
					appGuid				= Utilities.GetApplicationGuid(projectHandle, OwningObjectGuid);
				}

				if (appGuid != Guid.Empty)
				{
					IMetaObjectStub appMos		= APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle,
						appGuid);
					Guid[] arSubObjs			= appMos.SubObjectGuids;
					if (null != arSubObjs)
					{
						for(int i = 0, n = arSubObjs.Length; i < n; i++)
						{
							IMetaObjectStub mos		 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, arSubObjs[i]);
							if(typeof(IVisualManagerObject6).IsAssignableFrom(mos.ObjectType))
							{
								IMetaObject mo		= APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, mos.ObjectGuid);
								IVisualManagerObject6 visManager	= mo.Object as IVisualManagerObject6;
								if (null != visManager)
								{
									return VisuUsermanagementExists(mo);
								}
							}
						}
					}
				}
				else
				{
					bExists = true;
				}
			}

			return bExists;
		}

		/// <summary>
		/// Returns true when the remote user management settings check succeeds and gives a user
		/// management. If the check fails, the manager's own VisuUserMgmt decides. Objects that are
		/// not IVisualManagerObject6 give false.
		/// </summary>
		public static bool VisuUsermanagementExists(IMetaObject MetaObject)
		{
			bool bExists				= false;
			IVisualManagerObject6 visManager	= MetaObject.Object as IVisualManagerObject6;
			if (null != visManager)
			{
				IVisuUserManagement userMgmt;
				IVisuUserMgmtUtilities utilities    = APEnvironment.CreateUtilitiesVisuUserMgmt();
				bool bSettingsOk                    = utilities.CheckRemoteUserMgmtsSettings(visManager, out userMgmt);
				if (!bSettingsOk)
				{
					if (null != visManager.VisuUserMgmt)
					{
						bExists						= true;
					}
					else
						return bExists;
				}
				else
				{
					if (null != userMgmt)
					{
						bExists					= true;
					}
					else
						return bExists;
				}
			}
			return bExists;
		}

		/// <summary>
		/// Version of the library titled "VisuElems" from company "System" in the active profile,
		/// matched ignoring case; null without a profile or without that library.
		/// </summary>
		public static Version GetCurrentVisuElemsVersion()
		{
			IVisualizationProfile profile	= APEnvironment.VisualProfileMgr.ActiveProfile;
			if(null == profile)
				return null;

			foreach(IVisualizationLibrary lib in profile.Libraries)
			{
				if(lib.Company.Equals("System", StringComparison.OrdinalIgnoreCase)
					&& lib.Title.Equals("VisuElems", StringComparison.OrdinalIgnoreCase))
				{
					return lib.Version;
				}
			}
			return null;
		}

		/// <summary>
		/// Same lookup as GetCurrentVisuElemsVersion, for the library titled "VisuElemBase".
		/// </summary>
		public static Version GetCurrentVisuElemBaseVersion()
		{
			IVisualizationProfile profile = APEnvironment.VisualProfileMgr.ActiveProfile;
			if(null == profile)
				return null;

			foreach(IVisualizationLibrary lib in profile.Libraries)
				if(lib.Company.Equals("System", StringComparison.OrdinalIgnoreCase)
					&& lib.Title.Equals("VisuElemBase", StringComparison.OrdinalIgnoreCase))
					return lib.Version;
			return null;
		}
	}
}
