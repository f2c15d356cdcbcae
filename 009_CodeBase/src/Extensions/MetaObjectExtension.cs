using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Messages;
using PELTELOR.ElreVia.UserManagement;

namespace CodeBase.Extensions
{
	/// <summary>Extension methods to <see cref="IMetaObject"/> object</summary>
	public static class MetaObjectExtension
	{
		/// <summary>Get the copy to modify</summary>
		/// <param name="mo">Self</param>
		/// <returns>The modify copy or null, if user doesn't have privilege to modify</returns>
		public static IMetaObject GetModifyCopy(this IMetaObject mo)
		{
			try
			{
				// Denied permission is reported to the message store as an error and gives null,
				// so callers must check for null before changing the object.
				return SystemInstances.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
			}
			catch (PermissionNotGrantedException ex)
			{
				CompilationMessageStore.AddMessage(new Message(mo.ProjectHandle, mo.ObjectGuid,
					string.Format(CultureInfo.InvariantCulture, Strings.MetaObjectExtension_PermissionNotGrantedException + ": " + ex.Message, mo.Name), Severity.Error, true));

				return null;
			}
		}

		/// <summary>Save in object manager</summary>
		/// <param name="mo">Self</param>
		/// <param name="commit">If the save should commit</param>
		/// <param name="editor">The source editor</param>
		public static void Save(this IMetaObject mo, bool commit, object editor = null)
		{
			SystemInstances.ObjectMgr.SetObject(mo, commit, editor);
		}

		/// <summary>Transform the <see cref="IMetaObject"/> to <see cref="IMetaObjectStub"/></summary>
		/// <param name="mo">Self</param>
		/// <returns><see cref="IMetaObjectStub"/></returns>
		public static IMetaObjectStub ToMetaObjectStub(this IMetaObject mo)
		{
			return SystemInstances.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
		}

		/// <summary>Cast the mo object to a <typeparamref name="T"/> object</summary>
		/// <typeparam name="T">The object type</typeparam>
		/// <param name="mo">The object that will be extended</param>
		/// <returns>The object casted</returns>
		public static T Cast<T>(this IMetaObject mo)
		{
			// Throws InvalidCastException when the object is not a T; use OfType for a null result
			// instead.
			return (T)mo.Object;
		}

		/// <summary>Cast the mo object to a <typeparamref name="T"/> object or null</summary>
		/// <typeparam name="T">The object type</typeparam>
		/// <param name="mo">The object that will be extended</param>
		/// <returns>The object casted or null if isn't a object of type <typeparamref name="T"/></returns>
		public static T OfType<T>(this IMetaObject mo) where T : class
		{
			return mo.Object as T;
		}
	}
}
