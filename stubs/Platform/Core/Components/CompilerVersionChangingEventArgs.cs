// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CompilerVersionChangingEventArgs : System.EventArgs
    {
        public System.Version PreviousCompilerVersion { get; set; }

        public System.Version NewCompilerVersion { get; set; }

        public void Cancel(System.Exception arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
