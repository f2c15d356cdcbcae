/*
 * Extends the CANopen remote device connector editor with one extra test page that appears in both
 * page lists. Reload builds the page and hands it the current frame, connector id and editor, and
 * later frame changes and saves are passed on to it.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Test
{
    class TestCANopenRemoteDeviceConnectorEditor : CANopenRemoteDeviceConnectorEditor
    {
        public TestCANopenRemoteDeviceConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }

        /// <summary>
        /// Null until the first Reload, so Pages, AllPages and Save depend on Reload having run
        /// first.
        /// </summary>
        private TestRemoteDevicePage _RemoteDeviceTestPage;

        public override IEditorPage[] Pages
        {
	        get 
	        {
                List<IEditorPage> pages = base.Pages.ToList();
                pages.Add(_RemoteDeviceTestPage);
		        return pages.ToArray();	 
	        }
        }

        public override IEditorPage[] AllPages
        {
            get
            {
                List<IEditorPage> pages = base.AllPages.ToList();
                pages.Add(_RemoteDeviceTestPage);
                return pages.ToArray();
            }
        }
        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            set
            {
                base.ConnectorEditorFrame = value;
                if (_RemoteDeviceTestPage != null)
                {
                    _RemoteDeviceTestPage.ConnectorEditorFrame = value;
                }
            }
        }

        /// <summary>
        /// The base editor is always saved with commit true, whatever bCommit says; only the test
        /// page receives the caller's flag.
        /// </summary>
        public override void Save(bool bCommit)
        {
            //true for commit! 
            base.Save(true);
            _RemoteDeviceTestPage.Save(bCommit);
        }



        public override void Reload()
        {
            base.Reload();
            _RemoteDeviceTestPage = new TestRemoteDevicePage();
            // Copies the frame that was set before Reload; the setter above keeps the page in step
            // after that.
            _RemoteDeviceTestPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _RemoteDeviceTestPage.ConnectorId = ConnectorId;
            _RemoteDeviceTestPage.Editor = this;
        }
    }
}
