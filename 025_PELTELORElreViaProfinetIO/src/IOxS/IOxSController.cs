/*
 * Loads the configuration behind the editor's connector, hands it to IOxSControl, and writes IOxS
 * changes back through ConfigManager. It watches the primary project's structure. Any change that
 * is not a removal and touches a device object or explicit connector marks the data stale. Stale
 * data reloads immediately while the page is visible, otherwise when it next becomes visible.
 * Reloads and updates run between control.Lock and Unlock. Dispose detaches the change handler.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class IOxSController : IDisposable
	{
		#region instance data
		private IOxSControl control;

		#region Members from watching the Projectstructure
		private IProjectStructure ps;
		/// <summary>
		/// Starts true, so the first time the page becomes visible it triggers the initial load.
		/// </summary>
		private bool changed = true;
		#endregion

		IOXSModes modes;
		internal IOXSModes Modes { get { return modes; } }

		private bool visible;
		#endregion

		#region Constructor / Destructor
		/// <summary>
		/// The raw ioxsModes value is cast to IOXSModes. If the object manager does not implement
		/// IObjectManager8, ps stays null, so no change tracking happens and Dispose does nothing.
		/// </summary>
		internal IOxSController(IOxSControl control, uint ioxsModes)
		{
			this.control = control;
			this.modes = (IOXSModes)ioxsModes;

			IObjectManager8 locmgr = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager).FullName) as IObjectManager8;     // to connect with IObjectManager.Childs
			if (locmgr != null)
			{
				ps = locmgr.GetProjectStructure(PrimaryProjectHandle);
				ps.Changed += new EventHandler<PSChangedEventArgs>(ProjectChanged);
			}
		}

		public void Dispose()
		{
			if (ps != null)
			{
				// A new delegate for the same method and target removes the handler added in the
				// constructor.
				ps.Changed -= new EventHandler<PSChangedEventArgs>(ProjectChanged);
				ps = null;
			}
		}
		#endregion

		#region empty if projectstructure changed

		public bool Visible
		{
			get { return this.visible; }
			set
			{
				visible = value;

				//check if child has changed
				if (visible && changed)
				{
					Reload();
				}
			}
		}

		private void ProjectChanged(object sender, PSChangedEventArgs e)
		{
			// Keeps only changes that are not removals and whose affected node type is a device
			// object or explicit connector; a batch made only of removals never marks the data
			// stale.
			IPSChange[] relevant = Array.FindAll(e.Changes,
				delegate(IPSChange match)
				{
					return match.Action != PSChangeAction.Remove
						&& (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType));
				});

			// OR-ing keeps a pending change remembered while the page is hidden, until the next
			// visible reload clears it.
			changed = changed || relevant.Length > 0;

			//check if child has changed
			if (visible && changed)
			{
				Reload();
			}
		}
		#endregion

		#region model update
		/// <summary>
		/// The flag is cleared before loading. The slave config is loaded first, then its
		/// moduleDevices are replaced by the result of LoadModules, so DisplayData sees both.
		/// </summary>
		internal void Reload()
		{
			changed = false; //the data is uptodate

			control.Lock();

			ConfigManager cm = ConfigController.GetInstance().ConfigManager;
			IDeviceManagerInfo dmInfo = ConfigController.GetInstance().DeviceManager.CreateInfo(control.GetConnector(false).GetDeviceObject());

			SlaveConfig slave = cm.LoadSlaveConfig(dmInfo);
			slave.moduleDevices = cm.LoadModules(dmInfo);

			control.DisplayData(slave);

			control.Unlock();
		}
		#endregion

		internal static int PrimaryProjectHandle
		{
			get
			{
				return SystemInstances.Engine.Projects.PrimaryProject.Handle;
			}
		}


		/// <summary>
		/// The object id passed to ConfigManager depends on the device kind: 81 for the slave, 82
		/// for a module, 84 otherwise. A slave update does not reload; other kinds reload only when
		/// UpdateIOXS returns true.
		/// </summary>
		internal void UpdateIOXS(IOxSNode node, bool active)
		{
			ConfigManager cm = ConfigController.GetInstance().ConfigManager;

			PNIODevice pnDevice = node.SubmoduleNode.PnDevice;
			Submodule sm = node.SubmoduleNode.Submodule;
			int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

			int objId = 0;
			bool reload = true;

			if (pnDevice is SlaveConfig)
			{
				objId = 81;
				reload = false;
			}
			else if (pnDevice is ModuleConfig)
			{
				objId = 82;
			}
			else
			{
				objId = 84;
			}

			control.Lock();
			if (cm.UpdateIOXS(handle, pnDevice.guid, objId, sm, node.Type, active))
			{
				if (reload)
				{
					Reload();
				}
			}
			control.Unlock();
		}

		/// <summary>
		/// Opens the default editor view for the device that owns the submodule. It then selects
		/// the position of the input or output status entry that matches the node's type, if that
		/// entry exists.
		/// </summary>
		internal void OpenMappingEditor(IOxSNode node)
		{

			PNIODevice pndevice = node.SubmoduleNode.PnDevice;
			Submodule sm = node.SubmoduleNode.Submodule;
			int projectHandle = IOxSController.PrimaryProjectHandle;

			IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, pndevice.guid);
			Type objectType = mos.ObjectType;
			Type[] types = mos.EmbeddedObjectTypes;

			Guid factory = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, types);

			IEditorView view = SystemInstances.Engine.Frame.OpenEditorView(mos, factory, null);

			if (sm.inputPS != null
				&& node.Type == IOxSNode.IOxSType.InputPS)
			{
				view.Select(sm.inputPS.posId, 0);
			}
			if (sm.outputPS != null
				&& node.Type == IOxSNode.IOxSType.OutputPS)
			{
				view.Select(sm.outputPS.posId, 0);
			}
		}

		/// <summary>
		/// Same view lookup as the IOxS overload, but it selects the channel's position; with no
		/// ChannelInfo the view opens without a selection.
		/// </summary>
		internal void OpenMappingEditor(IONode node)
		{
			PNIODevice pndevice = node.SubmoduleNode.PnDevice;
			Submodule sm = node.SubmoduleNode.Submodule;
			int projectHandle = IOxSController.PrimaryProjectHandle;

			IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, pndevice.guid);
			Type objectType = mos.ObjectType;
			Type[] types = mos.EmbeddedObjectTypes;

			Guid factory = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, types);

			IEditorView view = SystemInstances.Engine.Frame.OpenEditorView(mos, factory, null);

			if (node.ChannelInfo != null)
			{
				view.Select(node.ChannelInfo.posId, 0);
			}
		}
	}

}
