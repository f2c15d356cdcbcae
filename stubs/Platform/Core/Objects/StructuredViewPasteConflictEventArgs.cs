// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class StructuredViewPasteConflictEventArgs : System.EventArgs
    {
        public StructuredViewPasteConflictEventArgs(PELTELOR.ElreVia.Core.Objects.PasteConflict[] conflicts)
        {
        }
        public object[] Conflicts { get; set; }

        public bool Cancel { get; set; }

        public bool GetOverwriteFlag(int i)
        {
            throw new System.NotImplementedException();
        }

        public void SetOverwriteFlag(int i, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
