// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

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

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stProjectDir, string stProjectName, bool arg2, bool arg3)
        {
            throw new NotImplementedException();
        }
    }
}
