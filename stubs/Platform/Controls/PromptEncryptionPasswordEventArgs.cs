// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class PromptEncryptionPasswordEventArgs : System.EventArgs
    {
        public string StreamName { get; set; }

        public object Stream { get; set; }
    }
}
