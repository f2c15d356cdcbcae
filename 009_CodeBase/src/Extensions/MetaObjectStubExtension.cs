namespace CodeBase.Extensions
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// Extension of <see cref="IMetaObjectStub"/>.
	/// </summary>
	public static class MetaObjectStubExtension
	{
		/// <summary>
		/// Returns the first property of type T on the stub, or the default of T when the stub has
		/// none.
		/// </summary>
		[SuppressMessage(
			"StyleCop.CSharp.DocumentationRules",
			"SA1614:ElementParameterDocumentationMustHaveText",
			Justification = "TODO: Fix and remove this when possible.")]
		public static T GetProperty<T>(this IMetaObjectStub mos)
			where T : IObjectProperty
		{
			return mos.Properties.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Returns an <see cref="IMetaObject"/> of a stub.
		/// </summary>
		/// <returns><see cref="IMetaObject"/>.</returns>
		public static IMetaObject ToMetaObject(this IMetaObjectStub mos, bool isToModify = false)
		{
			// A modifiable object is checked out for writing, so callers must pass true only when
			// they intend to change it.
			if (isToModify)
			{
				return SystemInstances.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
			}

			return SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>
		/// Returns an <see cref="IObject"/> of a stub.
		/// </summary>
		/// <typeparam name="T"><see cref="IObject"/> type.</typeparam>
		/// <returns><see cref="IObject"/> instance.</returns>
		public static T ToObject<T>(this IMetaObjectStub mos, bool isToModify = false)
			where T : IObject
		{
			// The cast throws InvalidCastException when the stored object is not a T, so callers
			// must know the stub's type beforehand.
			return (T)mos.ToMetaObject(isToModify).Object;
		}

		/// <summary>
		/// Filters from stubs serie the ones of type <typeparamref name="T"/>.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<T> OfType<T>(this System.Collections.Generic.IEnumerable<IMetaObjectStub> source)
			where T : IObject
		{
			foreach (var metaStub in source)
			{
				// The type is tested on the stub before loading, so only matching objects are
				// fetched from the object manager; each match is opened read-only.
				if (typeof(T).IsAssignableFrom(metaStub.ObjectType))
				{
					yield return metaStub.ToObject<T>();
				}
			}
		}

		/// <summary>
		/// Checks whether stub defines a device based on <see cref="IObjectProperty"/>.
		/// </summary>
		/// <returns><c>Return true</c> if stub defines a device, otherwise - false.</returns>
		public static bool IsDevice(this IMetaObjectStub mos, string deviceId)
		{
			// Matching on the ID ignores case, unlike the ID filter in ObjectManagerExtension,
			// which compares with ==.
			return mos.IsDevice(deviceIdentification => string.Equals(deviceIdentification.Id, deviceId, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Checks whether stub defines a device based on <see cref="IObjectProperty"/>.
		/// </summary>
		/// <returns><c>Return true</c> if stub defines a device, otherwise - false.</returns>
		public static bool IsDevice(this IMetaObjectStub mos, int type)
		{
			return mos.IsDevice(deviceIdentification => deviceIdentification.Type == type);
		}

		/// <summary>
		/// Checks whether stub defines a device based on <see cref="IObjectProperty"/>.
		/// </summary>
		/// <returns><c>Return true</c> if stub defines a device, otherwise - false.</returns>
		public static bool IsDevice(this IMetaObjectStub mos, Predicate<IDeviceIdentification> predicate)
		{
			// A stub with several device properties counts as a device as soon as any one of them
			// matches.
			return mos.Properties.OfType<IDeviceProperty>().Where(property => predicate(property.DeviceIdentification)).Any();
		}
	}
}
