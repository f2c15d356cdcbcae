using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Init parameter page of a Sercos III module: the proprietary parameters of its description
    /// in a tree with their values; the editor writes the changed values when it saves.
    /// </summary>
    public class SercosModulInitPage : Sercos3EditorPage
    {
        private TreeTableView _parametersTree = new TreeTableView();

        public SercosModulInitPage()
        {
            _parametersTree.Dock = DockStyle.Fill;
            Controls.Add(_parametersTree);
        }

        public override string PageName
        {
            get { return strings.Sercos3ModulInitPageName; }
        }

        public override string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEINITPAGE; }
        }

        protected override void OnReload()
        {
            if (Editor == null || Editor.Conditions == null)
                return;
            _parametersTree.Model = new ConfigParameterUsrPrmTreeModel(Editor, _parametersTree, true);
        }
    }
}
