using System;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Runtime;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// The BuildCommandHelper class is an internal class with static members that a common used by the build commands
	/// </summary>
	internal abstract class BuildCommandHelper
	{
		static BuildCommandHelper()
		{
		}
		
		//---------------  major functions -----------------------------
		// Build the application, return build result
		public static bool Build (Guid guidApplication)
		{
			//delete the error and the warnings in the error list
			ActivateMessageView();

			//Update composite project languagemodels
			CompleteLanguageModel();		
			// Every editor is saved and every project that supplies a language model is loaded
			// before compiling. Without that, the compile could see stale or partly loaded
			// sources.
			return APEnvironment.LanguageModelMgr.Compile (guidApplication);	//start building
		}
		
		// Force the ILanguageModelManager to rebuild all.
		public static void ForceRebuildAll (Guid guidApplication)
		{
			APEnvironment.LanguageModelMgr.ForceRebuildAll (guidApplication);
		}

		// Free the compile context and all IL.Strings.
		public static void Clean (Guid guidApplication)
		{
			// make sure we have enough memory by forcing normal compilation
			APEnvironment.LanguageModelMgr.ForceRebuildAll (guidApplication);
			// delete also contexts for (e.g. OLChange)
			APEnvironment.LanguageModelMgr.ClearDownloadContext (guidApplication);
			// This can be null when the C source component is absent. In that case the dynamic
			// module cleanup is skipped.
			ICSourceComponentManager2 csourceCompMgr = APEnvironment.TryCreateCSourceComponentMgr ();
			if (csourceCompMgr != null)
				csourceCompMgr.CleanAllApplicationDynamicModules (guidApplication);
			// additional garbage collect to be sure that context etc. are deleted
			GcCollectAndCompact ();
		}

		// Free everything, and reset ILanguageModelManager
		public static void CleanAll ()
		{
			// Clearing everything first means the saved editors and reloaded projects below go
			// into an empty manager.
			APEnvironment.LanguageModelMgr.ClearAll ();
			//force compile on next build
			APEnvironment.Engine.EditorManager.SaveAllEditors (true);
			ICSourceComponentManager2 csourceCompMgr = APEnvironment.TryCreateCSourceComponentMgr ();
			if (csourceCompMgr != null)
				csourceCompMgr.CleanAllProjectDynamicModules ();
			// additional garbage collect to be sure that context etc. are deleted
			GcCollectAndCompact ();
			// BeginCleanAll and EndCleanAll bracket each project on its own. EndCleanAll runs even
			// if UpdateLanguageModel throws, so the engine is never left in clean-all mode.
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				try
				{
					APEnvironment.Engine.BeginCleanAll();
					APEnvironment.Engine.UpdateLanguageModel(project.Handle);
				}
				finally
				{
					APEnvironment.Engine.EndCleanAll();
				}
			}
			// Marking the primary project dirty makes the next Build recompile it instead of
			// reusing a cached result.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				APEnvironment.Engine.Projects.PrimaryProject.SetDirty(); //force the primary project to be compiled
		}

		// Manually garbace collect and compact
		private static void GcCollectAndCompact ()
		{
			// If the property or enum type cannot be found, or the set fails, the exception is
			// swallowed. In that case only a plain collect is done.
			try
			{
				// Set compaction type via reflection to get .Net1.x compatible.
				typeof (System.Runtime.GCSettings).GetProperty ("LargeObjectHeapCompactionMode").SetValue (null, GetEnumValueByReflection ("System.Runtime.GCLargeObjectHeapCompactionMode", "CompactOnce"), null);
			}
			catch
			{
				// Sorry, we tried and failed ...
			}
			// When the property set succeeded, the large object heap is compacted during this
			// collect only.
			GC.Collect ();
		}

		// Generate enum value for platform in case that there is an enum type missing (e.g. Compact Framework)
		internal static object GetEnumValueByReflection (string enumName, string enumConst)
		{
			// If the type name cannot be resolved, Type.GetType returns null and Enum.Parse
			// throws. The caller catches this.
			return System.Enum.Parse (Type.GetType (enumName), enumConst);
		}

		// Generate download information
		public static bool GenerateCode (Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo)
		{
			// Models from referenced projects are completed first so that code generation sees the
			// same state as a build.
			CompleteLanguageModel ();
			return APEnvironment.LanguageModelMgr.GenerateCode (guidApplication, bOnlineChange, bKeepCompileInfo);
		}

		// Add messages to the message view.
		public static void AddMessage (Guid guidCategorie, BuildMessage bm)
		{
			// If no category has a matching guid, the message is silently dropped.
			if (APEnvironment.MessageStorage.Categories != null)
			{
				foreach( IMessageCategory mc in APEnvironment.MessageStorage.Categories )
				{
					if(TypeGuidAttribute.FromObject(mc).Guid == guidCategorie)
					{
						APEnvironment.MessageStorage.AddMessage (mc, bm);
						return;
					}
				}
			}
			return;	//Error message category could not been opened
		}

		// Generate HEX file
		public static void GenerateHexFile (Guid guidApplication)
		{
			string stMessage = string.Empty;
			// The code is generated for ActiveApplicationGuid, while the compile context below
			// comes from guidApplication. Both must name the same application.
			if (!GenerateCode (ActiveApplicationGuid, false, false))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "HexFileNotGenerated");
				AddMessage (GUID_BUILDMESSAGECATEGORY, new BuildMessage (stMessage, Severity.Error));
				return;
			}

			IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetDownloadInfo (ActiveApplicationGuid, false, false);
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetCompileContext (guidApplication);
			// Each failure path reports the same HexFileNotGenerated message and writes no success
			// message.
			if (dli == null || comcon == null)
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "HexFileNotGenerated");
				AddMessage (GUID_BUILDMESSAGECATEGORY, new BuildMessage (stMessage, Severity.Error));
				return;
			}

			string stFileName = String.Empty;
			try
			{
				// The hex file sits next to the primary project file, with its extension replaced
				// by "hex". For example, "X.project" becomes "X.hex".
				stFileName = System.IO.Path.ChangeExtension (APEnvironment.Engine.Projects.PrimaryProject.Path, "hex");
				using( AuthFileStream fs = AuthFile.OpenWrite (stFileName) )
				{
					System.IO.StreamWriter sw = new System.IO.StreamWriter (fs); //open file to write
					HexFile hf = new HexFile (dli, comcon, ActiveApplicationGuid, sw);
					// On failure the file may already hold part of the hex output. It is not
					// deleted.
					if (!hf.Dump ()) //dump data
					{
						sw.Flush (); sw.Close (); //close file writer, also closes fs
						stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "HexFileNotGenerated");
						AddMessage (GUID_BUILDMESSAGECATEGORY, new BuildMessage (stMessage, Severity.Error));
						return;
					}
					sw.Flush (); sw.Close (); //close file writer, also closes fs
				}
			}
			catch
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "HexFileNotGenerated");
				AddMessage (GUID_BUILDMESSAGECATEGORY, new BuildMessage (stMessage, Severity.Error));
				return;
			}

			stMessage = string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "HexFileGenerated"), stFileName);
			AddMessage (GUID_BUILDMESSAGECATEGORY, new BuildMessage (stMessage, Severity.Information));
		}

		// Generate disassembly file
		public static bool GenerateDisassemblyFile (string stFileName, ICompileContext13 comcon)
		{
			try
			{
				// The listing is written in full or the method returns false. A partial file may
				// remain if an exception is thrown.
				using (AuthFileStream fs = AuthFile.OpenWrite (stFileName))
				{
					System.IO.StreamWriter sw = new System.IO.StreamWriter (fs); //open file to write
					DisassemblyFile df = new DisassemblyFile (comcon);
					df.Dump (sw);
					sw.Flush (); sw.Close (); //close file writer, also closes fs
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		
		// check Successful build
		public static bool GetSuccess (Guid guidApplication)
		{
			//return false, if an error occured 
			IMessage[] messages = APEnvironment.LanguageModelMgr.GetCompilerMessages (guidApplication);
			// A null message array counts as success. Warnings and information messages do not
			// fail the build.
			if (messages != null)
				foreach (IMessage message in messages)
				{
					Severity severity = message.Severity;
					if (severity == Severity.FatalError || severity == Severity.Error)
						return false;
				}
			return true;
		}
		//--------------- end of major functions -----------------------------




		//--------------- supporting functions  -----------------------------

		// Main helper functions that get the application and project guids
		public static Guid ActiveApplicationGuid
		{
			get
			{
				try
				{
					//get active project and return the active application guid
					IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
					// Guid.Empty means there is no primary project, or that reading it threw.
					// Callers test for Empty rather than null.
					return pr != null ? pr.ActiveApplication : Guid.Empty;
				}
				catch{
					return Guid.Empty;
				}
			}
		}

		// get reference compile context
		public static ICompileContext GetReferenceContext (Guid guidApplication)
		{
			return ((ILanguageModelManager2) APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable (guidApplication);
		}

		// get compile context of last build
		public static ICompileContext GetCompileContext (Guid guidApplication)
		{
			//return  context after build (can be same as reference context)
			return APEnvironment.LanguageModelMgr.GetCompileContext (guidApplication);
		}

		//  return the text shown when there is no active application
		public static string NoActiveApplication  
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None");
			}
		}

		//  return the active configuration name
		public static string ActiveResourceName
		{
			get
			{
				try
				{
					Guid APPguid = ActiveApplicationGuid;
					IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
					if (pr != null)
					{
						if (APPguid != Guid.Empty)
						{
							// The resource name is the full name of the application's parent
							// object. An application without a parent yields an empty string.
							IMetaObjectStub applicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub (pr.Handle, APPguid);
							// Guard against cross links
							if (applicationStub != null && applicationStub.ParentObjectGuid != Guid.Empty)
								return APEnvironment.ObjectMgr.GetFullName (pr.Handle, applicationStub.ParentObjectGuid);
							else
								return string.Empty;
						}
						else
							return string.Empty;
					}
					else
						return string.Empty;
				}
				catch { return string.Empty; }	
			}
		}

		//  return the active application name
		public static string ApplicationName
		{
			get 
			{	
				try
				{
					IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
					if (pr != null)
					{
						Guid guid = ActiveApplicationGuid;
						if (guid != Guid.Empty)
							return APEnvironment.ObjectMgr.GetMetaObjectStub (pr.Handle, guid).Name;
					}
					return NoActiveApplication;
				}
				catch
				{
					return NoActiveApplication;
				}
			}
		}

		//  return the application name
		public static string ActiveApplicationName
		{
			get 
			{	
				//return name plus full path from active configuration
				try
				{
					IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
					if (pr != null)
					{
						Guid guid = ActiveApplicationGuid;
						if (guid != Guid.Empty)
							return APEnvironment.ObjectMgr.GetFullName (pr.Handle, guid);
					}
					return NoActiveApplication;
				}
				catch
				{
					return NoActiveApplication;
				}
			}
		}

		// complete language model
		private static void CompleteLanguageModel()
		{
			IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
			if(pr != null)
			{
				// Projects are visited breadth-wise by handle. The value false means found but not
				// yet loaded, and true means finished.
				Hashtable hash = new Hashtable();
				hash[pr.Handle] = false;
				// The loop ends when every known handle is true. Each handle is set true before
				// new ones are added, so every project is loaded at most once.
				while (true)
				{
					int nHandle = -1;
					foreach (DictionaryEntry de in hash)
					{
						if (!(bool) de.Value)
						{
							nHandle = (int) de.Key;
							break;
						}
					}
					if (nHandle < 0)
						break;
					IProject curr = APEnvironment.Engine.Projects.GetProjectByHandle (nHandle);
					System.Diagnostics.Debug.Assert (curr != null);
					APEnvironment.ObjectMgr.FinishLoadProject (curr.Handle);
					hash[curr.Handle] = true;
					// Projects that provide a language model are added to the set after each load.
					// This picks up projects that only became known through the load before.
					foreach (IProject other in APEnvironment.Engine.Projects.Projects)
					{
						if (other.HasAttribute (ProjectAttributes.ProvidesLanguageModel) && !hash.ContainsKey (other.Handle))
							hash[other.Handle] = false;
					}
				}
				// The editors are saved after all loads so that pending edits reach the language
				// model before compiling.
				IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors ();
				foreach (IEditor editor in editors)
					editor.Save (true);
			}
		}

		//Activate error list
		private static void ActivateMessageView()
		{
			if (APEnvironment.Engine.Frame != null)
			{
				PELTELOR.ElreVia.Core.Views.IView[] views = APEnvironment.Engine.Frame.GetViews(GUID_MESSAGEVIEWFACTORY);
				System.Diagnostics.Debug.Assert(views != null);
				// Only the first view from the message view factory is activated.
				if (views.Length > 0)
					APEnvironment.Engine.Frame.ActiveView = views[0];
			}
		}
		
		// Get library version number
		internal static string GetLibraryVersion(int nProjectHandle)
		{
			IProjectInfoObject projectinfo = null;

			// A read failure returns null, which callers must treat as an unknown version.
			try
			{
				IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
				System.Diagnostics.Debug.Assert(meta != null);
				projectinfo = (IProjectInfoObject)meta.Object;
				System.Diagnostics.Debug.Assert(projectinfo != null);
			}
			catch
			{
				return null;
			}

			IVersion version = projectinfo.GetValue(PROPERTY_VERSION) as IVersion;
			if(version == null)
				return null;

			return version.ToString();
		}

		// Get library namespace
		internal static string GetLibraryNamespace(int nProjectHandle)
		{
			IProjectInfoObject projectinfo = null;

			try
			{
				IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
				System.Diagnostics.Debug.Assert(meta != null);
				projectinfo = (IProjectInfoObject)meta.Object;
				System.Diagnostics.Debug.Assert(projectinfo != null);
			}
			catch
			{
				return "";
			}

			// This cast throws InvalidCastException if the property holds a non-string value,
			// because it is outside the try block.
			string defaultnamespace = (string) projectinfo.GetValue (PROPERTY_DEFAULTNAMESPACE);
			if (defaultnamespace == null)
				return "";

			return defaultnamespace;
		}

		// Get byte order
		internal static bool MotorolaByteOrder(Guid guidApplication)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return false;
			IDeviceObject device = FindDeviceObject(project.Handle, guidApplication);
			if (device == null)
				return false;
			IDeviceIdentification ident = device.DeviceIdentification;
			ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
			// Without a primary project or device, little-endian order (false) is assumed.
			return LocalTargetSettings.MotorolaByteOrder.GetBoolValue(settings);
		}

		// Get the device object for the parsed guid
		internal static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
			if (stub == null)
				return null;
			Guid curr = stub.ParentObjectGuid;
			// The walk goes up the parent chain from the object's parent until it reaches a device
			// or the root, whose parent is Guid.Empty. A missing parent object also returns null.
			while (curr != Guid.Empty)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, curr);
				if (mo == null)
					return null;
				if (mo.Object is IDeviceObject)
					return mo.Object as IDeviceObject;
				curr = mo.ParentObjectGuid;
			}
			return null;
		}

		// Get the target setting for the parsed guid
		internal static ITargetSettings TargetSettings(Guid guid)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return null;
			IDeviceObject device = FindDeviceObject(project.Handle, guid);
			if (device == null)
				return null;
			IDeviceIdentification ident = device.DeviceIdentification;
			return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
		}
	


		//--------------- variables -----------------------------
		//build message view
		private static readonly Guid GUID_MESSAGEVIEWFACTORY = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
		private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		public static readonly Guid GUID_BUILDMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
		private static readonly string PROPERTY_VERSION = "Version";
		private static readonly string PROPERTY_DEFAULTNAMESPACE = "DefaultNamespace";
	}

}
