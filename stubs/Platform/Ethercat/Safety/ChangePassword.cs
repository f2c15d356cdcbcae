// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.Safety
{
    public class ChangePassword
    {
        public string GetPassword { get; set; }

        public string GetUser { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public ChangePassword(string stUser, bool arg1)
        {
        }
    }
}
