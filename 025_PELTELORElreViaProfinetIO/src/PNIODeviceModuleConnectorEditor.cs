/*
 * Editor that shows one module information page, registering it on the first Reload and reloading
 * it on each call; exceptions are reported through the message service.
 */
#region Using

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	internal class PNIODeviceModuleConnectorEditor : AbstractDeviceEditor
	{
		PNIOModuleInfoControl moduleInfoPage;
		IEditorPage[] _pages;
		
		/// <summary>
		/// Set after the first Reload so the page is registered with this editor only once.
		/// </summary>
		bool _bInit = false;

		public override IEditorPage[] Pages { get { return _pages; } }

		#region C'tor
		
		public PNIODeviceModuleConnectorEditor() {
			moduleInfoPage = new PNIOModuleInfoControl();
			_pages = new IEditorPage[] { moduleInfoPage };
		}

		#endregion


		public override void Reload() {
			try {
				if (!_bInit) { 
					moduleInfoPage.register(this);
					_bInit = true;
				}
				moduleInfoPage.Reload();
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

		/// <summary>
		/// Save is empty, so nothing on the module information page is written regardless of
		/// bCommit.
		/// </summary>
		public override void Save(bool bCommit) { }
	}
}
