/*
 * Builds and saves the page set of an EtherCAT slave editor. Reload rebuilds the page list from
 * scratch. The master's auto-configuration flag chooses between the simple PDO page and the full
 * PDO mapping page, and the slave's own parameters decide whether the EoE and diagnosis history
 * pages are added. Every page is wired to this editor, its frame and the connector id before its
 * own Reload runs. Save then passes the commit flag to each page in the order the pages were
 * built.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Slave editor: the process data page (the simple PDO selection while the master configures
	/// itself automatically, else the full PDO mapping), the startup parameters, the EoE settings
	/// when the slave has them, the online CoE and online pages, and the diagnosis history when the
	/// slave reports diagnosis texts.
	/// </summary>
	class EthercatSlaveConnectorEditor : EthercatBaseEditor
	{
		private readonly Guid _objectGuid;
		private readonly List<IEditorPage> _pages = new List<IEditorPage>();

		public EthercatSlaveConnectorEditor(Guid objectGuid)
		{
			_objectGuid = objectGuid;
		}

		internal Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Returns a fresh array on each call, so callers can't add or remove pages of the list
		/// through it.
		/// </summary>
		public override IEditorPage[] Pages
		{
			get { return _pages.ToArray(); }
		}

		public override void Reload()
		{
			// Clearing first keeps a second Reload from adding every page twice.
			_pages.Clear();
			try
			{
				// The XML helper is built once, from the associated device object, and kept for
				// later reloads.
				if (XmlHelper == null)
					XmlHelper = new XMLFileHelper(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

				// A missing master, a missing flag or a value TryParse refuses (for example "1")
				// all leave false and select the full mapping page; only "true" in any letter case
				// selects the simple page.
				bool bAutoconfig = false;
				IConnector master = GetConnectorMaster();
				if (master != null && master.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
				{
					Boolean.TryParse(master.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value, out bAutoconfig);
				}
				if (bAutoconfig)
				{
					EthercatProcessDataSimplePage page = new EthercatProcessDataSimplePage();
					page.Editor = this;
					page.ConnectorEditorFrame = ConnectorEditorFrame;
					page.ConnectorId = ConnectorId;
					page.Reload();
					_pages.Add(page);
				}
				else
				{
					EthercatProcessDataPage page = new EthercatProcessDataPage();
					page.Editor = this;
					page.ConnectorEditorFrame = ConnectorEditorFrame;
					page.ConnectorId = ConnectorId;
					page.Reload();
					_pages.Add(page);
				}

				EtherCATSDOPage sdoPage = new EtherCATSDOPage();
				sdoPage.Editor = this;
				sdoPage.ConnectorEditorFrame = ConnectorEditorFrame;
				sdoPage.ConnectorId = ConnectorId;
				sdoPage.Reload();
				_pages.Add(sdoPage);

				// With no connector found, neither the EoE page nor the diagnosis history page is
				// added.
				if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
				{
					EOESettingsPage eoePage = new EOESettingsPage();
					eoePage.Editor = this;
					eoePage.ConnectorEditorFrame = ConnectorEditorFrame;
					eoePage.ConnectorId = ConnectorId;
					eoePage.Reload();
					_pages.Add(eoePage);
				}

				EtherCATCoEOnline coePage = new EtherCATCoEOnline();
				coePage.Editor = this;
				coePage.ConnectorEditorFrame = ConnectorEditorFrame;
				coePage.ConnectorId = ConnectorId;
				coePage.Reload();
				_pages.Add(coePage);

				EtherCATOnlinePage onlinePage = new EtherCATOnlinePage();
				onlinePage.Editor = this;
				onlinePage.ConnectorEditorFrame = ConnectorEditorFrame;
				onlinePage.ConnectorId = ConnectorId;
				onlinePage.Reload();
				_pages.Add(onlinePage);

				if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_SLAVEDIAGSTRING))
				{
					EditorPages.EtherCATDiagHistoryPage diagPage = new EditorPages.EtherCATDiagHistoryPage();
					diagPage.Editor = this;
					diagPage.ConnectorEditorFrame = ConnectorEditorFrame;
					diagPage.ConnectorId = ConnectorId;
					diagPage.Reload();
					_pages.Add(diagPage);
				}
			}
			catch (Exception ex)
			{
				// Reload failures are shown to the user instead of being thrown; the pages created
				// so far stay.
				APEnvironment.MessageService.Error(ex.ToString(), "ReloadException");
			}
		}

		public override void Save(bool bCommit)
		{
			// Each known page type gets its own Save call; a page of any other type is passed
			// over.
			foreach (IEditorPage page in _pages)
			{
				if (page is EthercatProcessDataPage) (page as EthercatProcessDataPage).Save(bCommit);
				else if (page is EthercatProcessDataSimplePage) (page as EthercatProcessDataSimplePage).Save(bCommit);
				else if (page is EtherCATSDOPage) (page as EtherCATSDOPage).Save(bCommit);
				else if (page is EOESettingsPage) (page as EOESettingsPage).Save(bCommit);
				else if (page is EtherCATCoEOnline) (page as EtherCATCoEOnline).Save(bCommit);
				else if (page is EtherCATOnlinePage) (page as EtherCATOnlinePage).Save(bCommit);
				else if (page is EditorPages.EtherCATDiagHistoryPage) (page as EditorPages.EtherCATDiagHistoryPage).Save(bCommit);
			}
		}
	}
}
