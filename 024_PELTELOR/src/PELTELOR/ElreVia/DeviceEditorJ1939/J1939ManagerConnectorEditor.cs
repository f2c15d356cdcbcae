/*
 * Connector editor for a J1939 manager, with a single database page. Reload registers that page
 * with this editor on the first call, unregisters it when the page is disposed and reloads it
 * every time. Save writes the page only when the change is committed.
 */
using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class J1939ManagerConnectorEditor : J1939EditorBase
	{
        private DatabaseEditorPage _databasepage = new DatabaseEditorPage();

        private bool _bInit;

        public override IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[] { _databasepage };
            }
        }

        public override void Reload()
        {
            try
            {
                if (!_bInit)
                {
                    _databasepage.register(this);
                    _databasepage.Disposed += new EventHandler(delegate { _databasepage.unregister(); });
                    _bInit = true;
                }

                _databasepage.Reload();
            }
            catch (Exception e)
            {
                // Errors from registering or reloading are shown as an information message instead
                // of being rethrown.
                APEnvironment.MessageService.Information(e.ToString(), MessageKeys.ExceptionMessage, null);
            }
        }

        public override void Save(bool bCommit)
        {
            if (bCommit && _databasepage != null)
            {
                _databasepage.Save(bCommit);
            }
        }
	}
}
