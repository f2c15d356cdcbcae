/*
 * Connector editor with a single EL6224 settings page. Reload builds a fresh page, gives it this
 * editor, the frame and the connector id, and loads it; Save forwards to that page.
 */
using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	class EL6224ConnectorEditor : EthercatBaseEditor
	{
		private EL6224SettingsPage m_page = null;

		public override IEditorPage[] Pages
		{
			get
			{
				return new IEditorPage[] { m_page };
			}
		}

		#region IConnectorEditor Members

		public override void Reload()
		{
			try
			{
				m_page = new EL6224SettingsPage();
				m_page.Editor = this;
                m_page.ConnectorEditorFrame = this.ConnectorEditorFrame;
                m_page.ConnectorId = this.ConnectorId;
				m_page.Reload();
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.ToString(), "EL6224ReloadException", new object[] { });
			}
		}


		public override void Save(bool bCommit)
		{
			// This relies on Reload having already created m_page.
			m_page.Save(bCommit);
		}

		#endregion
        }
}
