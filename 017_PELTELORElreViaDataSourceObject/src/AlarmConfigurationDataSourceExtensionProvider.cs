namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// The extension provider which appends an alarm configuration aspects to the data source provider.
	/// </summary>
	[TypeGuid("{C3451056-3EA6-4499-8363-7BEDCD54174F}")]
	[StorageVersion("3.5.1.0")]
	public sealed class AlarmConfigurationDataSourceExtensionProvider : IDataSourceExtensionProvider
	{
		/// <summary>
		/// Gets the extension to add.
		/// </summary>
		/// <param name="ccAppl">The cc appl.</param>
		/// <param name="dataSourceItem">The data source item.</param>
		/// <param name="dataSourceItemFactory">The data source item factory.</param>
		/// <param name="dataSourceSelection">The data source selection.</param>
		/// <param name="originallyInsertedItem">The originally inserted item.</param>
		public ICollection<IDataSourceItem> GetExtensionToAdd(ICompileContext ccAppl, IDataSourceItem dataSourceItem, IDataSourceItemFactory dataSourceItemFactory, IDataSourceSelection dataSourceSelection, IDataSourceItem originallyInsertedItem)
		{
			List<IDataSourceItem> ldsRes = new List<IDataSourceItem>();
			bool bCheckAlarmHandling = false;
			try
			{
				// if the originally inserted item exists... (not if the application node is inserted)
				// if the application object is deleted, this check may throw an exception, since the guid 
				// is deleted, we than just add the whole app object
				// see PROJ-15585
				if (originallyInsertedItem != null)
				{
					IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(dataSourceSelection.MetaObject.ProjectHandle, originallyInsertedItem.Guid);
					// ...and below an application object there is not a device object...
					bCheckAlarmHandling = !typeof(IDeviceObject).IsAssignableFrom(mosApplication.ObjectType);
				}
			}
			catch (InvalidObjectGuidException)
			{
				bCheckAlarmHandling = true;
			}
			if (bCheckAlarmHandling)
			{
				// ...then append the AlarmGlobals POU which provides the variables if the Alarm Handling is loaded.
				ISignature sigAlarmGlobals = FindSignature("AlarmGlobals", "AlarmManager,", ccAppl);
				if (sigAlarmGlobals != null)
				{
					IDataSourceItem item = dataSourceItemFactory.CreateInstance(dataSourceItem, sigAlarmGlobals);
					ldsRes.Add(item);
					// Each added item is marked hidden, so the alarm items do not show as normal
					// data source items.
					item.AddAttribute("DataSourceHiddenItem", string.Empty);

					IDataSourceItem mem = null;
					IVariable member = FindVariable(sigAlarmGlobals, "g_diAlarmStateTransitionCounter");
					if (member != null)
					{
						mem = dataSourceItemFactory.CreateInstance(item, sigAlarmGlobals, member);
						ldsRes.Add(mem);
						mem.AddAttribute("DataSourceHiddenItem", string.Empty);
					}

					member = FindVariable(sigAlarmGlobals, "g_diAlarmStorageCounter");
					if (member != null)
					{
						mem = dataSourceItemFactory.CreateInstance(item, sigAlarmGlobals, member);
						ldsRes.Add(mem);
						mem.AddAttribute("DataSourceHiddenItem", string.Empty);
					}
				}
			}
			// RETURN:
			return ldsRes;
		}

		/// <summary>
		/// Gets the extension to remove.
		/// </summary>
		/// <param name="dataSourceItem">The data source item.</param>
		public ICollection<IDataSourceItem> GetExtensionToRemove(IDataSourceItem dataSourceItem)
		{
			List<IDataSourceItem> ldsRes = new List<IDataSourceItem>();
			if (dataSourceItem != null)
			{
				foreach (IDataSourceItem child in dataSourceItem.GetItems())
				{
					if (child.Name.Equals("AlarmGlobals", StringComparison.OrdinalIgnoreCase))
					{
						ldsRes.Add(child);
						break;
					}
				}
			}
			// RETURN:
			return ldsRes;
		}

		/// <summary>
		/// Returns the first signature matching the name case-insensitively whose library path
		/// contains the substring ignoring case, or null.
		/// </summary>
		private ISignature FindSignature(string stName, string stLibraryPathSubstring, ICompileContext ccAppl)
		{
			ISignature ret = null;
			ISignature[] signatures = ccAppl.AllSignatures;
			string lcasePathSubString = stLibraryPathSubstring.ToLowerInvariant();
			int index = 0;
			bool found = false;
			while (!found && index < signatures.Length)
			{
				if (signatures[index].OrgName.Equals(stName, StringComparison.OrdinalIgnoreCase) &&
					signatures[index].LibraryPath.ToLowerInvariant().Contains(lcasePathSubString))
				{
					found = true;
					ret = signatures[index];
				}
				else
				{
					index++;
				}
			}

			// RETURN:
			return ret;
		}

		/// <summary>
		/// Returns the first variable whose name matches ignoring case, or null.
		/// </summary>
		private IVariable FindVariable(ISignature signature, string stName)
		{
			IVariable[] variables = signature.All;
			bool found = false;
			int index = 0;
			IVariable ret = null;
			while (!found && index < variables.Length)
			{
				if (variables[index].OrgName.Equals(stName, StringComparison.OrdinalIgnoreCase))
				{
					found = true;
					ret = variables[index];
				}
				else
				{
					index++;
				}
			}
			// RETURN:
			return ret;
		}
	}
}
