// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class UIHelper
    {
        public static System.Drawing.Image BITMAP_SECURITY_ADD { get; set; }

        public static System.Drawing.Image BITMAP_GENERIC_DELETE { get; set; }

        public static System.Drawing.Image BITMAP_CERT_STORE_OPEN { get; set; }

        public static object DoubleClickTreeView { get; set; }

        public static void AssureFormIsVisibleOnScreen(System.Windows.Forms.Form arg0)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget GetFirstFocusedUiElement<T>()
        {
            throw new System.NotImplementedException();
        }

        public static void InitializeCertView(PELTELOR.ElreVia.Controls.Controls.TreeTableView treeTableSignature)
        {
            throw new System.NotImplementedException();
        }

        public static void UpdateCertView(PELTELOR.ElreVia.Controls.Controls.TreeTableView treeTableSignature, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certsSignature, string signatureThumbprint, object signing)
        {
            throw new System.NotImplementedException();
        }
    }
}
