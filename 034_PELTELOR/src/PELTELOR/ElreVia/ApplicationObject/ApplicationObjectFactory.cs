#region Using directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PlcLogicObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Factory for the application object.
	/// </summary>
	[TypeGuid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}")]
	public class ApplicationObjectFactory : IObjectFactory
	{
		private ApplicationWizardPage _wizardPage = new ApplicationWizardPage();

		protected ApplicationWizardPage ApplicationWizardPage
		{
			get { return _wizardPage; }
		}

		#region IObjectFactory Members

		public virtual Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		public virtual Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationObjectDescription"); }
		}

		public Guid Namespace
		{
			get { return ApplicationObject.NamespaceGuid; }
		}

		public virtual string ObjectBaseName
		{
			get { return "App"; }
		}

		/// <summary>
		/// Batch arguments are ignored; batch creation yields the same object as interactive
		/// creation.
		/// </summary>
		public virtual IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public virtual IObject Create()
		{
			// Each new application gets its own fresh network variable list Guid, so two
			// applications never share one.
			return new ApplicationObject() { NetVarGVLGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// Nothing extra is needed after the object is inserted into the project.
		/// </summary>
		public virtual void ObjectCreated(
			int nProjectHandle,
			Guid guidObject)
		{ }

		public virtual string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationObjectName"); }
		}

		public virtual Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
		}

		public virtual Control WizardPage
		{
			get { return _wizardPage; }
		}

		public virtual bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		public virtual Type ObjectType
		{
			get { return typeof(ApplicationObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get
			{
				// Null means the application object embeds no other object types.
				return null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Contains common methods related to application in the NavigatorView
	/// </summary>
	internal abstract class Common
	{
		public static readonly Guid STRUCTURED_VIEW_DEVICES_GUID = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		/// <summary>
		/// Refills the specified navigator.
		/// </summary>
		/// <param name="structuredViewGuid">The structured view unique identifier.</param>
		public static void RefillNavigator(Guid structuredViewGuid)
		{
			// Refill associated navigator instances
			if (APEnvironment.Engine.Frame != null)
			{
				// Every open view is scanned because several navigators may show the same
				// structured view.
				IView[] views = APEnvironment.Engine.Frame.GetViews();
				if (views != null)
				{
					foreach (IView view in views)
					{
						INavigatorControl navigator = view as INavigatorControl;
						if (navigator != null && navigator.StructuredViewGuid == structuredViewGuid)
						{
							// Selection is captured before Refill and restored afterwards, because
							// refilling rebuilds the nodes and the user's selection would
							// otherwise be lost.
							ISVNode[] selected = navigator.SelectedSVNodes;
							navigator.Refill();
							if (selected != null && selected.Length != 0)
							{
								navigator.SelectedSVNodes = selected;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a boolean value that decides if a given meta object accepts child objects.
		/// </summary>
		/// <param name="childObjectType">The child type we're hovering on.</param>
		/// <returns></returns>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			// Any child type is accepted; the parameter is not inspected.
			return true;
		}

		/// <summary>
		/// Gets a parent meta-object stub of specified type.
		/// </summary>
		/// <typeparam name="T">The type of the object which should be obtained.</typeparam>
		/// <param name="projectHandle">The project handler.</param>
		/// <param name="objectGuid">The object unique identifier.</param>
		/// <returns>A meta-object stub. If their is no parent in this project, <code>null</code> is returned.</returns>
		public static IMetaObjectStub GetParentOfType<T>(int projectHandle, Guid objectGuid)
		{
			// The walk starts at the object itself, so an object of type T is returned as its own
			// "parent".
			Guid parentGuid = objectGuid;

			// The walk ends at the root, whose parent Guid is empty; null means no ancestor of
			// type T exists.
			while (parentGuid != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentGuid);

				if (typeof(T).IsAssignableFrom(mos.ObjectType))
				{
					return mos;
				}

				parentGuid = mos.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// Determines whether [is device application structure] [the specified meta-object].
		/// </summary>
		/// <param name="mos">The meta-object.</param>
		/// <returns></returns>
		public static bool IsDeviceAppStructure(IMetaObjectStub mos)
		{
			IMetaObjectStub topMOS;
			// A device stub is checked directly; any other stub resolves to its nearest device
			// ancestor.
			if (typeof(IDeviceObject15).IsAssignableFrom(mos.ObjectType))
			{
				topMOS = mos;
			}
			else
			{
				topMOS = GetParentOfType<IDeviceObject15>(mos.ProjectHandle, mos.ObjectGuid);
			}

			if (topMOS == null)
			{
				return false;
			}
            // The flag lives on the device object itself, so the full object has to be read, not
            // only the stub.
            IDeviceObject15 device15 = APEnvironment.ObjectMgr.GetObjectToRead(topMOS.ProjectHandle, topMOS.ObjectGuid).Object as IDeviceObject15;
			return device15 != null && device15.UseDeviceApplicationStructure;
		}

		/// <summary>
		/// Checks if a parent object accepts an PLCLogic or Device object as child
		/// </summary>
		/// <param name="parentObject">parent object</param>
		/// <returns>if Device or PLCLOgic are accepted</returns>
		public static bool AcceptsParentObject(IObject parentObject, bool omitMaxApplicationCheck = false)
		{
			if (parentObject == null)
			{
				return false;
			}

			Type parentObjectType = parentObject.GetType();
			int handle = parentObject.MetaObject.ProjectHandle;
			Guid objectGuid = parentObject.MetaObject.ObjectGuid;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objectGuid);

			// With the device application structure, applications may sit under a top-level
			// device, a PLC logic object or a device application; otherwise only under a PLC logic
			// or application object.
			if (IsDeviceAppStructure(mos))
			{
				// A device qualifies only as the top-level device, that is, when its stub has no
				// parent.
				if (typeof(IDeviceObject).IsAssignableFrom(parentObjectType))
				{
					// we're above the application structure of the device
					return mos.ParentObjectGuid == Guid.Empty && (omitMaxApplicationCheck || CheckMaxNumOfApplications(parentObject));
				}
				return (
					(typeof(IPlcLogicObject).IsAssignableFrom(parentObjectType) ||
					typeof(IDeviceApplication).IsAssignableFrom(parentObjectType))
					&&
					(omitMaxApplicationCheck || CheckMaxNumOfApplications(parentObject))
				);
			}

			// Interfaces are matched by full name here rather than by type identity.
			return (
				(
				ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPlcLogicObject).FullName) ||
				ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName)
				)
				&&
				(omitMaxApplicationCheck || CheckMaxNumOfApplications(parentObject))
			);
		}

		/// <summary>
		/// Gets a child meta-object stub of specified type.
		/// </summary>
		/// <typeparam name="T">The type of the object which should be obtained.</typeparam>
		/// <param name="parentMos">The parent/root meta-object stub.</param>
		/// <param name="recursive">if set to <c>true</c> recursively iterates all children.</param>
		/// <returns>
		/// A meta-object stub. If no child object of type T was found, <code>null</code> is returned.
		/// </returns>
		public static IMetaObjectStub GetChildOfType<T>(IMetaObjectStub parentMos, bool recursive)
		{
			// Depth-first search: all of a child's descendants are searched before its next
			// sibling, and the first match wins.
			foreach (Guid childObjectGuid in parentMos.SubObjectGuids)
			{
				IMetaObjectStub childMOS = APEnvironment.ObjectMgr.GetMetaObjectStub(parentMos.ProjectHandle, childObjectGuid);

				if (typeof(T).IsAssignableFrom(childMOS.ObjectType))
				{
					return childMOS;
				}
				if (recursive)
				{
					IMetaObjectStub pastMOS = GetChildOfType<T>(childMOS, recursive);
					if (pastMOS != null)
						return pastMOS;
				}
			}
			return null;
		}

		/// <summary>
		/// Checks relationships between the application object and it's children.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <param name="childObjects">The child objects.</param>
		/// <returns></returns>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (parentObject == null) return -1;

			// The maximum-application check is skipped, so existing relationships stay valid even
			// on a device that is already at its limit.
			if (!AcceptsParentObject(parentObject, true)) return -1;

			return 0;
		}

		/// <summary>
		/// Gets the current number of applications below the PLCLogic objects of a device.
		/// </summary>
		/// <param name="topLevelDeviceMos">The device meta object stub.</param>
		/// <returns>The current number of used applications in a project.</returns>
		private static int GetCurrentNumOfApplications(IMetaObjectStub topLevelDeviceMos)
		{
			// Only applications below direct PLC logic children of the device are counted;
			// applications placed elsewhere under the device are ignored.
			int appCount = 0;

			List<Guid> plcLogticGuids = new List<Guid>();

			foreach (Guid child in topLevelDeviceMos.SubObjectGuids)
			{
                if (ReflectionHelper.CheckImplementsInterface(APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, child).ObjectType, typeof(IPlcLogicObject).FullName))
				{
					plcLogticGuids.Add(child);
				}
			}
			foreach (Guid plcLogicGuid in plcLogticGuids)
			{
				IMetaObjectStub plcLogicMos = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, plcLogicGuid);
				List<Guid> possibleAppGuids = new List<Guid>();

				foreach (Guid child in plcLogicMos.SubObjectGuids)
				{
					possibleAppGuids.Add(child);
				}

				bool cont = true;
				// Breadth-first walk one tree level per pass; it stops after a pass that adds no
				// child Guids. Applications nested inside applications are also counted.
				while (cont)
				{
					List<Guid> tmpList = new List<Guid>(possibleAppGuids);
					possibleAppGuids.Clear();

					cont = false;
					foreach (Guid possibleAppGuid in tmpList)
					{

						IMetaObjectStub possibleAppMos = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, possibleAppGuid);

						// Every application type counts, including hidden and transient ones.
						if (ReflectionHelper.CheckImplementsInterface(possibleAppMos.ObjectType, typeof(IApplicationObject).FullName))
						{
							appCount++;
						}

						foreach (Guid clildGuid in possibleAppMos.SubObjectGuids)
						{
							cont = true;
							possibleAppGuids.Add(clildGuid);
						}
					}
				}
			}

			return appCount;
		}

		/// <summary>
		/// Checks the number of allowed applications configured in the target settings.
		/// If the number of existing applications reaches the number configured in the
		/// target settings, the check will fail and will prevent the object from being created.
		/// </summary>
		/// <param name="parentObject">The parent object under which the application should be created.</param>
		/// <returns>
		/// <c>true</c> if the number of allowed applications is not reached yet,
		/// <c>false</c> if the number of allowed applications will be exceeded.
		/// </returns>
		private static bool CheckMaxNumOfApplications(IObject parentObject)
		{
			int appCount = 0;
			// A parent with no parent of its own allows the creation without any count.
			if (parentObject.MetaObject.ParentObjectGuid == Guid.Empty)
			{
				return true;
			}
			IMetaObjectStub tlDeviceMos = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ParentObjectGuid);

			// Walks upward to the first device that allows direct communication; if there is none,
			// it stops at the tree root.
			while (tlDeviceMos.ParentObjectGuid != Guid.Empty)
			{
				if (typeof(IDeviceObject).IsAssignableFrom(tlDeviceMos.ObjectType))
				{
					IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(tlDeviceMos.ProjectHandle, tlDeviceMos.ObjectGuid).Object as IDeviceObject;
					if (device != null && device.AllowsDirectCommunication)
					{
						break;
					}
				}
				tlDeviceMos = APEnvironment.ObjectMgr.GetMetaObjectStub(tlDeviceMos.ProjectHandle, tlDeviceMos.ParentObjectGuid);
			}
			// The count is taken below the device found, so every application under that
			// communicating device counts toward its one limit.
			appCount = GetCurrentNumOfApplications(tlDeviceMos);

			IDeviceObject parentDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(tlDeviceMos.ProjectHandle, tlDeviceMos.ObjectGuid).Object as IDeviceObject;

			if (parentDeviceObject != null)
			{
				ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(parentDeviceObject.DeviceIdentification);
				int maxApps = LocalTargetSettings.MaxNumberOfApps.GetIntValue(targetSettings);
				// A maximum of -1 means unlimited.
				if (maxApps == -1)
				{
					return true;
				}
				// The new application would exceed the limit. For example, with a maximum of 2 and
				// 2 applications already present, the check fails.
				if (appCount >= maxApps)
				{
					return false;
				}
				return true;
			}
			else // e.g. PLC settings
            {
				// A top node that is not a device imposes no limit.
				return true;
            }
		}

		/// <summary>
		/// Creates an object with the specified parent.
		/// </summary>
		/// <param name="factoryGuid">The factory Guid.</param>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="parentGuid">The parent Guid.</param>
		/// <returns>The created object.</returns>
		private static IObject CreateObject(Guid factoryGuid, int projectHandle, Guid parentGuid)
		{
			IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(factoryGuid);
			IObject obj = factory.Create();

			Guid objGuid = Guid.NewGuid();
			// With an empty parent Guid the object is only created, never inserted into the
			// project structure, and ObjectCreated is not called.
			if (parentGuid != Guid.Empty)
			{
				// Index -1 is passed as the insertion position.
				APEnvironment.ObjectMgr.GetProjectStructure(projectHandle).FindNode(parentGuid, true).AddNode(objGuid, obj, factory.Name, -1);
				factory.ObjectCreated(projectHandle, objGuid);
			}			
			return obj;
		}

		/// <summary>
		/// Creates and adds an object.
		/// </summary>
		/// <param name="factoryGuid">The factory Guid.</param>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="parentGuid">The parent Guid.</param>
		/// <returns>The created object.</returns>
		internal static IObject CreateAndAddObject(Guid factoryGuid, int projectHandle, Guid parentGuid)
		{
			return CreateObject(factoryGuid, projectHandle, parentGuid);
		}

		/// <summary>
		/// Creates an object with the specified project handle.
		/// </summary>
		/// <param name="factoryGuid">The factory Guid.</param>
		/// <param name="projectHandle">The project handle.</param>
		/// <returns>The created object.</returns>
		internal static IObject CreateObject(Guid factoryGuid, int projectHandle)
		{
			return CreateObject(factoryGuid, projectHandle, Guid.Empty);
		}

		/// <summary>
		/// Updates the device's application structure property.
		/// </summary>
		/// <param name="deviceAppMos">The device application MOS i.e. inserted/removed.</param>
		/// <param name="removing">if set to <c>true</c> [removing].</param>
		public static void UpdateUseDeviceApplicationStructure(IMetaObjectStub deviceAppMos, bool removing = false)
		{
			IMetaObjectStub deviceMos = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceAppMos.ProjectHandle, deviceAppMos.ParentObjectGuid);
			if (deviceMos == null || !typeof(IPlcLogicObject).IsAssignableFrom(deviceMos.ObjectType))
			{
				// On removal a missing or non-PLC-logic parent is expected and the method simply
				// returns.
				if (removing) // Inserted in the parent metods while inserting DeviceApplication (Parent is Device)
					return;
				System.Diagnostics.Debug.Fail("Internal error while inserting DeviceApplication. Parent is no PLCLogic object");
			}
			IMetaObject topLevelMo = APEnvironment.ObjectMgr.GetObjectToRead(deviceMos.ProjectHandle, deviceMos.ParentObjectGuid);
			IDeviceObject15 device15 = topLevelMo.Object as IDeviceObject15;
			if (device15 == null)
			{
				if (removing) // Inserted in the parent metods while inserting DeviceApplication (Parent is Device)
					return;
				System.Diagnostics.Debug.Fail("Internal error while inserting DeviceApplication. Unsupported device");
			}

			// The flag is toggled only when it differs from the wanted state: set on insert,
			// cleared on remove.
			if ((removing && device15.UseDeviceApplicationStructure) || (!removing && !device15.UseDeviceApplicationStructure))
			{
				// Stays false when the change throws, so SetObject in the finally block releases
				// the object without committing it.
				bool bUseDeviceAppStruct = false;
				IMetaObject topLevelDeviceMo = APEnvironment.ObjectMgr.GetObjectToModify(topLevelMo);
				try
				{
					IDeviceObject15 tldevice15 = topLevelDeviceMo.Object as IDeviceObject15;
					tldevice15.UseDeviceApplicationStructure = !tldevice15.UseDeviceApplicationStructure;
					bUseDeviceAppStruct = true;
				}
				finally
				{
					APEnvironment.ObjectMgr.SetObject(topLevelDeviceMo, bUseDeviceAppStruct, null);
					// The devices view is refilled so the tree shows the changed structure.
					RefillNavigator(STRUCTURED_VIEW_DEVICES_GUID);
				}
			}
		}
	}

	/// <summary>
	/// Class to be stored in a meta object, holding keyed values.
	/// </summary>
	[TypeGuid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}")]
	[StorageVersion("3.3.2.0")]
	public class ApplicationInfoObjectProperty : GenericObject2, IApplicationInfoObjectProperty
	{
		/// <summary>
		/// Key snapshot; every method that changes the table must reset it to null so Keys is
		/// rebuilt.
		/// </summary>
		private string[] _cachedKeys;

		/// <summary>
		/// Gets the all available keys stored in a meta object.
		/// </summary>
		/// <value></value>
		public string[] Keys
		{
			get
			{
				if (_cachedKeys == null)
				{
					_cachedKeys = new string[_properties.Count];
					int i = 0;
					foreach (string key in _properties.Keys)
					{
						_cachedKeys[i++] = key;
					}
				}
				return _cachedKeys;
			}
		}

		public bool ContainsValue(string stKey)
		{
			return _properties.ContainsKey(stKey);
		}

		public object GetValue(string stKey)
		{
			// An unknown key returns null because the Hashtable indexer does not throw.
			return _properties[stKey];
		}

		public void PutValue(string stKey, object value)
		{
			// Writing to an existing key replaces its value.
			_properties[stKey] = value;
			_cachedKeys = null;
		}
		public void RemoveValue(string stKey)
		{
			// Removing a missing key does nothing.
			_properties.Remove(stKey);
			_cachedKeys = null;
		}

		// Field storing string keys and their values.
		[DefaultSerialization("Properties")]
		[StorageVersion("3.3.2.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private Hashtable _properties = new Hashtable();
	}

	/// <summary>
	/// Declaration of string ressources in case of missing implicit declaration.
	/// </summary>
	internal class Strings
	{
	}
}
