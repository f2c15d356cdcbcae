// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ExportDialog
    {
        public ExportDialog()
        {
        }
        public string ProfileName { get; set; }

        public PELTELOR.ElreVia.Core.Components.Profile Profile { get; set; }

        public bool OneFilePerSubtree { get; set; }

        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Objects.ISVNode> SelectedSVNodes { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object frameForm)
        {
            throw new System.NotImplementedException();
        }
    }
}
