using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourceObject;
using IDataSourceObject = PELTELOR.ElreVia.DataSourceObject.IDataSourceObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// This class contains common information for HMI. Especially the structure and functionality
	/// </summary>
	internal abstract class HMICommon
	{
		/// <summary>
		/// sets the icon, which should be displayed as small icon in the structured view.
		/// </summary>
		internal static readonly Icon ICON_HMI_SMALL = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMISmall.ico");

		/// <summary>
		/// sets the icon, which should be displayed as large icon in the structured view.
		/// </summary>
		internal static readonly Icon ICON_HMI_LARGE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.ELREVIAHMILarge.ico");


		/// <summary>
		/// this map contains all views (Hmi Structured Views as Folder content and Component Runtime View),
		/// which contains a specific folder object, idenfied by its objectguid.
		/// </summary>
		private static Dictionary<Guid, List<INavigatorControl>> _dictFolderCreatedInView = new Dictionary<Guid, List<INavigatorControl>>();

		/// <summary>
		/// Add a folder to the list.
		/// </summary>
		/// <param name="folderObjectGuid">the guid of the folder object</param>
		/// <param name="control">the navigator control, in which the folder should be displayed.</param>
		internal static void AddFolderInView( Guid folderObjectGuid, INavigatorControl control )
		{
			// Maps a folder's object guid to the navigator views it was created in. A control is
			// added once per guid, and repeated calls with the same pair change nothing.
			List<INavigatorControl> listControl;
			if ( _dictFolderCreatedInView.TryGetValue(folderObjectGuid, out listControl) )
			{
				if (!listControl.Contains(control))
				{
					listControl.Add(control);
				}
			}
			else
			{
				listControl = new List<INavigatorControl>();
				listControl.Add(control);
				_dictFolderCreatedInView.Add(folderObjectGuid,listControl);
			}
		}


		/// <summary>
		/// Evaluates if the folder with the given id was already created in the specified view - shows if the folder was created virtually.
		/// </summary>
		/// <param name="folderObjectGuid">the guid of the folder object</param>
		/// <param name="control">control, which contains the structured view.</param>
		internal static bool IsFolderCreatedInView(Guid folderObjectGuid, INavigatorControl control)
		{
			List<INavigatorControl> listControl;
			// False for a guid that was never registered, and for a control that was not
			// registered with that guid.
			return ( _dictFolderCreatedInView.TryGetValue(folderObjectGuid,out listControl) && listControl.Contains(control) );
		}

		/// <summary>
		/// Gets all application objects in all devices in the current project.
		/// </summary>
		internal static IEnumerable<IMetaObjectStub> GetAllApplications()
		{
			// Iterated lazily, so the primary project is read on enumeration and must not be null
			// then.
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);
			foreach ( Guid guid in guids )
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
				// Keeps only application objects; every other object in the project is skipped.
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					yield return mos;
				}
			}
		}


		/// <summary>
		/// Returns true, if the active Component Runtime View contains POU's too like TC6.1
		/// </summary>
		internal static bool POUsActive
		{
			get
			{
				return OptionHelper.PousActive;
			}

			set
			{
				OptionHelper.PousActive = value;
			}
		}

		/// <summary>
		/// Returns the device, in which the given object is contained
		/// </summary>
		/// <param name="mosApp">meta object stub of the application object</param>
		/// <returns>meta object stub of the device, if not found null</returns>
		internal static IMetaObjectStub GetDevice(IMetaObjectStub mosApp)
		{
			if (mosApp == null)
			{
				throw new ArgumentNullException("mosApp");
			}

			IMetaObjectStub mos = mosApp;
			// Walks up the parent chain until it reaches a device object. It returns null when the
			// root is reached without a device, so the argument itself is returned if it is a
			// device.
			while (mos != null && !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{
				if (mos.ParentObjectGuid != System.Guid.Empty)
				{
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				}
				else
				{
					mos = null;
				}
			}
			return mos;
		}

		/// <summary>
		/// returns true, if alle regarding the current project are offline
		/// </summary>
		internal static bool AllApplicationsInOfflineState
		{
			get
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					IEnumerable<IMetaObjectStub> apps = HMICommon.GetAllApplications();
					// A project with no applications counts as offline.
					if (apps.Count() == 0)
					{
						return true;
					}

					foreach (IMetaObjectStub mos in apps)
					{
						IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(mos.ObjectGuid);
						// One logged-in application is enough to report the project as not
						// offline. Applications without an online counterpart are treated as
						// offline.
						if (app != null && app.IsLoggedIn == true)
						{
							return false;
						}
					}
				}
				// Also true when there is no primary project.
				return true;
			}
		}

		#region Perspectives

		/// <summary>
		/// returns the HMI perspective for reading.
		/// </summary>
		private static string HMIPerspectiveName
		{
			get
			{
				IEngine3 engine3 = APEnvironment.Engine3;
				if (engine3 != null)
				{
					// An OEM customization value under "ViewCommands" overrides the built-in
					// perspective name.
					if (engine3.OEMCustomization.HasValue("ViewCommands", "HMIPerspectiveName"))
						return engine3.OEMCustomization.GetStringValue("ViewCommands", "HMIPerspectiveName");
				}
				return OEMPerspectiveName;
			}
		}

		private const string OEMPerspectiveName = "HMI";

		private static string HMIBackupPerspectiveName
		{
			get
			{
				IEngine3 engine3 = APEnvironment.Engine3;
				if (engine3 != null)
				{
					if (engine3.OEMCustomization.HasValue("ViewCommands", "HMIBackupPerspectiveName"))
						return engine3.OEMCustomization.GetStringValue("ViewCommands", "HMIBackupPerspectiveName");
				}
				return OEMBackupPerspectiveName;
			}
		}

		private const string OEMBackupPerspectiveName = "HMI_Backup";

		/// <summary>
		/// update the perspective
		/// </summary>
		/// <param name="updateHmiPerspective">Update the HMI perspective (true) or the backup perspective (false)</param>
		internal static void UpdatePerspective(bool updateHmiPerspective)
		{
			if (APEnvironment.Engine.Frame is IFrame9)
			{
				string hmiPerspectiveName = HMIPerspectiveName;
				string hmiBackupPerspectiveName = HMIBackupPerspectiveName;

				// Both names are required even though only one perspective is updated.
				if (hmiPerspectiveName != null && hmiBackupPerspectiveName != null)
				{
					IPerspectiveManager perspectiveManager = ((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr;
					IPerspective backup = perspectiveManager.GetPerspective(hmiBackupPerspectiveName);
					IPerspective hmi = perspectiveManager.GetPerspective(hmiPerspectiveName);
					// Only the chosen perspective is saved. A perspective that does not exist is
					// skipped and is not created here.
					if (updateHmiPerspective && hmi != null)
						hmi.Update();
					if (!updateHmiPerspective && backup != null)
						backup.Update();
				}
			}
		}


		/// <summary>
		/// set the perspective
		/// </summary>
		/// <param name="bForUIReady">Update bUIReady from engine (OnIdle)?</param>
		public static void SetPerspective(bool bForUIReady, bool bForShutDown)
		{
			SetPerspective(bForUIReady, bForShutDown, true);
		}

		/// <summary>
		/// set the perspective
		/// </summary>
		/// <param name="bForUIReady">Update bUIReady from engine (OnIdle)?</param>
		public static void SetPerspective(bool bForUIReady, bool bForShutDown, bool saveHMIPerspective)
		{
			if (APEnvironment.Engine.Frame is IFrame9)
			{
				string perspectiveName1 = HMIPerspectiveName;
				string perspectiveName2 = HMIBackupPerspectiveName;
				if (perspectiveName1 != null && perspectiveName2 != null)
				{
					IPerspectiveManager perspectiveMgr = ((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr;
					// Switching into HMI mode: the backup perspective holds the layout to return
					// to, and the HMI perspective is the one that gets activated.
					if (OptionHelper.UseHmiPerspective)
					{
						IPerspective perspective1 = perspectiveMgr.GetPerspective(perspectiveName2);
						IPerspective perspective2 = perspectiveMgr.GetPerspective(perspectiveName1);
						// On shutdown the HMI layout is saved, the backup layout is restored, and
						// the backup is then removed so it does not remain for the next session.
						if (bForShutDown == true)
						{
							if (perspective1 != null)
							{
								if (perspective2 != null)
									perspective2.Update();
								perspective1.Activate(false);
								perspective1.Remove();
								return;
							}
						}
						// The current layout is captured as the backup before the HMI perspective
						// is activated, so it can be restored later.
						if (perspective1 == null)
						{
							perspective1 = perspectiveMgr.CreatePerspective(perspectiveName2);
							perspective1.Update();
						}
						if (perspective2 == null)
							perspective2 = perspectiveMgr.CreatePerspective(perspectiveName1);
						perspective2.Activate(false);
						OptionHelper.UseHmiPerspectiveUser = true;
					}
					else
					{
						// Leaving HMI mode during UI startup or shutdown changes no layout. On
						// shutdown only a leftover backup perspective is removed.
						if (bForUIReady || bForShutDown)
						{
							if (bForShutDown == true)
							{
								IPerspective perspective = perspectiveMgr.GetPerspective(perspectiveName2);
								if (perspective != null)
									perspective.Remove();
							}
							return;
						}
						// The current HMI layout is saved before the backup is activated, because
						// the backup replaces it on screen.
						if (saveHMIPerspective == true)
						{
							IPerspective perspective = perspectiveMgr.GetPerspective(perspectiveName1);
							if (perspective == null)
								perspective = perspectiveMgr.CreatePerspective(perspectiveName1);
							perspective.Update();
						}
						IPerspective perspective2 = perspectiveMgr.GetPerspective(perspectiveName2);
						// The user flag is cleared only when a backup existed and was restored.
						if (perspective2 != null)
						{
							perspective2.Activate(false);
							perspective2.Remove();
							OptionHelper.UseHmiPerspectiveUser = false;
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Determines whether device application structure is enabled in associated device or not.
		/// </summary>
		/// <param name="projectHandle">Handle of the project.</param>
		/// <param name="objectGuid">The Guid of the object.</param>
		/// <returns>
		/// <c>true</c> if project structure usage is checked in associated device and the associated device actually has project structure 
		/// (maximum 1 application); <c>false</c> otherwise.
		/// </returns>
		public static bool UseDeviceAppStructure(int projectHandle, Guid objectGuid)
		{
			//Find topmost device frame or parent raw device (maximum 1 application).
			while (objectGuid != System.Guid.Empty)
			{
				// A guid that no longer exists in the project ends the walk with false.
				if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				{
					return false;
				}
				//Retrieve the metaobject stub for the current object guid.
				IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				// The first device found going upward decides the result; a device that cannot be
				// read as IDeviceObject15 counts as false.
				if (typeof(IDeviceObject15).IsAssignableFrom(mosApp.ObjectType))
				{
					//Check whether checkbox "Device application structure" is enabled in associated device.
					IDeviceObject15 device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject15;
					if (device == null)
					{
						return false;
					}
					return device.UseDeviceApplicationStructure;
				}
				//An application, but no device is a parent. Therefore it is either a framework or a raw device of the I/O project.
				objectGuid = mosApp.ParentObjectGuid;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the project structure of the specified object is transparent or not.
		/// </summary>
		/// <param name="projectHandle">Handle of the project.</param>
		/// <param name="objectGuid">The Guid of the object.</param>
		/// <returns>
		/// <c>true</c> if project structure usage is checked in associated device and the associated device actually has project structure 
		/// (maximum 1 application); <c>false</c> otherwise.
		/// </returns>
		public static bool IsTransparentObject(int projectHandle, Guid objectGuid)
		{
			//Retrieve the metaobject stub for the specified object guid.
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			if (mosApp == null)
			{
				return false;
			}
			//Is the current object an application or a raw device and is the project structure of its associated device enabled?
			if ((typeof(IDeviceApplication).IsAssignableFrom(mosApp.ObjectType) || typeof(IPlcLogicObject).IsAssignableFrom(mosApp.ObjectType)) && UseDeviceAppStructure(mosApp.ProjectHandle, mosApp.ObjectGuid))
			{
				return true;
			}
			return false;
		}

		#region Filter

		/// <summary>
		/// returns true, if the given filter is for the HMI program.
		/// </summary>
		internal static bool IsHMIFilter(Filter filter)
		{
			return (filter == Filter.HMIVisualizations || filter == Filter.HMIDatasources || filter == Filter.HMIFeatures || filter == Filter.HMIProgramming) ? true : false;
		}

		/// <summary>
		/// gets the resultstatus for the metaobjectstub to be displayed in the dispatcher or filter.
		/// </summary>
		internal static bool GetHMIFilterResult(Filter filter, IMetaObjectStub mos, bool bDevice, bool bModule)
		{
			IMetaObjectStub parentMos = null;

			IMetaObjectStub tempMos = mos;
			// Under the features filter, and without POUs, the current HMI root device is shown so
			// its subtree has a visible parent.
			if (filter == Filter.HMIFeatures && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)//damit das Device angezeigt wird
			{
				IMetaObjectStub hmiMos = HMIViewsProjectModel.CurrentRoot;
				if (hmiMos != null && mos.ProjectHandle == hmiMos.ProjectHandle && mos.ObjectGuid == hmiMos.ObjectGuid)
					return true;
			}
			//6.1 global text lists
			if (filter == Filter.HMIFeatures && typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)
				return true;
			//6.0 global string tables
			if (filter == Filter.HMIFeatures && typeof(IGlobalImagePoolObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)
				return true;

			// Finds the nearest application among the object and its ancestors. Stubs that have no
			// parent are not checked, so parentMos stays null for them.
			while (tempMos.ParentObjectGuid != System.Guid.Empty)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(tempMos.ObjectType))
				{
					parentMos = tempMos;
					break;
				}

				tempMos = APEnvironment.ObjectMgr.GetMetaObjectStub(tempMos.ProjectHandle, tempMos.ParentObjectGuid);
			}
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				return false;

			// Without POUs only objects below the active application of the primary project pass.
			// With POUs only objects outside any application pass, as the next check rejects the
			// rest.
			if (POUsActive || (parentMos != null && primaryProject.ActiveApplication == parentMos.ObjectGuid && primaryProject.Handle == parentMos.ProjectHandle))
			{
				if (POUsActive && parentMos != null)//Objekt befindet sich im Unterbaum von Device
					return false;

				switch (filter)
				{
					case Filter.HMIVisualizations:
						return IsHMIVisualizations(mos, bDevice, bModule, POUsActive);

					case Filter.HMIDatasources:
						return IsHMIDatasources(mos, bDevice, bModule, POUsActive);

					case Filter.HMIFeatures:
						return IsHMIFeature(mos, bDevice, bModule, POUsActive);

					case Filter.HMIProgramming:
						return IsHMIProgramming(mos, bDevice, bModule, POUsActive);
				}
			}
			return false;
		}

		/// <summary>
		/// checks, if the metaobjectstub is an HMIVisualization.
		/// </summary>
		internal static bool IsHMIVisualizations(IMetaObjectStub mos, bool bDevice, bool bModule, bool bPool)
		{
			bool value = typeof(IVisualObject).IsAssignableFrom(mos.ObjectType);
			// A matching object at the top level is accepted only in pool mode. Otherwise a
			// non-matching object inherits the result of its nearest ancestor, so children of a
			// visualization also match.
			if (value && bPool && mos.ParentObjectGuid == System.Guid.Empty)
				return true;

			if (!value && mos.ParentObjectGuid != System.Guid.Empty)
			{
				IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				return IsHMIVisualizations(mosParent, bDevice, bModule, bPool);
			}

			return value;
		}

		/// <summary>
		/// checks, if the metaobjectstub is an HMIDataSource.
		/// </summary>
		internal static bool IsHMIDatasources(IMetaObjectStub mos, bool bDevice, bool bModule, bool bPool)
		{
			bool value = typeof(IDataSourcesObject).IsAssignableFrom(mos.ObjectType) || typeof(IDataSourceObject).IsAssignableFrom(mos.ObjectType);
			if (value && bPool && mos.ParentObjectGuid == System.Guid.Empty)
				return true;

			if (!value && mos.ParentObjectGuid != System.Guid.Empty)
			{
				IMetaObjectStub mosparent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				return IsHMIDatasources(mosparent, bDevice, bModule, bPool);
			}

			return value;
		}

		/// <summary>
		/// checks, if the given type is an HMIFeatureTyp.
		/// </summary>
		internal static bool IsHMIFeature(Type type, bool bPool)
		{

			// Workspace objects count as features only in pool mode.
			return typeof(IAlarmConfigurationObject).IsAssignableFrom(type) || typeof(IAlarmClassObject).IsAssignableFrom(type) || typeof(IAlarmGroupObject).IsAssignableFrom(type) ||
				typeof(IAlarmStorageObject).IsAssignableFrom(type) || typeof(IRecipeManObject).IsAssignableFrom(type) || typeof(IRecipeDefinitionObject).IsAssignableFrom(type) ||
				typeof(ITrendRecordingObject2).IsAssignableFrom(type) || typeof(ITrendRecordingManagerObject).IsAssignableFrom(type) ||
				typeof(IImagePoolObject).IsAssignableFrom(type) || typeof(ITextListObject).IsAssignableFrom(type) || typeof(IVisualManagerObject).IsAssignableFrom(type) ||
				typeof(IUnitConversionObject).IsAssignableFrom(type) || (typeof(IWorkspaceObject).IsAssignableFrom(type) && bPool);
		}

		/// <summary>
		/// checks, if the metaobjectstub is an HMIFeatureTyp.
		/// </summary>
		internal static bool IsHMIFeature(IMetaObjectStub mos, bool bDevice, bool bModule, bool bPool)
		{
			bool value = IsHMIFeature(mos.ObjectType, bPool);
			if (value && bPool && mos.ParentObjectGuid == System.Guid.Empty)
				return true;

			if (!value && mos.ParentObjectGuid != System.Guid.Empty)
			{
				IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				return IsHMIFeature(mosParent, bDevice, bModule, bPool);
			}
			return value;
		}


		/// <summary>
		/// checks, if the given type is an HMIPrtogrammingTyp.
		/// </summary>
		internal static bool IsHMIProgramming(System.Type type)
		{
			return !typeof(IFolderObject).IsAssignableFrom(type) &&
					!typeof(IApplicationObject).IsAssignableFrom(type) &&
					!IsHMIFeature(type, true) &&
					!typeof(IVisualObject).IsAssignableFrom(type) &&
					!typeof(IDataSourcesObject).IsAssignableFrom(type) &&
					!typeof(IDataServerObject).IsAssignableFrom(type);
		}


		/// <summary>
		/// checks, if the metaobjectstub is an HMIPrtogrammingTyp.
		/// </summary>
		internal static bool IsHMIProgramming(IMetaObjectStub mos, bool bDevice, bool bModule, bool bPool)
		{
			// Applications, PLC logic objects and devices never count as HMI programming, even
			// when reached through a parent.
			if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) ||
				typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType)||
				typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				return false;

			bool value = IsHMIProgramming(mos.ObjectType);
			if (value && bPool && mos.ParentObjectGuid == System.Guid.Empty)
				return true;

			if (!value && mos.ParentObjectGuid != System.Guid.Empty)
			{
				IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				return IsHMIProgramming(mosParent, bDevice, bModule, bPool);
			}

			return value;
		}


		/// <summary>
		/// this delegate adds nodes to the given structureview - which is selcted in the command dispatcher
		/// </summary>
		public static bool AddObjectFilterCallback(INavigatorControl control, IObjectFactory objectFactory, object data)
		{
			// Data that is not a Filter falls back to Filter.TechnicalDevice, which allows every
			// object type.
			Filter filter = (data != null && data is Filter) ? (Filter)data : Filter.TechnicalDevice;

			Type type = objectFactory.ObjectType;

			Debug.Assert(type != null);

			switch (filter)
			{
				case Filter.HMIVisualizations:
					return typeof(IVisualObject).IsAssignableFrom(type);

				case Filter.HMIDatasources:
					return typeof(IDataSourcesObject).IsAssignableFrom(type) || typeof(IDataSourceObject).IsAssignableFrom(type);

				case Filter.HMIFeatures:
					// Passes false for pool mode, so workspace objects cannot be added under the
					// features filter.
					return IsHMIFeature(type, false);

				case Filter.HMIProgramming:
					return IsHMIProgramming(type);

				default:
					return true;
			}
		}

		/// <summary>
		/// returns true,if the given metaobjectstub contains a children that has the specified filter
		/// </summary>
		public static bool HasChildsFromFilter( ISVNode node, Filter filter )
		{
			foreach ( ISVNode child in node.Children )
			{
				// Folders are searched recursively, so a matching object nested at any depth
				// counts for the top node.
				if ( typeof(IFolderObject).IsAssignableFrom(child.ObjectType) )
				{
					if ( HasChildsFromFilter(child, filter ) )
						return true;
				}
				switch (filter)
				{
					case Filter.HMIVisualizations:
						if (typeof(IVisualObject).IsAssignableFrom( child.GetMetaObjectStub().ObjectType ))
							return true;
						break;

					case Filter.HMIDatasources:
						if (typeof(IDataSourcesObject).IsAssignableFrom( child.GetMetaObjectStub().ObjectType ) || 
							typeof(IDataSourceObject).IsAssignableFrom( child.GetMetaObjectStub().ObjectType ))
							return true;
						break;

					case Filter.HMIFeatures:
						if ( IsHMIFeature(child.GetMetaObjectStub().ObjectType, false) )
							return true;
						break;

					case Filter.HMIProgramming:
						if ( IsHMIProgramming(child.GetMetaObjectStub().ObjectType) )
							return true;
						break;
				}
			}
			return false;
		}

		#endregion
	}
}
