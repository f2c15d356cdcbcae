/*
 * Adds hidden data source items for the global variable lists of trend recordings.
 * GetExtensionToAdd resolves the originally inserted item to a trend recording manager through
 * GetTrendRecordingManager, which walks from a device to its PLC logic, then to its application,
 * then to its manager, and needs exactly one child at each step. It then looks up each recording's
 * GVL signature by name in the compile context and wraps every signature it finds under the given
 * item. GetExtensionToRemove reads the project handle that Initialize stores, so Initialize has to
 * run before it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects.DataSource
{
	/// <summary>
	/// Inserts all signatures from all trend recording packets. Look for trend recording managers on the applications
	/// from which the "original inserted item" is derived. 
	/// </summary>
	[TypeGuid("{DA98DF5B-3287-42AD-B699-72799493BB91}")]
	[StorageVersion("3.5.5.0")]
	public sealed class TrendRecordingManagerDataSourceExtensionProvider : IDataSourceExtensionProvider2
	{
		/// <summary>
		/// Set only by Initialize and read only by GetExtensionToRemove; until Initialize runs it
		/// holds 0.
		/// </summary>
		private int _iProjectHandle;

		public ICollection<IDataSourceItem> GetExtensionToAdd(
			ICompileContext ccAppl,
			IDataSourceItem dataSourceItem,
			IDataSourceItemFactory dataSourceItemFactory,
			IDataSourceSelection dataSourceSelection,
			IDataSourceItem originallyInsertedItem)
		{
			List<IDataSourceItem> items = new List<IDataSourceItem>();

			// The stub is looked up in the selection's project, not in _iProjectHandle, so this
			// method does not depend on Initialize.
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(dataSourceSelection.MetaObject.ProjectHandle, originallyInsertedItem.Guid);
			IMetaObjectStub trendRecordingManager = GetTrendRecordingManager(metaObjectStub);

			if (trendRecordingManager != null)
			{
				// Trend recordings are collected under the manager's object guid, so recordings
				// under other managers are never added.
				List<IMetaObjectStub> trendRecordingObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(dataSourceSelection.MetaObject.ProjectHandle, typeof(ITrendRecordingObject2), trendRecordingManager.ObjectGuid);

				IDataSourceItem insertNode = null;
				foreach (IMetaObjectStub trendRecordingObjectStub in trendRecordingObjects)
				{
					// The GVL name is derived from the recording's object name, so renaming a
					// recording changes which signature is found.
					string stGvlName = TrendRecordingObject.GetGvlName(trendRecordingObjectStub.Name);

					// Find GVL signature
					ISignature signatureGvl = this.FindSignature(ccAppl, stGvlName);
					// A recording whose GVL signature is not in the compile context adds nothing
					// and causes no error.
					if (signatureGvl != null)
					{
						insertNode = dataSourceItemFactory.CreateInstance(dataSourceItem, signatureGvl);
						items.Add(insertNode);
						// The attribute is set with an empty value; its presence marks the item as
						// hidden.
						insertNode.AddAttribute("DataSourceHiddenItem", string.Empty);
					}
				}
			}

			// When no manager is found or no signature matches, this is an empty list, never null.
			return items;
		}

		public ICollection<IDataSourceItem> GetExtensionToRemove(IDataSourceItem dataSourceItem)
		{
			List<IDataSourceItem> toRemove = new List<IDataSourceItem>();
			if (dataSourceItem != null)
			{
				foreach (IDataSourceItem subItem in dataSourceItem.GetItems())
				{
					try
					{
						// A sub-item whose guid does not name an object in the project is skipped
						// through the InvalidObjectGuidException catch below.
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, subItem.Guid);
						if (typeof(ITrendRecordingObject2).IsAssignableFrom(stub.ObjectType))
						{
							toRemove.Add(subItem);
						}
					}
					catch (InvalidObjectGuidException)
					{
					}
				}
			}
			return toRemove;
		}

		public void Initialize(int iProjectHandle)
		{
			_iProjectHandle = iProjectHandle;
		}

		/// <summary>
		/// Navigates upwards to find the trend recording manager 
		/// </summary>
		/// <param name="mos">Meta object stub</param>
		/// <returns>Returns a trend recording manager or <c>null</c></returns>
		private IMetaObjectStub GetTrendRecordingManager(IMetaObjectStub mos)
		{
			// A manager ends the recursion; the branches below only step one level down and call
			// back in.
			if (typeof(ITrendRecordingManagerObject).IsAssignableFrom(mos.ObjectType))
			{
				return mos;
			}

			// An application needs exactly one manager below it; none or several gives null.
			if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
			{
				List<IMetaObjectStub> trendRecordingManagers = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mos.ProjectHandle, typeof(ITrendRecordingManagerObject), mos.ObjectGuid);
				if (trendRecordingManagers != null && 1 == trendRecordingManagers.Count)
				{
					return trendRecordingManagers[0];
				}
			}
			else if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{
				// Example: device, then its single PLC logic, then its single application, then
				// its single manager takes three recursive calls.
				List<IMetaObjectStub> plcLogics = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mos.ProjectHandle, typeof(IPlcLogicObject), mos.ObjectGuid);
				if (plcLogics != null && 1 == plcLogics.Count)
				{
					return this.GetTrendRecordingManager(plcLogics[0]);
				}
			}
			else if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
			{
				// The application found here is handled by the application branch on the next
				// call.
				List<IMetaObjectStub> applications = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mos.ProjectHandle, typeof(IApplicationObject), mos.ObjectGuid);
				if (applications != null && 1 == applications.Count)
				{
					return this.GetTrendRecordingManager(applications[0]);
				}
			}
			// Any other object type, or an ambiguous or empty child list, ends with no manager.
			return null;
		}

		/// <summary>
		/// Finds a signature by its name.
		/// </summary>
		/// <param name="ccAppl">The compile context</param>
		/// <param name="stSignatureName">The signature name</param>
		/// <returns>Requested signature or null</returns>
		private ISignature FindSignature(ICompileContext ccAppl, string stSignatureName)
		{
			ISignature signature = null;

			// Linear scan where the first case-insensitive match wins, so "GVL_A" matches a
			// signature named "gvl_a".
			ISignature[] infos = ccAppl.AllSignatures;
			int j = 0;
			bool bFound = false;
			// j is not advanced on a hit, so the loop ends on the first match; with no match the
			// result stays null.
			while (!bFound && j < infos.Length)
			{
				if (infos[j].OrgName.Equals(stSignatureName, StringComparison.OrdinalIgnoreCase))
				{
					bFound = true;
					signature = infos[j];
				}
				else
				{
					j++;
				}
			}

			return signature;
		}
	}
}
