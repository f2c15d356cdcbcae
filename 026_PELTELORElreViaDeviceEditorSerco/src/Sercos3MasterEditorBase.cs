/*
 * Gives the master editor a single SercosMasterPage, which is recreated and reloaded on every
 * Reload after the base reload.
 */
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Master editor with the master page.
    /// </summary>
    public class Sercos3MasterEditorBase : Sercos3BaseEditor
    {
        private SercosMasterPage _masterPage;

        public override IEditorPage[] Pages
        {
            get { return new IEditorPage[] { _masterPage }; }
        }

        public override void Reload()
        {
            base.Reload();
            _masterPage = new SercosMasterPage();
            // The new page is wired to the current frame and connector before its own Reload,
            // because that reload reads them.
            _masterPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _masterPage.ConnectorId = this.ConnectorId;
            _masterPage.Reload();
        }

        public override void Save(bool bCommit)
        {
            // Needs Reload to have run first, since only Reload creates _masterPage.
            _masterPage.Save(bCommit);
            base.Save(bCommit);
        }
    }
}
