// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    public class TextInputForm
    {
        public TextInputForm(object info_Title_UserProfile, object info_Description_AddNewUserProfile)
        {
        }
        public string InfoText { get; set; }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
