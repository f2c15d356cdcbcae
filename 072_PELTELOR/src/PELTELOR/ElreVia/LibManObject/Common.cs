using System;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Helpers of the library manager object and its items: item ids, where a library manager may
	/// stand, namespaces and the resolution of placeholders. The parsing of display names is the
	/// editor's (LibManEditor.Common), which this part is compiled with.
	/// </summary>
	internal abstract class Common
	{
		public static readonly Guid GUID_PROJECTINFOOBJECT = LibManEditor.Common.GUID_PROJECTINFOOBJECT;

		/// <summary>
		/// Item ids count up from the time of the first call, so ids of this run follow those
		/// stored by earlier runs.
		/// </summary>
		private static long s_nLastItemId = DateTime.UtcNow.Ticks;

		public static long CreateItemId()
		{
			return Interlocked.Increment(ref s_nLastItemId);
		}

		public static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
		{
			return LibManEditor.Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany);
		}

		public static IMetaObjectStub GetParentDeviceObject(int nProjectHandle, Guid objectGuid)
		{
			return LibManEditor.Common.GetParentDeviceObject(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// A library manager stands at the top level of a project (the libraries of the POU pool),
		/// below an application or below a PLC logic object.
		/// </summary>
		public static bool AcceptsParentObject(int nProjectHandle, IObject parentObject)
		{
			return parentObject == null || parentObject is IApplicationObject || parentObject is IPlcLogicObject;
		}

		/// <summary>A library manager holds no objects below it.</summary>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>0 when the parent is accepted and there are no children, else 1.</summary>
		public static int CheckRelationships(int nProjectHandle, IObject parentObject, IObject[] childObjects)
		{
			if (!AcceptsParentObject(nProjectHandle, parentObject))
				return 1;
			return childObjects == null || childObjects.Length == 0 ? 0 : 1;
		}

		/// <summary>Switched on by the OEM customization (section "LibManObject").</summary>
		public static bool UnconditionalFixOfCDS39236()
		{
			return GetCustomizedSwitch("UnconditionalFixOfCDS39236");
		}

		/// <summary>
		/// Managed library items are handed to the compiler as placeholders resolved to themselves
		/// when the OEM customization (section "LibManObject") says so.
		/// </summary>
		public static bool TreatManagedLibManItemsAsPlaceholders
		{
			get { return GetCustomizedSwitch("TreatManagedLibManItemsAsPlaceholders"); }
		}

		private static bool GetCustomizedSwitch(string stName)
		{
			IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
			return customization != null && customization.HasValue("LibManObject", stName) && customization.GetBoolValue("LibManObject", stName);
		}

		/// <summary>The library's default namespace, else its title made a valid identifier.</summary>
		public static string GetDefaultNamespace(IManagedLibrary library)
		{
			string stNamespace = library is ManagedLibrary ? ((ManagedLibrary)library).DefaultNamespace : null;
			if (string.IsNullOrEmpty(stNamespace))
				stNamespace = MakeValidIdentifier(library.Title);
			return stNamespace;
		}

		/// <summary>
		/// Letters, digits and single underscores: any other character becomes an underscore, runs
		/// of underscores become one, leading and trailing ones go, and a leading digit gets one.
		/// "Util, 1.0 (Acme)" gives "Util_1_0_Acme".
		/// </summary>
		public static string MakeValidIdentifier(string stName)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in stName ?? string.Empty)
			{
				char ch = (c < 128 && char.IsLetterOrDigit(c)) ? c : '_';
				if (ch != '_' || (sb.Length > 0 && sb[sb.Length - 1] != '_'))
					sb.Append(ch);
			}
			string stResult = sb.ToString().TrimEnd('_');
			if (stResult.Length > 0 && char.IsDigit(stResult[0]))
				stResult = "_" + stResult;
			return stResult;
		}

		/// <summary>
		/// Resolves a placeholder of the library manager object with the resolver of the type guid:
		/// with the target settings of the device above the object and the application (or
		/// Guid.Empty at the top level) that holds it. Without a resolver the default resolution
		/// stands.
		/// </summary>
		public static string ResolvePlaceholderLibrary(ILibraryResolutionContext ctx, int nProjectHandle, Guid libManObjectGuid, string stPlaceholderName, string stDefaultResolution, bool bConsiderRedirection, Guid resolverGuid, out string stResolutionInfo, out bool bHasBeenRedirected, out string stResolutionWithPreservedAsterisk)
		{
			stResolutionInfo = null;
			bHasBeenRedirected = false;
			ITargetSettings targetSettings;
			Guid appObjectGuid;
			GetResolutionScope(nProjectHandle, libManObjectGuid, out targetSettings, out appObjectGuid);

			string stNamespace;
			string stResolved;
			object resolver = APEnvironment.TryCreate(resolverGuid);
			if (resolver is PlaceholderResolution)
			{
				stResolved = ((PlaceholderResolution)resolver).ResolvePlaceholder(targetSettings, appObjectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection, out stNamespace, out stResolutionInfo, out bHasBeenRedirected, out stResolutionWithPreservedAsterisk);
				return stResolved;
			}
			if (resolver is ILibraryPlaceholderResolution3)
				stResolved = ((ILibraryPlaceholderResolution3)resolver).ResolvePlaceholder(targetSettings, appObjectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection, out stNamespace, out stResolutionInfo, out bHasBeenRedirected);
			else if (resolver is ILibraryPlaceholderResolution)
				stResolved = ((ILibraryPlaceholderResolution)resolver).ResolvePlaceholder(targetSettings, stPlaceholderName, stDefaultResolution, out stNamespace);
			else if (resolver is MappingResolution)
				stResolved = ((MappingResolution)resolver).ResolvePlaceholder(appObjectGuid, stPlaceholderName, stDefaultResolution, out stNamespace, out stResolutionInfo);
			else if (resolver is ILibraryPlaceholderResolutionEx)
				stResolved = ((ILibraryPlaceholderResolutionEx)resolver).ResolvePlaceholder(appObjectGuid, stPlaceholderName, stDefaultResolution, out stNamespace);
			else
				stResolved = stDefaultResolution;
			stResolutionWithPreservedAsterisk = stResolved;
			return stResolved;
		}

		/// <summary>Whether the device above the object resolves the placeholder itself.</summary>
		public static bool IsDevicePlaceholder(ILibraryResolutionContext ctx, int nProjectHandle, Guid libManObjectGuid, string stPlaceholderName, Guid resolverGuid)
		{
			PlaceholderResolution resolver = APEnvironment.TryCreate(resolverGuid) as PlaceholderResolution;
			if (resolver == null)
				return false;
			ITargetSettings targetSettings;
			Guid appObjectGuid;
			GetResolutionScope(nProjectHandle, libManObjectGuid, out targetSettings, out appObjectGuid);
			return resolver.IsDevicePlaceholder(targetSettings, appObjectGuid, stPlaceholderName);
		}

		/// <summary>
		/// The target settings of the device above the library manager object (null without one)
		/// and the object that holds it (Guid.Empty at the top level).
		/// </summary>
		private static void GetResolutionScope(int nProjectHandle, Guid libManObjectGuid, out ITargetSettings targetSettings, out Guid appObjectGuid)
		{
			targetSettings = null;
			appObjectGuid = Guid.Empty;
			if (nProjectHandle < 0 || libManObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, libManObjectGuid))
				return;
			appObjectGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, libManObjectGuid).ParentObjectGuid;
			IDeviceIdentification deviceId = LibManEditor.Common.GetDeviceIdentification(GetParentDeviceObject(nProjectHandle, libManObjectGuid));
			if (deviceId != null)
				targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
		}
	}
}
