/*
 * Hosts a device catalogue plug-in inside a double-buffered panel and links it to a
 * WildcardDialog. CreateDeviceCategory must run before any other member, because it creates the
 * catalogue, puts it into the panel and stores the dialog. A double-click in the catalogue tree
 * starts an edit on the first selected node of the dialog's selected tree table view. SetFilter
 * narrows what the catalogue shows, and SelectedDevice reads back its single selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using System.Linq;

namespace PELTELOR.ElreVia.Composer
{
	public class DeviceSelectionControl : Panel
	{
		private IDeviceCatalogue5 m_DevCat;
		private WildcardDialog m_WildDialog;

		public DeviceSelectionControl()
		{
			// Together these styles make the panel paint fully in its own code through a back
			// buffer, which reduces flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		public void CreateDeviceCategory(WildcardDialog dlg)
		{
			m_WildDialog = dlg;
			Guid[] guids = ComponentManager.Singleton.PlugInCache.GetTypes(
				typeof(IDeviceCatalogue).FullName,
				null);
			if (guids.Length > 0)
			{
				// Only the first registered catalogue type is used, and it is cast to
				// IDeviceCatalogue5.
				m_DevCat = (IDeviceCatalogue5)ComponentManager.Singleton.CreateInstance(guids[0]);
			}

			m_DevCat.Context = null;
			// Single selection, so SelectedDevice can read element 0 of SelectedDeviceIds.
			m_DevCat.MultiSelect = false;

			m_DevCat.Control.Dock = DockStyle.Fill;
			m_DevCat.CatalogueTreeDoubleClick += new EventHandler(OnDblClick);
			Controls.Add(m_DevCat.Control);
		}

		public void OnDblClick(object sender, EventArgs e)
		{
			// Nothing happens unless the dialog has a selected tree table view with a selected
			// node and the catalogue has a selected device.
			if (m_WildDialog.SelectedTreeTableView == null ||
				m_WildDialog.SelectedTreeTableView.SelectedNodes.Count == 0 ||
				m_DevCat.SelectedDeviceIds.Length == 0)
			{
				return;
			}
			TreeTableViewNode node = m_WildDialog.SelectedTreeTableView.SelectedNodes[0];
			// Starts editing column index 1 of the first selected node.
			node.BeginEdit(1);
		
		}

		public void SetFilter(ICollection<string> filter, ICollection<IDeviceIdentification> allowedOnly, IDeviceIdentification devId)
		{
			// An empty filter collection gives a null filter, and an empty allowedOnly gives a
			// null AllowOnly, which removes each restriction.
			IDeviceCatalogueFilter catFilter = filter.Count > 0 ? m_DevCat.CreateChildConnectorFilter(filter.ToArray()) : null;
			// BeginUpdate and EndUpdate bracket the filter, allow list and context changes so they
			// are applied together.
			m_DevCat.BeginUpdate();
			m_DevCat.Filter = catFilter;

			m_DevCat.AllowOnly = allowedOnly.Count > 0 ? allowedOnly.ToArray() : null;
			m_DevCat.Context = devId;

			m_DevCat.EndUpdate();
		}

		public IDeviceIdentification SelectedDevice
		{
			get
			{
				if (m_DevCat.SelectedDeviceIds.Length < 1)
				{
					return null;
				}
				return m_DevCat.SelectedDeviceIds[0];
			}
		}

		public IDeviceCatalogue5 DeviceCatalogue
		{
			get
			{
				return m_DevCat;
			}
		}
	}
}
