/*
 * Gives the safety module editor a single SercosModulPage, which is recreated and reloaded on
 * every Reload after the base reload.
 */
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Editor of a safety module: its general page with the function groups.
    /// </summary>
    public class Sercos3ModulSafetyEditorBase : Sercos3BaseEditor
    {
        private SercosModulPage _modulPage;

        public override IEditorPage[] Pages
        {
            get { return new IEditorPage[] { _modulPage }; }
        }

        public override void Reload()
        {
            base.Reload();
            _modulPage = new SercosModulPage();
            // The page gets this editor so that its OnReload can read the function groups from
            // Editor.Conditions; without it the group list stays empty.
            _modulPage.Editor = this;
            _modulPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _modulPage.ConnectorId = this.ConnectorId;
            _modulPage.Reload();
        }

        public override void Save(bool bCommit)
        {
            // Needs Reload to have run first, since only Reload creates _modulPage.
            _modulPage.Save(bCommit);
            base.Save(bCommit);
        }
    }
}
