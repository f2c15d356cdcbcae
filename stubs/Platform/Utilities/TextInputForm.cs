// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class TextInputForm
    {
        public TextInputForm(object info_Title_UserProfile, object info_Description_AddNewUserProfile)
        {
        }
        public string InfoText { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
