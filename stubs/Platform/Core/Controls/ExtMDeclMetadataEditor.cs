// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Controls
{
    public class ExtMDeclMetadataEditor : System.Windows.Forms.Control
    {
        public ExtMDeclMetadataEditor()
        {
        }
        public string Name { get; set; }

        public System.Drawing.Size MinimumSize { get; set; }

        public void ClearErrors()
        {
            throw new System.NotImplementedException();
        }

        public void SetErrors(System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IMsg> messages)
        {
            throw new System.NotImplementedException();
        }
    }
}
