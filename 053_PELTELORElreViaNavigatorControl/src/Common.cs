using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Rules of the default project model: which objects the navigator leaves out of the tree and
	/// which it lists beside their parent.
	/// </summary>
	internal static class Common
	{
		/// <summary>
		/// True for an application or PLC logic object below a device that uses the device
		/// application structure: the object itself is not shown, its children are shown in its place.
		/// </summary>
		public static bool IsTransparentObject(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = GetStub(projectHandle, objectGuid);
			if (mos == null)
				return false;
			if (!typeof(IDeviceApplication).IsAssignableFrom(mos.ObjectType) && !typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
				return false;
			return UseDeviceAppStructure(projectHandle, mos.ParentObjectGuid);
		}

		/// <summary>
		/// True for an application whose parent is an application below a device that uses the
		/// device application structure: it is listed beside its parent application, not inside it.
		/// </summary>
		public static bool ShowParallelToParent(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = GetStub(projectHandle, objectGuid);
			if (mos == null || !typeof(IDeviceApplication).IsAssignableFrom(mos.ObjectType))
				return false;
			IMetaObjectStub parent = GetStub(projectHandle, mos.ParentObjectGuid);
			if (parent == null || !typeof(IDeviceApplication).IsAssignableFrom(parent.ObjectType))
				return false;
			return UseDeviceAppStructure(projectHandle, parent.ParentObjectGuid);
		}

		/// <summary>
		/// Walks up to the first device and returns whether it uses the device application structure.
		/// </summary>
		private static bool UseDeviceAppStructure(int projectHandle, Guid objectGuid)
		{
			for (IMetaObjectStub mos = GetStub(projectHandle, objectGuid); mos != null; mos = GetStub(projectHandle, mos.ParentObjectGuid))
			{
				if (typeof(IDeviceObject15).IsAssignableFrom(mos.ObjectType))
				{
					IDeviceObject15 device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, mos.ObjectGuid).Object as IDeviceObject15;
					return device != null && device.UseDeviceApplicationStructure;
				}
			}
			return false;
		}

		private static IMetaObjectStub GetStub(int projectHandle, Guid objectGuid)
		{
			if (objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				return null;
			return APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
		}
	}
}
