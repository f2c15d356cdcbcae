// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddTextListToEnumDialog
    {
        public AddTextListToEnumDialog(object name, System.Collections.Generic.Dictionary<string, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> dictTextLists)
        {
        }
        public PELTELOR.ElreVia.Core.Objects.IMetaObjectStub SelectedTextList { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
