/*
 * Defines a device application, an application that may sit directly below a device's PLC logic
 * object, and the factory that creates it. The placement checks look at the parent's type, the
 * device's target settings, and whether the PLC logic already holds an application. When the
 * language model is built, the application is marked as a device application, and a scheduling
 * placeholder library is loaded on newer compilers. A static flag makes the first instance
 * subscribe to the object manager's add and remove events, which update device-application
 * structure for any device application in any project. After creation, the factory adds a default
 * application and a library manager child where none exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.GVLObject;

using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.TargetSettings;



namespace PELTELOR.ElreVia.ApplicationObject
{
	#region Guids

	[TypeGuid("{6ADEB73F-A824-4EE1-8C56-033AC0653EFD}")]

	#endregion
	[StorageVersion("3.3.0.0")]
	class DeviceApplication : ApplicationObject, IDeviceApplication
	{
		/// <summary>
		/// Shared by all instances. It is set by the first constructor and is not reset anywhere in
		/// this class.
		/// </summary>
		private static bool s_bHandlersAttached;

		public DeviceApplication()			
		{
			// The handlers are attached only by the first instance and never detached here,
			// so the shared object manager holds a single subscription for all instances.
			if (!s_bHandlersAttached)
			{
				s_bHandlersAttached = true;
				APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
				APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
			}
		}

		/// <summary>
		/// Fires for every object added to any project, not only children of this instance. The
		/// stub's type test keeps only device applications, and false tells the shared update that
		/// an object was added.
		/// </summary>
		void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (stub != null && typeof(IDeviceApplication).IsAssignableFrom(stub.ObjectType))
			{
				Common.UpdateUseDeviceApplicationStructure(stub, false);
			}
		}

		/// <summary>
		/// Raised while the object still exists, so its stub can still be read. True marks the
		/// removal case. The cancel arguments are left untouched, so removal goes ahead.
		/// </summary>
		void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (stub != null && typeof(IDeviceApplication).IsAssignableFrom(stub.ObjectType))
			{
				Common.UpdateUseDeviceApplicationStructure(stub, true);
			}
		}

		// ################################# IObject Interface #####################################################################################################

		#region ApplicationObject

		/// <summary>
		/// Determines for each object type if it can be a child of this object.
		/// </summary>
		/// <param name="childObjectType">the type of the eventually added child object
		/// </param>
		/// <returns>true if the type of this object can be parent object of the specified child object type</returns>
		public override bool AcceptsChildObject(Type childObjectType)
		{
			// Each test uses IsAssignableFrom, so any type implementing one of these interfaces
			// passes. For example, a nested application is accepted because it is an
			// IApplicationObject.
			if (typeof(IApplicationObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(ILibManObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(IGVLObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(ITaskConfigObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(IFolderObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(IPersistentGVLConfigObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(RecipeManObject.IRecipeManObject).IsAssignableFrom(childObjectType))
				return true;
			if (typeof(NVLObject.INVLObject).IsAssignableFrom(childObjectType))
				return true;
			//default is false!
			return false;
		}

		public override bool CanRename
		{
			// Renaming is refused for every instance. The factory also disables its name controls.
			get { return false; }
		}

		/// <summary>
		/// Walks two levels up: this object's parent must be a PLC logic object, and that object's
		/// parent must be a device. The device's guid is returned, or Guid.Empty if any link is
		/// missing or has another type.
		/// </summary>
		public override Guid DeviceGuid
		{
			get
			{
				if (MetaObject == null)
					return Guid.Empty;
				// Existence is tested before each stub lookup, so a missing parent or grandparent
				// ends in Guid.Empty.
				if (!APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid))
					return Guid.Empty;
				// get plclogic
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
				if (!typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType))
					return Guid.Empty;
				if (!APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, stub.ParentObjectGuid))
					return Guid.Empty;
				// get device
				stub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, stub.ParentObjectGuid);
				if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
					return Guid.Empty;
				return stub.ObjectGuid;
			}
		}

		/// <summary>
		/// Receives the PLC logic object and treats its parent as the device. The device
		/// identification selects the target settings, and any one of the settings below can rule
		/// out a device application.
		/// </summary>
		private static bool IsSupportedByDevice(IObject plcLogicObject)
		{
			if (plcLogicObject == null || plcLogicObject.MetaObject == null)
				return false;
			int projectHandle = plcLogicObject.MetaObject.ProjectHandle;
			Guid deviceGuid = plcLogicObject.MetaObject.ParentObjectGuid;
			//get device
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, deviceGuid))
				return false;
			IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceGuid).Object as IDeviceObject;
			if (deviceObject == null)
				return false;
			// detect if its allowed to have a application below the plc for this device
			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
			if (targetSettings == null)
				return false;
			if (LocalTargetSettings.DeviceApplicationDisabled.GetBoolValue(targetSettings))
				return false;
			// a device that allows only one application cannot have a device application
			if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(targetSettings) == 1)
				return false;
			// Device Applications are not allowed for compact download
			if (LocalTargetSettings.CompactDownload.GetBoolValue(targetSettings))
				return false;
			return true;
		}

		/// <summary>
		/// Used both by this class and by the factory's AcceptsParentObject, so both give the same
		/// answer. The parent must be PLC logic, its device must allow device applications, and it
		/// must hold no application yet.
		/// </summary>
		internal static bool CheckAcceptsParent(IObject parentObject)
		{
			// we accept only IPlcLogicObjects
			if (parentObject == null)
				return false;
			if (!typeof(IPlcLogicObject).IsAssignableFrom(parentObject.GetType()))
				return false;

			// get device
			if (!IsSupportedByDevice(parentObject))
				return false;

			// only support one device application per device
			foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
			{
				// Any child that is an IApplicationObject, including another device application,
				// rejects the parent. This limits a PLC logic object to one application through
				// this check.
				IMetaObjectStub subMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subObjectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(subMetaObject.ObjectType))
					return false;
			}

			return true;
		}

		public override bool AcceptsParentObject(IObject parentObject)
		{
			return CheckAcceptsParent(parentObject);
		}

		/// <summary>
		/// Returns -1 when the parent is null or not PLC logic, or when any given child is a device
		/// application; otherwise 0. An empty child array passes.
		/// </summary>
		public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (parentObject == null)
				return -1;

			if (!(parentObject is IPlcLogicObject))
				return -1;

			foreach (IObject childObject in childObjects)
				if (childObject is DeviceApplication)
					return -1;

			return 0;
		}

		#endregion

		#region Implementation

		private void TryAddRequiredLibs()
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
			{
				string obj = APEnvironment.LibraryLoader.LoadPlaceholderLibrary(CmpSchedulePlacholder,
				                                                       CmpScheduleDefaultResolution,
				                                                       MetaObject.ProjectHandle,
				                                                       MetaObject.ObjectGuid, 
				                                                       Guid.Empty, 
				                                                       true);
				if (obj == null)
				{
					APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(CmpSchedulePlacholder, MetaObject.ProjectHandle,
																		   MetaObject.ObjectGuid, Guid.Empty);
				}
			}
		}

		/// <summary>
		/// Placeholder name and its default resolution, both passed to the library loader.
		/// </summary>
		private static readonly string CmpSchedulePlacholder = "CmpSchedule";
		private static readonly string CmpScheduleDefaultResolution = "CmpSchedule, 3.5.9.0 (System)";

		#endregion

		#region ILanguageModelProvider

		/// <summary>
		/// Builds the model through the base class and sets the device-application flag when the
		/// model's application offers ILMApplication3. A null base model returns null before any
		/// library is touched.
		/// </summary>
		override public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel GetStructuredLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
		{
			// call base
			PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel lanaugeModel = base.GetStructuredLanguageModel(lmbuilder);
			if (lanaugeModel == null)
				return null;

			PELTELOR.ElreVia.Core.LanguageModel.ILMApplication3 app3 = lanaugeModel.LMApplication as PELTELOR.ElreVia.Core.LanguageModel.ILMApplication3;
			if (app3 != null)
				app3.DeviceApplication = true;

			TryAddRequiredLibs();
			return lanaugeModel;
		}

		override public string GetLanguageModel()
		{
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
			{
				string strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrDeviceApplicationNotSupported");
				APEnvironment.MessageService.Error(strError, "ErrDeviceApplicationNotSupported");
				return string.Empty;
			}

			return base.GetLanguageModel();
		}

		#endregion
	}

	[TypeGuid("{6FAD8B86-5FB6-46A7-ABEC-3F24C0CC5C19}")]
	public class DeviceApplicationObjectFactory : ApplicationObjectFactory
	{
		// ################################# IObjectFactory Interface ##############################################################################################

		public override void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			// get stub
			IMetaObjectStub stubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			// add default children only if they do not exist yet
			bool libMan = true;
			// Both flags start true and are cleared by the scan below. Each default child is
			// therefore created only when no child of that kind exists yet.
			bool libApp = true;
			if (stubObject != null)
			{
				foreach (Guid guid in stubObject.SubObjectGuids)
				{
					IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
					if (subObject != null)
					{
						// A child can clear one flag or both, depending on which interfaces its
						// type implements.
						if (typeof(ILibManObject).IsAssignableFrom(subObject.ObjectType))
							libMan = false;
						if (typeof(IApplicationObject).IsAssignableFrom(subObject.ObjectType))
							libApp = false;
					}
				}
			}
			// The application child is added before the library manager, both under the newly
			// created object.
			if (libApp)
				Common.CreateAndAddObject(APPLICATION_FACTORY_GUID, stubObject.ProjectHandle, stubObject.ObjectGuid);
			if (libMan)
				Common.CreateAndAddObject(LIBMAN_FACTORY_GUID, stubObject.ProjectHandle, stubObject.ObjectGuid);
		}

		public override IObject Create()
		{
			// Each call returns a new instance. The first instance ever created also attaches the
			// static event handlers.
			return new DeviceApplication();
		}

		public override Type ObjectType
		{
			get	{ return typeof(DeviceApplication); }
		}

		public override bool AcceptsParentObject(IObject parentObject)
		{
			return DeviceApplication.CheckAcceptsParent(parentObject);
		}

		// ################################# Properties ##############################################################################################

		// name that is shown e.g. in ContextMenus
		public override string Name
		{
			// Display name comes from the resource strings, while ObjectBaseName below is a fixed
			// string.
			get	{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceApplicationObjectName"); }
		}

		public override string ObjectBaseName
		{
			get	{ return "DeviceApplication"; }
		}

		public override Control WizardPage
		{
			get
			{
				// The page's name control is disabled before the page is returned, in line with
				// CanRename returning false.
				ApplicationWizardPage wizardPage = this.ApplicationWizardPage;
				wizardPage.ObjectNameControl.Enabled = false;
				return wizardPage;
			}
		}

		/// <summary>
		/// Gets the control that is presented in the NewExistingObjectDialog
		/// </summary>
		/// <value></value>
		public override Control ObjectNameControl
		{
			get
			{
				// The same name control is disabled for the new-or-existing object dialog.
				Control ret = this.ApplicationWizardPage.ObjectNameControl;
				ret.Enabled = false;
				return ret;
			}
		}

		public override System.Drawing.Icon LargeIcon
		{
			// Icons are looked up by resource name relative to the factory's own type.
			get	{	return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.ApplicationObject.Resources.DeviceApplicationLarge.ico"); }
		}

		public override System.Drawing.Icon SmallIcon
		{
			get	{	return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.ApplicationObject.Resources.DeviceApplicationSmall.ico"); }
		}

		// ################################# Members ##############################################################################################

		private readonly Guid APPLICATION_FACTORY_GUID = new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
		/// <summary>
		/// Factory guids that ObjectCreated passes to Common.CreateAndAddObject to add the default
		/// children.
		/// </summary>
		private readonly Guid LIBMAN_FACTORY_GUID = new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}");
	}
}
