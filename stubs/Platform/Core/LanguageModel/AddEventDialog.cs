// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AddEventDialog
    {
        public AddEventDialog(object sysevent, UserControl configWindow)
        {
        }
        public bool AddToApplication { get; set; }

        public IImplementationObjectFactory Factory { get; set; }

        public string FunctionName { get; set; }

        public object SelectedEvent { get; set; }

        /// <summary>
        /// Throws NotImplementedException here; the platform's shows the dialog.
        /// </summary>
        public DialogResult ShowDialog(UserControl configWindow)
        {
            throw new NotImplementedException();
        }
    }
}
