// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class FindLibraryDialog2
    {
        public FindLibraryDialog2()
        {
        }
        public string SelectedLibrary { get; set; }

        public string[] LibraryFilter { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
