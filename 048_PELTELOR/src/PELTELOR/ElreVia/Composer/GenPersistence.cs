/*
 * Checks and generates the persistence configuration for every persistence manager among the
 * top-level instances. Check and Do both first collect one record per manager: its home
 * application path, its excluded groups, the persistence channels among its submodules, and the
 * top-level instances homed in that application or placed in the pool. Check then validates groups
 * and archive names across each manager's channels. Do skips validation; for each application it
 * removes old persistence config objects, adds one holding a text serialization of the record, and
 * returns cleanup actions that undo the additions.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// All helpers are static and keep no state between calls, so Check and Do can run in either
	/// order and more than once.
	/// </summary>
	internal class GenPersistence : IGenerator
	{
		public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
		{
			try
			{
				return CheckInternal(args, toplevel, storedData);
			}
			catch (GeneratorException ex)
			{
				args.Logger.Log(ELogSeverity._Error, ex.Position, ex.Message);
				return false;
			}
			catch (Exception ex)
			{
				// Any exception other than GeneratorException has no model position, so it is
				// reported against the project with an empty object guid and index -1.
				args.Logger.Log(ELogSeverity._Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1, 0), ex.Message);
				return false;
			}
		}

		private static bool CheckInternal(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
		{
			args.ProgressCB.NextTask(Strings.Gen_Pers_Check_Task, -1, "");
			bool ret = true;

			IList<PersistenceConfigInternal> config;
			ret = CollectPersistenceConfig(args, toplevel, out config);
			// The check still runs after collection errors, on the managers that were collected,
			// so one pass reports as many problems as possible.
			ret &= CheckPersistenceConfig(args, config);

			return ret;
		}

		/// <summary>
		/// Per-manager record built by CollectPersistenceConfig; tlInstances lists the top-level
		/// instances homed in stAppPath plus every pooled one.
		/// </summary>
		private class PersistenceConfigInternal
		{
			public PersistenceConfigInternal(IModuleInstance mi, string stAppPath_, IList<string> excludedGroups_, IList<ChannelConfigInternal> channels_, IList<IModuleInstance> tlInstances_)
			{
				miPersistenceManager = mi; stAppPath = stAppPath_; excludedGroups = excludedGroups_; channels = channels_; tlInstances = tlInstances_;
			}
			public IModuleInstance miPersistenceManager;
			public string stAppPath;
			public IList<string> excludedGroups;
			public IList<ChannelConfigInternal> channels;
			public IList<IModuleInstance> tlInstances;
		}

		/// <summary>
		/// Per-channel record; the flag is read from the channel's
		/// xSeparateArchivePerToplevelInstance parameter.
		/// </summary>
		private class ChannelConfigInternal
		{
			public ChannelConfigInternal(IModuleInstance miChannel_, IList<string> groups_, bool bSeparateArchivePerToplevelInstance_)
			{
				miChannel = miChannel_; groups = groups_; bSeparateArchivePerToplevelInstance = bSeparateArchivePerToplevelInstance_;
			}
			public IModuleInstance miChannel;
			public IList<string> groups;
			public bool bSeparateArchivePerToplevelInstance;
		}

		private static bool CollectPersistenceConfig(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, out IList<PersistenceConfigInternal> config)
		{
			bool ret = true;
			config = new List<PersistenceConfigInternal>();

			// Keyed case-insensitively by home location, so a second manager in the same
			// application is rejected even if the path differs only in case.
			Dictionary<string, IModuleInstance> mapAppsToManagers = new Dictionary<string, IModuleInstance>(StringComparer.InvariantCultureIgnoreCase);

			foreach (var miTL in toplevel)
			{
				var md = args.Repository.Find(miTL.ModulePath);
				string stHomeLocation = GenH.GetHomeLocationTL(md, miTL);
				if (LMH.IsPersistenceManager(miTL))
				{
					// A pooled manager is reported and left out of config, so Do generates nothing
					// for it.
					if (GenH.IsInPoolTL(md, miTL))
					{
						var stMsg = string.Format(Strings.Gen_Pers_ManagerInPool_1, miTL.InstanceName);
						Logging.ErrorTree(args.Logger, miTL, stMsg);
						ret = false;
						continue;
					}

					if (mapAppsToManagers.ContainsKey(stHomeLocation))
					{
						var stMsg = string.Format(Strings.Gen_Pers_OnlyOne_2, stHomeLocation, miTL.InstanceName);
						Logging.ErrorTree(args.Logger, miTL, stMsg);
						ret = false;
						continue;
					}

					List<ChannelConfigInternal> channels;
					ret &= ReadChannelConfig(args, miTL, out channels);

					// The manager itself matches this filter, and pooled instances are included
					// for every manager.
					var tlInstancesUsed = ListH.Create(
						Fun.Filter(HasHomeOrPoolTL(args.Repository, stHomeLocation), toplevel)
					);
					var cfg = new PersistenceConfigInternal(
						miTL,
						stHomeLocation,
						LMH.GetExcludedGroups(miTL),
						channels,
						tlInstancesUsed
					);
					config.Add(cfg);
					mapAppsToManagers.Add(stHomeLocation, miTL);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns a predicate for Fun.Filter that accepts an instance if it is pooled or its home
		/// location equals stHomeLocation ignoring case.
		/// </summary>
		private static Fun1<IModuleInstance, bool> HasHomeOrPoolTL(IModuleRepository mrep, string stHomeLocation)
		{
			return delegate(IModuleInstance mi)
				   {
					   var md = mrep.Find(mi.ModulePath);
					   return GenH.IsInPoolTL(md, mi) || GenH.StrEqCI(stHomeLocation, GenH.GetHomeLocationTL(md, mi));
				   };
		}

		/// <summary>
		/// Each submodule of the manager that LMH classifies as a persistence channel becomes one
		/// record, in submodule order.
		/// </summary>
		private static bool ReadChannelConfig(IGeneratorArgs args, IModuleInstance tl, out List<ChannelConfigInternal> chs)
		{
			bool ret = true;
			var chInstances = new List<IModuleInstance>(
				Fun.Filter(
					delegate(IModuleInstance mi_) { return LMH.IsPersistenceChannel(args.CompileInfo, args.Repository, mi_); },
					GenH.Submodules(tl)
				)
			);
			chs = new List<ChannelConfigInternal>();
			foreach (var miCh in chInstances)
			{
				var groups = LMH.GetGroups(miCh);
				var cfg = new ChannelConfigInternal(
					miCh,
					groups,
					SeparateArchivePerToplevelInstance(args.CompileInfo, args.Repository, miCh)
				);
				chs.Add(cfg);
			}
			return ret;
		}

		static bool CheckPersistenceConfig(IGeneratorArgs args, IList<PersistenceConfigInternal> pcs)
		{
			bool ret = true;

			foreach (var pc in pcs)
			{
				args.ProgressCB.TaskProgress(pc.miPersistenceManager.InstanceName);
				var miMgr = pc.miPersistenceManager;

				// Used as a case-insensitive set; each repeated exclusion after the first raises
				// one error.
				Dictionary<string, bool> groupsExcludedSet = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
				foreach (var stExcluded in pc.excludedGroups)
				{
					if (groupsExcludedSet.ContainsKey(stExcluded))
					{
						var stMsg = string.Format(Strings.Gen_Pers_DuplExclGrp_2, stExcluded, miMgr.InstanceName);
						ErrorPersistence(args.Logger, miMgr, stMsg);
						ret = false;
						continue;
					}
					groupsExcludedSet.Add(stExcluded, true);
				}

				// Both maps are recreated per manager, so group and archive name clashes are only
				// detected among channels of the same manager.
				Dictionary<string, IModuleInstance> mapArchiveNameToCh = new Dictionary<string, IModuleInstance>(StringComparer.InvariantCultureIgnoreCase); // archive name => channel
				Dictionary<string, IModuleInstance> mapGroupToCh = new Dictionary<string, IModuleInstance>(StringComparer.InvariantCultureIgnoreCase);
				foreach (var cc in pc.channels)
				{
					IList<string> groups = cc.groups;
					// A channel without groups is reported but still goes through the archive name
					// check below.
					if (groups.Count == 0)
					{
						var stMsg = string.Format(Strings.Gen_Pers_NoChannelGroups_2, miMgr.InstanceName, cc.miChannel.InstanceName);
						ErrorPersistence(args.Logger, cc.miChannel, stMsg);
						ret = false;
					}
					foreach (var stGr in groups)
					{
						// Matching ignores case: with "Recipes" excluded, a channel listing
						// "recipes" is an error.
						if (groupsExcludedSet.ContainsKey(stGr))
						{
							var stMsg = string.Format(Strings.Gen_Pers_ChannelUsesExclGroup_3, miMgr.InstanceName, cc.miChannel.InstanceName, stGr);
							ErrorPersistence(args.Logger, cc.miChannel, stMsg);
							ret = false;
							continue;
						}
						else if (mapGroupToCh.ContainsKey(stGr))
						{
							// The first channel to claim a group keeps it; each later channel
							// claiming it is reported.
							var stMsg = string.Format(Strings.Gen_Pers_GroupUsedByTwoChannels_4, miMgr.InstanceName, mapGroupToCh[stGr].InstanceName, cc.miChannel.InstanceName, stGr);
							ErrorPersistence(args.Logger, cc.miChannel, stMsg);
							ret = false;
							continue;
						}
						mapGroupToCh.Add(stGr, cc.miChannel);
					}
					ret &= CheckArchiveName(args, pc.tlInstances, cc, mapArchiveNameToCh);
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets the channel's archive names and adds them to the shared map; a name already present
		/// is an error on this channel, with an info message on the channel that took it first.
		/// </summary>
		private static bool CheckArchiveName(IGeneratorArgs args, IList<IModuleInstance> tlInstances, ChannelConfigInternal cc, IDictionary<string, IModuleInstance> archiveNamesToChannels)
		{
			bool ret = true;
			IEnumerable<string> archNames = new List<string>();
			IModuleInstance miDs = GetDataStorage(args, cc.miChannel);
			if (miDs == null)
			{
				var stMsg = Strings.Gen_Pers_MissingStorage;
				ErrorPersistence(args.Logger, cc.miChannel, stMsg);
				ret = false;
			}
			else
			{
				archNames = GetArchiveNames(args.CompileInfo, args.Repository, tlInstances, cc.miChannel, miDs);
				if (archNames == null)
					archNames = new List<string>();
			}
			// When the data storage is missing, archNames stays empty and no names are registered
			// for this channel.
			foreach (var stArchiveName in archNames)
			{
				if (archiveNamesToChannels.ContainsKey(stArchiveName))
				{
					// two channels plan to save into the same archive, this leads to data inconsistency
					var stMsg = string.Format(Strings.Gen_Pers_SameArchiveName_1, stArchiveName);
					ErrorPersistence(args.Logger, cc.miChannel, stMsg);
					var miOther = archiveNamesToChannels[stArchiveName];
					InfoPersistence(args.Logger, miOther, Strings.Gen_Pers_RelSameArch);
					ret = false;
					continue;
				}
				else if (stArchiveName != null)
				{
					archiveNamesToChannels.Add(stArchiveName, cc.miChannel);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns the first submodule classified as data storage, or null if the channel has none.
		/// </summary>
		private static IModuleInstance GetDataStorage(IGeneratorArgs args, IModuleInstance miChannel)
		{
			foreach (var miSub in GenH.Submodules(miChannel))
			{
				if (LMH.IsDataStorage(args.CompileInfo, args.Repository, miSub))
					return miSub;
			}
			return null;
		}

		/// <summary>
		/// Example: sArchive "%CHANNEL_NAME%" on channel ChA with separate archives, top-level T1
		/// and T2, and double storage yields ChA_T11, ChA_T12, ChA_T21, ChA_T22. Returns null when
		/// the storage module is not found or sArchive is empty.
		/// </summary>
		private static IEnumerable<string> GetArchiveNames(ICompileInfo ci, IModuleRepository mrep, IList<IModuleInstance> tlInstances, IModuleInstance miChannel, IModuleInstance miDataStorage)
		{
			var mdDataStorage = mrep.Find(miDataStorage.ModulePath);
			if (mdDataStorage == null)
			{
				return null;
			}

			// The "" default also covers a parameter that is absent or whose literal does not
			// parse as a STRING.
			string stNameParam = GetParamValueDefT(ci, mdDataStorage, miDataStorage, "sArchive", "", "STRING");
			if (stNameParam == "")
			{
				return null;
			}

			// The placeholder is compared ignoring case and only as the whole value.
			string stBaseName = GenH.StrEqCI("%CHANNEL_NAME%", stNameParam)
				? miChannel.InstanceName
				: stNameParam;

			IEnumerable<string> stArchNames;
			if (SeparateArchivePerToplevelInstance(ci, mrep, miChannel))
			{
				stArchNames = Fun.Map(
					delegate(IModuleInstance tl) { return stBaseName + "_" + tl.InstanceName; }
					,
					"",
					tlInstances
				);
			}
			else
			{
				stArchNames = Fun.Tuple(stBaseName);
			}
			// Double storage turns each name into two, with suffixes 1 and 2.
			if (DoubleStorage(ci, mrep, miDataStorage))
			{
				return Fun.Join<string>(
					Fun.Map(
						delegate(string st) { return Fun.Tuple(st + "1", st + "2"); }
						,
						stArchNames
					)
				);
			}
			else
			{
				return stArchNames;
			}
		}

		/// <summary>
		/// The raw text is parsed as an IEC literal of stIECType; def is returned when the text is
		/// missing, parsing gives null, or the result is not a T.
		/// </summary>
		private static T GetParamValueDefT<T>(ICompileInfo ci, IModule md, IModuleInstance mi, string stParamName, T def, string stIECType)
		{
			string st = GetParamValue(md, mi, stParamName);
			object ob = null;
			if (st != null)
			{
				ob = ci.FromIECLiteral(md.FBDeclaration, st, stIECType);
			}
			return ob != null && ob is T ? (T)ob : def;
		}

		/// <summary>
		/// An instance's own value takes precedence over the module declaration's initial value;
		/// the id matches case-insensitively and null is returned if neither defines it.
		/// </summary>
		private static string GetParamValue(IModule md, IModuleInstance mi, string stParamId)
		{
			var pv = Fun.Find(delegate(IParamValue pv_)
							  {
								  return GenH.StrEqCI(stParamId, pv_.DeclId);
							  }, mi.ParameterValues);
			if (pv != null)
			{
				return pv.Value;
			}
			var pd = Fun.Find(delegate(IModuleParamDecl pd_)
							  {
								  return GenH.StrEqCI(stParamId, pd_.Id);
							  }, md.Params);
			return pd == null ? null : pd.InitialValue;
		}

		static void LogPersistence(ILogger logger, ELogSeverity severity, IModuleInstance mi, string stMsg)
		{
			// Every persistence message is positioned on the instance under
			// PersistenceEditorFactory.TheGuid with sub-index 0.
			logger.Log(severity,
				Logging.PosSubed(mi, PersistenceEditorFactory.TheGuid, 0u),
				stMsg);
		}

		static void ErrorPersistence(ILogger logger, IModuleInstance mi, string stMsg)
		{
			LogPersistence(logger, ELogSeverity._Error, mi, stMsg);
		}

		static void InfoPersistence(ILogger logger, IModuleInstance mi, string stMsg)
		{
			LogPersistence(logger, ELogSeverity._Info, mi, stMsg);
		}

		// -------------------------------------- Do ---------------------------------------------------------

		public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
		{
			// Set before the call because cleanup is passed on as DoInternal's out argument; if
			// DoInternal throws before assigning it, the caller still gets a no-op action.
			cleanup = new ActionNOP();
			try
			{
				return DoInternal(args, toplevel, ref storedData, out cleanup);
			}
			catch (GeneratorException ex)
			{
				args.Logger.Log(ELogSeverity._Error, ex.Position, ex.Message);
				return false;
			}
			catch (Exception ex)
			{
				args.Logger.Log(ELogSeverity._Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1, 0), ex.Message);
				return false;
			}
		}

		private static bool DoInternal(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
		{
			args.ProgressCB.NextTask(Strings.Gen_Pers_Task, -1, "");
			// no check performed, that's done by the Check method
			IList<PersistenceConfigInternal> config;
			// The result is ignored, but managers rejected during collection (pooled or duplicate)
			// are still left out of config.
			CollectPersistenceConfig(args, toplevel, out config);

			List<ICleanupAction> cleanupActions = new List<ICleanupAction>();
			foreach (var mgr in config)
			{
				args.ProgressCB.TaskProgress(mgr.stAppPath);
				Guid gdApp = GenH.FindAppByPath(args.ProjectHandle, mgr.stAppPath);
				// Old config objects are removed before the new one is added, so each application
				// keeps only the object from this run; the removal is not part of the cleanup.
				RemovePersistenceConfigObjects(args, gdApp);
				CreatePersistenceConfigObject(cleanupActions, args, mgr, gdApp);
			}

			// Reversed so that undoing removes objects in the opposite order to their creation.
			cleanup = new CleanupList(Fun.Reversed(cleanupActions));
			return true;
		}

		private static void RemovePersistenceConfigObjects(IGeneratorArgs args, Guid gdApp)
		{
			int h = args.ProjectHandle;
			foreach (var ic in OH.EnumChildrenTS<IGenPersistenceConfigObject>(h, gdApp))
			{
				OH.Remove(ic);
			}
		}

		private static void CreatePersistenceConfigObject(List<ICleanupAction> cleanupActions, IGeneratorArgs args, PersistenceConfigInternal pc, Guid gdApp)
		{
			string stText = SerializePersistenceConfig(args, pc);
			GenPersistenceConfigObject o = new GenPersistenceConfigObject(stText);
			string stObjName = "PersistenceConfig";
			Guid gdChild = ObjHelper.AddObj(args.ProjectHandle, stObjName, gdApp, o, false);
			// Registers removal of the added object, which CleanupList runs when cleanup is
			// invoked.
			cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdChild));
		}

		// ------------------------------ sub-Do -------------------------------------

		private static string SerializePersistenceConfig(IGeneratorArgs args, PersistenceConfigInternal pc)
		{
			// Output is a SEC General block with application, excluded groups and top-level names
			// and FB paths, then one SEC Channel block per channel, each closed by END_SEC.
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("// Persistence configuration for application {0}\n", pc.stAppPath);
			sb.Append("// Generated automatically by GenPersistence\n");
			sb.Append("SEC General\n");
			sb.AppendFormat("  Application := {0} ;\n", pc.stAppPath);
			sb.AppendFormat("  ExcludedGroups := {0} ;\n", ListH.ToStr(pc.excludedGroups));
			sb.AppendFormat("  ToplevelInstanceNames := {0} ;\n",
				ListH.ToStr(
					Fun.Map(
						delegate(IModuleInstance mi) { return mi.InstanceName; },
						"",
						pc.tlInstances
					)
				)
			);
			sb.AppendFormat("  ToplevelFBPaths := {0} ;\n",
				ListH.ToStr(
					Fun.Map(
						delegate(IModuleInstance mi) { return GenH.GetInstFBPath(args.Repository, mi, true).ToString(); },
						"",
						pc.tlInstances	// Not all TL instances are necessarily in the app, but persistence manager targeting the app didn't know that. They simply should not be used then.
					)
				)
			);
			sb.Append("END_SEC\n");

			foreach (var cc in pc.channels)
			{
				SerializeChannelConfig(args, sb, cc);
			}

			return sb.ToString();
		}

		private static void SerializeChannelConfig(IGeneratorArgs args, StringBuilder sb, ChannelConfigInternal cc)
		{
			// The separate-archive flag is reread from the channel parameters, yielding the same
			// value that was stored in the record.
			sb.AppendFormat(
				"SEC Channel : {0}\n" +
				"  Groups := {1} ;\n" +
				"  FBPath := {2} ;\n" +
				"  SeparateArchivePerToplevelInstance := {3} ;\n" +
				"END_SEC\n"
			,
				cc.miChannel.InstanceName,
				ListH.ToStr(cc.groups),
				GenH.GetInstFBPath(args.Repository, cc.miChannel),
				SeparateArchivePerToplevelInstance(args.CompileInfo, args.Repository, cc.miChannel)
			);
		}

		private static string SerializeGuid(Guid gd)
		{
			// Format "N" writes the 32 hex digits without hyphens or braces.
			return string.Format("guid_{0}", gd.ToString("N"));
		}

		public static bool SeparateArchivePerToplevelInstance(ICompileInfo ci, IModuleRepository mrep, IModuleInstance miChannel)
		{
			var mdChannel = mrep.Find(miChannel.ModulePath);
			// False when the channel's module is not in the repository or the parameter is unset
			// or unparsable.
			return mdChannel != null && GetParamValueDefT(ci, mdChannel, miChannel, "xSeparateArchivePerToplevelInstance", false, "BOOL");
		}

		public static bool DoubleStorage(ICompileInfo ci, IModuleRepository mrep, IModuleInstance miDataStorage)
		{
			var mdDataStorage = mrep.Find(miDataStorage.ModulePath);
			// False under the same conditions as above; when true, GetArchiveNames produces two
			// archives per name.
			return mdDataStorage != null && GetParamValueDefT(ci, mdDataStorage, miDataStorage, "xDoubleStorage", false, "BOOL");
		}
	}
}
