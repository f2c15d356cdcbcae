using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Where a text list may stand in a project: below an application or a C source component, at
	/// the top, or in an alarm configuration (the texts of its alarm groups). It holds no objects.
	/// </summary>
	internal static class Relationships
	{
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		public static bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject) || parentObject is PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmConfigurationObject;
		}

		/// <summary>
		/// 0 when the parent is accepted and there are no children, else -1.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects, Type objectType)
		{
			if (childObjects != null && childObjects.Length > 0)
				return -1;
			return AcceptsParentObject(parentObject) ? 0 : -1;
		}
	}
}
