/*
 * Decides whether the object tree should hide an object. Objects passed as IObject are never
 * hidden. Meta object stubs of action or transition objects are hidden when their duplication-mode
 * property is Deep and the option to show embedded objects is off. The handle/guid overload looks
 * up the stub and uses the stub overload.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCEditor
{
	[TypeGuid("{084BAECE-21FE-49A8-B3EF-0F8690B15764}")]
	public class DeepDuplicationModeHiddenObjectAdorner : IHiddenObjectAdorner
	{
		#region IHiddenObjectAdorner Members

		public bool ShouldBeHidden(IObject obj)
		{
			return false;
		}

		public bool ShouldBeHidden(IMetaObjectStub mos)
		{
			// Actions and transitions read different property guids into different property
			// interfaces; if the property is missing or of another type, the as-cast gives null
			// and the object stays visible.
			if (typeof(ActionObject.IActionObject).IsAssignableFrom(mos.ObjectType))
			{
                ActionObject.IActionObjectDuplicationModeProperty prop = mos.GetProperty(Common.GUID_ACTION_DUPLICATION_MODE_PROPERTY) as ActionObject.IActionObjectDuplicationModeProperty;
				if (prop != null && prop.Deep)
				{
					if (!OptionsHelper.ShowEmbeddedObjects)
					{
						return true;
					}
				}
			}
			else if (typeof(TransitionObject.ITransitionObject).IsAssignableFrom(mos.ObjectType))
			{
                TransitionObject.ITransitionObjectDuplicationModeProperty prop = mos.GetProperty(Common.GUID_TRANSITION_DUPLICATION_MODE_PROPERTY) as TransitionObject.ITransitionObjectDuplicationModeProperty;
				if (prop != null && prop.Deep)
				{
					if (!OptionsHelper.ShowEmbeddedObjects)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Looks up the stub in the object manager, then applies the same rule as the stub
		/// overload.
		/// </summary>
		public bool ShouldBeHidden(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			return ShouldBeHidden(mos);
		}

		#endregion
    }
}
