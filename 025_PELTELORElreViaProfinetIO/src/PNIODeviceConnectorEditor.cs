/*
 * Editor with one identification page: Reload registers the page with this editor on its first
 * call and reloads it every time, and Save writes it only on commit. Errors are shown through the
 * message service instead of propagating to the caller.
 */
#region Using

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	internal class PNIODeviceConnectorEditor : AbstractDeviceEditor
	{
		PNIODeviceIdentificationPage identificationPage;
        
        IEditorPage[] _pages;
		
		/// <summary>
		/// Guards the one-time registration so that repeated Reload calls do not register the page
		/// again.
		/// </summary>
		bool _bInit = false;
		
		public override IEditorPage[] Pages { get { return _pages; } }

		#region C'tor
		
		public PNIODeviceConnectorEditor() {
			identificationPage = new PNIODeviceIdentificationPage();
			_pages = new IEditorPage[] { identificationPage };
		}

		#endregion

		#region IDisposable Members

		public void Dispose () {
		}
		
		#endregion
		

		public override void Reload() {
			try {
				if (!_bInit) { 
                    // The editor pages should unregister themselves
					identificationPage.register(this);
                    // Registration is undone when the page control is disposed, not when this
                    // editor is.
                    identificationPage.Disposed += delegate {
						identificationPage.unregister(this);
					};
					_bInit = true;
				}
				identificationPage.Reload();
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

		public override void Save(bool bCommit) {
			// With bCommit false nothing is saved.
			if (bCommit) {
				try {
					identificationPage.Save(bCommit);
				} catch (Exception e) {
					SystemInstances.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
	}
}
