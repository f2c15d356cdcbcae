// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GenerateRtsFilesDialog
    {
        public GenerateRtsFilesDialog()
        {
        }
        public object ExportLibTypes { get; set; }

        public object GenerateC { get; set; }

        public object GenerateM4 { get; set; }

        public string ProjectName { get; set; }

        public string Directory { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stProjectDir, string stProjectName, bool arg2, bool arg3)
        {
            throw new System.NotImplementedException();
        }
    }
}
