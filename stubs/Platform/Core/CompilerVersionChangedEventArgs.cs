// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CompilerVersionChangedEventArgs : System.EventArgs
    {
        public System.Version PreviousCompilerVersion { get; set; }

        public System.Version NewCompilerVersion { get; set; }
    }
}
