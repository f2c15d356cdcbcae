using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// The rules that the variable list objects share.
	/// </summary>
	internal static class Common
	{
		/// <summary>
		/// Tells whether the text is a valid object name (an identifier). Usable before the object
		/// exists.
		/// </summary>
		internal static bool CheckIdentifier(string stText)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			IToken token;
			return scanner.Match(TokenType.Identifier, true, out token) > 0;
		}

		/// <summary>
		/// A variable list takes only children that add implicit declarations to it (e.g. pragmas).
		/// </summary>
		internal static bool AcceptsChildObject(Type childObjectType)
		{
			return childObjectType != null && typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(childObjectType);
		}

		/// <summary>0 when the list sits below an application and holds only children it accepts; -1 else.</summary>
		internal static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (!(parentObject is IApplicationObject))
				return -1;
			if (childObjects != null)
				foreach (IObject child in childObjects)
					if (child != null && !AcceptsChildObject(child.GetType()))
						return -1;
			return 0;
		}

		/// <summary>
		/// The target settings of the device above the object (the object itself included); null
		/// without a device.
		/// </summary>
		internal static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
		{
			for (Guid guid = objectGuid; guid != Guid.Empty; )
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (mos == null)
					return null;
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as IDeviceObject;
					return device == null ? null : APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
				}
				guid = mos.ParentObjectGuid;
			}
			return null;
		}
	}
}
