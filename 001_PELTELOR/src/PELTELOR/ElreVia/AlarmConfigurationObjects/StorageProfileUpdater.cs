using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Handles one project; create it with that project's handle.
	/// </summary>
	internal sealed class StorageProfileUpdater
	{
		private readonly int _iProjectHandle;

		/// <summary> Affected types must follow the order of (Major) Compiler Version, (Major) Plugin Version.<para/>
		/// In order not to have multiple dialogs asking to update the same project iProjectHandle,
		/// ensure no two versions of the same Major share a Major compiler version and a Major plugin version.</summary>
		private readonly UpgradeVersion[] _upgradeCheckVersions = {
			new UpgradeVersion(new Version(3, 5, 6, 20), // <- Compiler Version
			                   new Version(3, 5, 6, 0), // <- Plugin Version
			                   typeof(AlarmClassObject), typeof(AlarmGroupObject), typeof(AlarmConfigurationObject)),
			new UpgradeVersion(new Version(3, 5, 8, 0),
			                   new Version(3, 5, 8, 0), typeof(AlarmGroupObject)),
			// Do not add a new entry for a new version here, unless affected objects have been changed with the new version.
		};

		internal StorageProfileUpdater(int iProjectHandle)
		{
			_iProjectHandle = iProjectHandle;
		}

		internal void TryUpgradeIfNecessary(CompilerVersionChangingEventArgs args)
		{
			string reason = null;
			Profile profile = null;
			if (((IObjectManager7) APEnvironment.ObjectMgr).GetProfile(_iProjectHandle, out profile, out reason))
			{
				var alarmCfgObjectPlugin = new Guid("{3C90B672-65CE-4998-B4D1-9F5CA3ACF41E}");
				var versionConstraint = profile.GetVersionConstraint(alarmCfgObjectPlugin);
				if (versionConstraint is NewestVersionConstraint)
					return; // The newest version is always included in Core profiles.

				// Any constraint that is neither newest nor exact is left alone.
				var exactConstraint = versionConstraint as ExactVersionConstraint;
				if (exactConstraint != null)
				{
					bool alreadyPrompted = false;
					foreach (var pair in _upgradeCheckVersions)
					{
						// An entry applies only when this change crosses its compiler version
						// upwards while the exact plugin constraint is still below the storage
						// version it needs.
						if (args.NewCompilerVersion >= pair.CompilerVersion
						    && args.PreviousCompilerVersion < pair.CompilerVersion // If the user switches back and forth, ignore.
						    && exactConstraint.Version < pair.RequiredPluginStorageVersion)
						{
							var affectedObjs = GetUpgradeAffectedObjects(pair.AffectedTypes);
							// With no objects of the affected types in the project, nothing is
							// prompted or saved.
							if (0 < affectedObjs.Count)
							{
								// Only one dialog is shown per version change; if the user
								// accepted it for an earlier entry, later matching entries re-save
								// their objects without asking again.
								if (!alreadyPrompted)
								{
									alreadyPrompted = true;
									// The first affected object is passed along to identify the
									// plugin whose profile entry is upgraded.
									if (!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(
										_iProjectHandle, affectedObjs[0].ObjectGuid))
									{
										// If upgrade profile isn't applied, then the plugin has to be downgraded.
										args.Cancel(new Exception(Strings.CancelledUpdateCompilerVersionDueToStorageProfile));
										return;
									}
								}
								TouchObjects(affectedObjs);
							}
						}
					}
				}
			}
		}

		private void TouchObjects(List<IMetaObjectStub> affectedObjs)
		{
			Debug.Assert(affectedObjs != null, "affectedObjs != null");
			foreach (IMetaObjectStub affectedObj in affectedObjs)
			{
				IMetaObject obj = null;
				try
				{
					obj = APEnvironment.ObjectMgr.GetObjectToModify(affectedObj.ProjectHandle,
					                                                affectedObj.ObjectGuid);
				}
				catch
				{
					// An object that cannot be opened for modification is skipped so the remaining
					// objects are still re-saved.
					continue;
				}
				finally
				{
					// Writing the object back unchanged makes it be stored again under the
					// upgraded storage profile.
					if (obj != null)
						APEnvironment.ObjectMgr.SetObject(obj, true, null);
				}
			}
		}

		private List<IMetaObjectStub> GetUpgradeAffectedObjects(Type[] types)
		{
			var affectedObjs = new List<IMetaObjectStub>();
			// An object whose type matches several listed types would be collected once per match.
			foreach (var type in types)
				affectedObjs.AddRange(FindObjectsByType(_iProjectHandle, type));
			return affectedObjs;
		}

		internal IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t)
		{
			foreach (var objId in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				var metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objId);
				// IsAssignableFrom also matches subclasses of the given type.
				if (t.IsAssignableFrom(metaObjStub.ObjectType))
					yield return metaObjStub;
			}
		}

		private class UpgradeVersion
		{
			internal readonly Version CompilerVersion;
			internal readonly Version RequiredPluginStorageVersion;
			internal readonly Type[] AffectedTypes;

			internal UpgradeVersion(Version compilerVersion, Version requiredPluginStorageVersion,
			                        params Type[] affectedTypes)
			{
				CompilerVersion = compilerVersion;
				RequiredPluginStorageVersion = requiredPluginStorageVersion;
				AffectedTypes = affectedTypes;
			}
		}
	}
}
