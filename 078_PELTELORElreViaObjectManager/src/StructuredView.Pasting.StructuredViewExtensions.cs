/*
 * Extension wrappers that bind a structured view's ProjectHandle to the object manager calls used
 * by the paste code, so callers pass only guids.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal static class StructuredViewExtensions
	{
		public static bool ExistsObject(this StructuredView structuredView, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.ExistsObject(structuredView.ProjectHandle, objectGuid);
		}

		public static IMetaObject GetObjectToModify(this StructuredView structuredView, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.GetObjectToModify(structuredView.ProjectHandle, objectGuid);
		}
		
		public static void RemoveObject(this StructuredView structuredView, Guid objectGuid)
		{
			APEnvironment.ObjectMgr.RemoveObject(structuredView.ProjectHandle, objectGuid);
		}
		
		/// <summary>
		/// The object manager is cast to ISVInterceptionProvider, and the cast throws
		/// InvalidCastException if it doesn't implement that interface.
		/// </summary>
		public static void RaiseNodesPasting(this StructuredView structuredView, SVNodesPastingEventArgs e)
		{
			((ISVInterceptionProvider)APEnvironment.ObjectMgr).RaiseNodesPasting(structuredView, e);
		}
		
		public static IUndoManager GetUndoManager(this StructuredView structuredView)
		{
			return APEnvironment.ObjectMgr.GetUndoManager(structuredView.ProjectHandle);
		}
	}
}
