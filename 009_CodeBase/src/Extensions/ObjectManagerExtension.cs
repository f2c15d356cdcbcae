namespace CodeBase.Extensions
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// Extension of <see cref="IObjectManager"/>.
	/// </summary>
	public static class ObjectManagerExtension
	{
		/// <summary>
		/// The type filter runs on stub metadata, so no object is loaded here, and the query is
		/// lazy: stubs are fetched only as the result is enumerated.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1004:GenericMethodsShouldProvideTypeParameter",
			Justification = "T parameter is realy necessary.")]
		public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub<T>(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsGuids = null)
			where T : IObject
		{
			// The cast throws when the manager does not implement IObjectManager8.
			var om8 = (IObjectManager8)om;

			// Given GUIDs are used as is; otherwise a missing project yields an empty sequence
			// instead of a query against an unknown handle.
			var objectsUniqueIds = objectsGuids ?? (!om8.ExistsProject(projectHandle) ? Enumerable.Empty<Guid>() : om.GetAllObjects(projectHandle));

			var result =
				objectsUniqueIds
					.Select(objectGuid => new { objectGuid, mos = om.GetMetaObjectStub(projectHandle, objectGuid) })
					.Where(a => typeof(T).IsAssignableFrom(a.mos.ObjectType))
					.Select(a => a.mos);

			return result;
		}

		/// <summary>
		/// Returns a list of <see cref="IObject"/> in the current project.
		/// </summary>
		public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle)
			where T : IObject
		{
			// Objects are opened read-only and lazily; the two GetAllObjects overloads give the
			// same result when no GUIDs are passed.
			var result =
				om.GetAllObjectsAsStub<T>(projectHandle)
					.Select(stub => new { stub, meta = stub.ToMetaObject() })
					.Select(a => (T)a.meta.Object);

			return result;
		}

		/// <summary>
		/// Returns a list of <see cref="IObject"/> in the current project.
		/// </summary>
		public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsUniqueIds = null)
			where T : IObject
		{
			var result =
				om.GetAllObjectsAsStub<T>(projectHandle, objectsUniqueIds)
					.Select(stub => new { stub, meta = stub.ToMetaObject() })
					.Select(a => (T)a.meta.Object);

			return result;
		}

		/// <summary>
		/// Returns all devices in the current application.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle, int type)
		{
			// The Select is an identity projection and does not change the result.
			return om.GetAllDevicesAsStub(projectHandle, devId => devId.Type == type).Select(deviceStub => deviceStub);
		}

		/// <summary>
		/// Returns all devices that corresponds to device ID and device module ID properties.
		/// </summary>
		/// <returns>All devices filtered by deviceId and moduleId.</returns>
		/// <remarks>
		/// If <paramref name ="moduleId"/> is null, empty or all-space,
		/// then returned devices corresponds to deviceId only,
		/// otherwise returned devices array corresponds to
		/// both deviceId and moduleId.
		/// </remarks>
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(
			this IObjectManager om,
			int projectHandle,
			string deviceId,
			string moduleId = null)
		{
			// A plain device ID match deliberately excludes module identifications, so modules
			// that share the device ID are left out when no module ID is given.
			Func<IDeviceIdentification, bool> selectByDevById = devId => (devId.Id == deviceId) && !(devId is IModuleIdentification);
			// The is-object test guards against a null from the as-cast below when the
			// identification is not a module.
			Func<IModuleIdentification, bool> selectModuleById = modId => modId is object && modId.Id == deviceId && modId.ModuleId == moduleId;
			Func<IDeviceIdentification, bool> selectByModById = devId => selectModuleById(devId as IModuleIdentification);

			// A null, empty or all-space moduleId selects by device ID alone.
			var selectPredicate = string.IsNullOrWhiteSpace(moduleId) ? selectByDevById : selectByModById;

			return om.GetAllDevicesAsStub(projectHandle, selectPredicate).Select(deviceStub => deviceStub);
		}

		/// <summary>
		/// Returns all devices corresponds to predicate.
		/// </summary>
		/// <param name="om">Object manager link.</param>
		/// <param name="predicate">predicate to select filtered devices.</param>
		/// <returns>Collection of filtered devices.</returns>
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(
			this IObjectManager om,
			int projectHandle,
			Func<IDeviceIdentification, bool> predicate = null)
		{
			// With no predicate every device is returned.
			Func<IDeviceIdentification, bool> selectPredicate = predicate ?? (devId => true);

			// A device with several matching device properties is yielded once per matching
			// property, so duplicates are possible.
			return
				om.GetAllObjectsAsStub<IDeviceObject>(projectHandle)
					.SelectMany(
						deviceStub => deviceStub.Properties.OfType<IDeviceProperty>(),
						(deviceStub, deviceProperty) => new { deviceStub, deviceProperty })
					.Where(a => selectPredicate(a.deviceProperty.DeviceIdentification))
					.Select(a => a.deviceStub);
		}

		/// <summary>
		/// Returns all devices in the current application.
		/// </summary>
		public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle)
		{
			return
				om.GetAllDevicesAsStub(projectHandle)
					.Select(deviceStub => new { deviceStub, deviceMeta = deviceStub.ToMetaObject() })
					.Select(a => new { a, deviceObject = (IDeviceObject)a.deviceMeta.Object })
					.Select(a => a.deviceObject);
		}

		/// <summary>
		/// Returns all devices that corresponds to device ID and device module ID properties.
		/// </summary>
		/// <returns>All devices filtered by deviceId and moduleId.</returns>
		/// <remarks>
		/// If <paramref name ="moduleId"/> is null, empty or all-space,
		/// then returned devices corresponds to deviceId only,
		/// otherwise returned devices array corresponds to
		/// both deviceId and moduleId.
		/// </remarks>
		public static IEnumerable<IDeviceObject> GetAllDevices(
			this IObjectManager om,
			int projectHandle,
			string deviceId,
			string moduleId = null)
		{
			return
				om.GetAllDevicesAsStub(projectHandle, deviceId, moduleId)
					.Select(deviceStub => new { deviceStub, deviceMeta = deviceStub.ToMetaObject() })
					.Select(a => new { a, deviceObject = (IDeviceObject)a.deviceMeta.Object })
					.Select(a => a.deviceObject);
		}

		/// <summary>
		/// Returns all devices that corresponds the <c>category</c>.
		/// </summary>
		/// <returns>All devices filtered by <c>category</c>.</returns>
		public static IEnumerable<IDeviceObject> GetAllDevices(
			this IObjectManager om,
			int projectHandle,
			int category)
		{
			// Every device object is loaded to read its categories, which costs more than the
			// stub-based filters above.
			foreach (var deviceObject in om.GetAllObjects<IDeviceObject>(projectHandle))
			{
				if (deviceObject.DeviceInfo.Categories.Contains(category))
				{
					yield return deviceObject;
				}
			}
		}

		/// <summary>
		/// Returns descendants of the <c>objectGuid</c>.
		/// </summary>
		/// <returns>Collection of descendants.</returns>
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, int projectHandle, Guid objectId, bool includeItSelf = false)
		{
			// The whole tree below the object is walked; the stub is read once here and recursion
			// continues from it.
			var objectStub = om.GetMetaObjectStub(projectHandle, objectId);
			return om.GetDescendants(objectStub, includeItSelf);
		}

		/// <summary>
		/// Returns descendants of the <c>objectGuid</c>.
		/// </summary>
		/// <returns>Collection of descendants.</returns>
		public static IEnumerable<IMetaObjectStub> GetDescendants(
			this IObjectManager om,
			IMetaObjectStub stub,
			bool includeItSelf = false)
		{
			if (includeItSelf)
			{
				yield return stub;
			}

			// Recursion passes true so each child is yielded before its own children, giving a
			// depth-first pre-order walk.
			var descendants = om.GetDescendants(stub.ProjectHandle, stub.SubObjectGuids, true);

			foreach (var descendant in descendants)
			{
				yield return descendant;
			}
		}

		/// <summary>
		/// Returns descendants of the <c>objectGuid</c>.
		/// </summary>
		/// <returns>Collection of descendants.</returns>
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsGuids, bool includeHeads = false)
		{
			// Stubs are read for every given GUID regardless of type, since IObject matches all
			// objects.
			var objsStubs = om.GetAllObjectsAsStub<IObject>(projectHandle, objectsGuids);
			return om.GetDescendants(objsStubs, includeHeads);
		}

		/// <summary>
		/// Returns descendants of the <c>objects</c>.
		/// </summary>
		/// <returns>Collection of descendants.</returns>
		public static IEnumerable<IMetaObjectStub> GetDescendants(
			this IObjectManager om,
			IEnumerable<IMetaObjectStub> objectsStubs,
			bool includeHeads = false)
		{
			// Each head's subtree is yielded in full before the next head's subtree; shared
			// subtrees would be yielded twice.
			return objectsStubs.SelectMany(
				objectStub => om.GetDescendants(objectStub, includeHeads),
				(objectStub, descendant) => descendant);
		}

		/// <summary>
		/// Gets the target device stub..
		/// </summary>
		/// <returns>The target device object.</returns>
		public static IMetaObjectStub GetTargetDeviceStub(this IObjectManager om, int projectHandle)
		{
			// Returns the first device node in project-structure order, or null when the project
			// has no device.
			var deviceNode = om.GetProjectStructure(projectHandle).GetNodes()
				.Where(node => typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
				.FirstOrDefault();

			if (deviceNode != null)
			{
				return om.GetMetaObjectStub(deviceNode.ProjectHandle, deviceNode.ObjectGuid);
			}

			return null;
		}

		/// <summary>
		/// Gets the project structure.
		/// </summary>
		/// <param name="om">The object manager.</param>
		/// <param name="projectHandle">The project handle.</param>
		/// <returns>A <see cref="IProjectStructure"/> instance.</returns>
		public static IProjectStructure GetProjectStructure(this IObjectManager om, int projectHandle)
		{
			// The as-cast yields null for managers without IObjectManager8, and the call then
			// throws NullReferenceException.
			return (om as IObjectManager8).GetProjectStructure(projectHandle);
		}

		/// <summary>
		/// Checks whether the <paramref name="metaObject"/> exists in project.
		/// </summary>
		/// <returns><c>Return true</c> if object exists.</returns>
		public static bool ExistsObject(this IObjectManager om, IMetaObject metaObject)
		{
			return om.ExistsObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		/// <summary>
		/// Checks whether the <paramref name="metaObjectStub"/> exists in project.
		/// </summary>
		/// <returns><c>Return true</c> if object exists.</returns>
		public static bool ExistsObject(this IObjectManager om, IMetaObjectStub metaObjectStub)
		{
			return om.ExistsObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
		}

		/// <summary>
		/// Returns first object reference of type <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T"><see cref="IObject"/>.</typeparam>
		/// <returns>Instance of type <typeparamref name="T"/> or null if no instance found.</returns>
		public static T GetFirstObject<T>(this IObjectManager objectManager, int projectHandle, string name)
			where T : class
		{
			// Objects with the given name are opened one by one until one is a T; objects of other
			// types are skipped.
			foreach (var guid in objectManager.GetAllObjects(projectHandle, name))
			{
				var objToOpen = objectManager.GetObjectToRead(projectHandle, guid).Object as T;
				if (objToOpen != null)
				{
					return objToOpen;
				}
			}

			return default(T);
		}
	}
}
