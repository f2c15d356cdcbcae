/*
 * Finds text lists, applications, visualizations and visual managers in object-manager projects,
 * and keeps visualizations, visual manager groups and trend recordings in step with a text list.
 * Lookups scan object stubs from APEnvironment.ObjectMgr and filter them by object type and parent
 * guid. The update routines open each object for read or modify, change it, and hand modified
 * objects back through SetObject in finally blocks. RemoveUnusedTextListRecords runs a
 * mark-and-sweep: it clears every used flag, lets the visualization, trace-variable and
 * visual-manager passes mark rows, and then deletes the rows that are still unmarked. Failures for
 * single visualizations or trend recordings are collected and shown in one error message instead
 * of stopping the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TrendRecordingObjects;


namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Has only static members, and being abstract it cannot be instantiated directly.
	/// </summary>
	public abstract class Utilities
	{
		/// <summary>
		/// Fixed object guid that GetGlobalTextList checks first, and again after running the
		/// creation command.
		/// </summary>
		public readonly static Guid GlobalTextListObject = new Guid ("{B5430773-3042-47d6-A6D3-28650A6CE532}");
		/// <summary>
		/// Command guid that GetGlobalTextList executes when no global text list can be found in
		/// the project.
		/// </summary>
		public readonly static Guid CreateGlobalTextListCommand = new Guid ("{3B079581-EC53-400c-88CB-79E702354D5B}");
		/// <summary>
		/// Read once, at type initialisation, from the PlugInGuidAttribute of this assembly.
		/// </summary>
		internal readonly static Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly (Assembly.GetExecutingAssembly ()).Guid;
		/// <summary>
		/// Member path of an element's static text; ContainsOldText and UpdateVisualizations
		/// compare its string value with the old text.
		/// </summary>
		public const string TEXT = "m_StaticTexts.pstText";
		/// <summary>
		/// Member path of an element's static tooltip, handled the same way as TEXT.
		/// </summary>
		public const string TOOLTIP = "m_StaticTexts.pstToolTip";

		/// <summary>
		/// Starts at the child's stub but never tests the child itself, only its ancestors. Returns
		/// the first ancestor whose object type is assignable to typeToFind, or null once a stub
		/// with an empty parent guid is reached. Example: for a visualization under an application
		/// under a device, with IDeviceObject it returns the device stub after two steps up.
		/// </summary>
		private static IMetaObjectStub FindOwningObject (int nProjectHandle, Guid guidObjectChild, System.Type typeToFind)
		{
			IMetaObjectStub metaObjectStubChild = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub (nProjectHandle, guidObjectChild);
			IMetaObjectStub result = null;
			while (metaObjectStubChild.ParentObjectGuid != Guid.Empty)
			{
				metaObjectStubChild = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub (nProjectHandle, metaObjectStubChild.ParentObjectGuid);
				// The assertion runs only in debug builds; in other builds a missing parent stub
				// fails at the next member access instead.
				Debug.Assert (metaObjectStubChild != null);
				if (typeToFind.IsAssignableFrom (metaObjectStubChild.ObjectType))
				{
					result = metaObjectStubChild;
					break;
				}
			}
			return result;
		}

		public static IMetaObjectStub GetOwningDevice (int nProjectHandle, Guid guidObject)
		{
			return FindOwningObject (nProjectHandle, guidObject, typeof (IDeviceObject));
		}

		/// <summary>
		/// An object with no owning device counts as supported; otherwise the target settings of
		/// that device decide.
		/// </summary>
		public static bool SupportsTextListByDevice (IMetaObject mo)
		{
			IMetaObjectStub dev = GetOwningDevice (mo.ProjectHandle, mo.ObjectGuid);
			if (dev != null)
			{
				Targetsettings trg = new Targetsettings(dev);
				return trg.SupportedByPlc;
			}
			return true;
		}

		/// <summary>
		/// Returns stFile combined with the configured global text list directory. An empty, ".\"
		/// or "\" setting means the directory of the primary project file. Example: setting "",
		/// project path C:\Proj\A.project and stFile "gtl.txt" give "c:/proj/gtl.txt".
		/// </summary>
		public static string GetGlobalTextListFilePath (string stFile, bool bCheckCompilerVersion)
		{
			string stPath = string.Empty;
			string stFilePath = OptionHelper.GlobalTextListFilePath;

			// expand environment variables of global text list file path, just if 3.5 SP3 or higher
			if (!String.IsNullOrEmpty (stFilePath))
			{
				// With bCheckCompilerVersion false, variables are always expanded; with it true,
				// only when CompilerVersions.GE_V35_3 holds.
				if (!bCheckCompilerVersion || CompilerVersions.GE_V35_3)
				{
					stFilePath = System.Environment.ExpandEnvironmentVariables (stFilePath);
				}
			}

			// Tested after expansion, so a variable that expands to ".\" also selects the project
			// directory.
			if (stFilePath == @".\" || stFilePath == "" || stFilePath == @"\")
			{
				string stDouPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
				// Cuts the project file path at its last backslash to get the directory that holds
				// the project.
				int iIndex = stDouPath.LastIndexOf (@"\");
				stPath = Path.Combine (stDouPath.Substring (0, iIndex), stFile);
			}
			else
			{
				// Path.GetFullPath resolves a relative setting against the process's current
				// directory, not against the project.
				stPath = Path.Combine (Path.GetFullPath (stFilePath), stFile);
			}
			// Every returned path uses forward slashes and lower case, whichever branch built it.
			stPath = stPath.Replace (@"\", @"/").ToLowerInvariant ();
			return stPath;
		}

		/// <summary>
		/// Returns the first stub with this name whose type implements ITextListObject. The primary
		/// project is searched before the other projects, in the order of projects.Projects, and
		/// null is returned if none matches.
		/// </summary>
		public static IMetaObjectStub FindTextListInAllProjects (string stObjectName)
		{
			IProjects projects = APEnvironment.Engine.Projects;
			// Search in primary project first:
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects (projects.PrimaryProject.Handle, stObjectName);
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub (projects.PrimaryProject.Handle, guid);
				if (typeof (ITextListObject).IsAssignableFrom (mo.ObjectType))
					return mo;
			}
			// Search in other projects:
			foreach (IProject nestedProject in projects.Projects)
			{
				Guid[] guidsInner = APEnvironment.ObjectMgr.GetAllObjects (nestedProject.Handle, stObjectName);
				foreach (Guid guidInner in guidsInner)
				{
					IMetaObjectStub moInner = APEnvironment.ObjectMgr.GetMetaObjectStub (nestedProject.Handle, guidInner);
					if (typeof (ITextListObject).IsAssignableFrom (moInner.ObjectType))
						return moInner;
				}
			}
			return null;
		}

		/// <summary>
		/// Same scan as GetAllMetaObjectStubsOfType, fixed to IVisualObject; every visualization
		/// update and collection pass uses it.
		/// </summary>
		private static IMetaObjectStub[] GetAllVisualizationStubs (int nProjectHandle)
		{
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects (nProjectHandle);
			List<IMetaObjectStub> mos = new List<IMetaObjectStub>();
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub (nProjectHandle, guid);
				if (typeof (IVisualObject).IsAssignableFrom (mo.ObjectType))
					mos.Add (mo);
			}
			return mos.ToArray ();
		}

		public static IMetaObjectStub[] GetAllTextListStubs (int nProjectHandle)
		{
			return GetAllMetaObjectStubsOfType (nProjectHandle, typeof (ITextListObject));
		}

		internal static IMetaObjectStub[] GetAllTextListObjectContainerStubs (int nProjectHandle)
		{
			return GetAllMetaObjectStubsOfType (nProjectHandle, typeof (ITextListObjectContainer));
		}

		/// <summary>
		/// Fetches the stub of every object in the project to test its type, so the cost grows with
		/// the project size; results keep the order given by GetAllObjects.
		/// </summary>
		private static IMetaObjectStub[] GetAllMetaObjectStubsOfType (int nProjectHandle, System.Type type)
		{
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects (nProjectHandle);
			List<IMetaObjectStub> mos = new List<IMetaObjectStub>();
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub (nProjectHandle, guid);
				if (type.IsAssignableFrom (mo.ObjectType))
					mos.Add (mo);
			}
			return mos.ToArray ();
		}

		/// <summary>
		/// The per-project key overrides the general one only when bUseProjectHandle is set; for
		/// handle 7 the key is "NoPoolObjects_7". Returns false when neither key exists in the
		/// Visualization section.
		/// </summary>
		public static bool GetNoPoolObjectsProjectSpecific (int iProjectHandle, bool bUseProjectHandle)
		{
			IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
			if (bUseProjectHandle)
			{
				if (oem.HasValue ("Visualization", string.Format ("NoPoolObjects_{0}", iProjectHandle)))
					return oem.GetBoolValue ("Visualization", string.Format ("NoPoolObjects_{0}", iProjectHandle));
				else if (oem.HasValue ("Visualization", "NoPoolObjects"))
					return oem.GetBoolValue ("Visualization", "NoPoolObjects");
			}
			else
			{
				if (oem.HasValue ("Visualization", "NoPoolObjects"))
					return oem.GetBoolValue ("Visualization", "NoPoolObjects");
			}
			return false;
		}

		/// <summary>
		/// Iterator: nothing runs until enumeration starts, and stubs are yielded one by one while
		/// the primary project's objects are scanned.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetAllApplications ()
		{
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects (APEnvironment.Engine.Projects.PrimaryProject.Handle);
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub (APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
				if (typeof (IApplicationObject).IsAssignableFrom (mo.ObjectType))
					yield return mo;
			}
		}

		/// <summary>
		/// Same lazy scan as the parameterless overload, but over the given project handle.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetAllApplications (int iProjectHandle)
		{
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects (iProjectHandle);
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, guid);
				if (typeof (IApplicationObject).IsAssignableFrom (mo.ObjectType))
					yield return mo;
			}
		}

		/// <summary>
		/// Visits the direct sub-objects that are visual managers of every application, or only of
		/// appGuid when that is not empty. In modify mode each user group name is resolved through
		/// GlobalTextListSearcher: a composite name gets the returned index directly, otherwise the
		/// name is added to the found global text list and its new index is stored in the group. In
		/// read mode the group's stored index is looked up in globalTextList and the matching row
		/// is marked used.
		/// </summary>
		internal static void UpdateVisualManagerObjects (int iProjectHandle, Guid appGuid, GlobalTextListObject globalTextList, bool bToModify)
		{
			foreach (IMetaObjectStub mo in Utilities.GetAllApplications (iProjectHandle))
			{
				if (appGuid != Guid.Empty && mo.ObjectGuid != appGuid)
					continue;
				foreach (Guid subObjGuid in mo.SubObjectGuids)
				{
					IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, subObjGuid);
					if (typeof (IVisualManagerObject).IsAssignableFrom (moSub.ObjectType))
					{
						IMetaObject vmMo = null;
						if (bToModify)
							vmMo = APEnvironment.ObjectMgr.GetObjectToModify (iProjectHandle, moSub.ObjectGuid);
						else
							vmMo = APEnvironment.ObjectMgr.GetObjectToRead (iProjectHandle, moSub.ObjectGuid);
						if (vmMo != null)
						{
							// The modify path goes on only if the object really became modifiable;
							// the read path always goes on.
							if (!bToModify || APEnvironment.ObjectMgr.IsObjectToModify (vmMo))
							{
								try
								{
									IVisualManagerObject5 manager = vmMo.Object as IVisualManagerObject5;
									if (manager != null && manager.VisuUserMgmt != null)
									{
										IVisuGroupList groups = manager.VisuUserMgmt.GetGroups ();
										IGlobalTextListSearcher searcher = new GlobalTextListSearcher ();
										searcher.Initialize (iProjectHandle, vmMo.ObjectGuid, false);
										IMetaObjectStub metaGlobTextListStub = null;
										IMetaObject globTextListMo = null;
										IGlobalTextListObject globTextList = null;
										try
										{
											foreach (IVisuGroup group in groups)
											{
												string stGroupIndex = string.Empty;
												string stGroupName = group.Name;
												bool bWasComposite = false;

												if (bToModify)
												{
													metaGlobTextListStub = searcher.SearchForTextList (stGroupName, out bWasComposite, out stGroupIndex);
													if (bWasComposite)
													{
														group.GroupNameIndex = stGroupIndex;
													}
													else
														if (metaGlobTextListStub != null)
														{
															// The text list object is opened for modify once, on
															// the first group that needs it, reused for later
															// groups and released once in the finally below.
															if (globTextListMo == null)
																globTextListMo = APEnvironment.ObjectMgr.GetObjectToModify (
																	iProjectHandle, metaGlobTextListStub.ObjectGuid);
															if (globTextListMo != null)
																globTextList = globTextListMo.Object as IGlobalTextListObject;
															if (globTextList != null)
																group.GroupNameIndex = globTextList.AddText (stGroupName);
														}
												}
												else
												{
													int iIndex;
													// Marks a row used only when ContainsText finds the
													// group's index and reports the row position in
													// iIndex.
													if (globalTextList.ContainsText (group.GroupNameIndex, 0, out iIndex))
														((TextListRow)globalTextList.GetTextListRowAt (iIndex)).Used = true;
												}
											}
										}
										finally
										{
											// Releases the global text list before the enclosing
											// finally releases the visual manager.
											if (globTextListMo != null)
												APEnvironment.ObjectMgr.SetObject (globTextListMo, true, null);
										}
									}
								}
								finally
								{
									// Objects opened only for reading are not handed back through
									// SetObject.
									if (bToModify)
										if (vmMo != null)
											APEnvironment.ObjectMgr.SetObject (vmMo, true, null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the visual manager update on the primary project across all applications.
		/// </summary>
		internal static void UpdateVisualManagerObjects(GlobalTextListObject globalTextList, bool bToModify)
		{
			UpdateVisualManagerObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, globalTextList, bToModify);
		}

		/// <summary>
		/// Mark-and-sweep for the text list in the primary project. The order of steps matters:
		/// flags are cleared first, then each pass marks the texts it finds, and
		/// RemoveAllUnusedItems deletes every row no pass marked. Dropping one pass would delete
		/// texts that are still referenced.
		/// </summary>
		public static void RemoveUnusedTextListRecords (Guid textListGuid)
		{
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub textListMos = APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, textListGuid);

			if (textListMos != null)
			{
				IMetaObject textListMo = null;
				try
				{
					// A failure to open the list for modify is swallowed, and the method then does
					// nothing.
					textListMo = APEnvironment.ObjectMgr.GetObjectToModify (iProjectHandle, textListMos.ObjectGuid);
				}
				catch (Exception) { }
				if ((textListMo != null) &&
				    (APEnvironment.ObjectMgr.IsObjectToModify (textListMo)))
					try
					{
						// it is safe to cast to GlobalTextListObject because GetAllTextListStubs returns only stubs 
						// of the type ITextListObject and the only implementation of this type is
						// GlobalTextListObject
						GlobalTextListObject globalTextList = (GlobalTextListObject) textListMo.Object;
						globalTextList.SetAllUsedFlags (false);
                        // Read-only pass over the visualizations that share the list's parent,
                        // handing the list to each element list's UpdateGlobalTextList.
                        UpdateVisualizations(iProjectHandle, globalTextList, false, false, "", "");
						CollectTraceVariableTextsFromVisualizations (iProjectHandle, globalTextList);
						CollectTraceVariableTextsFromTrendRecordings (iProjectHandle, globalTextList);
						// Covers user group names of visual managers in every application of the
						// primary project.
						UpdateVisualManagerObjects (globalTextList, false);
						globalTextList.RemoveAllUnusedItems ();
					}
					finally
					{
						// Runs even when a pass throws, so the list is always handed back after it
						// was opened for modify.
						APEnvironment.ObjectMgr.SetObject (textListMo, true, null);
					}
			}
		}

		/// <summary>
		/// Resolves in this order: the fixed guid; any IGlobalTextListObject whose upper-cased name
		/// contains "GLOBALTEXTLIST"; running the creation command and checking the fixed guid
		/// again. Returns null if all of these fail.
		/// </summary>
		public static IMetaObjectStub GetGlobalTextList (int iProjectHandle)
		{
			if (APEnvironment.ObjectMgr.ExistsObject (iProjectHandle, Utilities.GlobalTextListObject))
			{
				return APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, Utilities.GlobalTextListObject);
			}
			else
			{
				Guid[] aguids = APEnvironment.ObjectMgr.GetAllObjects (iProjectHandle);
				foreach (Guid guid in aguids)
				{
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, guid);

					// maybe the GlogalTextList is on the top project and it was created by another 
					// plugin: name must contain "GlobalTextList", type must implement IGlobalTextListObject
					if (typeof (IGlobalTextListObject).IsAssignableFrom (metaObject.ObjectType) &&
						metaObject.Name.ToUpperInvariant ().Contains ("GLOBALTEXTLIST"))
					{
						return metaObject;
					}
				}
				// If GlobalTextList is missing (it may happen if there wasn't created), then 
				// try to create new one
				if (APEnvironment.Engine.CommandManager is ICommandManager2)
				{
					((ICommandManager2) APEnvironment.Engine.CommandManager).ExecuteStandardCommand (
						Utilities.CreateGlobalTextListCommand, false);
				}
				else
				{
					// Used when the command manager does not implement ICommandManager2: the
					// command runs in batch mode with its own default arguments, and nothing runs
					// if the command or its arguments are null.
					IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand (
						Utilities.CreateGlobalTextListCommand) as IStandardCommand;
					if (command != null)
					{
						string[] args = command.CreateBatchArguments ();
						if (args != null)
						{
							((ICommand) command).ExecuteBatch (args);
						}
					}
				}

				// After creation only the fixed guid is checked, so a list created under another
				// guid is not returned here.
				if (APEnvironment.ObjectMgr.ExistsObject (iProjectHandle, Utilities.GlobalTextListObject))
				{
					return APEnvironment.ObjectMgr.GetMetaObjectStub (iProjectHandle, Utilities.GlobalTextListObject);
				}
			}
			return null;
		}

		/// <summary>
		/// Flattens the element tree and returns true at the first element whose text or tooltip
		/// value is a string equal to stOldText; returns false when none matches.
		/// </summary>
		private static bool ContainsOldText (IVisualObject visualObject, string stOldText)
		{
			IFlatVisualElementList flatVisualElemList = APEnvironment.CreateFlatVisualElementWrapper ();
			flatVisualElemList.Initialize ((IVisualElemList) visualObject.VisualElemList);
			foreach (IVisualElem visualElem in flatVisualElemList)
			{
				IVisualElemMember visualElemMemberText = visualElem.GetVisualElemMember (TEXT);
				if ((visualElemMemberText.Value != null) && 
					(visualElemMemberText.Value is string) && 
					(visualElemMemberText.Value.Equals (stOldText)))
						return true;
				IVisualElemMember visualElemMemberToolTip = visualElem.GetVisualElemMember (TOOLTIP);
				if ((visualElemMemberToolTip.Value != null) && 
					(visualElemMemberToolTip.Value is string) && 
					(visualElemMemberToolTip.Value.Equals (stOldText)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Marks the DescriptionTextID of each ITraceMgrVariable4 in the packet as used; a null
		/// packet, null variables or empty ids are skipped.
		/// </summary>
		private static void CollectTraceVariableTextsFromTraceMgrPacket (
			ITraceMgrPacket packet, GlobalTextListObject globalTextList)
		{
			if (packet != null && packet.Variables != null)
			{
				foreach (ITraceMgrVariable variable in packet.Variables)
				{
					ITraceMgrVariable4 variable4 = variable as ITraceMgrVariable4;
					if (variable4 != null && ! string.IsNullOrEmpty (variable4.DescriptionTextID))
					{
						globalTextList.SetUsedFlag (variable4.DescriptionTextID, true);
					}
				}
			}
		}

		/// <summary>
		/// Recursive walk over an element. With IVisualElem5 it checks member values that hold
		/// trace packets and visits the nested elements; with IVisualElem8 it visits the
		/// sub-elements. An element that implements both has both walked.
		/// </summary>
		private static void CollectTraceVariableTextsFromVisualElement (
			IVisualElem visualElem, GlobalTextListObject globalTextList)
		{
			IVisualElem5 visualElem5 = visualElem as IVisualElem5;
			IVisualElem8 visualElem8 = visualElem as IVisualElem8;
			if (visualElem5 != null)
			{
				IVisualElemMemberList memberList = visualElem5.MemberList;
				if (memberList != null)
				{
					foreach (IVisualElemMember memberEntry in memberList)
					{
						if (memberEntry != null && memberEntry.Value != null)
						{
							ITraceMgrPacketContainer traceMgrPacketContainer = memberEntry.Value as ITraceMgrPacketContainer;
							if (traceMgrPacketContainer != null)
							{
								CollectTraceVariableTextsFromTraceMgrPacket (traceMgrPacketContainer.Packet, globalTextList);
							}
						}
					}
				}
				if (visualElem5.NestedElements != null && 0 < visualElem5.NestedElements.Length)
				{
					foreach (IVisualElem nestedElement in visualElem5.NestedElements)
					{
						CollectTraceVariableTextsFromVisualElement (nestedElement, globalTextList);
					}
				}
			}
			if (visualElem8 != null)
			{
				IVisualElemList subElements = visualElem8.GetSubElements ();
				if (subElements != null && 0 < subElements.Count)
				{
					foreach (object subElement in subElements)
					{
						// A sub-element that is not an IVisualElem throws here, and the
						// per-visualization catch of CollectTraceVariableTextsFromVisualizations
						// records it as a message.
						CollectTraceVariableTextsFromVisualElement ((IVisualElem) subElement, globalTextList);
					}
				}
			}
		}

		/// <summary>
		/// Checks only trend recordings whose parent matches the text list's parent, or all of them
		/// when the list has no parent, and marks the description text ids of their trace
		/// variables.
		/// </summary>
		internal static void CollectTraceVariableTextsFromTrendRecordings (int nProjectHandle, GlobalTextListObject globalTextList)
		{
			List<IMetaObjectStub> rgTrendRecordings = APEnvironment.CreateObjectMgrUtilities ().GetAllMetaObjectStubs (nProjectHandle, typeof (ITrendRecordingObject2));
			ArrayList exceptionmessages = new ArrayList ();
			Guid guidParent = globalTextList.MetaObject.ParentObjectGuid;
			foreach (IMetaObjectStub trendRecordingStub in rgTrendRecordings)
			{
				try
				{
					if (guidParent == Guid.Empty || trendRecordingStub.ParentObjectGuid == guidParent)
					{
						IMetaObject trendRecordingMo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, trendRecordingStub.ObjectGuid);
						if (trendRecordingMo != null)
						{
							CollectTraceVariableTextsFromTraceMgrPacket (((ITrendRecordingObject2) trendRecordingMo.Object).Packet, globalTextList);
						}
					}
				}
				catch (Exception ex)
				{
					exceptionmessages.Add (ex.Message);
				}
			}
			// All collected failure messages are shown together in one error after the loop.
			if ( 0 < exceptionmessages.Count )
			{
				string stMessages = TextListCommandHelper.BuildMessageBoxText (exceptionmessages, Strings.CannotUpdateTextIds, 10);
				APEnvironment.MessageService.Error (stMessages, "TextList_CannotUpdateTextIds");
			}
		}

		/// <summary>
		/// Marks description text ids of trace variables in every visualization under the text
		/// list's parent, or in all visualizations when the list has no parent.
		/// </summary>
		internal static void CollectTraceVariableTextsFromVisualizations (int nProjectHandle, GlobalTextListObject globalTextList)
		{
			IMetaObjectStub[] rgVizMos = Utilities.GetAllVisualizationStubs (nProjectHandle);
			ArrayList exceptionmessages = new ArrayList ();
			Guid guidParent = globalTextList.MetaObject.ParentObjectGuid;
			foreach (IMetaObjectStub stub in rgVizMos)
			{
				try
				{
					if (guidParent == Guid.Empty || stub.ParentObjectGuid == guidParent)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, stub.ObjectGuid);
						if (mo != null)
						{
							foreach (IVisualElem visualElem in ((IVisualObject) mo.Object).VisualElemList)
							{
								CollectTraceVariableTextsFromVisualElement (visualElem, globalTextList);
							}
						}
					}
				}
				catch (Exception ex)
				{
					exceptionmessages.Add (ex.Message);
				}
			}
			if ( 0 < exceptionmessages.Count )
			{
				string stMessages = TextListCommandHelper.BuildMessageBoxText (exceptionmessages, Strings.CannotUpdateTextIds, 10);
				APEnvironment.MessageService.Error (stMessages, "TextList_CannotUpdateTextIds");
			}
		}

		/// <summary>
		/// Walks the visualizations that share the text list's parent, or all of them when the list
		/// has no parent. With bChangeText it skips visualizations that lack stOldText, and for a
		/// global text list it replaces matching text and tooltip values with stNewText and flags a
		/// repaint. Example: renaming "Start" to "Go" changes only members whose value is exactly
		/// "Start". Each visited element list then gets UpdateGlobalTextList.
		/// </summary>
		public static void UpdateVisualizations (int nProjectHandle, ITextListObject textList, 
		                                                 bool bModify, bool bChangeText, 
		                                                 string stOldText, string stNewText)
		{
			IMetaObjectStub[] rgVizMos = Utilities.GetAllVisualizationStubs (nProjectHandle);
			ArrayList exceptionmessages = new ArrayList ();
			Guid guidParent = (((IObject) textList).MetaObject).ParentObjectGuid;

			foreach (IMetaObjectStub stub in rgVizMos)
			{
				try
				{
					if (guidParent != Guid.Empty && stub.ParentObjectGuid != guidParent)
						continue;

					IMetaObject mo = null;
					if (bChangeText)
					{
						// This read-only pre-check means visualizations without the old text are
						// never opened for modification.
						mo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, stub.ObjectGuid);
						if (!ContainsOldText ((IVisualObject) mo.Object, stOldText))
							continue;
					}
					if (bModify)
						mo = APEnvironment.ObjectMgr.GetObjectToModify (nProjectHandle, stub.ObjectGuid);
					else
						mo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, stub.ObjectGuid);
					if (mo != null)
					{
						// When modify was requested but the object did not become modifiable, the
						// visualization is skipped without any message.
						if ((!bModify) || APEnvironment.ObjectMgr.IsObjectToModify (mo))
						{
							try
							{
								IVisualElemList2 visualElemList = (IVisualElemList2)((IVisualObject) mo.Object).VisualElemList;
								// Repaint text and tooltip members of visual elements if text list is global text list:
							    if ((textList is IGlobalTextListObject) && bChangeText)
								{
									IFlatVisualElementList flatVisualElemList = APEnvironment.CreateFlatVisualElementWrapper ();
									flatVisualElemList.Initialize ((IVisualElemList) visualElemList);
									foreach (IVisualElem visualElem in flatVisualElemList)
									{
										IVisualElemMember visualElemMemberText = visualElem.GetVisualElemMember (TEXT);
										if ((visualElemMemberText.Value != null) && 
											(visualElemMemberText.Value is string) && 
											(visualElemMemberText.Value.Equals (stOldText)))
										{
											visualElemMemberText.Value = stNewText;
											visualElem.Repaint = true;
										}
										IVisualElemMember visualElemMemberToolTip = visualElem.GetVisualElemMember (TOOLTIP);
										if ((visualElemMemberToolTip.Value != null) && 
											(visualElemMemberToolTip.Value is string) && 
											(visualElemMemberToolTip.Value.Equals (stOldText)))
										{
											visualElemMemberToolTip.Value = stNewText;
											visualElem.Repaint = true;
										}
									}
								}
								visualElemList.UpdateGlobalTextList (textList);
							}
							finally
							{
								// Only objects opened for modify are handed back.
								if (mo != null && bModify)
								APEnvironment.ObjectMgr.SetObject (mo, true, null);
							}
						}
					}
				}
				catch (Exception ex)
				{
					exceptionmessages.Add (ex.Message);
				}
			}
			if (exceptionmessages.Count > 0)
			{
				string stMessages = TextListCommandHelper.BuildMessageBoxText (exceptionmessages, Strings.CannotUpdateTextIds, 10);
				APEnvironment.MessageService.Error (stMessages, "TextList_CannotUpdateTextIds");
			}
		}

		/// <summary>
		/// Filters visualizations by their direct parent application (appGuid, or all when empty)
		/// instead of a text list's parent. Text replacement does not depend on any list type, and
		/// each element list is updated with the editor flag. A progress operation spans the whole
		/// run and is finished in the finally block.
		/// </summary>
		public static void UpdateVisualizations (int nProjectHandle, Guid appGuid, 
		                                                 bool bModify, bool bChangeText, 
		                                                 string stOldText, string stNewText)
		{
			IMetaObjectStub[] rgVizMos = Utilities.GetAllVisualizationStubs (nProjectHandle);
			ArrayList exceptionmessages = new ArrayList ();

			IProgressCallback progr = APEnvironment.Engine.StartLengthyOperation ();
			try
			{
				foreach (IMetaObjectStub stub in rgVizMos)
				{
					try
					{
						if (appGuid != Guid.Empty && stub.ParentObjectGuid != appGuid)
							continue;

						IMetaObject mo = null;
						if (bChangeText)
						{
							mo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, stub.ObjectGuid);
							if (!ContainsOldText ((IVisualObject) mo.Object, stOldText))
								continue;
						}
						if (bModify)
							mo = APEnvironment.ObjectMgr.GetObjectToModify (nProjectHandle, stub.ObjectGuid);
						else
							mo = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, stub.ObjectGuid);
						if (mo != null)
						{
							if ((!bModify) || APEnvironment.ObjectMgr.IsObjectToModify (mo))
							{
								try
								{
									IVisualElemList2 visualElemList = (IVisualElemList2) ((IVisualObject) mo.Object).VisualElemList;
									// Adds one progress task for each visualization that is
									// actually processed.
									progr.NextTask (string.Format (Strings.UpdateTextIdsInVisualization, mo.Name), 1, "");
									if (bChangeText)
								    {
										IFlatVisualElementList flatVisualElemList = APEnvironment.CreateFlatVisualElementWrapper ();
										flatVisualElemList.Initialize ((IVisualElemList) visualElemList);
										foreach (IVisualElem visualElem in flatVisualElemList)
										{
											IVisualElemMember visualElemMemberText = visualElem.GetVisualElemMember (TEXT);
											if ((visualElemMemberText.Value != null) && 
												(visualElemMemberText.Value is string) && 
												(visualElemMemberText.Value.Equals (stOldText)))
												{
													visualElemMemberText.Value = stNewText;
													visualElem.Repaint = true;
												}
											IVisualElemMember visualElemMemberToolTip = visualElem.GetVisualElemMember (TOOLTIP);
											if ((visualElemMemberToolTip.Value != null) && 
												(visualElemMemberToolTip.Value is string) && 
												(visualElemMemberToolTip.Value.Equals (stOldText)))
											{
												visualElemMemberToolTip.Value = stNewText;
												visualElem.Repaint = true;
											}
										}
									}
									visualElemList.Update (VisualUpdateFlags.UseEditor);
								}
								finally
								{
									if (mo != null && bModify)
										APEnvironment.ObjectMgr.SetObject (mo, true, null);
								}
							}
						}
					}
					catch (Exception ex)
					{
						exceptionmessages.Add (ex.Message);
					}
				}
				if (exceptionmessages.Count > 0)
				{
					string stMessages = TextListCommandHelper.BuildMessageBoxText (exceptionmessages, Strings.CannotUpdateTextIds, 10);
					APEnvironment.MessageService.Error (stMessages, "TextList_CannotUpdateTextIds");
				}
			}
			finally
			{
				progr.Finish ();
			}
		}
		
		/// <summary>
		/// If both rows match in Default and in every language text, clears both Changed flags and
		/// returns rowFrom. If the language counts differ, returns rowFrom untouched. Otherwise it
		/// merges per language: an empty text in rowFrom takes rowTo's text, and any other text
		/// overwrites rowTo's. Example: from ["", "Hallo"] and to ["Hi", "Hey"] both end as ["Hi",
		/// "Hallo"], and rowTo is returned.
		/// </summary>
		public static TextListRow MergeTextListRows (TextListRow rowFrom, TextListRow rowTo, bool bMergeDefault)
		{
			bool bEqual = rowFrom.Default == rowTo.Default;
			bEqual = bEqual && rowFrom.LanguageTexts.Count == rowTo.LanguageTexts.Count;
			if (bEqual)
				for (int i = 0; i < rowFrom.LanguageTexts.Count; i++)
					bEqual = bEqual && rowFrom.LanguageTexts [i].Equals (rowTo.LanguageTexts [i]);
			if (bEqual)
			{
				rowTo.Changed = rowFrom.Changed = false;
				return rowFrom;
			}
			if (rowFrom.LanguageTexts.Count != rowTo.LanguageTexts.Count)
				return rowFrom;
			if (bMergeDefault)
				rowTo.Default = rowFrom.Default;
			for (int i = 0; i < rowFrom.LanguageTexts.Count; i++)
			{
				if (((string) rowFrom.LanguageTexts [i]).Length == 0)
					rowFrom.LanguageTexts [i] = rowTo.LanguageTexts [i];
				else
					rowTo.LanguageTexts [i] = rowFrom.LanguageTexts [i];
			}
			return rowTo;
		}

		/// <summary>
		/// Brings the list's languages in line with newLanguages by position, inserting where they
		/// differ and appending past the end. Example: [en, de] with [en, fr, de] becomes [en, fr,
		/// de]. Existing languages missing from newLanguages are kept after the inserted ones, so
		/// [en, it] with [en, de] becomes [en, de, it].
		/// </summary>
		public static void AddNewLanguages (TextListObject textList, List<string> newLanguages)
		{
			for (int i = 0; i < newLanguages.Count; i++)
			{
				string newLanguage = newLanguages [i];
				if (i < textList.Languages.Count)
				{
					if (!(textList.Languages [i].Equals (newLanguage)))
						textList.InsertLanguage (newLanguage, i);
					// else: language is already existing and has the correct position
				}
				else
					textList.AddLanguage (newLanguage);
			}
		}

		/// <summary>
		/// Appends exactly one text per text list language, in text list order. The text is the
		/// component at the case-insensitively matching loaded language's index plus nStartIndex,
		/// or empty when there is no match or the array is too short. Example: loaded [de, en],
		/// list [EN, fr], start 2, components [id, def, Hallo, Hello] append "Hello" and "".
		/// </summary>
		public static void AddLanguageTexts (ITextListRow row, string[] stTextComponents, List<string> stLoadedLanguages, ArrayList alTextListLanguages, int nStartIndex)
		{
			for (int i = 0; i < alTextListLanguages.Count; i++)
			{
				string stTextListLanguage = (string)alTextListLanguages[i];
				bool foundText = false;
				for (int iIndex = 0; iIndex < stLoadedLanguages.Count; iIndex++)
				{
					if (string.Compare(stLoadedLanguages[iIndex], stTextListLanguage, StringComparison.OrdinalIgnoreCase) == 0)
					{
						foundText = true;
						if (stTextComponents.Length > iIndex + nStartIndex)
						{
							row.LanguageTexts.Add(stTextComponents[iIndex + nStartIndex]);
							break;
						}
						else
						{
							row.LanguageTexts.Add(string.Empty);
							break;
						}
					}
				}
				if(!foundText)
					row.LanguageTexts.Add(string.Empty);
			}
		}

		// Only use when there is exactly ONE VisuManager for ONE application:
		internal static Guid FindVisualManager (int nProjectHandle, Guid gdApplication)
		{
			// Returns the guid of the first direct sub-object that is a visual manager, or
			// Guid.Empty if the application has none.
			IMetaObjectStub appMosThis = APEnvironment.ObjectMgr.GetMetaObjectStub (nProjectHandle, gdApplication);
			Debug.Assert (appMosThis != null);
			foreach (Guid gdObj in appMosThis.SubObjectGuids)
			{
				IMetaObjectStub mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub (nProjectHandle, gdObj);
				if (typeof (IVisualManagerObject).IsAssignableFrom (mosObj.ObjectType))
					return gdObj;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// With a precompile context, visuGuid is returned only when the context has a signature
		/// for it, otherwise Guid.Empty; without a context, visuGuid is returned unchanged.
		/// </summary>
		internal static Guid GetLanguageModelContextGuid (IPreCompileContext pcc, Guid visuGuid)
		{
			if (null != pcc)
			{
				if (null != pcc.GetSignature (visuGuid))
					return visuGuid;
				return Guid.Empty;
			}
			return visuGuid;
		}
	}
}
